/*
 * A head-customisation entry that holds one of a face, hair or skin config, chosen by the type
 * string given to Init. On load it fetches the owning SetHeadUI and puts that config's icon on its
 * UITexture, either from Resources or, for non-local hair, through LoadManager. A click stores the
 * index in the GlobeData field for that category and tells SetHeadUI which config is shown. It
 * then applies the face, hair or skin to the character and shows the selection marker.
 */
using System;

using UnityEngine;

/// <summary>
///style表跟hair面部皮肤表
/// 
/// </summary>
public class HeadItem : BaseUI, ISelectIcon
{
    //脸
    public Config faceCfg;
    public Config hairCfg;
    //皮肤
    public Config skinCfg;
    private UITexture tex;

    //下标
    private int subscripts;

    private Transform selectIcon;

    private SetHeadUI setHeadUI;

    public override void OnInit()
    {
       
    }
	
	
    public override void OnLoad()
    {
        setHeadUI = TSingleton<UIManager>.Instance.GetOpenUI<SetHeadUI>(EnumUIType.SETROLEPROPERTYUI);
        tex = this.GetComponent<UITexture>();
        EventManager.Instance.OnClick(gameObject, OnClickItem);
        // Init leaves at most one config non-null, so the first non-null config decides where the
        // icon comes from.
        if (faceCfg!=null)
        {
            GetIcon(Resources.Load("HeadPrefab/"+faceCfg.imgUrl)as Texture);
        }
        else if (hairCfg != null)
        {
            // Hair whose DataType marks it as local loads from the Hair/Icon folder by mainImg.
            // Any other hair is fetched by imgUrl and arrives through the asset-bundle overload of
            // GetIcon.
            if(hairCfg.DataType=="本地")
            {
                GetIcon(Resources.Load("Hair/Icon/" + hairCfg.mainImg) as Texture);
            }
            else
            {
                LoadManager.Instance.LoadIcon(hairCfg.imgUrl, GetIcon);
            }
        }
        else if (skinCfg != null)
        {
            GetIcon(Resources.Load("RoleTex/"+skinCfg.imgUrl) as Texture);
        }
    }

	/// <summary>
	/// Uses the first texture in the downloaded bundle, if there is one. It then unloads the bundle
	/// with false, so the texture already assigned stays loaded.
	/// </summary>
	private void GetIcon(ClothCfg cfg, WWW www)
    {
        Texture[] textures = www.assetBundle.LoadAllAssets<Texture>();
        if (textures.Length>0)
        {
            tex.mainTexture = textures[0];
        }
        www.assetBundle.Unload(false);
    }


    private void GetIcon(Texture icon)
    {
        tex.mainTexture = icon;
    }

    public void OpenSelectIcon()
    {
        selectIcon.gameObject.SetActive(true);
    }

    public void CloseSelectIcon()
    {
        selectIcon.gameObject.SetActive(false);
    }

    /// <summary>
    /// 获取textture
    /// </summary>
    /// <param name="texture"></param>
    private void GetTexture(Texture texture)
    {
        tex.mainTexture = texture;
    }

    private void OnClickItem(GameObject go)
    {
        if (faceCfg != null)
        {
            GlobeData.FaceSubscripts = subscripts;
            setHeadUI.SetShowType(faceCfg, null, null);
            TSingleton<HeadManager>.Instance.SetHead(faceCfg.model, faceCfg.texture);
        }
        else if (hairCfg != null)
        {
            GlobeData.HairSubscripts = subscripts;
            setHeadUI.SetShowType(null, hairCfg, null);
            DressManager.Instance.SetHair(hairCfg);
        }
        else if (skinCfg!=null)
        {
            // Any running skin carousel is stopped before a manual skin choice is applied.
            AutoSetSkin.Instance.CloseCarousel();
            
            GlobeData.SkinSubscripts = subscripts;
            setHeadUI.SetShowType(null, null, skinCfg);
            // The skin texture field is a comma-separated list whose first four parts go to
            // SetSkin in order, so "a,b,c,d" gives a, b, c, d. Fewer than four parts throws here.
            string[] skinParts = skinCfg.texture.Split(',');
            TSingleton<SkinManager>.Instance.SetSkin(skinParts[0], skinParts[1], skinParts[2], skinParts[3]);
        }
        else
        {
            
        }
        OpenSelectIcon();
    }

    private void GetSkinTex(ClothCfg cfg, WWW www)
    {
        Texture[] textures = www.assetBundle.LoadAllAssets<Texture>();
        TSingleton<SkinManager>.Instance.SetSkin(textures);
        www.assetBundle.Unload(false);
    }

    public void Init(Config cfg,string type,int subscripts)
    {
        
        // An unknown type leaves all three configs as they were, so the item keeps whatever it
        // held before.
        if(type=="face")
        {
            faceCfg = cfg;
            hairCfg = null;
            skinCfg = null;
        }
        else if (type=="hair")
        {
            faceCfg = null;
            hairCfg = cfg;
            skinCfg = null;
        }
        else if(type=="skin")
        {
            faceCfg = null;
            hairCfg = null;
            skinCfg = cfg;
        }
        else
        {
            
        }
        selectIcon = this.transform.FindChild("SelectIcon");
        this.subscripts = subscripts;
        
    }

    public override void Relace()
    {
        faceCfg = null;
        hairCfg = null;
        skinCfg = null;
    }
}
