using UnityEngine;

namespace AnimationOrTween
{
	/// <summary>
	/// Determines which direction something is supposed to play in.
	/// </summary>
	
	public enum Direction { Reverse = -1, Toggle = 0, Forward = 1 }
	
	/// <summary>
	/// Determines when the currently playing tween should be disabled.
	/// </summary>
	
	public enum DisableCondition { DisableAfterReverse = -1, DoNotDisable = 0, DisableAfterForward = 1 }
	/// <summary>
	/// What to do when the target is disabled before it plays.
	/// </summary>
	public enum EnableCondition
	{
		DoNothing = 0,
		EnableThenPlay = 1,
		/// <summary>
		/// Plays without changing whether the target is enabled.
		/// </summary>
		IgnoreDisabledState = 2,
	};

	/// <summary>
	/// Common functionality shared by the animation, tween, sound, and particles.
	/// </summary>
	
	public enum Trigger
	{
		OnClick,
		OnHover,
		OnPress,
		/// <summary>
		/// The True and False forms fire on only one edge of the state, for example only when hover
		/// starts.
		/// </summary>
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
}
