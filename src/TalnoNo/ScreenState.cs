namespace TalnoNo
{
	/// <summary>
	/// Screen State
	/// </summary>
	public enum ScreenState
	{
		TransitionOn = 0,
		Active = 1,
		TransitionOff = 2,
		/// <summary>
		/// Deactivated has no matching value in MessageState.
		/// </summary>
		Deactivated = 3
	}
}
