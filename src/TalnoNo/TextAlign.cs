/*
 * Each value is three times the horizontal position plus the vertical one, so RightCenter is
 * 3×2+1, 7.
 */
namespace TalnoNo
{
	/// <summary>
	/// Text alignment
	/// </summary>
	public enum TextAlign
	{
		leftTop = 0,
		leftCenter = 1,
		leftBottom = 2,
		
		CenterTop = 3,
		CenterCenter = 4,
		CenterBottom = 5,
		
		RightTop = 6,
		RightCenter = 7,
		RightBottom = 8
	}
}
