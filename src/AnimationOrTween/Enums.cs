namespace AnimationOrTween
{
	/// <summary>
	/// Trigger condition.
	/// </summary>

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
		OnDoubleClick,
		OnSelect,
		OnSelectTrue,
		OnSelectFalse,
	}

	/// <summary>
	/// Direction to tween the values.
	/// </summary>

	public enum Direction
	{
		/// <summary>
		/// Reverse and Forward are -1 and 1, so the sign gives the direction and Toggle is zero.
		/// </summary>
		Reverse = -1,
		Toggle = 0,
		Forward = 1,
	}

	/// <summary>
	/// What to do with the collider on the animated widget, if any.
	/// </summary>

	public enum DisableCondition
	{
		/// <summary>
		/// Shares Direction's values -1 and 1, so a condition lines up with the matching tween
		/// direction.
		/// </summary>
		DisableAfterReverse = -1,
		DoNotDisable = 0,
		DisableAfterForward = 1,
	}

	/// <summary>
	/// What to do if the target game object happens to be disabled.
	/// </summary>

	public enum EnableCondition
	{
		/// <summary>
		/// Values are fixed explicitly; changing them alters stored or serialized settings.
		/// </summary>
		DoNothing = 0,
		EnableThenPlay = 1,
		IgnoreDisabledState = 2,
	}
}
