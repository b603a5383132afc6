/*
 * Controls playback in the walk scene. Its buttons start, pause, restart and share while keeping
 * the role's actions and all audio clips in step, and a back button tears down the scene camera
 * and loads NewMainScene. The play and pause buttons swap visibility with each other, and play
 * starts hidden.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class WalkSceneUI : BaseUI
{
    #region 变量
    UISprite boFangBtn;
    UISprite tingZhiBtn;
    UISprite huiFuBtn;
    UISprite fenXiangBtn;
    UISprite fanHuiBtn;
    #endregion

    #region baseui
    public override EnumUIType GetUIType()
    {
        return EnumUIType.WALKSCENEUI;
    }

    /// <summary>
    /// Buttons are found by exact child name, so renaming one in the hierarchy breaks this lookup.
    /// </summary>
    public override void OnInit()
    {
        boFangBtn = base.transform.FindChild("BoFangBtn").GetComponent<UISprite>();
        tingZhiBtn = base.transform.FindChild("TingZhiBtn").GetComponent<UISprite>();
        huiFuBtn = base.transform.FindChild("HuiFuBtn").GetComponent<UISprite>();
        fenXiangBtn = base.transform.FindChild("FenXiangBtn").GetComponent<UISprite>();
        fanHuiBtn = base.transform.FindChild("FanHuiBtn").GetComponent<UISprite>();

        TSingleton<EventManager>.Instance.OnClick(boFangBtn.gameObject, OnClickBoFangBtn);
        TSingleton<EventManager>.Instance.OnClick(tingZhiBtn.gameObject, OnClickTingZhiBtn);
        TSingleton<EventManager>.Instance.OnClick(huiFuBtn.gameObject, OnClickHuiFuBtn);
        TSingleton<EventManager>.Instance.OnClick(fenXiangBtn.gameObject, OnClickFenXiangBtn);
        TSingleton<EventManager>.Instance.OnClick(fanHuiBtn.gameObject, OnClickFanHuiBtn);

        boFangBtn.gameObject.SetActive(false);
    }

    public override void Eneble()
    {
    }

    public override void OnLoad()
    {
    }
    #endregion
    #region 自定义方法

    private void OnClickBoFangBtn(GameObject go)
    {
        TSingleton<RoleBehaviorController>.Instance.RoleStart();
        TSingleton<AudioManager>.Instance.PlayAllClip();
        tingZhiBtn.gameObject.SetActive(true);
        go.SetActive(false);
    }

    void OnClickTingZhiBtn(GameObject go)
    {
        TSingleton<RoleBehaviorController>.Instance.RolePause();
        TSingleton<AudioManager>.Instance.PauseAllClip();
        boFangBtn.gameObject.SetActive(true);
        go.SetActive(false);
    }

    /// <summary>
    /// Restarts the role and audio, then calls TShow, and leaves pause visible and play hidden
    /// whatever state came before.
    /// </summary>
    void OnClickHuiFuBtn(GameObject go)
    {
        TSingleton<RoleBehaviorController>.Instance.RoleStart();
        TSingleton<AudioManager>.Instance.PlayAllClip();
        TSingleton<RoleBehaviorController>.Instance.TShow();
        boFangBtn.gameObject.SetActive(false);
        tingZhiBtn.gameObject.SetActive(true);
    }

    void OnClickFenXiangBtn(GameObject go)
    {
        // The screenshot coroutine runs on ExternalInteraction with PhotoRect and this UI's type,
        // then playback resumes at once.
        ExternalInteraction.Instance.StartCoroutine(GlobeData.CaptureScreenshot(GlobeData.PhotoRect, GetUIType()));
        TSingleton<RoleBehaviorController>.Instance.RoleStart();
        TSingleton<AudioManager>.Instance.PlayAllClip();
        tingZhiBtn.gameObject.SetActive(true);
        boFangBtn.gameObject.SetActive(false);
    }

    /// <summary>
    /// The scene camera is destroyed, the role is set to idle, all clips are destroyed and touch
    /// input is re-enabled before NewMainScene starts loading asynchronously.
    /// </summary>
    void OnClickFanHuiBtn(GameObject go)
    {
        Destroy(WalkScene.Instance.TCamera);
        TSingleton<RoleBehaviorController>.Instance.RoleStart();
        TSingleton<RoleBehaviorController>.Instance.Idle();
        TSingleton<AudioManager>.Instance.DestroyAllClip();
        TouchHandle.Instance.enabled = true;
        SceneManager.LoadSceneAsync("NewMainScene");
    }
    #endregion
}
