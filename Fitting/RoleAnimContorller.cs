/// <summary>
/// 角色动画名与播放
/// </summary>
public class RoleAnimContorller : TSingleton<RoleAnimContorller>
{
    public string Idle = "idle";
    public string TShow = "T_Walk02";

    public void PlayRoleAnim(string animName)
    {
        DressManager.Instance.SetAnimByName(animName);
    }
}
