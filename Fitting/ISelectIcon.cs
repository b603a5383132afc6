using UnityEngine;

/// <summary>
/// 选中按钮icon
/// </summary>
public interface ISelectIcon
{
  /// <summary>
  /// 打开
  /// </summary>
  void OpenSelectIcon();

  /// <summary>
  /// 关闭
  /// </summary>
  void CloseSelectIcon();
}
