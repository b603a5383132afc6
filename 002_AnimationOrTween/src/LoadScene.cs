using UnityEngine;

/// <summary>
/// 加载场景
/// </summary>
public class LoadScene : MonoBehaviour {

    void Start()
    {
        // The asset bundle cache is limited to 500 * 1024 * 1024 = 524288000 bytes.
        Caching.maximumAvailableDiskSpace = 500 * 1024 * 1024;
        GetDontDestroyObject();
        DontDestroyOnLoad(GlobeData.DontDestroyObject);

        TSingleton<UIManager>.Instance.OpenUI(EnumUIType.LOADUI);
    }

    /// <summary>
    /// 用于游戏过程中场景载入时保存不会被销毁的物体
    /// </summary>
    static void GetDontDestroyObject()
    {
        GlobeData.DontDestroyObject = GameObject.Find("DontDestoryObject");
        if (GlobeData.DontDestroyObject != null)
        {

        }
        else
        {
            // This retries at once with no frame yield, so if the object is missing it recurses
            // until the stack overflows.
            GetDontDestroyObject();
        }
    }

}
