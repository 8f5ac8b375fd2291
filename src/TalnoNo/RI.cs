/*
 * Defines four research items, each setting a generated contract name, a display name, a research
 * time and an encyclopedia page in its constructor. They form two chains through unlockItems: the
 * autopsy opens Scorched Earth, and Siege Artillery opens the Zed Hammer. Only Scorched Earth does
 * extra work on completion, switching on a setting of the player's assault zeppelin.
 */
using System;

namespace TalnoNo
{
	class RI_SuperArtillery : ResearchItem
	{
		public RI_SuperArtillery()
		{
			contractName = Assets.screenManager.namegenerator.GenerateContractName();
			name = "Zed Hammer / Sheba Lingua";
			timeRequired = 14;
			zedpediaPage = "zedhammer";
			unlockKeys = 2;
		}

		public override void OnComplete(Player player)
		{
			base.OnComplete(player);
		}
	}
	
	class RI_ScorchedEarth : ResearchItem
	{
		public RI_ScorchedEarth()
		{
			contractName = Assets.screenManager.namegenerator.GenerateContractName();
			name = "Scorched Earth Protocol";
			timeRequired = 7;
			zedpediaPage = "scorchedearth";
		}
		public override void OnComplete(Player player)
		{
			base.OnComplete(player);
			//unlocks flamethrower on assault zeppelin
			AssaultZeppelin az = FindAssaultZeppelin(player);
			// With no assault zeppelin in the fleet, the research still completes but has no
			// further effect.
			if (az == null) return;
			az.SetScorchedEarth(true);
		}
		AssaultZeppelin FindAssaultZeppelin(Player player)
		{
			for(int i=0; i<player.Zeppelins.Length; i++)
			{
				// The exact type is compared, so a subclass of AssaultZeppelin would not match.
				// The first match in the array wins.
				if(player.Zeppelins[i].GetType() == typeof(AssaultZeppelin))
				{
					return (AssaultZeppelin)player.Zeppelins[i];
				}
			}
			return null;
		}
	}

	class RI_SiegeArtillery : ResearchItem
	{
		public RI_SiegeArtillery()
		{
			contractName = Assets.screenManager.namegenerator.GenerateContractName();
			name = "Siege Artillery";
			timeRequired = 9;
			zedpediaPage = "siegeartillery";
			// Lists the Zed Hammer research as the one this item unlocks. The types are given
			// here, not instances.
			unlockItems = new Type[] { typeof(RI_SuperArtillery) };
		}

		public override void OnComplete(Player player)
		{
			base.OnComplete(player);
		}
	}

	//unlocks the Scorched Earth research
	class RI_ZombieCorpse : ResearchItem
	{
		public RI_ZombieCorpse()
		{
			contractName = Assets.screenManager.namegenerator.GenerateContractName();
			name = "Zed Autopsy";
			timeRequired = 6;
			zedpediaPage = "zedautopsy";
			unlockItems = new Type[] { typeof(RI_ScorchedEarth) };
		}
		public override void OnComplete(Player player)
		{
			base.OnComplete(player);
		}
	}

}
