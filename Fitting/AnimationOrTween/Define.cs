/// <summary>
/// A true/false condition that can be animated forward or in reverse.
/// </summary>

namespace AnimationOrTween
{
  public enum Trigger
  {
    OnClick,
    OnHover,
    OnPress,
    OnHoverTrue,
    OnHoverFalse,
    OnPressTrue,
    OnPressFalse,
    OnActivate,
    OnActivateTrue,
    OnActivateFalse,

    /// <summary>
    /// Equivalent of using UIButtonMessage, executing on double-click.
    /// </summary>

    OnDoubleClick,

    /// <summary>
    /// Equivalent of selecting and pressing Enter on a UIButton.
    /// </summary>

    OnSelect,
    OnSelectTrue,
    OnSelectFalse
  }

  /// <summary>
  /// Enables or disables the target if the animation finishes playing in the forward or in the reverse direction.
  /// </summary>

  public enum DisableCondition
  {
    /// <summary>
    /// The sign matches Direction: -1 reverse, 1 forward, 0 none, so the values can be compared
    /// with each other.
    /// </summary>
    DisableAfterReverse = -1,
    DoNotDisable = 0,
    DisableAfterForward = 1,
  }

  /// <summary>
  /// Enables or disables the target prior to playing the animation.
  /// </summary>

  public enum EnableCondition
  {
    DoNothing,
    EnableThenPlay,
    IgnoreDisabledState
  }

  public enum Direction
  {
    /// <summary>
    /// Toggle is 0 so that multiplying by it or checking its sign gives no direction.
    /// </summary>
    Reverse = -1,
    Toggle = 0,
    Forward = 1,
  }
}
