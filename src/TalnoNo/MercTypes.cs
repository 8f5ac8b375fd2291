namespace TalnoNo
{
	/// <summary>
	/// Atom mercenary types
	/// </summary>
	public enum MercTypes
	{
		/// <summary>
		/// Artillery is 0, so an unset MercTypes reads as Artillery.
		/// </summary>
		Artillery = 0,
		Dynamite = 1,
		Infantry = 2,
		Landmine = 3,
		Sniper = 4
	};
}
