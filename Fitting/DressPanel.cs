/*
 * Holds a static handle to its latest instance and wires two buttons. DressBtn asks
 * ExternalInteraction to open the phone fitting UI, closes all UI and hides this panel.
 * RefranceBtn is hidden at Start; when clicked, it reruns ConfigManager.Init and hides itself.
 */
using UnityEngine;

public class DressPanel : MonoBehaviour
{
    private static DressPanel instance;
    public static DressPanel Instance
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
    // Use this for initialization
    void Start()
    {
        TSingleton<EventManager>.Instance.OnClick(DressBtn, DressBtnOnClick);
        TSingleton<EventManager>.Instance.OnClick(RefranceBtn, RefraceBtnOnClick);
        RefranceBtn.SetActive(false);
    }
    private void RefraceBtnOnClick(GameObject go)
    {
        TSingleton<ConfigManager>.Instance.Init();
        go.SetActive(false);
    }
    private void DressBtnOnClick(GameObject go)
    {
        ExternalInteraction.Instance.UnityOpenPhoneFittingUI();
        TSingleton<UIManager>.Instance.CloseAllUI();
        this.gameObject.SetActive(false);
    }
    public GameObject DressBtn;
    public GameObject RefranceBtn;
}
