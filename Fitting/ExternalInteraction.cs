using UnityEngine;

/// <summary>
/// 与手机端交互：Unity 调用手机 / 手机调用 Unity (UnitySendMessage 到 ExternalInteraction 物体)
/// </summary>
public class ExternalInteraction : MonoBehaviour
{
    private static ExternalInteraction instance;
    public static ExternalInteraction Instance
    {
        get { return instance; }
    }

    void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// 调用手机端 currentActivity 的方法
    /// </summary>
    void CallPhone(string methodName, params object[] args)
    {
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
        jo.Call(methodName, args);
    }

    #region Unity 调用手机
    /// <summary> 初始化完成 </summary>
    public void UnityCallPhoneInitOver()
    {
        CallPhone("UnityCallPhoneInitOver");
    }

    /// <summary> 向手机要用户，手机以 PhoneCallUnitySetUser 回答 </summary>
    public void UnityGetUserByPhone()
    {
        CallPhone("UnityGetUserByPhone");
    }

    /// <summary> 打开手机换装界面 </summary>
    public void UnityOpenPhoneFittingUI()
    {
        CallPhone("UnityOpenPhoneFittingUI");
    }

    /// <summary> 返回 </summary>
    public void MainUIReturnBtnOnClick()
    {
        CallPhone("MainUIReturnBtnOnClick");
    }

    /// <summary> 店铺 </summary>
    public void MainUIDianBtnOnClick(string brandId)
    {
        CallPhone("MainUIDianBtnOnClick", brandId);
    }

    /// <summary> 商品详情 </summary>
    public void UnityOpenPhoneProductDetailsUI(string skuId)
    {
        CallPhone("UnityOpenPhoneProductDetailsUI", skuId);
    }

    /// <summary> 分享截图 </summary>
    public void UnityCallPhoneShare(string path)
    {
        CallPhone("UnityCallPhoneShare", path);
    }
    #endregion

    #region 手机调用 Unity
    public void PhoneCallUnitySetUser(string user)
    {
        GlobeData.User = user;
    }

    public void PhoneCallUnityDress(string json)
    {
        DressManager.Instance.AddListJosn(json);
        DressManager.Instance.GetOneEquip_20161208(json);
    }

    public void PhoneCallUnityCloseFittingUI()
    {
        TSingleton<UIManager>.Instance.OpenUI(EnumUIType.MAINUI);
    }
    #endregion
}
