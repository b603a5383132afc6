/*
 * A singleton that pauses or resumes the game through Unity's global time scale and asks
 * RoleAnimContorller to play the character's TShow or Idle animation.
 */
using System;

using UnityEngine;

///<summary>
///玩家人物行为控制器
///</summary>
public class RoleBehaviorController : TSingleton<RoleBehaviorController>
{
    /// <summary>
    /// 游戏页面展示
    /// </summary>
    public delegate void CallBack(UnityEngine.Object obj, string code);
    public event CallBack CallBackForWalkTShow;

    public RoleBehaviorController()
    {
        Init();
    }

    private void Init()
    { 
        
    }

    public void RolePause()
    {
        // A time scale of zero freezes everything driven by scaled time, not only the role.
        Time.timeScale = 0;
    }
    public void RoleStart()
    {
        Time.timeScale = 1;
    }
    /// <summary>
    /// 播放人物展示动画
    /// </summary>
    public void TShow()
    {
        RoleAnimContorller.Instance.PlayRoleAnim(RoleAnimContorller.Instance.TShow);
    }

    public void Idle()
    {
        RoleAnimContorller.Instance.PlayRoleAnim(RoleAnimContorller.Instance.Idle);
    }
}
