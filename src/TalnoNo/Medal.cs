namespace TalnoNo
{
	/// <summary>
	/// Medal state
	/// </summary>
	public enum Medal
	{
		/// <summary>
		/// Gold is 0, so an unset Medal reads as Gold.
		/// </summary>
		Gold = 0,
		Silver = 1,
		Bronze = 2
	}
}
