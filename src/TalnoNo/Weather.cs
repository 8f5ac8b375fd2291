namespace TalnoNo
{
	/// <summary>
	/// Weather for Jungle.cs
	/// </summary>
	public enum Weather
	{
		/// <summary>
		/// none is 0, so an unset Weather value means no weather.
		/// </summary>
		none = 0,
		rain = 1,
		snow = 2
	}
}
