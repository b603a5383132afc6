/*
 * Main fitting screen: OnInit wires eight buttons through EventManager.OnClick, and ShowBtn greys
 * out the undress, share and shop buttons while DressManager reports no equipped items. Those
 * three click handlers then read the button's sprite name as its enabled state, showing a hint
 * instead of acting when it holds the grey sprite. OnLoad subscribes to DressManager's callback so
 * the buttons refresh after dressing changes, and it turns touch on one frame later; Relace
 * unsubscribes and turns touch off.
 */
using UnityEngine;
using System.Collections;

public class MainUI : BaseUI
{
    public UISprite RolePropertyBtn;
    public UISprite DressClothBtn;
    public UISprite SelectScenesBtn;
    public UISprite XieZhuangBtn;
    public UISprite FenXiangBtn;
    public UISprite DianBtn;
    public UISprite WuTaiBtn;
    public UISprite ReturnBtn;
    /// <summary>
    /// Whether OnClickShowPriceUISwicth last opened the price screen; it starts false.
    /// </summary>
    bool priceUIOpen;
    private GameObject dressPanel;//获得换装UI
    public override EnumUIType GetUIType()
    {
        return EnumUIType.MAINUI;
    }
    public override void OnInit()
    {
        TSingleton<EventManager>.Instance.OnClick(RolePropertyBtn.gameObject, OnClickRolePropertyBtn);
        TSingleton<EventManager>.Instance.OnClick(DressClothBtn.gameObject, OnClickDressClothBtn);
        TSingleton<EventManager>.Instance.OnClick(SelectScenesBtn.gameObject, OnClickSelectScenesBtn);
        TSingleton<EventManager>.Instance.OnClick(XieZhuangBtn.gameObject, OnClickXieZhuangBtn);
        TSingleton<EventManager>.Instance.OnClick(FenXiangBtn.gameObject, OnClickFenXiangBtn);
        TSingleton<EventManager>.Instance.OnClick(DianBtn.gameObject, OnClickDianBtn);
        TSingleton<EventManager>.Instance.OnClick(WuTaiBtn.gameObject, OnClickWuTaiBtn);
        TSingleton<EventManager>.Instance.OnClick(ReturnBtn.gameObject, OnClickReturnBtn);
        // Sets the button sprites once at start, before any dressing callback arrives.
        StartCoroutine(ShowBtnAfterFrame());
    }
    public override void OnLoad()
    {
        StartCoroutine(Waiting());
        DressManager.Instance.callBackForMainUI += Instance_callBackForMainUI;
    }

    IEnumerator Waiting()
    {
        yield return null;
        // Set one frame after OnLoad rather than inside it.
        TouchHandle.Instance.TouchSwicth = true;
    }

    private void Instance_callBackForMainUI(object obj)
    {
        StartCoroutine(ShowBtnAfterFrame());
    }
    IEnumerator ShowBtnAfterFrame()
    {
        // Yielding a number waits a single frame, the same as yielding null, so ShowBtn reads the
        // equip count on the next frame.
        yield return 2;
        ShowBtn();
    }
    public void ShowBtn()
    {
        // The sprite names set here are the ones the click handlers compare against, so renaming a
        // sprite means changing both places.
        if (DressManager.Instance.GetEquipCount() > 0)
        {
            XieZhuangBtn.spriteName = "卸装";

            FenXiangBtn.spriteName = "分享";

            DianBtn.spriteName = "shop";
        }
        else
        {
            XieZhuangBtn.spriteName = "卸装（灰）";

            FenXiangBtn.spriteName = "分享（灰）";

            DianBtn.spriteName = "shop_gray";
        }
    }
    void OnClickFenXiangBtn(GameObject go)//进入分享界面
    {
        // Sharing needs both GlobeData.IsScreenshot and IsDress; if either is false the click does
        // nothing and shows no message.
        if (!GlobeData.IsScreenshot) return;
        if (!DressManager.Instance.IsDress) return;
        if (FenXiangBtn.spriteName != "分享")
        {
            ShowMsgUI.Instance.ShowMsg("请穿好衣服哦！", 1f, Vector3.zero);
            return;
        }
        // The capture runs as a coroutine on ExternalInteraction, not on this UI, and receives the
        // photo rectangle and MAINUI as the caller type.
        ExternalInteraction.Instance.StartCoroutine(GlobeData.CaptureScreenshot(GlobeData.PhotoRect, GetUIType()));
    }
    void OnClickDianBtn(object go)//去换购
    {
        if (!DressManager.Instance.IsDress) return;
        if (DianBtn.spriteName != "shop")
        {
            ShowMsgUI.Instance.ShowMsg("请穿好衣服哦！", 1f, Vector3.zero);
            return;
        }
        DressManager.Instance.SendShopID();
    }
    void OnClickXieZhuangBtn(GameObject go)//点击了卸妆
    {
        if (!DressManager.Instance.IsDress) return;
        if (XieZhuangBtn.spriteName != "卸装")
        {
            ShowMsgUI.Instance.ShowMsg("请穿好衣服哦！", 1f, Vector3.zero);
            return;
        }
        // ClothManager restores the body before DressManager clears the equipment.
        ClothManager.Instance.ClothDressBodyOld();
        DressManager.Instance.ClearEquip();  
    }
    void OnClickShowPriceUISwicth(GameObject go)//点击了显示价格按钮
    {
        if (!DressManager.Instance.IsDress) return;
        // Toggles: the first click opens SHOWPRICEUI, and the next closes every UI except MAINUI.
        if (!priceUIOpen)
        {
            TSingleton<UIManager>.Instance.OpenUI(EnumUIType.SHOWPRICEUI);
            priceUIOpen = true;
        }
        else
        {
            TSingleton<UIManager>.Instance.CloseAllUIButDontCloseByType(EnumUIType.MAINUI);
            priceUIOpen = false;
        }
    }
    void OnClickWuTaiBtn(GameObject go)
    {
        if (!DressManager.Instance.IsDress) return;
        // Disables the TouchHandle component itself before loading WalkScene; TouchSwicth is left
        // unchanged.
        TouchHandle.Instance.enabled = false;
        UnityEngine.SceneManagement.SceneManager.LoadSceneAsync("WalkScene");

    }
    void OnClickSelectScenesBtn(GameObject go)//点击了选择场景按钮
    {
        if (!DressManager.Instance.IsDress) return;
        TSingleton<UIManager>.Instance.CloseAllUI();
        TSingleton<UIManager>.Instance.OpenUI(EnumUIType.SCENEUI);
    }

    void OnClickDressClothBtn(GameObject go)//点击了换装按钮
    {
        // Asks the phone side to open its fitting UI, then closes every Unity UI, MAINUI included.
        ExternalInteraction.Instance.UnityOpenPhoneFittingUI();
        TSingleton<UIManager>.Instance.CloseAllUI();
    }
    void OnClickRolePropertyBtn(GameObject go)//点击了形象设置按钮
    {
        TSingleton<UIManager>.Instance.CloseAllUI();
        TSingleton<UIManager>.Instance.OpenUI(EnumUIType.SETROLEPROPERTYUI);
    }
    void OnClickReturnBtn(GameObject go)
    {
        ExternalInteraction.Instance.MainUIReturnBtnOnClick();
    }
    public override void Relace()
    {
        // Unsubscribing here stops DressManager from calling into this UI after it is released.
        DressManager.Instance.callBackForMainUI -= Instance_callBackForMainUI;
        TouchHandle.Instance.TouchSwicth = false;
    }
}
