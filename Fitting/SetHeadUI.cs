/*
 * Drives a head and figure customization screen with five tabs. Two tabs switch between sub-panels
 * that are found by GameObject name. The other three tabs rebuild a shared grid of HeadItem icons
 * from HeadModule's hair, face or skin config lists. OnLoad reopens whichever tab
 * GlobeData.OnceOpenSunPanel names, and each tab handler writes that field, so the choice carries
 * over to the next open. A cursor tweened with DOTween slides under the chosen tab, and
 * isCursorMove blocks further tab clicks until the tween ends. Confirming may save the four body
 * values to the server, refreshes equipment if they changed, and returns to the main UI.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using System.Text;

public class SetHeadUI : BaseUI
{
    public UISprite IntelligenceBtn;
    public UISprite AccurateBtn;
    public UISprite HairBtn;
    public UISprite FaceBtn;
    public UISprite SkinBtn;
    public UISprite EnterBtn;
    public UISprite ExitBtn;
    public UISprite ExitBtnDown;
    public UISprite BG;
    /// <summary>
    /// Prefab loaded in OnLoad and cloned once for every grid cell in Show, both real items and
    /// placeholders.
    /// </summary>
    private GameObject item;
    public UIScrollView scrollView;
    public UIGrid Grid;
    HeadModule module;
    Config faceCfg;
    Config hairCfg;
    Config skinCfg;
    public Transform Cursor;
    /// <summary>
    /// Duration in seconds of the cursor slide; tab clicks are ignored for this long after each
    /// click.
    /// </summary>
    float cursorMoveTime = 0.2f;
    /// <summary>
    /// Set true by HandleCursor and cleared by the tween's completion callback.
    /// </summary>
    bool isCursorMove;

    //ISelectIcon
    private List<ISelectIcon> listShowItem;

    //3个子窗口
    public List<GameObject> listSubPanel;
    /// <summary>
    /// Only "accurate" or "intelligence" makes OnClickEnterBtn save figure data. The hair, face and
    /// skin handlers never change it, so it keeps whatever value an earlier sub-panel tab set.
    /// </summary>
    public string CurrentSubPanel;
    public IntelligenceUI IntelligenceScript;
    public AccurateUI AccurateScript;
    /// <summary>
    /// Textures for the empty placeholder cells that pad the grid; OnInit replaces the skin and
    /// face ones from Resources, while hair keeps its assigned value.
    /// </summary>
    public Texture HairToBeDevelop;
    public Texture FaceToBeDevelop;
    public Texture SkinToBeDevelop;
    public override EnumUIType GetUIType()
    {
        return EnumUIType.SETROLEPROPERTYUI;
    }

    public override void OnInit()
    {

        TSingleton<EventManager>.Instance.OnClick(IntelligenceBtn.gameObject, OnClickIntelligenceBtn);
        TSingleton<EventManager>.Instance.OnClick(AccurateBtn.gameObject, OnClickAccurateBtn);
        TSingleton<EventManager>.Instance.OnClick(HairBtn.gameObject, OnClickHairBtn);
        TSingleton<EventManager>.Instance.OnClick(FaceBtn.gameObject, OnClickFaceBtn);
        TSingleton<EventManager>.Instance.OnClick(SkinBtn.gameObject, OnClickSkinBtn);
        TSingleton<EventManager>.Instance.OnClick(EnterBtn.gameObject, OnClickEnterBtn);
        TSingleton<EventManager>.Instance.OnClick(ExitBtn.gameObject, OnClickExitBtn);
        //功能暂未开发，暂用图片替代
         SkinToBeDevelop = Resources.Load("RoleTex/icon_04") as Texture;
         FaceToBeDevelop = Resources.Load("SkinToBeDevelope") as Texture;
    }

    /// <summary>
    /// The item prefab and module are fetched before any branch runs because Show clones the prefab
    /// and reads the module's lists. If OnceOpenSunPanel matches none of the five names, no tab is
    /// opened.
    /// </summary>
    public override void OnLoad()
    {
        DressManager.Instance.CloseHairClothPhysic();
        this.listShowItem = new List<ISelectIcon>();
        item = TSingleton<LoadManager>.Instance.LoadItem("HeadItem");
        module = TSingleton<ModuleManager>.Instance.Get<HeadModule>(EnumModuleType.HEADMODULE);
        if (GlobeData.OnceOpenSunPanel == "accurate")
        {
            // The sub-panel tabs open after a 0.05 second wait instead of in this call.
            StartCoroutine(ShowAccurateDelayed(0.05f));

        }
        else if (GlobeData.OnceOpenSunPanel == "intelligence")
        {

            StartCoroutine(ShowIntelligenceDelayed(0.05f));
           
        }
        else if (GlobeData.OnceOpenSunPanel == "skin")
        {
           
            // Unlike OnClickSkinBtn, this path does not call OpenSubPanelCloseOther or change the
            // clothing display.
            Show("skin", GlobeData.SkinSubscripts);
            HandleCursor(SkinBtn.transform.localPosition.x);
           
           
        }
        else if (GlobeData.OnceOpenSunPanel == "face") 
        {
            Show("face", GlobeData.FaceSubscripts);
            HandleCursor(FaceBtn.transform.localPosition.x);
            
          
        }

        else if (GlobeData.OnceOpenSunPanel == "hair") 
        {
            Show("hair", GlobeData.HairSubscripts);
            HandleCursor(HairBtn.transform.localPosition.x);
          
         
        }    

    }
    /// <summary>
    /// Repeats OnClickIntelligenceBtn's steps but skips the isCursorMove check.
    /// </summary>
    IEnumerator ShowIntelligenceDelayed(float delay)
    {
        yield return new WaitForSeconds(delay);
        GlobeData.OnceOpenSunPanel = "intelligence";
        CurrentSubPanel = "intelligence";
        OpenSubPanelCloseOther("Intelligence");
        HandleCursor(IntelligenceBtn.transform.localPosition.x);
        DressManager.Instance.HideAllCloth();
    }
    IEnumerator ShowAccurateDelayed(float delay) {
        yield return new WaitForSeconds(delay);
        GlobeData.OnceOpenSunPanel = "accurate";
        CurrentSubPanel = "accurate";
        OpenSubPanelCloseOther("Accurate");
        HandleCursor(AccurateBtn.transform.localPosition.x);
        DressManager.Instance.HideAllCloth();
      
    }

    /// <summary>
    /// 精确捏脸
    /// </summary>
    /// <param name="go"></param>
    void OnClickAccurateBtn(GameObject go)
    {
        // HandleCursor sets isCursorMove, so a second click during the 0.2 second slide does
        // nothing.
        if (!isCursorMove)
        {
            GlobeData.OnceOpenSunPanel = "accurate";
            CurrentSubPanel = "accurate";
            OpenSubPanelCloseOther("Accurate");
            HandleCursor(go.transform.localPosition.x);
            // Both sub-panel tabs hide all clothing, while the hair, face and skin tabs show it
            // again.
            DressManager.Instance.HideAllCloth();
        }
    }
    /// <summary>
    /// 智能捏脸
    /// </summary>
    /// <param name="go"></param>
    void OnClickIntelligenceBtn(GameObject go)
    {
        if (!isCursorMove)
        {
            GlobeData.OnceOpenSunPanel = "intelligence";
            CurrentSubPanel = "intelligence";
            OpenSubPanelCloseOther("Intelligence");
            HandleCursor(go.transform.localPosition.x);
            DressManager.Instance.HideAllCloth();
        }
    }

    public void OnClickExitBtn(GameObject go)
    {
        // ResetFigure runs no matter which tab is open, and nothing is sent to the server on this
        // path.
        AccurateScript.ResetFigure();
        CurrentSubPanel = string.Empty;
        DressManager.Instance.ShowAllCloth();
        TSingleton<UIManager>.Instance.CloseAllUI();
        TSingleton<UIManager>.Instance.OpenUI(EnumUIType.MAINUI);
        
    }

    void OnClickEnterBtn(GameObject go)
    {
        if (CurrentSubPanel == "accurate")
        {
            // The two branches are identical: InitLerp is called before the save coroutine starts.
            GlobeData.InitLerp();
            WriteFiggerDataToServer();
        }
        else if (CurrentSubPanel == "intelligence")
        {
            GlobeData.InitLerp();
            WriteFiggerDataToServer();
        }

        // Runs for every tab, including when nothing was saved.
        FigureDataIsChange();

        DressManager.Instance.ShowAllCloth();
        TSingleton<UIManager>.Instance.CloseAllUI();
        TSingleton<UIManager>.Instance.OpenUI(EnumUIType.MAINUI);
    }

    private void FigureDataIsChange()
    {
        // Any one of the four current values differing from its old copy clears the equipment and
        // re-dresses the body.
        if (GlobeData.oldHeight != GlobeData.RoleShenGao || GlobeData.oldXiongWei != GlobeData.RoleXiongWei || GlobeData.oldYaoWei != GlobeData.RoleYaoWei || GlobeData.oldTunWei != GlobeData.RoleTunWei)
        {
            DressManager.Instance.ClearEquip();
            ClothManager.Instance.ClothDressBodyOld();
        }
    }

    /// <summary>
    /// 数据写入服务器
    /// </summary>

    private void WriteFiggerDataToServer()
    {
        // With no logged-in user the save is skipped, but OnClickEnterBtn still closes the UI
        // afterward.
        if (string.IsNullOrEmpty(GlobeData.User))
        {
            Debug.Log("用户未登录！");
            return;
        }
        // The coroutine runs on ExternalInteraction rather than on this component, so it is not
        // tied to this UI, which CloseAllUI closes right after.
        ExternalInteraction.Instance.StartCoroutine(MelronoFigureData());
    }

    /// <summary>
    /// 同步数据
    /// </summary>
    /// <returns></returns>
    /// 
    public IEnumerator MelronoFigureData()
    {
        // All data travels in the URL path as segments in this order: User, RoleShenGao,
        // RoleXiongWei, RoleYaoWei, RoleTunWei.
        string saveFigureDataUrl = GlobeData.ServerUrl + "u/saveFigureData/v1.0/" + GlobeData.User + "/" + GlobeData.RoleShenGao + "/" + GlobeData.RoleXiongWei + "/" + GlobeData.RoleYaoWei + "/" + GlobeData.RoleTunWei;
        Debug.Log(saveFigureDataUrl);
        // The body is the four characters "null" sent with a JSON content type; passing post data
        // makes WWW send a POST.
        byte[] data = Encoding.UTF8.GetBytes("null");
        Dictionary<string, string> headers = new Dictionary<string, string>();
        headers.Add("Content-type", "application/json");
        WWW www = new WWW(saveFigureDataUrl, data, headers);
        yield return www;
        // Success is judged only by an empty error string, and both outcomes are only logged, with
        // no retry.
        if (string.IsNullOrEmpty(www.error))
        {
            Debug.Log(www.text + "保存身材数据！");
        }
        else
        {
            Debug.Log(www.error + "保存身材数据！");
        }

    }

    /// <summary>
    /// The three list tabs call the same four steps in different orders, but each ends with the
    /// "Scroll View" sub-panel active and the grid rebuilt.
    /// </summary>
    void OnClickSkinBtn(GameObject go) 
    {
        if (!isCursorMove)
        {
            GlobeData.OnceOpenSunPanel = "skin";
            OpenSubPanelCloseOther("Scroll View");
            HandleCursor(go.transform.localPosition.x);
            Show("skin", GlobeData.SkinSubscripts);
            DressManager.Instance.ShowAllCloth();
        }
    }
    void OnClickFaceBtn(GameObject go)
    {

        if (!isCursorMove)
        {
            GlobeData.OnceOpenSunPanel = "face";
            HandleCursor(go.transform.localPosition.x);
            Show("face", GlobeData.FaceSubscripts);
            OpenSubPanelCloseOther("Scroll View");
            DressManager.Instance.ShowAllCloth();
    }
    }


    void OnClickHairBtn(GameObject go)
    {
        if (!isCursorMove)
        {
            GlobeData.OnceOpenSunPanel = "hair";
            OpenSubPanelCloseOther("Scroll View");
            HandleCursor(go.transform.localPosition.x);
            Show("hair", GlobeData.HairSubscripts);
            DressManager.Instance.ShowAllCloth();
        }
    }

   
   

    /// <summary>
    /// 显示 读表格
    /// </summary>
    /// <param name="type">pnl type</param>
    /// <param name="subscripts">subscripts from GlobeData</param>
    void Show(string type, int subscripts)
    {
        // DestroyImmediate removes the old cells at once, whereas Destroy would leave them as grid
        // children until the end of the frame.
        DestoryObjInGrid();
        // The list is emptied so that OpenSelectIconCloseAll only walks the current tab's real
        // items.
        listShowItem.Clear();
        List<Config> listCfg = null;
        if (type == "skin")
        {
            listCfg = module.ListSkinConfig;
        }
        else if (type == "face")
        {
            listCfg = module.ListFaceConfig;
        }
        else if (type == "hair")
        {
            listCfg = module.ListHairConfig;
        }
        for (int i = 0; i < listCfg.Count; i++)
        {
            GameObject go = NGUITools.AddChild(Grid.gameObject, item);
            Grid.AddChild(go.transform);
            go.AddComponent<HeadItem>();
            HeadItem script = go.GetComponent<HeadItem>();
            // The loop index is passed as the item's position, matching the index compared with
            // subscripts below.
            script.Init(listCfg[i], type, i);
            if (i == subscripts)
            {
                script.OpenSelectIcon();
            }
            else
            {
                script.CloseSelectIcon();
            }
            listShowItem.Add(script);
            Grid.repositionNow = true;
        }
        //不够数补齐
        int placeholderCount = 10 - listCfg.Count;
        for (int i = 0; i < placeholderCount; i ++)
        {
            GameObject go = NGUITools.AddChild(Grid.gameObject, item);
            Grid.AddChild(go.transform);
            // The prefab's first child is hidden on placeholders, leaving only the texture set
            // below.
            go.transform.GetChild(0).gameObject.SetActive(false);
            if (type == "skin")
            {

                go.GetComponent<UITexture>().mainTexture = SkinToBeDevelop;
            }
            else if (type == "hair")
            {
                go.GetComponent<UITexture>().mainTexture = HairToBeDevelop;
            }
            else if (type == "face") {
                go.GetComponent<UITexture>().mainTexture = FaceToBeDevelop;
            }

            Grid.repositionNow = true;
        }
        // The scroll view is reset after all cells are added so that it starts at the top of the
        // new contents.
        scrollView.ResetPosition();
    }

    void DestoryObjInGrid()
    {
        // Walks from the last child down, because each DestroyImmediate shifts the child indices.
        for (int i = Grid.transform.childCount - 1; i >= 0; i--)
        {
            DestroyImmediate(Grid.transform.GetChild(i).gameObject);
        }
    }

    /// <summary>
    /// Stores the three configs and clears the selection mark on every real item.
    /// </summary>
    public void SetShowType(Config face, Config hair, Config skin)
    {
        this.faceCfg = face;
        this.hairCfg = hair;
        this.skinCfg = skin;
        for (int i = 0; i < listShowItem.Count; i++)
        {
            listShowItem[i].CloseSelectIcon();
        }
    }

    public override void Eneble()
    {

    }

    /// <summary>
    /// Undoes part of OnInit and OnLoad: it unregisters four of the click handlers and reopens the
    /// hair physics that OnLoad closed. Camera reset and touch input run only when both singletons
    /// exist.
    /// </summary>
    public override void Relace()
    {
        TSingleton<EventManager>.Instance.RemoveOnClick(HairBtn.gameObject, OnClickHairBtn);
        TSingleton<EventManager>.Instance.RemoveOnClick(FaceBtn.gameObject, OnClickFaceBtn);
        TSingleton<EventManager>.Instance.RemoveOnClick(SkinBtn.gameObject, OnClickSkinBtn);
        TSingleton<EventManager>.Instance.RemoveOnClick(EnterBtn.gameObject, OnClickEnterBtn);
        DressManager.Instance.OpenHairClothPhysic();
        if (MainSceneCamera.Instance != null&&TouchHandle.Instance != null)
        {
            Debug.Log("这里进了");
            MainSceneCamera.Instance.SetCameraReset();
            TouchHandle.Instance.enabled = true;
        }

    }

    void HandleCursor(float x)
    {
        isCursorMove = true;
        // The flag clears only in OnComplete, so it stays set for the full cursorMoveTime.
        Cursor.DOLocalMoveX(x, cursorMoveTime).OnComplete(CallBackForCursorMoveComplate);
    }

    void CallBackForCursorMoveComplate()
    {
        isCursorMove = false;
    }


    //单选框 在icon中调用
    public void OpenSelectIconCloseAll(ISelectIcon item)
    {
        for (int i = 0; i < listShowItem.Count; i++)
        {
            if (item == listShowItem[i])
            {
                listShowItem[i].OpenSelectIcon();
                continue;
            }
            listShowItem[i].CloseSelectIcon();
        }
    }

    /// <summary>
    /// Matches by Transform name, so every panel with that name is activated and all others are
    /// deactivated; an unknown name turns all of them off.
    /// </summary>
    public void OpenSubPanelCloseOther(string panelName)
    {
        for (int i = 0; i < listSubPanel.Count; i++)
        {
            if (listSubPanel[i].transform.name == panelName)
            {
                listSubPanel[i].SetActive(true);
                continue;
            }
            listSubPanel[i].SetActive(false);
        }
    }
}
