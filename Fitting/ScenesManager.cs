//===============================
//描    述：场景环境管理
//===============================
using UnityEngine;

public class ScenesManager : TSingleton<ScenesManager>
{
    /// <summary> 平面场景的面片 </summary>
    MeshRenderer appBG;
    /// <summary> 立体背景场景的父对象 </summary>
    Transform BG3D;
    /// <summary>
    /// 背景实例地图
    /// </summary>
    public Texture instanceTexture;

    public ScenesManager()
    {
        // The lookup runs while the singleton is being built, so AppBG and 3DScene must already be
        // in the loaded scene.
        InitBGObj();
    }

    /// <summary>
    /// 初始化场景
    /// </summary>
    public void InitBGObj()
    {
        // Game.Awake calls this again because a new scene load replaces these objects and leaves
        // the old references stale.
        appBG = GameObject.Find("AppBG").GetComponent<MeshRenderer>();
        BG3D = GameObject.Find("3DScene").transform;
    }

    /// <summary>
    /// 设置平面场景
    /// </summary>
    public void SetAppBG(Texture tex)
    {
        Game.Instance.SetBGActive(EnumBGType.普通背景);
        Destory3DScene();
        appBG.material.mainTexture = tex;
        // The texture is kept so that Game.Awake can put it back on the new background after a
        // scene reload.
        instanceTexture = tex;
    }

    /// <summary>
    /// 设置3D场景
    /// </summary>
    /// <param name="cfg">场景配置</param>
    public void SetApp3DBG(Config cfg)
    {
        Game.Instance.SetBGActive(EnumBGType.立体背景);
        for (int i = 0; i < BG3D.childCount; i++)
        {
            // If the requested model is already loaded, nothing is rebuilt; the match is by object
            // name, which is set below.
            if (BG3D.GetChild(i).name == cfg.model)
            {
                return;
            }
        }
        Destory3DScene();

        GameObject obj = GameObject.Instantiate(Resources.Load(cfg.model) as GameObject);
        obj.name = cfg.model;
        obj.transform.parent = BG3D;
        obj.transform.localPosition = Vector3.zero;
    }


    /// <summary>
    /// 清空场景物体
    /// </summary>
    public void Destory3DScene()
    {
        for (int i = 0; i < BG3D.childCount; i++)
        {
            // Destroy is deferred to the end of the frame, so the old children still count toward
            // childCount during this frame.
            Object.Destroy(BG3D.GetChild(i).gameObject);
        }
    }
}
