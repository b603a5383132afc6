/*
 * A selectable figure entry: Init binds a FigureCfg, the owning IntelligenceUI and an index, and
 * shows the config's icon. OnLoad registers a click handler that Relace removes again. Each click
 * records the index in GlobeData, shows the selection marker and reports the item to the owner.
 */
using UnityEngine;

public class FigureItem: BaseUI,ISelectIcon
{

    private IntelligenceUI rootScript;

    public FigureCfg cfg;

    private UISprite icon;

    private Transform selectIcon;

    //下标
    private int subscripts;
    public FigureItem()
    {

    }

    public override void OnLoad()
    {
        EventManager.Instance.OnClick(gameObject, OnClickThis);
    }
    
    private void OnClickThis(GameObject go)
    {
        GlobeData.FigureSubscripts = subscripts;
        OpenSelectIcon();
        rootScript.IfItemOnClick(this);
    }
   
    private void ShowUI()
    {
        icon.spriteName = cfg.icon;
    }
    public override void Relace()
    {
        EventManager.Instance.RemoveOnClick(gameObject,OnClickThis);
    }


    internal void Init(FigureCfg figureCfg, IntelligenceUI intelligenceUI,int subscripts)
    {
        // Init must run before any click or select call, because the marker and the sprite are
        // only looked up here.
        selectIcon = this.transform.FindChild("SelectIcon");
        this.subscripts = subscripts;
        rootScript = intelligenceUI;
        cfg = figureCfg;
        icon = this.transform.FindChild("Sprite").GetComponent<UISprite>();
        ShowUI();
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
