/*
 * Milestone identifiers, numbered in sequence from zero, all with a VM_ prefix.
 */
namespace TalnoNo
{
	public enum MilestoneTypes
	{
		VM_LlamaBomb = 0,
		VM_Catbird = 1,
		VM_Elephantbird = 2,
		VM_Research = 3,
		VM_Cabin = 4,
		VM_ExplosiveBuildings = 5,
		VM_Superzombies = 6,
		VM_BigOutbreaks = 7,
		VM_LlamaPurchaseable = 8
	}
}
