/*
 * Represents one selectable background in a scene list. Init stores the config, the item's index
 * and the owning SceneUI, then loads the thumbnail: from an asset bundle when imgUrl is not "3d",
 * otherwise by downloading TexPathSkin plus mainImg. A click writes the index to
 * GlobeData.ScenesSubscripts, lets SceneUI update the selection, then applies a 2D or 3D
 * background.
 */
using UnityEngine;
using System.Collections;

public class SceneItem : BaseUI
{
    private SceneUI sceneUIScript;
    Config cfg;

    private UITexture itemTex;
    private Transform selectIcon;
    int subscripts=0;

    public override void OnInit()
    {
        TSingleton<EventManager>.Instance.OnClick(gameObject, ItemOnClick);
        itemTex = GetComponent<UITexture>();
        selectIcon = transform.FindChild("SelectIcon");
    }

    void ItemOnClick(GameObject go)
    {
        // An imgUrl of "3d" marks a 3D scene; both branches record the index and notify SceneUI
        // before changing the background.
        if (cfg.imgUrl != "3d")
        {
            GlobeData.ScenesSubscripts = subscripts;

            sceneUIScript.IfItemOnClick(this);

            TSingleton<LoadManager>.Instance.LoadIcon(cfg.texture, GetTex);
        }
        else
        {
            GlobeData.ScenesSubscripts = subscripts;

            sceneUIScript.IfItemOnClick(this);

            TSingleton<ScenesManager>.Instance.SetApp3DBG(cfg);
        }
    }

    //获取背景
    void GetTex(ClothCfg cfg, WWW www)
    {
       
        Texture[] texs = www.assetBundle.LoadAllAssets<Texture>();
        if (texs.Length > 0)
        {
            TSingleton<ScenesManager>.Instance.SetAppBG(texs[0]);
        }
        // Unload(false) frees the bundle but keeps the extracted texture, which the background
        // still uses.
        www.assetBundle.Unload(false);
    }

    //获取图标
    void GetIcon(ClothCfg cfg, WWW www)
    {
        Texture[] texs = www.assetBundle.LoadAllAssets<Texture>();
        if (texs.Length > 0)
        {
            itemTex.mainTexture = texs[0];
        }
        www.assetBundle.Unload(false);
    }

    /// <summary>
    /// Undoes the click registration made in OnInit.
    /// </summary>
    public override void Relace()
    {
        TSingleton<EventManager>.Instance.RemoveOnClick(gameObject, ItemOnClick);
    }

    public void Init(Config cfg, SceneUI script,int subscripts)
    {
        this.subscripts = subscripts;
        this.cfg = cfg;
        sceneUIScript = script;
        if (cfg.imgUrl != "3d")
        {
            TSingleton<LoadManager>.Instance.LoadIcon(cfg.imgUrl, GetIcon);
        }
        else
        {
            StartCoroutine(LoadIcon(cfg));
        }
    }

    IEnumerator LoadIcon(Config cfg)
    {
        WWW www = new WWW(TSingleton<LoadManager>.Instance.TexPathSkin + cfg.mainImg);
        yield return www;
        // On error the thumbnail stays unchanged and the error is only logged.
        if (string.IsNullOrEmpty(www.error))
        {
            itemTex.mainTexture = www.texture;
        }else{
            Debug.Log(www.error);
        }

    }

    public void OpenSelectIcon()
    {
        selectIcon.gameObject.SetActive(true);
    }
    public void CloseSelectIcon()
    {
        selectIcon.gameObject.SetActive(false);
    }
}
