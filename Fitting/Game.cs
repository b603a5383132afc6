/*
 * Sets up the scene with the two backgrounds. Awake makes this object the static Instance and
 * refreshes the ScenesManager background references. It then resets the role's pose, indexes the
 * two background objects by EnumBGType and reapplies any flat texture that was stored before.
 * Start replaces the open UI with the main panel. SetBGActive keeps exactly one background
 * visible, and the photo methods show or hide the share background.
 */
using System.Collections.Generic;
using UnityEngine;


public class Game : MonoBehaviour
{
    GameObject BG;
    GameObject BG_01;
    Dictionary<EnumBGType, GameObject> dicBG;
    GameObject ShareBG;
    static Game instance;
    public static Game Instance
    {
        get
        {
            return instance;
        }
    }

    public Camera PhotoCamera;
    private bool isbool;
    void Awake()
    {
        // Looks up AppBG and 3DScene by name again, so that the singleton's references point at
        // this scene's objects.
        TSingleton<ScenesManager>.Instance.InitBGObj();
        instance = this;

        ShareBG = transform.FindChild("ShareBG").gameObject;
        ShareBG.SetActive(false);


        Role.Instance.transform.localEulerAngles = new Vector3(0, -180, 0);
        Role.Instance.transform.localPosition = Vector3.zero;

        dicBG = new Dictionary<EnumBGType, GameObject>();

        BG = transform.FindChild("AppBG").gameObject;
        BG_01 = transform.FindChild("AppBG (1)").gameObject;
        dicBG.Add(EnumBGType.普通背景, BG);
        dicBG.Add(EnumBGType.立体背景, BG_01);

        // The component is added only when it is absent, so loading this scene again does not
        // stack copies.
        if (ExternalInteraction.Instance.gameObject.GetComponent<AutoSetSkin>() == null)
        {
            ExternalInteraction.Instance.gameObject.AddComponent<AutoSetSkin>();
        }

        TouchHandle.Instance.enabled = true;

        if (TSingleton<ScenesManager>.Instance.instanceTexture != null)
        {
            // Restores the texture that ScenesManager.SetAppBG last stored, so the flat background
            // keeps the user's choice.
            BG.GetComponent<MeshRenderer>().material.mainTexture = TSingleton<ScenesManager>.Instance.instanceTexture;
        }
    }

    void Start()
    {
        TSingleton<UIManager>.Instance.CloseAllUI();
        TSingleton<UIManager>.Instance.OpenUI(EnumUIType.MAINUI);
        GlobeData.TestSwicth = true;
    }





    public void SetBGActive(EnumBGType type)
    {
        foreach (KeyValuePair<EnumBGType, GameObject> item in dicBG)
        {
            item.Value.SetActive(false);
        }
        // Only the two types added in Awake are keys here; any other value throws
        // KeyNotFoundException.
        dicBG[type].SetActive(true);
    }

    void Update()
    {
    }

    /// <summary>
    /// 打开分享背景
    /// </summary>
    public void OpenPhotoBG()
    {
        ShareBG.SetActive(true);
    }

    /// <summary>
    /// 关闭分享背景
    /// </summary>
    public void ClosePhotoBG()
    {
        ShareBG.SetActive(false);
    }
}
