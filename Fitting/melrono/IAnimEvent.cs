using UnityEngine;
/// <summary>
/// 动画监听
/// </summary>
namespace melrono
{
  public interface IAnimEvent
  {
    /// <summary>
    /// Called by the animation to show its first frame.
    /// </summary>
    void TShowFirstFrame();
  }
}
