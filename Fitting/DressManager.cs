/*
 * Dresses a character model with downloaded garments, accessories and hair, keeping every worn
 * piece as a child of fixed attach points. A JSON item description enters through
 * GetOneEquip_20161208 and becomes a ClothCfg. Its subcategory picks either an accessory handler
 * or the garment path. Garments load either one bundle through NewDress, which a timeout watches,
 * or a texture bundle and a mesh bundle in parallel; the step counter tracks the second case until
 * both halves are back and InstaceCloth builds the item. IsDress is false while a request is in
 * flight, and the paths that finish or abandon it set it back to true. Category numbers decide
 * which Equip slot a garment takes and which worn items are removed as mutually exclusive. Each
 * new piece receives the role's animation clips and is restarted on the idle clip together with
 * the rest.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using LitJson;
using System.Text;
public class DressManager : MonoBehaviour
{
    /// <summary>
    /// Category codes. The JSON "category" field carries each member's numeric value as a string,
    /// so 上衣 is "1" and 套装2 is "53". GetCorrespondingPosition and CalculationMutexCloth both depend
    /// on this numbering, so inserting a member shifts every later code.
    /// </summary>
    public enum ClothTypeEnum
    {
        MIN = 0,            // 最小值
        上衣 = 1,
        裙子,
        裤子,

        风衣,
        大衣,//(半身裙，长裙，衣裙套装，短裙，包臀裙，百褶裙，皮裙，吊带裙，礼服，婚纱，套装1，套装2
        背心,
        棉服,
        羽绒服,
        小西装,
        马甲,
        皮草,
        皮衣,
        T恤,
        针织衫,
        衬衫,
        短外套,//16
        大码女装,
        卫衣,
        雪纺衫,
        长袖衬衫,
        针织开衫,
        打底衫,
        牛仔外套,
        运动衣,
        蕾丝衫,
        连衣裙,//26            //(半身裙,长裙,衣裙套装,短裙,包臀裙,百褶裙,皮裙,吊带裙,礼服,婚纱,套装1,套装2)
        半身裙,//27        //(风衣,大衣,连衣裙,衣裙套装)
        长裙,//28            //(风衣,大衣,连衣裙,衣裙套装)
        衣裙套装,//29        //(半身裙,长裙,短裙,包臀裙,百褶裙,皮裙,吊带裙,礼服,婚纱,套装1,套装2)
        短裙,                //(风衣,大衣,连衣裙,衣裙套装)
        包臀裙,              //(风衣,大衣,连衣裙,衣裙套装)
        百褶裙,              //(风衣,大衣,连衣裙,衣裙套装)
        皮裙,                //(风衣,大衣,连衣裙,衣裙套装)
        吊带裙,              //(风衣,大衣,连衣裙,衣裙套装)
        礼服,                //(风衣,大衣,连衣裙,衣裙套装)
        婚纱,
        牛仔裤,
        短裤,
        高腰裤,
        小脚铅笔裤,
        哈伦裤,
        阔腿裤,
        七分裤,
        连体裤,
        加绒裤,
        正装裤,
        打底裤,
        休闲裤,
        运动裤,
        背带裤,
        铅笔裤,
        套装1,
        套装2,
        MAX                   // 最大值
    }
    /// <summary>
    /// Seconds the single-bundle download in NewDress may run before IsTimeout abandons the request
    /// and closes the loading UI.
    /// </summary>
    private const float LOAD_TIME_OUT = 20;//网格加载超时时间(秒)
    /// <summary>
    /// Assigned in Awake, so whichever DressManager wakes last becomes Instance.
    /// </summary>
    private static DressManager instance;
    public static DressManager Instance
    {
        get { return instance; }
    }
    public delegate void CallBackDress();
    public CallBackDress callBackDress;//加载完回掉
    /// <summary>
    /// Six attach points, filled in InitDressManager. In this file slot 3 takes upper-body and
    /// one-piece garments, slot 4 lower garments and slot 5 shoes. IsRepeat, HideAllCloth,
    /// ShowAllCloth and SendShopID read only child 0 of a slot.
    /// </summary>
    public Transform[] Equip;//装备位置集合

    private Transform role;
    private Material clothMaterial;

    public Transform HairPos;
    public delegate void CallBackForMainUI(object obj);
    /// <summary>
    /// Raised with a null argument after ClearEquip and after a two-bundle garment has been
    /// dressed; subscribers receive no data and must query this manager themselves.
    /// </summary>
    public event CallBackForMainUI callBackForMainUI;
    public delegate void CallBackXieZhuang();
    /// <summary>
    /// Raised only by ClearEquip, after every slot has been emptied.
    /// </summary>
    public event CallBackXieZhuang callBackXieZhuang;
    private List<ClothCfg> nowEquipList;

    private delegate void DelegateEquip(ClothCfg cfg);

    public List<ClothCfg> WillLoadQueue;
    public ClothCfg OnLoadEquip;
    public Texture[] OnLoadEquipTex;
    public GameObject[] OnLoadEquipMesh;
    public ClothCfg NowTransFormCloth;
    /// <summary>
    /// Set false when NewDress starts its download and true as soon as the request returns. This
    /// lets IsTimeout tell a finished download from a stalled one even on branches that never
    /// cancel the invoke.
    /// </summary>
    private bool downloadReturned;
    /// <summary>
    /// Counts finished halves of a two-bundle garment load. It is reset to 0 per request, and
    /// LoadTexture_20161209 and LoadMesh_20161208 each add one, so AssetIsOver builds only at 2.
    /// </summary>
    private int step;
    /// <summary>
    /// Holds the URL of the latest SkuIdToServer request.
    /// </summary>
    private string saveTried;
    private Vector3[] arrNoSetFore;


    /// <summary>
    /// Busy flag, set false by GetOneEquip_20161208. DressAcc refuses to start while it is false.
    /// Any new early return in a load path must set it back to true, or later accessory requests
    /// through DressAcc stay blocked.
    /// </summary>
    public bool IsDress = true;
    /// <summary>
    /// AddListJosn replaces the whole contents on each call, so this holds at most the latest JSON
    /// string.
    /// </summary>
    private List<string> listJson = new List<string>();
    void Awake()
    {
        instance = this;
    }
    // Use this for initialization
    void Start()
    {
        InitDressManager();
    }
    /// <summary>
    /// Needs Role.Instance and TouchHandle.Instance to exist already. The role's child 1 must have
    /// at least six children, or GetChild throws.
    /// </summary>
    public void InitDressManager()
    {
        WillLoadQueue = new List<ClothCfg>();
        HairPos = Role.Instance.RoleHairPos;
        role = TouchHandle.Instance.transform;
        Transform clothTransform = role.GetChild(1);
        // The order of this array defines the slot indices used everywhere else; for example,
        // index 3 from GetCorrespondingPosition means the fourth child.
        this.Equip = new Transform[] { clothTransform.GetChild(0), clothTransform.GetChild(1), clothTransform.GetChild(2), clothTransform.GetChild(3), clothTransform.GetChild(4), clothTransform.GetChild(5) };
        // Template only: garments receive a new Material copied from it, so changing one garment's
        // texture leaves the others unchanged.
        clothMaterial = Resources.Load("Material/ClothMaterial") as Material;
    }

    /// <summary>
    /// Linear search over 上衣 to 套装2. It returns the member whose value equals index, or MAX when
    /// index is outside 1 to 53; for example, 27 gives 半身裙 and 0 gives MAX.
    /// </summary>
    public ClothTypeEnum GetClothTypeEnum(int index)
    {
        #region 根据索引查找枚举
        ClothTypeEnum getType = ClothTypeEnum.MAX;
        for (int i = (int)ClothTypeEnum.上衣; i < (int)ClothTypeEnum.MAX; i++)
        {
            if (index == i)
            {
                getType = (ClothTypeEnum)i;
            }
        }
        #endregion
        return getType;
    }

    /// <summary>
    /// Single-bundle garment load, used when the config has no separate texture URL.
    /// LoadEquipAssets_20161208 starts it by name so that IsTimeout can stop it with
    /// StopCoroutine("NewDress").
    /// </summary>
    public IEnumerator NewDress(ClothCfg cfg)
    {
        // Prefixes GlobeData.LineSever to cfg.model, while the two-bundle path uses the model URL
        // as given. The version is fixed at 1, so a bundle already cached under this URL is
        // reused.
        WWW www = WWW.LoadFromCacheOrDownload(GlobeData.LineSever + cfg.model, 1);
        downloadReturned = false;
        // IsTimeout fires after LOAD_TIME_OUT seconds. It acts only if the download has not
        // returned (downloadReturned still false) and dressing is still pending (IsDress false).
        Invoke("IsTimeout", LOAD_TIME_OUT);
        yield return www;
        // Set immediately after the request returns, so a late IsTimeout call does nothing; this
        // also covers the no-assets branch, which ends without CancelInvoke.
        downloadReturned = true;
        if (string.IsNullOrEmpty(www.error))
        {
            // Only the first GameObject in the bundle is dressed; any others are ignored.
            GameObject[] arr = www.assetBundle.LoadAllAssets<GameObject>();
            if (arr.Length > 0)
            {
                NewSetCloth(arr[0], cfg);
            }
            else
            {
                Debug.Log("NewDress no found assets");
                IsDress = true;
                UIManager.Instance.CloseLoadingUI();
            }
            // Unload(false) releases the bundle but keeps the assets loaded from it, so the
            // instance built in NewSetCloth stays intact.
            www.assetBundle.Unload(false);
        }
        else
        {
            IsDress = true;
            CancelInvoke("IsTimeout");
            UIManager.Instance.CloseLoadingUI();
            ShowMsgUI.Instance.ShowMsg("下载错误，请稍后再试！", 1f, Vector3.zero);
        }
        www.Dispose();
        // Frees assets left without references once the bundle and the previous outfit have been
        // dropped.
        Resources.UnloadUnusedAssets();
    }

    /// <summary>
    /// Scheduled once per NewDress call, LOAD_TIME_OUT seconds after the download starts. Both
    /// guards must hold, so a download that has returned, or a request that has already ended, is
    /// left alone.
    /// </summary>
    private void IsTimeout()
    {
        if (!downloadReturned && !this.IsDress)
        {
            // StopCoroutine with a string stops only coroutines started with the same string,
            // which is why the garment path starts NewDress by name.
            StopCoroutine("NewDress");
            IsDress = true;
            UIManager.Instance.CloseLoadingUI();
            ShowMsgUI.Instance.ShowMsg("网络超时，请稍后再试！", 1f, Vector3.zero);
        }
    }

    /// <summary>
    /// Builds a whole outfit from one bundle. ClearEquip empties every slot first, so the new
    /// object replaces all worn garments rather than only the conflicting ones, and it is parented
    /// to slot 3.
    /// </summary>
    void NewSetCloth(GameObject go, ClothCfg cfg)
    {
        ClothManager.Instance.ClothDressBodyOld();
        // ClearEquip also raises callBackXieZhuang and callBackForMainUI, so listeners see the
        // outfit removed before the new one is added.
        ClearEquip();


        GameObject obj = Instantiate(go);
        AddAnim(obj.transform);
        // ClothItem carries the config that IsRepeat, CalculationMutexCloth and SendShopID later
        // read back from worn items.
        obj.AddComponent<ClothItem>();
        obj.GetComponent<ClothItem>().cfg = cfg;
        obj.AddComponent<AnimEventSendSpin>();

        SkinnedMeshRenderer[] skms = obj.GetComponentsInChildren<SkinnedMeshRenderer>();
        if (skms.Length <= 0)
        {
            ShowMsgUI.Instance.ShowMsg("加载模型渲染错误！", 1f, Vector3.zero);
        }
        bool pastFirst = false;
        foreach (var skm in skms)
        {
            // Renderer object names are cut to their first two underscore-separated parts, so
            // "top_body_v2" becomes "top_body". A name without an underscore makes sArr[1] throw.
            string[] sArr = skm.gameObject.name.Split('_');
            skm.gameObject.name = sArr[0] + "_" + sArr[1];
            // Only the first renderer in hierarchy order gets ClothControl.
            if (!pastFirst)
            {
                skm.gameObject.AddComponent<ClothControl>();
            }
            if (string.IsNullOrEmpty(skm.sharedMesh.name))
            {
                ShowMsgUI.Instance.ShowMsg("加载衣服网格错误！", 1f, Vector3.zero);
            }
            // Keeps the bundle's own texture while the renderer's material is replaced with a
            // fresh copy of clothMaterial.
            Texture overrideTexture = skm.sharedMaterial.mainTexture;
            skm.sharedMaterial = new Material(clothMaterial);
            skm.sharedMaterial.mainTexture = overrideTexture;
            // Reading skm.material makes Unity create a material instance for this renderer, so
            // the shader change stays local to it.
            skm.material.shader = Shader.Find("Unlit/UVShader");

            pastFirst = true;
        }
        // Rotation and scale are set before parenting. Assigning transform.parent keeps the world
        // transform, so the garment keeps the role's orientation and size under the slot.
        obj.transform.rotation = role.rotation;
        obj.transform.localScale = Role.Instance.transform.localScale;
        obj.transform.parent = Equip[3];
        // Restarts idle on every animated part, including the new garment, so all parts start on
        // the same frame.
        SetAnimByName(RoleAnimContorller.Instance.Idle);
        ClothManager.Instance.ClothDressOld();
        ClothManager.Instance.ClothDressLevel();
        UIManager.Instance.CloseLoadingUI();
        // The SKU report runs as a coroutine hosted on ExternalInteraction, so stopping coroutines
        // on this component does not cancel it.
        ExternalInteraction.Instance.StartCoroutine(SkuIdToServer(cfg.user, cfg.skuId));
        IsDress = true;
        // The timeout is cancelled on success; downloadReturned would already make it do nothing.
        CancelInvoke("IsTimeout");
       
    }
    /// <summary>
    /// Returns the categories to take off when an item of typeValue is put on, or null when nothing
    /// conflicts. Every case that only breaks, and any value outside the enum, yields null. For
    /// example, 半身裙 (27) lists 风衣, 大衣, 连衣裙 and 衣裙套装.
    /// </summary>
    public List<ClothTypeEnum> GetClothMutexType(int typeValue)
    {
        List<ClothTypeEnum> clothEnumList = null;
        switch ((ClothTypeEnum)typeValue)
        {
            case ClothTypeEnum.MIN:
                break;
            case ClothTypeEnum.上衣:
                break;
            case ClothTypeEnum.裙子:
                break;
            case ClothTypeEnum.裤子:
                break;
            case ClothTypeEnum.风衣:
                // 风衣 removes 上衣, 裙子, every upper-body category, all dresses and skirts and both
                // suits, but neither 裤子 nor any trousers.
                clothEnumList = GetListByArr(new ClothTypeEnum[] { ClothTypeEnum.上衣, ClothTypeEnum.裙子, ClothTypeEnum.大衣, ClothTypeEnum.背心, ClothTypeEnum.棉服, ClothTypeEnum.羽绒服, ClothTypeEnum.小西装, ClothTypeEnum.马甲, ClothTypeEnum.皮草, ClothTypeEnum.皮衣, ClothTypeEnum.T恤, ClothTypeEnum.针织衫, ClothTypeEnum.衬衫, ClothTypeEnum.短外套, ClothTypeEnum.大码女装, ClothTypeEnum.卫衣, ClothTypeEnum.雪纺衫, ClothTypeEnum.长袖衬衫, ClothTypeEnum.针织开衫, ClothTypeEnum.打底衫, ClothTypeEnum.牛仔外套, ClothTypeEnum.运动衣, ClothTypeEnum.蕾丝衫, ClothTypeEnum.连衣裙, ClothTypeEnum.半身裙, ClothTypeEnum.长裙, ClothTypeEnum.衣裙套装, ClothTypeEnum.短裙, ClothTypeEnum.包臀裙, ClothTypeEnum.百褶裙, ClothTypeEnum.皮裙, ClothTypeEnum.吊带裙, ClothTypeEnum.礼服, ClothTypeEnum.婚纱, ClothTypeEnum.套装1, ClothTypeEnum.套装2 });
                break;
            case ClothTypeEnum.大衣:
                // 大衣 and 连衣裙 share this list, categories 27 to 36 plus both suits, so no
                // upper-body piece is removed.
                clothEnumList = GetListByArr(new ClothTypeEnum[] { ClothTypeEnum.半身裙, ClothTypeEnum.长裙, ClothTypeEnum.衣裙套装, ClothTypeEnum.短裙, ClothTypeEnum.包臀裙, ClothTypeEnum.百褶裙, ClothTypeEnum.皮裙, ClothTypeEnum.吊带裙, ClothTypeEnum.礼服, ClothTypeEnum.婚纱, ClothTypeEnum.套装1, ClothTypeEnum.套装2 });
                break;
            case ClothTypeEnum.背心:
                break;
            case ClothTypeEnum.棉服:
                break;
            case ClothTypeEnum.羽绒服:
                break;
            case ClothTypeEnum.小西装:
                break;
            case ClothTypeEnum.马甲:
                break;
            case ClothTypeEnum.皮草:
                break;
            case ClothTypeEnum.皮衣:
                break;
            case ClothTypeEnum.T恤:
                break;
            case ClothTypeEnum.针织衫:
                break;
            case ClothTypeEnum.衬衫:
                break;
            case ClothTypeEnum.短外套:
                break;
            case ClothTypeEnum.大码女装:
                break;
            case ClothTypeEnum.卫衣:
                break;
            case ClothTypeEnum.雪纺衫:
                break;
            case ClothTypeEnum.长袖衬衫:
                break;
            case ClothTypeEnum.针织开衫:
                break;
            case ClothTypeEnum.打底衫:
                break;
            case ClothTypeEnum.牛仔外套:
                break;
            case ClothTypeEnum.运动衣:
                break;
            case ClothTypeEnum.蕾丝衫:
                break;
            case ClothTypeEnum.连衣裙:
                clothEnumList = GetListByArr(new ClothTypeEnum[] { ClothTypeEnum.半身裙, ClothTypeEnum.长裙, ClothTypeEnum.衣裙套装, ClothTypeEnum.短裙, ClothTypeEnum.包臀裙, ClothTypeEnum.百褶裙, ClothTypeEnum.皮裙, ClothTypeEnum.吊带裙, ClothTypeEnum.礼服, ClothTypeEnum.婚纱, ClothTypeEnum.套装1, ClothTypeEnum.套装2 });
                break;
            case ClothTypeEnum.半身裙:
                // The skirt-like cases 27, 28 and 30 to 35 all use this same four-entry list.
                clothEnumList = GetListByArr(new ClothTypeEnum[] { ClothTypeEnum.风衣, ClothTypeEnum.大衣,ClothTypeEnum.连衣裙,ClothTypeEnum.衣裙套装});
                break;
            case ClothTypeEnum.长裙:
                clothEnumList = GetListByArr(new ClothTypeEnum[] { ClothTypeEnum.风衣, ClothTypeEnum.大衣, ClothTypeEnum.连衣裙, ClothTypeEnum.衣裙套装 });
                break;
            case ClothTypeEnum.衣裙套装:
                // Same as the 大衣 list minus 衣裙套装 itself.
                clothEnumList = GetListByArr(new ClothTypeEnum[] {  ClothTypeEnum.半身裙, ClothTypeEnum.长裙, ClothTypeEnum.短裙, ClothTypeEnum.包臀裙, ClothTypeEnum.百褶裙, ClothTypeEnum.皮裙, ClothTypeEnum.吊带裙, ClothTypeEnum.礼服, ClothTypeEnum.婚纱, ClothTypeEnum.套装1, ClothTypeEnum.套装2 });
                break;
            case ClothTypeEnum.短裙:
                clothEnumList = GetListByArr(new ClothTypeEnum[] { ClothTypeEnum.风衣, ClothTypeEnum.大衣,ClothTypeEnum.连衣裙,ClothTypeEnum.衣裙套装});
                break;
            case ClothTypeEnum.包臀裙:
                clothEnumList = GetListByArr(new ClothTypeEnum[] { ClothTypeEnum.风衣, ClothTypeEnum.大衣, ClothTypeEnum.连衣裙, ClothTypeEnum.衣裙套装 });
                break;
            case ClothTypeEnum.百褶裙:
                clothEnumList = GetListByArr(new ClothTypeEnum[] { ClothTypeEnum.风衣, ClothTypeEnum.大衣, ClothTypeEnum.连衣裙, ClothTypeEnum.衣裙套装 });
                break;
            case ClothTypeEnum.皮裙:
                clothEnumList = GetListByArr(new ClothTypeEnum[] { ClothTypeEnum.风衣, ClothTypeEnum.大衣, ClothTypeEnum.连衣裙, ClothTypeEnum.衣裙套装 });
                break;
            case ClothTypeEnum.吊带裙:
                clothEnumList = GetListByArr(new ClothTypeEnum[] { ClothTypeEnum.风衣, ClothTypeEnum.大衣, ClothTypeEnum.连衣裙, ClothTypeEnum.衣裙套装 });
                break;
            case ClothTypeEnum.礼服:
                clothEnumList = GetListByArr(new ClothTypeEnum[] { ClothTypeEnum.风衣, ClothTypeEnum.大衣, ClothTypeEnum.连衣裙, ClothTypeEnum.衣裙套装 });
                break;
            case ClothTypeEnum.婚纱:
                break;
            case ClothTypeEnum.牛仔裤:
                break;
            case ClothTypeEnum.短裤:
                break;
            case ClothTypeEnum.高腰裤:
                break;
            case ClothTypeEnum.小脚铅笔裤:
                break;
            case ClothTypeEnum.哈伦裤:
                break;
            case ClothTypeEnum.阔腿裤:
                break;
            case ClothTypeEnum.七分裤:
                break;
            case ClothTypeEnum.连体裤:
                break;
            case ClothTypeEnum.加绒裤:
                break;
            case ClothTypeEnum.正装裤:
                break;
            case ClothTypeEnum.打底裤:
                break;
            case ClothTypeEnum.休闲裤:
                break;
            case ClothTypeEnum.运动裤:
                break;
            case ClothTypeEnum.背带裤:
                break;
            case ClothTypeEnum.铅笔裤:
                break;
            case ClothTypeEnum.套装1:
                // Each suit lists every category from 上衣 to 铅笔裤 plus the other suit but not
                // itself. A second copy of the same suit is therefore removed by CloseCloth on
                // slot 3, not by this list.
                clothEnumList = GetListByArr(new ClothTypeEnum[] { ClothTypeEnum.上衣, ClothTypeEnum.裙子, ClothTypeEnum.裤子, ClothTypeEnum.风衣, ClothTypeEnum.大衣, ClothTypeEnum.背心, ClothTypeEnum.棉服, ClothTypeEnum.羽绒服, ClothTypeEnum.小西装, ClothTypeEnum.马甲, ClothTypeEnum.皮草, ClothTypeEnum.皮衣, ClothTypeEnum.T恤, ClothTypeEnum.针织衫, ClothTypeEnum.衬衫, ClothTypeEnum.短外套, ClothTypeEnum.大码女装, ClothTypeEnum.卫衣, ClothTypeEnum.雪纺衫, ClothTypeEnum.长袖衬衫, ClothTypeEnum.针织开衫, ClothTypeEnum.打底衫, ClothTypeEnum.牛仔外套, ClothTypeEnum.运动衣, ClothTypeEnum.蕾丝衫, ClothTypeEnum.连衣裙, ClothTypeEnum.半身裙, ClothTypeEnum.长裙, ClothTypeEnum.衣裙套装, ClothTypeEnum.短裙, ClothTypeEnum.包臀裙, ClothTypeEnum.百褶裙, ClothTypeEnum.皮裙, ClothTypeEnum.吊带裙, ClothTypeEnum.礼服, ClothTypeEnum.婚纱,ClothTypeEnum.牛仔裤,ClothTypeEnum.短裤,ClothTypeEnum.高腰裤,ClothTypeEnum.小脚铅笔裤,ClothTypeEnum.哈伦裤,ClothTypeEnum.阔腿裤,ClothTypeEnum.七分裤,ClothTypeEnum.连体裤,ClothTypeEnum.加绒裤,ClothTypeEnum.正装裤,ClothTypeEnum.打底裤,ClothTypeEnum.休闲裤,ClothTypeEnum.运动裤,ClothTypeEnum.背带裤,ClothTypeEnum.铅笔裤, ClothTypeEnum.套装2
                });
                break;
            case ClothTypeEnum.套装2:
                clothEnumList = GetListByArr(new ClothTypeEnum[] { ClothTypeEnum.上衣, ClothTypeEnum.裙子, ClothTypeEnum.裤子, ClothTypeEnum.风衣, ClothTypeEnum.大衣, ClothTypeEnum.背心, ClothTypeEnum.棉服,
                ClothTypeEnum.羽绒服, ClothTypeEnum.小西装, ClothTypeEnum.马甲, ClothTypeEnum.皮草, ClothTypeEnum.皮衣, ClothTypeEnum.T恤, ClothTypeEnum.针织衫, 
                ClothTypeEnum.衬衫, ClothTypeEnum.短外套, ClothTypeEnum.大码女装, ClothTypeEnum.卫衣, ClothTypeEnum.雪纺衫, ClothTypeEnum.长袖衬衫, ClothTypeEnum.针织开衫,
                ClothTypeEnum.打底衫, ClothTypeEnum.牛仔外套, ClothTypeEnum.运动衣, ClothTypeEnum.蕾丝衫, ClothTypeEnum.连衣裙, ClothTypeEnum.半身裙, ClothTypeEnum.长裙, 
                ClothTypeEnum.衣裙套装, ClothTypeEnum.短裙, ClothTypeEnum.包臀裙, ClothTypeEnum.百褶裙, ClothTypeEnum.皮裙, ClothTypeEnum.吊带裙, ClothTypeEnum.礼服,
                ClothTypeEnum.婚纱,ClothTypeEnum.牛仔裤,ClothTypeEnum.短裤,ClothTypeEnum.高腰裤,ClothTypeEnum.小脚铅笔裤,ClothTypeEnum.哈伦裤,ClothTypeEnum.阔腿裤,ClothTypeEnum.七分裤,ClothTypeEnum.连体裤,ClothTypeEnum.加绒裤,ClothTypeEnum.正装裤,ClothTypeEnum.打底裤,ClothTypeEnum.休闲裤,ClothTypeEnum.运动裤,ClothTypeEnum.背带裤,ClothTypeEnum.铅笔裤,
                ClothTypeEnum.套装1
                });
                break;
            case ClothTypeEnum.MAX:
                break;
            default:
                break;
        }
        return clothEnumList;
    }

    /// <summary>
    /// Copies the params array into a new list, so each GetClothMutexType call returns a fresh list
    /// that the caller may change.
    /// </summary>
    List<ClothTypeEnum> GetListByArr(params ClothTypeEnum[] typeArr)
    {
        List<ClothTypeEnum> returnTypeArr = new List<ClothTypeEnum>();
        for (int i = 0; i < typeArr.Length; i++)
        {
            returnTypeArr.Add(typeArr[i]);
        }
        return returnTypeArr;
    }

    /// <summary>
    /// 卸掉换装物品和与换装物品有排斥关系的物品
    /// </summary>
    private void CalculationMutexCloth()
    {
        // Items are collected during the scan and destroyed afterwards, so the component arrays
        // being scanned stay valid. NowTransFormCloth must already hold the incoming item, and its
        // category must be a decimal integer string, or int.Parse throws.
        List<GameObject> ObjList = new List<GameObject>();

        List<ClothTypeEnum> mutexList = GetClothMutexType(int.Parse(NowTransFormCloth.category));
        if (mutexList == null)
        {
            return;
        }
        for (int i = 0; i < mutexList.Count; i++)
        {
            for (int j = 0; j < Equip.Length; j++)
            {

                if (Equip[j].childCount > 0)
                {
                    // Every ClothItem below the slot is checked, not only child 0, and each worn
                    // item's category must also parse as an integer.
                    ClothItem[] clothItemArr = Equip[j].GetComponentsInChildren<ClothItem>();
                    for (int k = 0; k < clothItemArr.Length; k++)
                    {
                        if (int.Parse(clothItemArr[k].cfg.category) == (int)mutexList[i])
                        {
                            ObjList.Add(clothItemArr[k].gameObject);
                        }
                    }
                }
            }
        }
        for (int i = ObjList.Count - 1; i >= 0; i--)
        {
            // DestroyImmediate removes the objects at once, so the slot contents seen afterwards
            // by CloseCloth and ClothManager already exclude them.
            DestroyImmediate(ObjList[i]);
        }
        // ClothManager is refreshed here without the incoming item, and again in InstaceCloth once
        // that item is parented.
        ClothManager.Instance.ClothDressOld();
        ClothManager.Instance.ClothDressLevel();
    }

    /// <summary>
    /// 获得json并添加到队列
    /// </summary>
    public void AddListJosn(string json)
    {
        // Clearing before adding means the list never builds a backlog; only the most recent JSON
        // is kept.
        listJson.Clear();
        listJson.Add(json);
    }
    /// <summary>
    /// 获得一件饰品 角色必须为全身
    /// </summary>
    public void GetOneEquip_20161208(string json)
    {
        // Marks the request as in flight before anything can fail. For example, a subcategory of
        // "项链" leads to IfTypeIsXiangLian, while "包" ends below with the flag reset and nothing
        // loaded.
        IsDress = false;
        step = 0;

        // Frees unreferenced assets and managed garbage from earlier outfits before new bundles
        // arrive; both calls run on every request.
        Resources.UnloadUnusedAssets();
        GC.Collect();
       
        ClothCfg cfg = GetClothCfgByJson(json);
        if (cfg == null)
        {
            IsDress = true;
            UIManager.Instance.CloseLoadingUI();
            return;
        }
        // cfg.name holds the JSON "subcategory" value, not the category number.
        DelegateEquip func = LoadLogic(cfg.name);
        if (func != null)
        {
            func(cfg);
        }
        else
        {
            // Reached only for "包", the one subcategory for which LoadLogic returns null.
            IsDress = true;
        }
    }
    /// <summary>
    /// 根据json 获得服饰配置信息
    /// </summary>
    private ClothCfg GetClothCfgByJson(string json)
    {
        // Surrounding whitespace is trimmed before LitJson parses the text.
        JsonData jsonData = JsonMapper.ToObject(json.Trim());
        ClothCfg cfg = new ClothCfg();

        // All nine keys are required. The first missing one is logged and shown on screen, and the
        // whole config is rejected even if only brandId is absent.
        string[] keyArr = { "category", "subcategory", "skuId", "dealPrice", "texture", "model", "user", "mutex" ,"brandId"};

        for (int i = 0; i < keyArr.Length; i++)
        {
            if (!ConfigManager.JsonDataContainsKey(jsonData, keyArr[i]))
            {
                Debug.Log("no found key:  " + keyArr[i]);
                ShowMsgUI.Instance.ShowMsg("no found key:  " + keyArr[i], 1.0f, Vector3.zero);
                return null;
            }
        }
        cfg.category = jsonData["category"].ToString();
        // Values are taken with ToString, so a numeric category 27 and the string "27" both give
        // "27". "subcategory" becomes name and "dealPrice" becomes price.
        cfg.name = jsonData["subcategory"].ToString();
        cfg.skuId = jsonData["skuId"].ToString();
        cfg.price = jsonData["dealPrice"].ToString();
        cfg.texture = jsonData["texture"].ToString();
        cfg.model = jsonData["model"].ToString();
        cfg.user = jsonData["user"].ToString();
        cfg.mutex = jsonData["mutex"].ToString();
        cfg.brandId = jsonData["brandId"].ToString();
        return cfg;
    }
    /// <summary>
    /// 判断时候是重复穿戴
    /// </summary>
    private bool IsRepeat(ClothCfg cfg)
    {
        // Compares skuId against child 0 of every slot and assumes each such child has a
        // ClothItem. The loop does not stop at the first match, but the result is the same.
        bool repeat = false;
        for (int i = 0; i < Equip.Length; i++)
        {
            if (Equip[i].childCount > 0)
            {
                ClothItem cloth = Equip[i].GetChild(0).GetComponent<ClothItem>();
                if (cloth.cfg.skuId == cfg.skuId)
                {
                    repeat = true;
                }
            }
        }
        return repeat;
    }
    /// <summary>
    /// 操作附属品加载逻辑的方法
    /// </summary>
    private DelegateEquip LoadLogic(string name)
    {
        // Any subcategory not listed takes the garment path. "包" returns null, so nothing loads.
        DelegateEquip func = LoadEquipAssets_20161208;
        switch (name)//(类型名)
        {
            case "眼镜":
                func = IfTypeIsYanJing;
                break;
            case "项链":
                func = IfTypeIsXiangLian;
                break;
            case "耳环":
                func = IfTypeIsErHuan;
                break;
            case "包":
                func = null;
                break;
            default:
                break;
        }
        return func;
    }
    /// <summary>
    /// 判断是否是眼镜
    /// 加载眼镜
    /// </summary>
    private void IfTypeIsYanJing(ClothCfg cfg)
    {
        // Toggle rule: selecting the glasses already worn (same skuId) takes them off, and any
        // other glasses are downloaded and replace them in InstanceGlasses.
        if (Role.Instance.ClassesPos.childCount > 0)  //判断是则判断是否时相同的物品
        {
            if (Role.Instance.ClassesPos.GetComponentInChildren<ClothItem>().cfg.skuId == cfg.skuId)  //判断是则卸载
            {
                // MyDestroy uses deferred Destroy, so the old glasses remain a child until the end
                // of the frame.
                MyDestroy(Role.Instance.ClassesPos);
                IsDress = true;
                ShowMsgUI.Instance.ShowMsg("卸掉眼镜", 1f, Vector3.zero);
            }
            else
            {
                // Accessory downloads run on ExternalInteraction and set IsDress back to true
                // themselves when they finish or fail; no loading UI is shown for them.
                ExternalInteraction.Instance.StartCoroutine(GetAcc(cfg)); //不是则加载新物品
            }
        }
        else
        {
            ExternalInteraction.Instance.StartCoroutine(GetAcc(cfg));
        }
    }
    /// <summary>
    /// 判断是否是项链
    /// 加载项链
    /// </summary>
    private void IfTypeIsXiangLian(ClothCfg cfg)
    {
        // Same toggle rule as the glasses, applied at Role.Instance.NeckPos.
        if (Role.Instance.NeckPos.childCount > 0)  //判断是则判断是否时相同的物品
        {
            if (Role.Instance.NeckPos.GetComponentInChildren<ClothItem>().cfg.skuId == cfg.skuId) //判断是则卸载
            {
                MyDestroy(Role.Instance.NeckPos);
                IsDress = true;
                ShowMsgUI.Instance.ShowMsg("卸掉项链", 1f, Vector3.zero);
            }
            else
            {
                ExternalInteraction.Instance.StartCoroutine(GetAcc(cfg)); //不是则加载新物品
            }
        }
        else
        {
            ExternalInteraction.Instance.StartCoroutine(GetAcc(cfg));
        }
    }
    /// <summary>
    /// 判断是否是耳环
    /// 加载耳环
    /// </summary>
    private void IfTypeIsErHuan(ClothCfg cfg)
    {
        // Same toggle rule, applied at Role.Instance.EarringsPos.
        if (Role.Instance.EarringsPos.childCount > 0)  //判断是则判断是否时相同的物品
        {
            if (Role.Instance.EarringsPos.GetComponentInChildren<ClothItem>().cfg.skuId == cfg.skuId)
            {
                MyDestroy(Role.Instance.EarringsPos);  //判断是则卸载
                IsDress = true;
                ShowMsgUI.Instance.ShowMsg("卸掉耳环", 1f, Vector3.zero);
            }
            else
            {
                ExternalInteraction.Instance.StartCoroutine(GetAcc(cfg)); //不是则加载新物品
            }
        }
        else
        {
            ExternalInteraction.Instance.StartCoroutine(GetAcc(cfg));
        }
    }

    /// <summary>
    /// 加载物品
    /// </summary>
    /// <param name="cfg"></param>
    private void LoadEquipAssets_20161208(ClothCfg cfg)
    {
        // The duplicate check comes first, so selecting a garment that is already worn shows a
        // message instead of downloading it again.
        if (IsRepeat(cfg))   //检查是否重复穿戴
        {
            IsDress = true;
            UIManager.Instance.CloseLoadingUI();
            ShowMsgUI.Instance.ShowMsg("请勿重复穿戴！", 1f, Vector3.zero);
            return;
        }
        if (string.IsNullOrEmpty(cfg.model))   //检查是否返回模型地址
        {
            IsDress = true;
            UIManager.Instance.CloseLoadingUI();
            ShowMsgUI.Instance.ShowMsg("数据错误，请尝试其它服装！", 1f, Vector3.zero);
            return;
        }
        #region 穿戴with模型
        // An empty texture URL selects the single-bundle path, where the model bundle brings its
        // own textures. Otherwise the texture and mesh bundles download in parallel.
        if (string.IsNullOrEmpty(cfg.texture))   //判断是否返回错误 返回不为空则是是否是套装
        {
            UIManager.Instance.OpenLoadingUI();
            // Started by name so IsTimeout can stop it; the two-bundle path below has no timeout.
            StartCoroutine("NewDress", cfg);
        }
        else  // 不为空则去加载贴图
        {
            UIManager.Instance.OpenLoadingUI();
            ClothAsset asset = new ClothAsset(cfg);
            // Both coroutines share one ClothAsset and the step counter, and whichever finishes
            // second triggers the build in AssetIsOver.
            StartCoroutine(LoadTexture_20161209(asset));
            StartCoroutine(LoadMesh_20161208(asset));
        }
        #endregion
    }

    private IEnumerator LoadTexture_20161209(ClothAsset asset)
    {
        // The version is fixed at 1, so a texture bundle cached under this URL is reused rather
        // than downloaded again.
        WWW tex = WWW.LoadFromCacheOrDownload(asset.ClothConfig.texture, 1);
        yield return tex;
        if (string.IsNullOrEmpty(tex.error))
        {
            Texture[] arrTex = tex.assetBundle.LoadAllAssets<Texture>();
            if (arrTex.Length > 0)
            {
                // Only the first texture in the bundle is used.
                asset.ClothTexture = arrTex[0];
            }
            else
            {
                ShowMsgUI.Instance.ShowMsg("资源包里缺少贴图", 1f, Vector3.zero);
            }
            tex.assetBundle.Unload(false);
            tex.Dispose();
        }
        else
        {
            ShowMsgUI.Instance.ShowMsg("贴图资源加载失败", 1f, Vector3.zero);
            tex.Dispose();
            tex = null;
        }
        // Incremented on success and on failure alike, so a failed half still counts toward 2 and
        // AssetIsOver can report which half is missing.
        step++;
        AssetIsOver(asset);
    }

    private IEnumerator LoadMesh_20161208(ClothAsset asset)
    {
        WWW mesh = WWW.LoadFromCacheOrDownload(asset.ClothConfig.model, 1);
        yield return mesh;
        if (string.IsNullOrEmpty(mesh.error))
        {
            GameObject[] arrMesh = mesh.assetBundle.LoadAllAssets<GameObject>();
            if (arrMesh.Length > 0)
            {
                asset.ClothMesh = arrMesh[0];
            }
            else
            {
                ShowMsgUI.Instance.ShowMsg("资源包里缺少网格", 1f, Vector3.zero);
            }
            mesh.assetBundle.Unload(false);
            mesh.Dispose();
        }
        else
        {
            ShowMsgUI.Instance.ShowMsg("网格资源加载失败", 1f, Vector3.zero);
            mesh.Dispose();
            mesh = null;
        }
        step++;
        AssetIsOver(asset);
    }
    private void AssetIsOver(ClothAsset asset)
    {
        // meshName is the last '/' segment of the model URL; for example, "bundles/coat.unity3d"
        // gives "coat.unity3d". It is used only in the failure messages.
        string meshName = string.Empty;
        string[] arrstr = asset.ClothConfig.model.Split('/');
        if (arrstr.Length > 0)
        {
            meshName = arrstr[arrstr.Length - 1];
        }
        // At step 1 the other half is still downloading and nothing happens. At 2 the mesh is
        // checked before the texture, so if both failed only the mesh message appears here.
        if (step == 2)
        {
            if (asset.ClothMesh == null)
            {
                ShowMsgUI.Instance.ShowMsg(meshName + "网格加载失败", 1f, Vector3.zero);
                UIManager.Instance.CloseLoadingUI();
                IsDress = true;
                return;
            }
            if (asset.ClothTexture == null)
            {
                ShowMsgUI.Instance.ShowMsg(meshName + "贴图加载失败", 1f, Vector3.zero);
                UIManager.Instance.CloseLoadingUI();
                IsDress = true;
                return;
            }
            // Builds the garment, then restarts idle so the new piece moves in step, then closes
            // the loading UI and notifies listeners.
            InstaceCloth(asset.ClothConfig, asset.ClothTexture, asset.ClothMesh);
            SetAnimByName(RoleAnimContorller.Instance.Idle);
            UIManager.Instance.CloseLoadingUI();
            if (callBackForMainUI != null)
            {
                callBackForMainUI(null);
            }
            IsDress = true;
        }
    }
    /// <summary>
    /// 初始化模型
    /// </summary>
    private void InstaceCloth(ClothCfg cfg, Texture tex, GameObject mesh)
    {
      
        // Must be set before CalculationMutexCloth, which reads the incoming category from this
        // field.
        NowTransFormCloth = cfg;

        CalculationMutexCloth();
        GameObject go = Instantiate(mesh);
        AddAnim(go.transform);
        go.AddComponent<ClothItem>();
        var cloth = go.GetComponent<ClothItem>();
        go.AddComponent<AnimEventSendSpin>();
        cloth.cfg = cfg;
        // The mesh prefab must contain a SkinnedMeshRenderer. Only the first one found is
        // retextured, offset by SetMesh and given ClothControl.
        SkinnedMeshRenderer skm = go.GetComponentInChildren<SkinnedMeshRenderer>();

        skm.sharedMaterial = new Material(clothMaterial);
        skm.sharedMaterial.mainTexture = tex;
        go.transform.rotation = role.rotation;
        skm.material.shader = Shader.Find("Unlit/UVShader");

        // The slot comes from the category, for example "27" gives 4 and "34" gives 3; the
        // category must be "1" to "53" for a slot to be found.
        int index = GetCorrespondingPosition(cfg.category);
        // Clears everything in the target slot, including items not on the mutex list, so a
        // garment slot holds one item after this.
        CloseCloth(Equip[index]);
        // Scale is set before parenting because assigning the parent keeps the world scale.
        go.transform.localScale = Role.Instance.transform.localScale;
        go.transform.parent = Equip[index];
        // Vertex offsets are applied once the garment is in its slot.
        SetMesh(skm);
       
        skm.gameObject.AddComponent<ClothControl>();
        ClothManager.Instance.ClothDressOld();
        ClothManager.Instance.ClothDressLevel();
        ExternalInteraction.Instance.StartCoroutine(SkuIdToServer(cfg.user, cfg.skuId));
        Debug.Log(mesh);
    }

    public void ClearEquip()
    {
        // This while loop needs DestroyImmediate: the child leaves the hierarchy at once, so
        // childCount drops. With deferred Destroy, childCount would not change and the loop would
        // not end.
        for (int i = 0; i < Equip.Length; i++)
        {
            while (Equip[i].childCount > 0)
            {
                Equip[i].GetChild(0).gameObject.SetActive(false);
                DestroyImmediate(Equip[i].GetChild(0).gameObject);
            }
        }
        if (callBackXieZhuang!=null)
        {
            callBackXieZhuang();
        }
        if (callBackForMainUI != null)
        {
            callBackForMainUI(null);
        }
    }

    private void AddAnim(Transform trans)
    {
        // Adds every clip from Role.Instance.listAnimClip under its own name, so
        // SetAnimByTransAndName can play the same clip names on garments as on the body.
        Animation anim = trans.GetComponent<Animation>();
        if (anim == null)
        {
            trans.gameObject.AddComponent<Animation>();
            anim = trans.GetComponent<Animation>();
        }
        for (int i = 0; i < Role.Instance.listAnimClip.Count; i++)
        {
            anim.AddClip(Role.Instance.listAnimClip[i], Role.Instance.listAnimClip[i].name);
        }
    }

    public bool JudgeIsDressBag()
    {
        // True when any child of Role.Instance.bag is active in the hierarchy; the loop does not
        // stop early.
        bool isDressBag = false;
        for (int i = 0; i < Role.Instance.bag.childCount; i++)
        {
            if (Role.Instance.bag.GetChild(i).gameObject.activeInHierarchy)
            {
                isDressBag = true;
            }
        }
        return isDressBag;
    }

    public void SetAnimByName(string animName)
    {
        string suffix = animName + GetShoesHighOrLow() + GetWhetherThereIsAPackage();

        // Restarts the same clip on the head, the body animation object, every garment slot and
        // Role.Instance.testShoseAnimi, so all parts begin together.
        SetAnimByTransAndName(animName, Role.Instance.HeadPos);
        SetAnimByTransAndName(animName, Role.Instance.RoleAnima.transform);
        for (int i = 0; i < Equip.Length; i++)
        {
            SetAnimByTransAndName(animName, Equip[i]);
        }
         SetAnimByTransAndName(animName, Role.Instance.testShoseAnimi.transform);
    }
    /// <summary>
    /// 根据trans设置动画
    /// </summary>
    public void SetAnimByTransAndName(string animName, Transform trans)
    {
        // GetComponentsInChildren returns only components on active objects, so hidden garments
        // are skipped. Stop before Play makes clips that were mid-cycle restart from the start.
        Animation[] animArr = trans.GetComponentsInChildren<Animation>();
        for (int i = 0; i < animArr.Length; i++)
        {
            animArr[i].Stop();
            animArr[i].Play(animName);
        }
    }

    private string GetWhetherThereIsAPackage()
    {
        // Returns null without a Role instance, "_you" when any bag child is active, and "_wu"
        // otherwise. For example, with an active bag and animName "idle", SetAnimByName builds
        // "idle_gao_you".
        if (!Role.Instance)
        {
            return null;
        }
        for (int i = 0; i < Role.Instance.bag.childCount; i++)
        {
            if (Role.Instance.bag.GetChild(i).gameObject.activeInHierarchy)
            {
                return "_you";
            }
        }
        return "_wu";
    }

    private string GetShoesHighOrLow()
    {
        // Returns the constant "_gao" whatever is worn.
        return "_gao";
    }

    /// <summary>
    /// 取得模板网格 
    /// 计算顶点偏移值
    /// 获得新网格
    /// 设置新网格为新的模型网格
    /// </summary>
    /// <param name="clothMesh"></param>
    public void SetMesh(SkinnedMeshRenderer clothMesh, int count = 0)
    {
        // Each vertex moves by the LerpList entry indexed by the integer part of its second UV
        // channel; for example, uv2.x = 3.0 adds LerpList[3]. uv2 must cover every vertex, and
        // each index must fall within LerpList.
        Vector3[] arrDatum = clothMesh.sharedMesh.vertices;
        Vector3[] arrNewVertices = new Vector3[clothMesh.sharedMesh.vertexCount];
        for (int i = 0; i < arrDatum.Length; i++)
        {
            // The cast truncates, so 3.9 also selects entry 3.
            int useIndex = (int)clothMesh.sharedMesh.uv2[i].x;
            arrNewVertices[i] = arrDatum[i] + new Vector3(GlobeData.LerpList[useIndex].x, GlobeData.LerpList[useIndex].y, GlobeData.LerpList[useIndex].z);
        }

        // Writes into sharedMesh, so every renderer using this mesh asset sees the offset, and
        // running SetMesh twice on the same mesh adds the offsets twice.
        clothMesh.sharedMesh.vertices = arrNewVertices;
        // Bounds are recalculated so that culling uses the moved vertices.
        clothMesh.sharedMesh.RecalculateBounds();
    }

    private string GetMeshName(string url)
    {
        // Takes the text between the last '-' and the last '.'; for example,
        // "bundles/cloth-skirt.unity3d" gives "skirt". A URL without any '.' makes the index -1
        // and throws.
        string[] strArr = url.Split('.');
        string[] strArr2 = strArr[strArr.Length - 2].Split('-');
        return strArr2[strArr2.Length - 1];
    }

    public void DressAcc(ClothCfg cfg)
    {
        // Reads IsDress without changing it; GetAcc sets it to true when it ends.
        if (IsDress)
        {
            ExternalInteraction.Instance.StartCoroutine(GetAcc(cfg));
        }
        else
        {
            Debug.Log("资源加载未完成 无法加载新的物品！");
        }
    }

    /// <summary>
    /// 从资源服加载装备
    /// </summary>
    private IEnumerator GetAcc(ClothCfg cfg)
    {
        // Only the file name of each URL is kept and appended to LoadManager.Instance.TexPathFace;
        // for example, a texture "a/b/glass_tex" loads TexPathFace + "glass_tex".
        string[] arrtex = cfg.texture.Split('/');
        string[] arrmodel = cfg.model.Split('/');
        string strtex = arrtex[arrtex.Length - 1];
        string strmodel = arrmodel[arrmodel.Length - 1];
        // new WWW does not use the bundle cache that LoadFromCacheOrDownload uses. The texture and
        // the model load one after the other, not in parallel.
        WWW spTex = new WWW((LoadManager.Instance.TexPathFace + strtex).Trim());
        yield return spTex;

        if (spTex.error == null)
        {
            Texture[] arrTex = spTex.assetBundle.LoadAllAssets<Texture>();
            WWW spModel = new WWW((LoadManager.Instance.TexPathFace + strmodel).Trim());
            yield return spModel;

            if (spModel.error == null)
            {
                GameObject[] arrModel = spModel.assetBundle.LoadAllAssets<GameObject>();
                // Only the first texture and first model are used. The bundles are unloaded with
                // false afterwards, which keeps the accessory already instantiated.
                AddAccToRole(new ClothAssetData(arrTex[0], arrModel[0], cfg));
            }
            else
            {
                Debug.Log(spModel.error);
                // When the model fails, the texture bundle that was already opened is unloaded
                // before returning.
                spTex.assetBundle.Unload(false);
                spTex.Dispose();
                spModel.Dispose();
                IsDress = true;
                yield break;
            }
            spTex.assetBundle.Unload(false);
            spTex.Dispose();
            spModel.assetBundle.Unload(false);
            spModel.Dispose();
        }
        else
        {
            Debug.Log(spTex.error);
            spTex.Dispose();
            IsDress = true;
            yield break;
        }
    }

    /// <summary>
    /// 根据资源类型添加到角色和隐藏的模型
    /// </summary>
    private void AddAccToRole(ClothAssetData acc)
    {
        // Dispatches on the subcategory name. In this file "鞋" arrives only through DressAcc,
        // because LoadLogic sends it down the garment path. Unknown names load nothing but still
        // reset the busy flag.
        if (acc.cfg.name == "鞋")
        {
            InstanceShose(acc);
        }
        else if (acc.cfg.name == "眼镜")
        {
            InstanceGlasses(acc);
        }
        else if (acc.cfg.name == "项链")
        {
            InstanceNecklace(acc);
        }
        else if (acc.cfg.name == "耳环")
        {
            InstanceEarrings(acc);
        }
        else
        {

        }
        IsDress = true;
    }

    /// <summary>
    /// 销毁某个父物体下的子物体
    /// </summary>
    private void MyDestroy(Transform trans)
    {
        // Deferred Destroy, so children remain until the end of the frame; a caller that adds a
        // new child straight away briefly has both.
        for (int i = trans.childCount - 1; i >= 0; i--)
        {
            Destroy(trans.GetChild(i).gameObject);
        }
    }
    /// <summary>
    /// Pairs a downloaded texture and model with their config. CompareTo orders by cfg.level
    /// ascending, so sorting a list of these puts level 1 before level 3.
    /// </summary>
    public class ClothAssetData : IComparable<ClothAssetData>
    {
        public Texture texture;
        public GameObject mesh;
        public ClothCfg cfg;

        public ClothAssetData(Texture texture, GameObject mesh, ClothCfg cfg)
        {
            this.texture = texture;
            this.mesh = mesh;
            this.cfg = cfg;
        }

        #region IComparable实现
        public int CompareTo(ClothAssetData other)
        {
            return cfg.level.CompareTo(other.cfg.level);
        }
        #endregion
    }

    /// <summary>
    /// Collects the two halves of a two-bundle garment; a property left null tells AssetIsOver
    /// which half failed.
    /// </summary>
    private class ClothAsset
    {
        public ClothAsset(ClothCfg cfg)
        {
            ClothConfig = cfg;
        }
        public ClothCfg ClothConfig { get; set; }
        public Texture ClothTexture { get; set; }
        public GameObject ClothMesh { get; set; }
    }

    /// <summary>
    /// 穿戴耳环
    /// </summary>
    /// <param name="acc"></param>
    private void InstanceEarrings(ClothAssetData acc)  //穿耳环
    {
        // Clears the earring point first, then parents the new earrings there.
        MyDestroy(Role.Instance.EarringsPos);
        GameObject go = Instantiate(acc.mesh);
        go.AddComponent<ClothItem>();
        go.GetComponent<ClothItem>().cfg = acc.cfg;
        // Scale is set before parenting because assigning the parent keeps the world scale.
        // Position and rotation are set after parenting, so they are relative to the attach point.
        go.transform.localScale = Role.Instance.transform.localScale;
        // Requires a MeshRenderer on the model's root. Changing sharedMaterial alters the material
        // that every instance of this model uses, not only this copy.
        MeshRenderer r = go.GetComponent<MeshRenderer>();
        r.sharedMaterial.shader = Shader.Find("Unlit/Transparent Cutout");
        r.sharedMaterial.mainTexture = acc.texture;
        go.transform.parent = Role.Instance.EarringsPos;
        go.transform.localPosition = new Vector3(1.425195f, 0.2704584f, 0);
        go.transform.localEulerAngles = new Vector3(10.4936f, -90.0001f, 179.9999f);
    }

    /// <summary>
    /// 穿鞋
    /// </summary>
    /// <param name="acc"></param>
    private void InstanceShose(ClothAssetData acc)  //穿鞋
    {
        GameObject go = Instantiate(acc.mesh);
        go.AddComponent<ClothItem>();
        go.GetComponent<ClothItem>().cfg = acc.cfg;
        go.transform.rotation = Role.Instance.transform.rotation;
        go.transform.localScale = Role.Instance.transform.localScale;
        // Requires a SkinnedMeshRenderer under the shoe model.
        SkinnedMeshRenderer skm = go.GetComponentInChildren<SkinnedMeshRenderer>();
        // Shoes get the role's clips and are restarted on idle with the rest, so they follow the
        // body's animation in slot 5.
        AddAnim(go.transform);
        skm.sharedMaterial.shader = Shader.Find("Unlit/Transparent Cutout");
        skm.sharedMaterial.mainTexture = acc.texture;
        go.transform.parent = Equip[5];
        SetAnimByName(RoleAnimContorller.Instance.Idle);
    }

    /// <summary>
    /// 穿眼镜
    /// </summary>
    /// <param name="acc"></param>
    private void InstanceGlasses(ClothAssetData acc) //穿眼镜
    {
        // Same steps as InstanceEarrings, on Role.Instance.ClassesPos with its own fixed local
        // pose.
        MyDestroy(Role.Instance.ClassesPos);
        GameObject go = Instantiate(acc.mesh);
        go.AddComponent<ClothItem>();
        go.GetComponent<ClothItem>().cfg = acc.cfg;
        go.transform.localScale = Role.Instance.transform.localScale;
        MeshRenderer r = go.GetComponent<MeshRenderer>();
        r.sharedMaterial.shader = Shader.Find("Unlit/Transparent Cutout");
        r.sharedMaterial.mainTexture = acc.texture;
        go.transform.parent = Role.Instance.ClassesPos;
        go.transform.localPosition = new Vector3(1.44f, 0.102f, -0.016f);  //爷爷
        go.transform.localEulerAngles = new Vector3(4.013541f, -89.52637f, 178.8716f);
    }

    /// <summary>
    /// 穿项链
    /// </summary>
    /// <param name="acc"></param>
    private void InstanceNecklace(ClothAssetData acc) //穿项链
    {
        // Same steps as InstanceEarrings, on Role.Instance.NeckPos with its own fixed local pose.
        MyDestroy(Role.Instance.NeckPos);
        GameObject go = Instantiate(acc.mesh);
        go.AddComponent<ClothItem>();
        go.GetComponent<ClothItem>().cfg = acc.cfg;
        go.transform.localScale = Role.Instance.transform.localScale;
        MeshRenderer r = go.GetComponent<MeshRenderer>();
        r.sharedMaterial.shader = Shader.Find("Unlit/Transparent Cutout");
        r.sharedMaterial.mainTexture = acc.texture;
        go.transform.parent = Role.Instance.NeckPos;
        go.transform.localPosition = new Vector3(1.358031f, 0.2295249f, 0);  //小男孩
        go.transform.localEulerAngles = new Vector3(8.855f, -90.0001f, 179.9999f);
    }

    public int GetEquipCount()
    {
        // Counts occupied slots out of the six; a slot with several children still counts once.
        int count = 0;
        for (int i = 0; i < Equip.Length; i++)
        {
            if (Equip[i].childCount > 0)
                count++;
        }
        return count;
    }

    private IEnumerator SkuIdToServer(string account, string skuId)
    {
        // Appends account, "/" and skuId to GlobeData.SkuidToServerUrl; for example, account "u1"
        // and skuId "100" append "u1/100".
        saveTried = GlobeData.SkuidToServerUrl + account + "/" + skuId;
        Dictionary<string, string> dicType;
        dicType = new Dictionary<string, string>();
        // Passing a body makes WWW send a POST. The body is the four UTF-8 bytes of the JSON
        // literal null, sent as application/json.
        byte[] data = System.Text.Encoding.UTF8.GetBytes("null");
        dicType.Add("Content-type", "application/json");
        WWW www = new WWW(saveTried, data, dicType);
        yield return www;
        // The outcome is only logged; a failed report leaves the worn garment and IsDress
        // unchanged.
        if (string.IsNullOrEmpty(www.error))
        {
            Debug.Log("保存skuid成功！");
        }
        else
        {
            Debug.Log(www.error);
        }
    }

    public void HideAllCloth()
    {
        ClothManager.Instance.ClothDressBodyOld();
        // Only child 0 of each slot is deactivated, and the objects are kept so that ShowAllCloth
        // can bring them back.
        for (int i = 0; i < Equip.Length; i++)
        {
            if (Equip[i].childCount > 0)  //判断父级是否有子物体
            {
                Equip[i].GetChild(0).gameObject.SetActive(false);
            }
        }
    }

    public void ShowAllCloth()
    {
        for (int i = 0; i < Equip.Length; i++)
        {
            if (Equip[i].childCount > 0)  //判断父级是否有子物体
            {
                Equip[i].GetChild(0).gameObject.SetActive(true);
            }
        }
        // The restart must follow reactivation, because SetAnimByTransAndName finds Animation
        // components only on active objects.
        SetAnimByName(RoleAnimContorller.Instance.Idle);
        ClothManager.Instance.ClothDressLevel();
    }

    /// <summary>
    /// 销毁某个位置下的所有服装
    /// </summary>
    private void CloseCloth(Transform target)
    {
        // Walks backwards with DestroyImmediate, so the remaining indices stay valid and the slot
        // is empty before the caller parents a new item.
        if (target.childCount > 0)
        {
            for (int i = target.childCount - 1; i >= 0; i--)
            {
                DestroyImmediate(target.GetChild(i).gameObject);
            }
        }
    }

    /// <summary>
    /// 根据分类id获得他对应的位置
    /// </summary>
    /// <param name="category"></param>
    /// <returns></returns>
    private int GetCorrespondingPosition(string category)
    {
        // Exact string match. Slot 3 takes "1", "4" to "26", "34" to "36", "52" and "53"; slot 4
        // takes "2", "3", "27" to "33" and "37" to "51". Anything else, such as "027", keeps -1.
        int index = -1;
        Debug.Log("根据分类获得位置方法被调用！");
        switch (category)
        {
            case "1":
                index = 3;  //上装
                break;
            case "2":
                index = 4;  //下装
                break;
            case "3":
                index = 4;  //下装
                break;
            case "4":
                index = 3;  //风衣
                break;
            case "5":
                index = 3;  //大衣
                break;
            case "6":
                index = 3;  //背心
                break;
            case "7":
                index = 3;     //棉服
                break;
            case "8":
                index = 3;     //羽绒服
                break;
            case "9":
                index = 3;     //小西装
                break;
            case "10":
                index = 3;     //马甲
                break;
            case "11":
                index = 3;     //皮草
                break;
            case "12":
                index = 3;     //皮衣
                break;
            case "13":
                index = 3;     //T恤
                break;
            case "14":
                index = 3;     //针织衫
                break;
            case "15":
                index = 3;     //衬衫
                break;
            case "16":
                index = 3;     //短外套
                break;
            case "17":
                index = 3;      //大码女装
                break;
            case "18":
                index = 3;     //卫衣
                break;
            case "19":
                index = 3;     //雪纺衫
                break;
            case "20":
                index = 3;     //长袖衬衫
                break;
            case "21":
                index = 3;     //针织开衫
                break;
            case "22":
                index = 3;     //打底衫
                break;
            case "23":
                index = 3;     //牛仔外套
                break;
            case "24":
                index = 3;     //运动衣
                break;
            case "25":
                index = 3;    //蕾丝衫
                break;
            case "26":
                index = 3;    //连衣裙
                break;
            case "27":
                index = 4;     //半身裙
                break;
            case "28":
                index = 4;     //长裙
                break;
            case "29":
                index = 4;     //衣裙套装
                break;
            case "30":
                index = 4;     //短裙
                break;
            case "31":
                index = 4;     //包臀裙
                break;
            case "32":
                index = 4;     //百褶裙
                break;
            case "33":
                index = 4;     //皮裙
                break;
            case "34":
                index = 3;     //吊带裙
                break;
            case "35":
                index = 3;     //礼服
                break;
            case "36":
                index = 3;     //婚纱
                break;
            case "37":
                index = 4;      //牛仔裤
                break;
            case "38":
                index = 4;      //短裤
                break;
            case "39":
                index = 4;      //高腰裤
                break;
            case "40":
                index = 4;      //小脚铅笔裤
                break;
            case "41":
                index = 4;      //哈伦裤
                break;
            case "42":
                index = 4;    //阔腿裤
                break;
            case "43":
                index = 4;   //七分裤
                break;
            case "44":
                index = 4;    //连体裤
                break;
            case "45":
                index = 4;    //加绒裤
                break;
            case "46":
                index = 4;    //正装裤
                break;
            case "47":
                index = 4;    //打底裤
                break;
            case "48":
                index = 4;    //休闲裤
                break;
            case "49":
                index = 4;    //运动裤
                break;
            case "50":
                index = 4;    //背带裤
                break;
            case "51":
                index = 4;    //铅笔裤
                break;
            case "52":
                index = 3;    //套装1
                break;
            case "53":
                index = 3;    //套装2
                break;
        }
        Debug.Log("根据分类获得位置方法被调用完毕！ index : " + index);
        return index;
    }

    public void SetHair(Config hairCfg)
    {
        // A DataType of "本地" loads synchronously from Resources; any other value downloads the
        // model URL through a coroutine on ExternalInteraction.
        if (hairCfg.DataType == "本地")
        {
            SyncDressHair(hairCfg);
        }
        else
        {
            ExternalInteraction.Instance.StartCoroutine(DressHair(hairCfg));
        }
    }

    public void SyncDressHair(Config hairCfg)
    {
        // The old hair is removed with deferred Destroy, so it stays under HairPos until the end
        // of the frame. The resource path is "Hair/Model/" plus hairCfg.model.
        ClearHair();
        GameObject go = Instantiate(Resources.Load("Hair/Model/" + hairCfg.model)) as GameObject;
        go.transform.parent = HairPos;
        go.transform.localPosition = hairCfg.position;
        go.transform.localEulerAngles = hairCfg.rotation;
        go.transform.localScale = hairCfg.scale;
        // Switches off Cloth simulation on the new hair and on any old hair not yet destroyed.
        RefreshHairClothPhysic();
    }

    public IEnumerator DressHair(Config hairCfg)
    {
        UIManager.Instance.OpenLoadingUI();
        // The version is fixed at 1, so a hair bundle cached under this URL is reused.
        WWW www = WWW.LoadFromCacheOrDownload(hairCfg.model, 1);
        yield return www;
        if (www.error == null)
        {
            GetHair(www, hairCfg);
        }
        else
        {
            Debug.Log(www.error);
        }
        www.Dispose();
        // The loading UI closes whether the download succeeded or failed.
        UIManager.Instance.CloseLoadingUI();
    }

    private void GetHair(WWW www, Config hairCfg)
    {
        ClearHair();
        // Unload(false) after instantiation keeps the hair object built from the bundle's main
        // asset.
        GameObject obj = Instantiate(www.assetBundle.mainAsset) as GameObject;
        AddHair(obj, hairCfg);
        www.assetBundle.Unload(false);
    }

    private void AddHair(GameObject hair, Config hairCfg)
    {
        // Only the root is checked, and a MeshRenderer wins over a SkinnedMeshRenderer. .material
        // creates a per-object instance, so the shader and a _Cutoff of 0.9 affect only this hair.
        MeshRenderer mr = hair.GetComponent<MeshRenderer>();
        SkinnedMeshRenderer smr = hair.GetComponent<SkinnedMeshRenderer>();
        if (mr != null)
        {
            mr.material.shader = Shader.Find("Sun/Shader/Hair_01_D");
            mr.material.SetFloat("_Cutoff", 0.9f);
        }
        else if (smr != null)
        {
            smr.material.shader = Shader.Find("Sun/Shader/Hair_01_D");
            smr.material.SetFloat("_Cutoff", 0.9f);
        }

        // The parent is assigned before the local pose, so position, rotation and scale from
        // hairCfg are relative to HairPos.
        hair.transform.parent = HairPos;
        hair.transform.localPosition = new Vector3(hairCfg.position.x, hairCfg.position.y, hairCfg.position.z);
        hair.transform.localEulerAngles = new Vector3(hairCfg.rotation.x, hairCfg.rotation.y, hairCfg.rotation.z);
        hair.transform.localScale = new Vector3(hairCfg.scale.x, hairCfg.scale.y, hairCfg.scale.z);
    }

    private void ClearHair()
    {
        for (int i = HairPos.childCount - 1; i >= 0; i--)
        {
            Destroy(HairPos.GetChild(i).gameObject);
        }
    }

    public void CloseHairClothPhysic()
    {
        if (HairPos.childCount > 0)
        {
            // Only Cloth components on active objects are found, so hair that is hidden keeps its
            // current setting.
            for (int i = 0; i < HairPos.childCount; i++)
            {
                Cloth[] cloths = HairPos.GetChild(i).GetComponentsInChildren<Cloth>();
                for (int j = 0; j < cloths.Length; j++)
                {
                    cloths[j].enabled = false;
                }
            }
        }
    }

    public void OpenHairClothPhysic()
    {
        if (HairPos.childCount > 0)
        {
            for (int i = 0; i < HairPos.childCount; i++)
            {
                Cloth[] cloths = HairPos.GetChild(i).GetComponentsInChildren<Cloth>();
                for (int j = 0; j < cloths.Length; j++)
                {
                    cloths[j].enabled = true;
                }
            }
        }
    }
    public void RefreshHairClothPhysic()
    {
        // Refreshing turns hair cloth simulation off; OpenHairClothPhysic has to be called to turn
        // it back on.
        CloseHairClothPhysic();
    }

    public void CloseClothPhysic()
    {
        for (int i = 0; i < Equip.Length; i++)
        {
            if (Equip[i].childCount > 0)
            {
                // Only the first active Cloth under each occupied slot is switched, so a garment
                // with several Cloth components keeps the others running.
                Cloth cloth = Equip[i].GetComponentInChildren<Cloth>();
                if (cloth)
                {
                    Debug.Log("进了");
                    cloth.enabled = false;
                }
            }
        }
    }
    public void OpenClothPhysic()
    {
        for (int i = 0; i < Equip.Length; i++)
        {
            if (Equip[i].childCount > 0)
            {
                // Same first-Cloth-only rule as CloseClothPhysic.
                Cloth cloth = Equip[i].GetComponentInChildren<Cloth>();
                if (cloth)
                {
                    cloth.enabled = true;
                }
            }
        }
    }
   
    public void SendShopID()
    {
        // The brand comes from child 0 of slot 3 when it is occupied, otherwise from slot 4,
        // otherwise an empty string is sent. For example, with a top and trousers both worn, the
        // top's brandId is sent.
        string brandID=string.Empty;
        // Reading Equip[4] needs at least five slots, hence the length check.
        if (Equip.Length >=5)
        {
            if (Equip[3].childCount > 0 || Equip[4].childCount > 0)
            {
                if (Equip[3].childCount > 0 && Equip[4].childCount <= 0)
                {
                    brandID = Equip[3].GetChild(0).GetComponent<ClothItem>().cfg.brandId;
                }
                else if (Equip[3].childCount <= 0 && Equip[4].childCount > 0)
                {
                    brandID = Equip[4].GetChild(0).GetComponent<ClothItem>().cfg.brandId;
                }
                else if (Equip[3].childCount > 0 && Equip[4].childCount > 0)
                {
                   brandID = Equip[3].GetChild(0).GetComponent<ClothItem>().cfg.brandId;
                }
            }
            ExternalInteraction.Instance.MainUIDianBtnOnClick(brandID);
        }
        else
        {
            Debug.Log("equip 组件缺少!");
        }
       


    }
}
