namespace TalnoNo
{
	/// <summary>
	/// Corresponds to general objectives in Mission.cs
	/// </summary>
	public enum MissionType
	{
		/// <summary>
		/// rescue is 0, so an unset MissionType reads as rescue.
		/// </summary>
		rescue = 0,
		scorchedEarth = 1
	}
}
