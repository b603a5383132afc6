/*
 * Prepares the walking scene. Start clears all UI, disables touch handling and places the role at
 * z = -10 with zero rotation. It parents TCamera to the role's animated object at a fixed offset
 * and opens the walk UI. It then attaches an AnimEventSendSpin to the body, shoes and head, and to
 * the items equipped in slots 3 and 4, and labels each with an EnumEquipType. Finally it calls
 * RoleBehaviorController.TShow. Awake publishes the static instance.
 */
using UnityEngine;

public class WalkScene : MonoBehaviour
{
    public GameObject TCamera;

    public Transform CameraTarget;
    private float cameraFollowDis;
   /// <summary>
    /// 实例化
    /// </summary>
    static WalkScene instance;
    public static WalkScene Instance
    {
        get
        {
            return instance;
        }
    }

    void Awake()
        {
            instance = this;
        }
    void Start()
    {
        TSingleton<UIManager>.Instance.CloseAllUI();
        TouchHandle.Instance.enabled = false;
        Role.Instance.transform.localPosition = new Vector3(0, 0, -10);
        Role.Instance.transform.localEulerAngles = Vector3.zero;
        TCamera = GameObject.Find("TCamera");
        // As a child with a local offset, the camera moves with the role's animated object.
        TCamera.transform.parent = Role.Instance.RoleAnima.transform;
        TCamera.transform.localPosition = new Vector3(-5, 2, 0);
        TCamera.transform.localEulerAngles = new Vector3(16, 90, 0);
        GlobeData.TestSwicth = false;
        TSingleton<UIManager>.Instance.CloseAllUI();
        TSingleton<UIManager>.Instance.OpenUI(EnumUIType.WALKSCENEUI);

        // AddComponent runs the new component's Awake at once, so each one registers its animation
        // event before EquipType is set below.
        Role.Instance.RoleAnima.gameObject.AddComponent<AnimEventSendSpin>();
        Role.Instance.testShoseAnimi.gameObject.AddComponent<AnimEventSendSpin>();
        Role.Instance.HeadPos.GetChild(0).gameObject.AddComponent<AnimEventSendSpin>();

        // Slots 3 and 4 are handled only when something is equipped there, and both are labelled
        // 上装.
        if (DressManager.Instance.Equip[3].childCount > 0)
        {
            GameObject temp = DressManager.Instance.Equip[3].GetComponentInChildren<Animation>().gameObject;
            temp.AddComponent<AnimEventSendSpin>();
            temp.GetComponent<AnimEventSendSpin>().EquipType = EnumEquipType.上装;
        }
        if (DressManager.Instance.Equip[4].childCount > 0)
        {
            GameObject temp = DressManager.Instance.Equip[4].GetComponentInChildren<Animation>().gameObject;
            temp.AddComponent<AnimEventSendSpin>();
            temp.GetComponent<AnimEventSendSpin>().EquipType = EnumEquipType.上装;
        }

        Role.Instance.RoleAnima.gameObject.GetComponent<AnimEventSendSpin>().EquipType = EnumEquipType.身体;
        Role.Instance.testShoseAnimi.gameObject.GetComponent<AnimEventSendSpin>().EquipType = EnumEquipType.鞋;
        Role.Instance.HeadPos.GetChild(0).gameObject.GetComponent<AnimEventSendSpin>().EquipType = EnumEquipType.头;


        TSingleton<RoleBehaviorController>.Instance.TShow();
    }
    void OnDestroy()
    {
    }
}
