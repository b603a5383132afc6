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
        if (GlobeData.DontDestroyObject == null) return;
        DontDestroyOnLoad(GlobeData.DontDestroyObject);

        TSingleton<UIManager>.Instance.OpenUI(EnumUIType.LOADUI);
    }

    /// <summary>
    /// 用于游戏过程中场景载入时保存不会被销毁的物体
    /// </summary>
    void GetDontDestroyObject()
    {
        GlobeData.DontDestroyObject = GameObject.Find("DontDestoryObject");
        if (GlobeData.DontDestroyObject != null)
        {

        }
        else
        {
            // Not there yet: Start runs again through Invoke, after this frame's updates, and
            // looks once more; the frames go on meanwhile.
            Invoke("Start", 0);
        }
    }

}
