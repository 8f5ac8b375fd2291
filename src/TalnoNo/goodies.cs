/*
 * Defines the goods a player can buy. Each constructor fills in display text, icons, price and a
 * minX/maxX pair. Each OnPurchase override turns the purchase into a player change: more dynamite,
 * barricade or artillery capacity, landmines, bait, or a new infantry or sniper squad. The name
 * argument of OnPurchase, not the goodie's own name field, is what reaches the player. GdHeli has
 * no OnPurchase override, so buying it runs only the base behaviour. The landmine count can be
 * refreshed from the live LandmineMode through SetInfo.
 */
using System;

namespace TalnoNo
{
	//Ammo ------------
	class GdDynamite : Goodie
	{
		public GdDynamite()
		{
			amount = 4;
			name = Resources.dynamiteName;
			shortName = "dynamite";
			description = "Dynamite. Remote-detonated charges.";
			iconImage = Sprites.Dynamite.icon;
			photoImage = Sprites.Photos.dynamite;
			zedpediaName = "dynamite";
			cost = 150;
			minX = 0.0f;
			maxX = 0.4f;
		}
		public override void OnPurchase(string name, Player player)
		{
			// Raises the dynamite maximum by amount, which is 4 for every purchase.
			player.AddMaxDynamite(amount, name);
		}
	}

	class GdLandmine : Goodie
	{
		public GdLandmine()
		{
			amount = 3;
			name = Resources.landmine;
			shortName = "landmine";
			// The count in this text is formatted once, when amount is still 3. A later SetInfo
			// changes amount but leaves this string as it was.
			description = String.Format("Landmines. Anti-zed explosives ({0})", amount);
			photoImage = Sprites.Photos.landmines;
			iconImage = Sprites.mine.icon;
			zedpediaName = "landmines";
			cost = 75;
			minX = 0.30f;
			maxX = 0.8f;
		}
		void UpdateLandmineName()
		{
		}

		public override void SetInfo(ControlMode controlmode)
		{
			//landmine mode has knowledge of amount of landmines
			if (controlmode.GetType() != typeof(LandmineMode)) return;
			// The mode's MaxMines becomes the number that OnPurchase hands to AddLandmines.
			amount = ((LandmineMode)controlmode).MaxMines;
			UpdateLandmineName();
		}
		public override void OnPurchase(string name, Player player)
		{
			player.AddLandmines(name, amount);
		}
	}

	class GdBarricade : Goodie
	{
		public GdBarricade()
		{
			amount = 1;
			name = Resources.barricadeName;
			shortName = "barricade";
			description = "Barricades. Diverts foot traffic.";
			iconImage = Sprites.Barricade.icon;
			photoImage = Sprites.Photos.barrier;
			zedpediaName = "barricade";
			cost = 150;
			minX = 0.0f;
			maxX = 0.4f;
		}

		public override void OnPurchase(string name, Player player)
		{
			player.AddMaxBarricades(amount, name);
		}
	}

	class GdBomb : Goodie
	{
		public GdBomb()
		{
			amount = 1;
			name = Resources.bombName;
			// The zedpedia entry matches the page of the Siege Artillery research item.
			shortName = "artillery";
			description = "Artillery. 421mm siege cannon.";
			iconImage = Sprites.menu.bombIcon;
			photoImage = Sprites.Photos.artillery;
			zedpediaName = "siegeartillery";
			cost = 150;
			minX = 0.0f;
			maxX = 0.4f;
		}

		public override void OnPurchase(string name, Player player)
		{
			player.AddMaxBombs(amount, name);
		}
	}

	class GdNectar : Goodie
	{
		public GdNectar()
		{
			amount = 1;
			name = Resources.nectarName;
			shortName = "zed bait";
			description = "Zed bait. Military-grade Zed attractant.";
			iconImage = Sprites.Nectar.icon;
			photoImage = Sprites.Photos.nectar;
			zedpediaName = "nectar";
			cost = 150;
			minX = 0.0f;
			maxX = 0.4f;
		}

		public override void OnPurchase(string name, Player player)
		{
			// Unlike the other ammo goods, no amount is passed, so each purchase adds one bait
			// regardless of the amount field.
			player.AddNectarBomb(name);
		}
	}

	//Mercs
	class GdHeli : Goodie
	{
		public GdHeli()
		{
			name = Resources.heliName;
			shortName = "evac heli";
			description = "Evacuation helicopter.";
			iconImage = Sprites.helicopter.icon32;
			photoImage = Sprites.Photos.helicopter;
			zedpediaName = "evacheli";
			cost = 150;
			minX = 0.0f;
			maxX = 0.4f;
		}
	}

	class GdInfantry : Goodie
	{
		public GdInfantry()
		{
			name = Resources.infantryName;
			shortName = "infantry";
			description = "Infantry. Ground assault force.";
			iconImage = Sprites.menu.infantryIcon;
			photoImage = Sprites.Photos.infantry;
			zedpediaName = "infantry";
			cost = 150;
			minX = 0.5f;
			maxX = 0.99f;
		}

		public override void OnPurchase(string name, Player player)
		{
			// Each purchase builds a fresh squad mode and names it before registering it. The same
			// object goes into both the merc base list and the mode list.
			InfantryMode infantry = new InfantryMode();
			infantry.SetSquadName(name);
			player.AddMercBase(infantry);
			player.AddMode(infantry);
		}
	}

	class GdSnipers : Goodie
	{
		public GdSnipers()
		{
			name = Resources.sniperName;
			shortName = "sniper";
			description = "Snipers. Long-range sharpshooters.";
			iconImage = Sprites.sniper.icon;
			photoImage = Sprites.Photos.snipers;
			zedpediaName = "snipers";
			cost = 125;
			minX = 0.4f;
			maxX = 0.8f;
		}

		public override void OnPurchase(string name, Player player)
		{
			// Same pattern as infantry: one new named SniperMode, registered as a merc base and as
			// a selectable mode.
			SniperMode sniper = new SniperMode();
			sniper.SetSquadName(name);
			player.AddMercBase(sniper);
			player.AddMode(sniper);
		}
	}
}
