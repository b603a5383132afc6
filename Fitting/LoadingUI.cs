/*
 * Plays a six-frame loading animation while its object is active and mirrors that state into
 * UIManager's IsNetworkLoading flag. Awake publishes the instance, Start hides the object, and
 * OnEnable and OnDisable start and stop the frame timer.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class LoadingUI : MonoBehaviour
{
    public UISprite Icon;
    public UILabel ContentLabel;

    #region private prop

    private List<string> listLoadIcon;

    private int animIndex;

    private static LoadingUI instance = null;

    /// <summary>
    /// Seconds between frames, so one six-frame cycle lasts 1.2 seconds.
    /// </summary>
    private float lerpTime = 0.2f;
    #endregion

    #region property

    public static LoadingUI Instance
    {
        get
        {
            return LoadingUI.instance;
        }
    }
    #endregion

    #region Unity_Function

    void Awake()
    {
        LoadingUI.instance = this;
        listLoadIcon = new List<string>();
        listLoadIcon.Add("loading-1");
        listLoadIcon.Add("loading-2");
        listLoadIcon.Add("loading-3");
        listLoadIcon.Add("loading-4");
        listLoadIcon.Add("loading-5");
        listLoadIcon.Add("loading-6");
    }

    void OnEnable()
    {
        this.InvokeRepeating("ShowAnimi", 0f, this.lerpTime);
        TSingleton<UIManager>.Instance.IsNetworkLoading = true;
    }

    void Start()
    {
        this.gameObject.SetActive(false);
    }

    private void ShowAnimi()
    {
        // Frames run in reverse: animIndex starts at 0, so loading-1 shows first, then the index
        // wraps from -1 to 5 and counts down.
        if (animIndex < 0)
        {
            animIndex = 5;
        }
        Icon.spriteName = this.listLoadIcon[this.animIndex];
        animIndex--;
    }

    void OnDisable()
    {
        this.CancelInvoke("ShowAnimi");
        TSingleton<UIManager>.Instance.IsNetworkLoading = false;
    }

    #endregion
}
