/*
 * Faction tags; none is zero, so it is the default value.
 */
namespace TalnoNo
{
	public enum Faction
	{
		none = 0,
		human = 1,
		zombie = 2
	}
}
