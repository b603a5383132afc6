using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// 全局数据
/// </summary>
public static class GlobeData
{
    #region 服务器地址
    public static string ServerUrl = "http://server.example:8271/";
    public static string SceneConfigUrl = ServerUrl + "scene/config";
    public static string SkuidToServerUrl = ServerUrl + "u/saveTried/v1.0/";
    public static string GetClothManagerDataUrl = ServerUrl + "phone101.json";
    public static string AppConfigUrl = ServerUrl + "app/config";
    public static string GetAppConfigFunctionName = "getAppConfig";
    public static string PlatformStr = "android";
    public static string LineSever = ServerUrl;
    public static string LineSeverFace = ServerUrl + "face/";
    #endregion

    public static string User;
    public static bool IsInit;
    public static bool TestSwicth;
    public static GameObject DontDestroyObject;

    #region 身材 (cm)
    public static float BaseRoleShenGao = 170, BaseRoleShenGaoMax = 190, BaseRoleShenGaoMin = 150;
    public static float BaseRoleXiongWei = 90, BaseRoleXiongWeiMax = 110, BaseRoleXiongWeiMin = 70;
    public static float BaseRoleYaoWei = 70, BaseRoleYaoWeiMax = 90, BaseRoleYaoWeiMin = 50;
    public static float BaseRoleTunWei = 95, BaseRoleTunWeiMax = 115, BaseRoleTunWeiMin = 75;

    public static float RoleShenGao = BaseRoleShenGao, RoleShenGaoMax = BaseRoleShenGaoMax, RoleShenGaoMin = BaseRoleShenGaoMin;
    public static float RoleXiongWei = BaseRoleXiongWei, RoleXiongWeiMax = BaseRoleXiongWeiMax, RoleXiongWeiMin = BaseRoleXiongWeiMin;
    public static float RoleYaoWei = BaseRoleYaoWei, RoleYaoWeiMax = BaseRoleYaoWeiMax, RoleYaoWeiMin = BaseRoleYaoWeiMin;
    public static float RoleTunWei = BaseRoleTunWei, RoleTunWeiMax = BaseRoleTunWeiMax, RoleTunWeiMin = BaseRoleTunWeiMin;

    //用户身材，未取到时为标准身材
    public static float UserShenGao = BaseRoleShenGao, UserXiongWei = BaseRoleXiongWei, UserYaoWei = BaseRoleYaoWei, UserTunWei = BaseRoleTunWei;

    //进入精确面板时保存，退出时还原
    public static float oldHeight, oldHeightMax, oldHeightMin;
    public static float oldXiongWei, oldXiongWeiMax, oldXiongWeiMin;
    public static float oldYaoWei, oldYaoWeiMax, oldYaoWeiMin;
    public static float oldTunWei, oldTunWeiMax, oldTunWeiMin;
    public static Vector3 RoleScale;
    public static List<float> listBSValue = new List<float>();

    public static float HeightSliderValue, XiongWeiSliderValue, YaoWeiSliderValue, TunWeiSliderValue;
    #endregion

    #region 界面选中项
    public static string OnceOpenSunPanel = "hair";
    public static int HairSubscripts, FaceSubscripts, SkinSubscripts, FigureSubscripts, ScenesSubscripts;
    #endregion

    #region 网格
    public static SkinnedMeshRenderer BaseMesh;
    public static List<Vector3> ListBaseMeshVer3 = new List<Vector3>();
    public static List<Vector3> LerpList = new List<Vector3>();

    /// <summary>
    /// 烘焙当前基础网格，记录每个顶点相对初始顶点的偏移
    /// </summary>
    public static void InitLerp()
    {
        Mesh tempMesh = new Mesh();
        BaseMesh.BakeMesh(tempMesh);
        LerpList.Clear();
        Vector3[] temp = tempMesh.vertices;
        for (int i = 0; i < temp.Length; i++)
        {
            LerpList.Add(temp[i] - ListBaseMeshVer3[i]);
        }
    }
    #endregion

    #region 截图
    public static bool IsScreenshot = true;
    public static Rect PhotoRect = new Rect(0, 0, Screen.width, Screen.height);
    public static Texture OccTex;

    /// <summary>
    /// 截图：关闭界面、显示分享背景，帧末读屏存 photo.png，再打开界面并通知手机
    /// </summary>
    public static IEnumerator CaptureScreenshot(Rect rect, EnumUIType type)
    {
        IsScreenshot = false;
        TSingleton<UIManager>.Instance.CloseAllUI();
        if (Game.Instance != null)
        {
            Game.Instance.OpenPhotoBG();
        }
        yield return new WaitForEndOfFrame();

        Texture2D tex = new Texture2D((int)rect.width, (int)rect.height);
        tex.ReadPixels(rect, 0, 0);
        tex.Apply();
        string path = Application.persistentDataPath + "/photo.png";
        File.WriteAllBytes(path, tex.EncodeToPNG());
        OccTex = tex;

        if (Game.Instance != null)
        {
            Game.Instance.ClosePhotoBG();
        }
        TSingleton<UIManager>.Instance.OpenUI(type);
        TSingleton<UIManager>.Instance.OpenUI(EnumUIType.OCCUI);
        ExternalInteraction.Instance.UnityCallPhoneShare(path);
        IsScreenshot = true;
    }
    #endregion
}
