using UnityEngine;

/// <summary>
/// 脸部标记组件 (无成员被调用)
/// </summary>
public class HandleFace : MonoBehaviour
{
}
