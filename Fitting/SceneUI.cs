/*
 * Scene picker: OnInit loads the SceneItem prefab and takes the scene list from HeadModule, and
 * OnLoad adds one item per entry to the grid. The item at GlobeData.ScenesSubscripts keeps its
 * select icon while the others close theirs, and a click reported through IfItemOnClick moves the
 * icon to the clicked item. Both buttons close every UI and reopen MAINUI.
 */
using UnityEngine;
using System.Collections.Generic;

public class SceneUI : BaseUI
{
    public UIGrid Grid;
    public GameObject Item;
    public UISprite EnterBtn;
    public UISprite ExitBtn;
    public UIScrollView SV;
    private List<Config> listData;
    private List<SceneItem> listItemScript;
    public override EnumUIType GetUIType()
    {
        return EnumUIType.SCENEUI;
    }
    public override void OnInit()
    {
        listItemScript = new List<SceneItem>();
        Item = TSingleton<LoadManager>.Instance.LoadItem("SceneItem");
        listData = TSingleton<ModuleManager>.Instance.Get<HeadModule>(EnumModuleType.HEADMODULE).ListSceneConfig;
        TSingleton<EventManager>.Instance.OnClick(EnterBtn.gameObject, EnterBtnOnClick);
        TSingleton<EventManager>.Instance.OnClick(ExitBtn.gameObject, ExitBtnOnClick);
    }

    private void ExitBtnOnClick(GameObject go)
    {
        TSingleton<UIManager>.Instance.CloseAllUI();
        TSingleton<UIManager>.Instance.OpenUI(EnumUIType.MAINUI);
    }

    private void EnterBtnOnClick(GameObject go)
    {
        TSingleton<UIManager>.Instance.CloseAllUI();
        TSingleton<UIManager>.Instance.OpenUI(EnumUIType.MAINUI);
    }

    public override void Eneble()
    {
    }
    public override void OnLoad()
    {
        ShowUI();
    }
    public override void Relace()
    {
     
    }
    void ShowUI()
    {
        for (int i = 0; i < listData.Count; i++)
        {
            GameObject go = NGUITools.AddChild(Grid.gameObject, Item);
            go.AddComponent<SceneItem>();
            SceneItem script = go.GetComponent<SceneItem>();
            if (i==GlobeData.ScenesSubscripts)
            {
            }
            else
            {
                script.CloseSelectIcon();
            }         
            script.Init(listData[i], this, i);
            // Flags the grid to lay out its children again so the new item gets a position.
            Grid.repositionNow = true;
            listItemScript.Add(script);
        }
        // Scrolls the view back to its start once all items exist.
        SV.ResetPosition();
    }
    void ClearGrid()
    {
        // Goes from the last child down, because destroying a child at once shifts the indices of
        // the ones after it.
        for (int i = Grid.transform.childCount - 1; i >= 0; i--)
        {
            DestroyImmediate(Grid.transform.GetChild(i).gameObject);
        }
    }


    internal void IfItemOnClick(SceneItem item)
    {
        // Closes every icon first, so only the clicked item shows as selected afterwards.
        for (int i = 0; i < listItemScript.Count; i++)
        {
            listItemScript[i].CloseSelectIcon();
        }
        item.OpenSelectIcon();
    }
}
