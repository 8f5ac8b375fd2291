/*
 * Tutorial identifiers; the values are implicit, so reordering the members renumbers them.
 */
namespace TalnoNo
{
	public enum TutorialEnum
	{
		Level2Popup,
		AssaultPopup,
		researchLabPopup,
		catBird,
		elephantbird,
		pointLag
	}
}
