/*
 * Shows GlobeData.OccTex for three seconds and then closes itself; on release it drops the
 * texture, unloads unused assets and runs a garbage collection.
 */
using UnityEngine;
using System.Collections;
using System;

public class OcclusionUI : BaseUI
{
    public UITexture OccTex;
    public override EnumUIType GetUIType()
    {
        return EnumUIType.OCCUI;
    }
    public override void OnInit()
    {
        OccTex.mainTexture=GlobeData.OccTex;
    }
    public override void OnLoad()
    {
        StartCoroutine(CloseThis());
    }
    IEnumerator CloseThis()
    {
        yield return new WaitForSeconds(3f);
        TSingleton<UIManager>.Instance.CloseUI(GetUIType());
    }
    public override void Relace()
    {
        GlobeData.OccTex = null;
        Resources.UnloadUnusedAssets();
        GC.Collect();
    }
}
