namespace TalnoNo
{
	/// <summary>
	/// Music types
	/// </summary>
	public enum MusicTypes
	{
		/// <summary>
		/// titlepage is 0, so an unset MusicTypes reads as titlepage.
		/// </summary>
		titlepage = 0,
		defeat = 1,
		victory = 2,
		worldmap = 3
	}
}
