namespace TalnoNo
{
	/// <summary>
	/// Message State
	/// </summary>
	public enum MessageState
	{
		/// <summary>
		/// The same first three values as ScreenState, without Deactivated.
		/// </summary>
		TransitionOn = 0,
		Active = 1,
		TransitionOff = 2
	}
}
