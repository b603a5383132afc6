/*
 * Shows name and price callouts for the equipped upper and lower garments, each joined by a
 * polyline to a point on the 3D role. OnLoad builds two three-point lines, registers them with
 * GLLINES, gives each callout a TargetIcon and fills the labels through ShowUI. ShowUI runs again
 * when DressManager reports dressing, and one frame after it reports undressing. While a slot is
 * equipped, FixedUpdate projects the role's target points into UI space, moving the line's last
 * point and the icon. Clicking a callout opens product details for that slot's item.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ShowPriceUI : BaseUI
{
    #region 变量
    /// <summary>
    /// Segment endpoint pairs produced by InitLine; the last entry is the moving end that
    /// FixedUpdate updates.
    /// </summary>
    private Transform[] upperLine;
    private Transform[] lowerLine;
    /// <summary>
    /// Template prefab cloned once for each line root and once for each of its points.
    /// </summary>
    private Transform gLLine;
    /// <summary>
    /// Only used to number line root names, and incremented once per InitLine call.
    /// </summary>
    private int lineCount;
    /// <summary>
    /// Maps each callout to its line, so ShowPriceByType, ClearPriceByType and Relace can find the
    /// line from the callout.
    /// </summary>
    private Dictionary<Transform, Transform[]> dicLine;
    /// <summary>
    /// Callout for equipment slot 3, whose line and icon track targetUpper.
    /// </summary>
    public Transform Upper;//毛衣
    public Transform Lower;//裤子
    UISprite upperBtn;
    UISprite lowerBtn;
    Transform targetUpper;
    Transform targetLower;
    /// <summary>
    /// Gates FixedUpdate tracking; ShowUI sets it true only while the slot holds an item.
    /// </summary>
    bool isUpper;
    bool isLower;
    Transform upperTargetIcon;
    Transform lowerTargetIcon; 
    #endregion

    #region 继承自baseui的方法
    public override EnumUIType GetUIType()
    {
        return EnumUIType.SHOWPRICEUI;
    }

    /// <summary>
    /// These subscriptions are paired with the unsubscriptions in Relace.
    /// </summary>
    public override void OnInit()
    {
        lineCount = 0;
        DressManager.Instance.callBackDress += CallBackDressOver;
        DressManager.Instance.callBackXieZhuang += CallBackXieZhuang;
    }

    void CallBackXieZhuang()
    {
        StartCoroutine(CloseThis());
        
    }

    /// <summary>
    /// Waits one frame before ShowUI, so the slot child counts are read on the next frame rather
    /// than inside the callback.
    /// </summary>
    IEnumerator CloseThis()
    {
        yield return 0;
        ShowUI();
    }

    void CallBackDressOver()
    {
        ShowUI();
    }

    public override void OnLoad()
    {
        // The role's price target must have at least two children: child 0 for the upper garment
        // and child 1 for the lower.
        targetUpper = Role.Instance.ShowPriceUITarget.GetChild(0);
        targetLower = Role.Instance.ShowPriceUITarget.GetChild(1);

        dicLine = new Dictionary<Transform, Transform[]>();
        gLLine = TSingleton<LoadManager>.Instance.LoadPrefab("GLLine").transform;
        // Positions are start, bend and end. Only the first two persist, since FixedUpdate
        // overwrites the end point while the slot is equipped.
        upperLine = InitLine(new Vector3(-160f, 258f, 0f), new Vector3(-118f, 258f, 0f), new Vector3(-74f, 164f, 0f));
        lowerLine = InitLine(new Vector3(160f, -240f, 0f), new Vector3(100f, -240f, 0f), new Vector3(54f, -118f, 0f));
        GLLINES.Instance.AddLine(upperLine);
        GLLINES.Instance.AddLine(lowerLine);
        // Each callout sits at its line's start point with z flattened to 0.
        Upper.localPosition = new Vector3(upperLine[0].localPosition.x, upperLine[0].localPosition.y,0f);
        Lower.localPosition = new Vector3(lowerLine[0].localPosition.x, lowerLine[0].localPosition.y, 0f);
        //拿到资源
        GameObject targetPoint = TSingleton<LoadManager>.Instance.LoadItem("TargetIcon");
        // Both clones are named "TargetIcon" so that ShowUI's FindChild can locate them under
        // their callout.
        GameObject upperIcon = GameObject.Instantiate(targetPoint);
        GameObject lowerIcon = GameObject.Instantiate(targetPoint);
        upperIcon.transform.name = "TargetIcon";
        lowerIcon.transform.name = "TargetIcon";
        upperIcon.transform.parent = Upper;
        lowerIcon.transform.parent = Lower;
        // Setting Transform.parent keeps the world scale, so local scale is reset to one
        // afterward.
        upperIcon.transform.localScale = Vector3.one;
        lowerIcon.transform.localScale = Vector3.one;
        dicLine.Add(Upper, upperLine);
        dicLine.Add(Lower, lowerLine);
      
        //两条直线
        GLLINES.Instance.OpenGLLINES();
        // Both layouts, BG and BG01, open the same product details.
        TSingleton<EventManager>.Instance.OnClick(Upper.FindChild("BG").gameObject,OnUpperClick);
        TSingleton<EventManager>.Instance.OnClick(Lower.FindChild("BG").gameObject, OnLowerClick);

        TSingleton<EventManager>.Instance.OnClick(Upper.FindChild("BG01").gameObject, OnUpperClick);
        TSingleton<EventManager>.Instance.OnClick(Lower.FindChild("BG01").gameObject, OnLowerClick);
        ShowUI();
    }

    /// <summary>
    /// Equip[3] holds the upper garment and Equip[4] the lower. An empty slot removes its line,
    /// hides its callout and stops tracking.
    /// </summary>
    private void ShowUI()
    {
        //上装 毛衣
        //如果没有装备则把直线移除
        if (DressManager.Instance.Equip[3].childCount < 1)
        {
            GLLINES.Instance.RomoveLineByObj(upperLine);
            Upper.gameObject.SetActive(false);
            isUpper = false;
        }
        else
        { 
            ClothCfg cfg = DressManager.Instance.Equip[3].GetChild(0).GetComponent<ClothItem>().cfg;
            upperTargetIcon = Upper.FindChild("TargetIcon");
            // The trimmed name is written back into the shared config, not just used for display.
            cfg.name = cfg.name.Trim();
            // Names longer than 4 characters use BG, which has separate Title and Price labels.
            // Shorter names use BG01, which has one label; a 4-character name with price "199"
            // shows as that name, a space, then 199.
            if (cfg.name.Length > 4)
            {
                Upper.FindChild("BG").FindChild("Title").GetComponent<UILabel>().text = cfg.name;

                Upper.FindChild("BG").FindChild("Price").GetComponent<UILabel>().text = cfg.price;
                Upper.FindChild("BG").gameObject.SetActive(true);
                Upper.FindChild("BG01").gameObject.SetActive(false);

            }
            else
            {
                Upper.FindChild("BG01").FindChild("Title").GetComponent<UILabel>().text = cfg.name + " " + cfg.price;
                Upper.FindChild("BG01").gameObject.SetActive(true);
                Upper.FindChild("BG").gameObject.SetActive(false);

            }
            
            isUpper = true;
        }

        //下装 裤子
        //如果没有装备则把直线移除
        if (DressManager.Instance.Equip[4].childCount < 1)
        {
            GLLINES.Instance.RomoveLineByObj(lowerLine);
            Lower.gameObject.SetActive(false);
            isLower = false;
        }
        else
        {
            ClothCfg lowerCfg = DressManager.Instance.Equip[4].GetChild(0).GetComponent<ClothItem>().cfg;
            lowerCfg.name = lowerCfg.name.Trim();

            lowerTargetIcon = Lower.FindChild("TargetIcon");
            if (lowerCfg.name.Length > 4)
            {
                Lower.FindChild("BG").FindChild("Title").GetComponent<UILabel>().text = lowerCfg.name;

                Lower.FindChild("BG").FindChild("Price").GetComponent<UILabel>().text = lowerCfg.price;

                Lower.FindChild("BG").gameObject.SetActive(true);
                Lower.FindChild("BG01").gameObject.SetActive(false);
            }
            else
            {

                Lower.FindChild("BG01").FindChild("Title").GetComponent<UILabel>().text = lowerCfg.name +" "+ lowerCfg.price;

                Lower.FindChild("BG01").gameObject.SetActive(true);
                Lower.FindChild("BG").gameObject.SetActive(false);
            }
            
            isLower = true;
        }
    }

    /// <summary>
    /// Each tracked point goes from world space to screen space through Camera.main, then back to
    /// world space through UICamera. It is then made local to RootUI for the line end, and local to
    /// the callout for the icon, with the icon's z zeroed.
    /// </summary>
    private void FixedUpdate()
    {
        if (isUpper)
        {
            Vector3 ScreenPos = Camera.main.WorldToScreenPoint(targetUpper.position);
            Vector3 UiPos = TSingleton<UIManager>.Instance.RootUI.transform.InverseTransformPoint(TSingleton<UIManager>.Instance.UICamera.ScreenToWorldPoint(ScreenPos));
            upperLine[upperLine.Length - 1].localPosition = UiPos;

            Vector3 upperIconPos = Upper.InverseTransformPoint(TSingleton<UIManager>.Instance.UICamera.ScreenToWorldPoint(ScreenPos));
            upperTargetIcon.localPosition = new Vector3(upperIconPos.x, upperIconPos.y, 0f);
        }
        


        if (isLower)
        {
            //把人模的特定部位父节点的世界坐标转为屏幕坐标
            Vector3 ScreenPosBottom = Camera.main.WorldToScreenPoint(targetLower.position);
            //再将屏幕坐标转为与Rootui坐标相同的ui坐标
            Vector3 UiPosBottom = TSingleton<UIManager>.Instance.RootUI.transform.InverseTransformPoint(TSingleton<UIManager>.Instance.UICamera.ScreenToWorldPoint(ScreenPosBottom));
            lowerLine[lowerLine.Length - 1].localPosition = UiPosBottom;

            Vector3 lowerIconPos = Lower.InverseTransformPoint(TSingleton<UIManager>.Instance.UICamera.ScreenToWorldPoint(ScreenPosBottom));
            lowerTargetIcon.localPosition = new Vector3(lowerIconPos.x, lowerIconPos.y, 0f);
        }
    }

    private void OnUpperClick(GameObject go)
    {
        //跳到详情界面
        ClothItem Item = DressManager.Instance.Equip[3].GetChild(0).GetComponent<ClothItem>();
        ExternalInteraction.Instance.UnityOpenPhoneProductDetailsUI(Item.cfg.skuId);
    }
   
    private void OnLowerClick(GameObject go)
    {
        //跳到详情界面

        ClothItem Item = DressManager.Instance.Equip[4].GetChild(0).GetComponent<ClothItem>();
        ExternalInteraction.Instance.UnityOpenPhoneProductDetailsUI(Item.cfg.skuId);
    }

    /// <summary>
    /// type must be Upper or Lower, the only keys in dicLine; any other Transform throws
    /// KeyNotFoundException.
    /// </summary>
    public void ShowPriceByType(Transform type)
    {
        type.gameObject.SetActive(true);
        GLLINES.Instance.AddLine(dicLine[type]);
    }

    public void ClearPriceByType(Transform type)
    {
        type.gameObject.SetActive(false);
        GLLINES.Instance.RemoveLine(dicLine[type]);
    }

    /// <summary>
    /// Removes both lines from GLLINES and drops the DressManager subscriptions added in OnInit.
    /// </summary>
    public override void Relace()
    {
        GLLINES.Instance.RemoveLine(dicLine[Upper]);
        GLLINES.Instance.RemoveLine(dicLine[Lower]);
        DressManager.Instance.callBackDress -= CallBackDressOver;
        DressManager.Instance.callBackXieZhuang -= CallBackXieZhuang;
    }
    #endregion

    #region 自定义方法
    /// <summary>
    /// 让p1.p2.p3连城一条线
    /// </summary>
    /// <param name="pos">起点、中点、终点</param>
    public Transform[] InitLine(params Vector3[] pos)
    {
        int num = (pos.Length - 1) * 2;
        Transform[] points = new Transform[pos.Length];
        GameObject go = Instantiate(gLLine.gameObject);
        go.transform.parent = this.transform;
        go.transform.localScale = Vector3.one;
        go.transform.localPosition = Vector3.zero;
        go.transform.name = "Line_" + lineCount;
        for (int i = 0; i < pos.Length; i++)
        {
            GameObject obj = Instantiate(gLLine.gameObject);
            obj.transform.parent = go.transform;
            obj.transform.localPosition = pos[i];
            obj.transform.localScale = Vector3.one;
            obj.transform.name="Point_"+i;
            points[i] = obj.transform;
        }
        Transform[] linePoints = new Transform[num];
        Transform[] doubledPoints = new Transform[points.Length*2];

        int count = 0;
        for(int i = 0;i<points.Length;i++)
        {
            doubledPoints[count] = points[i];
            doubledPoints[count+1] = points[i];
            count += 2;
                
        }

        count = 0;
        for (int i = 1; i < doubledPoints.Length - 1; i++)
        {
            linePoints[count] = doubledPoints[i];
            count++;
        }
        lineCount++;
        return linePoints;
    } 
    #endregion
}
