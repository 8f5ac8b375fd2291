namespace TalnoNo
{
	/// <summary>
	/// Control Types
	/// </summary>
	public enum ControlType
	{
		/// <summary>
		/// mouse is 0, so an unset ControlType reads as mouse.
		/// </summary>
		mouse = 0,
		joystick1 = 1,
		joystick2 = 2
	}
}
