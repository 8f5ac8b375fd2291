using System;

namespace TalnoNo
{
	/// <summary>
	/// Vector Directions
	/// </summary>
	[Flags]
	public enum Cardinal
	{
		/// <summary>
		/// Powers of two, so directions combine bitwise: north | east is 3.
		/// </summary>
		north = 1,
		east = 2,
		west = 4,
		south = 8
	}	
}
