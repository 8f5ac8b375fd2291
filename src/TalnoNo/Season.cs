namespace TalnoNo
{
	/// <summary>
	/// Season for Jungle.cs
	/// </summary>
	public enum Seasons
	{
		/// <summary>
		/// none is 0, so an unset Seasons value means no season.
		/// </summary>
		none = 0,
		spring = 1,
		summer = 2,
		winter = 3
	}
}
