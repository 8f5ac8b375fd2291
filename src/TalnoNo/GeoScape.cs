/*
 * Runs the world-map screen of a campaign: it either builds a new map or restores one from saved
 * campaign data, then handles per-frame input, simulation updates and drawing. A map is a grid
 * (`regions`) whose cells hold the index of the territory that owns them, with the `territories`
 * array indexed the same way. For a new map, capitals are placed first, then regions grow
 * round-robin from them until no territory can expand. Border sprites are precomputed from that
 * grid. Input goes either to the control box or to refugee selection, chosen by `geoscapeState`,
 * and `SaveGame` writes back the same fields `LoadMap` reads.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using SFML.Graphics;
using Tao.OpenGl;

namespace TalnoNo
{
	public class GeoScape : Screen
	{
		/// <summary>
		/// Selects where per-frame input goes: `orders` feeds the control box and
		/// `refugeeSelection` feeds refugee mode. `ReturnToGeoscape` switches to `refugeeSelection`
		/// after a won city, and `RefugeemodeDone` switches back.
		/// </summary>
		private enum GeoscapeState
		{
			orders,
			refugeeSelection
		}

		private const float INITIALFADETIME = 0.8f;

		/// <summary>
		/// Upper bound on retry loops: the growth passes in `GenerateRegions`, the draws in
		/// `getRandomSearchDirections` and the placement tries in `generateCandidateCity`.
		/// </summary>
		private const int ATTEMPTS = 8192;

		/// <summary>
		/// Territory an assault is under way in, or -1 for none. It is restored by `LoadMap` and
		/// written by `SaveGame`. When it is 0 or more on load, the first zeppelin is sent back to
		/// it, and `ReturnToGeoscape` resets it to -1.
		/// </summary>
		public int currentAssaultTerritory = -1;

		private GeoScape.GeoscapeState geoscapeState;

		/// <summary>
		/// Years counted from `Constants.START_YEAR`, which `DrawDate` adds for display;
		/// `dateMonth` runs 0 to 11, as `TimeAdvance` keeps it.
		/// </summary>
		private int dateYear;

		private int dateMonth;

		private Player player;

		private GeoControlBox geoControlbox;

		private GeoDisplay geoDisplay;

		private FilterWindow filterWindow;

		private HelpSystem helpSystem;

		/// <summary>
		/// Tile column under the mouse, or -1 when the mouse is off the grid; `cursorY` works the
		/// same way for rows.
		/// </summary>
		private int cursorX;

		private int cursorY;

		private Territory[] territories;

		/// <summary>
		/// Territory index per tile, indexed `[x, y]`. Cells are -1 only while regions are being
		/// generated, and drawing and hover lookups assume every cell is claimed.
		/// </summary>
		private int[,] regions;

		/// <summary>
		/// Border sprite per tile, paired with the rotation in `regionSpriteDirections`; both are
		/// built once by `GenerateTileSprites` from `regions`.
		/// </summary>
		private SpriteData[,] regionSprites;

		private Cardinal[,] regionSpriteDirections;

		/// <summary>
		/// Gates filter-window input and drawing; `SetHoverDraw` sets it together with
		/// `doHoverTerritory`, which alone gates the hover highlight.
		/// </summary>
		private bool doHoverdraw;

		private bool doHoverTerritory;

		private RefugeeMode refugeeMode;

		private Camera camera;

		/// <summary>
		/// While set, `Update` and `Draw` do nothing at all; `ReturnToGeoscape` clears it.
		/// </summary>
		private bool isDormant;

		private string modName;

		private string saveFilename;

		/// <summary>
		/// Alpha of the black overlay drawn over the screen, which `Draw` lowers from 1 toward 0.
		/// </summary>
		private float initialFade = 1f;

		/// <summary>
		/// Seconds the left button has been held, used by `UpdateHoverTerritory` to tell a drag
		/// from a click.
		/// </summary>
		private float mouseLeftHoldTimer = 0f;

		private int CITYBUFFER = Constants.GEO_CITYBUFFER;

		private int BORDERBUFFER = Constants.GEO_BORDERBUFFER;

		/// <summary>
		/// Start from the configured grid size; `LoadMap` replaces `width` and `height` with the
		/// dimensions of the saved grid.
		/// </summary>
		private int width = Constants.GEO_WIDTH;

		private int height = Constants.GEO_HEIGHT;

		private int maxCities = Constants.GEO_MAXCITIES;

		private int hoverTerritory = -1;

		public int DateYear => dateYear;

		public int DateMonth => dateMonth;

		public Player player1 => player;

		public HelpSystem helpsystem => helpSystem;

		public int Width => width;

		public int Height => height;

		public int CursorX => cursorX;

		public int CursorY => cursorY;

		public Territory[] Territories => territories;

		public int[,] Regions => regions;

		public Camera camera1 => camera;

		public int HoverTerritory => hoverTerritory;

		public string ModName => modName;

		public string SaveFilename => saveFilename;

		/// <summary>
		/// When `saveData` is null this builds a new campaign: player setup, milestones, modifiers
		/// and a generated map. Otherwise it takes the player and map from the save. After that,
		/// both paths share the same setup of sub-systems and pick the starting control-box mode.
		/// </summary>
		public GeoScape(CampaignData saveData, int maxVictoryPoints, bool[] modifiers)
		{


			// This player is used only for a new game; the load path replaces it with
			// `saveData.player`, so `modifiers` has no effect on loaded games.
			player = new Player(modifiers);
			if (saveData == null)
			{
				saveFilename = StorageManager.GetAvailableSaveName(Constants.profileData.name);
				if (!string.IsNullOrEmpty(Constants.loadedModName))
				{
					modName = Constants.loadedModName;
				}
				if (Constants.profileData != null)
				{
					player.Name = Constants.profileData.name;
				}
				if (Constants.SCI_STARTINGAMOUNT > 0)
				{
					player.AddScientists(Constants.SCI_STARTINGAMOUNT);
				}
				player.SetVictoryPoints(maxVictoryPoints);
				player.cards = player.GenerateCards();
				GenerateNewMap();
				// Builds the opening log entry with today's date. The month is passed minus one
				// because `GetMonthName` takes the same zero-based index that `DrawDate` passes as
				// `dateMonth`.
				DateTime date = DateTime.Today.Date;
				string text = string.Format("Atom Zombie Smasher\nCommander:  {0}\nStart date: {1} {2}, {3}\nZeppelin:   {4}\nCodename:   {5}\n\n", new object[6]
				{
					player.Name,
					Helpers.GetMonthName(date.Month - 1),
					date.Day,
					date.Year,
					player.ZeppelinName,
					SaveFilename
				});
				// The modifier header is added once, and only if at least one modifier is on.
				bool headerWritten = false;
				// Entries beyond the enum's count are skipped. For example, with 10 flags but 8
				// enum values, flags 8 and 9 never reach `CAMPAIGNMODIFIERNAMES`.
				int modifierCount = Enum.GetValues(typeof(CampaignModifier)).Length;
				for (int i = 0; i < player.GameModifiers.Length; i++)
				{
					if (i <= modifierCount - 1 && player.GameModifiers[i])
					{
						if (!headerWritten)
						{
							headerWritten = true;
							text += "Campaign modifiers:\n";
						}
						text += $"- {Constants.CAMPAIGNMODIFIERNAMES[i]}\n";
					}
				}
				player.AddLog(text);
				if (Helpers.GameFlag(CampaignModifier.llamas, player.GameModifiers))
				{
					player.SetMilestone(MilestoneTypes.VM_LlamaPurchaseable, value: true);
					player.SetMilestone(MilestoneTypes.VM_LlamaBomb, value: true);
				}
				// A milestone constant of 0 unlocks that milestone from the start. The hot-start
				// block below unlocks any milestone whose constant is 0 or more, so a negative
				// value keeps it locked even then.
				if (Constants.MS_CATBIRD == 0)
				{
					player.SetMilestone(MilestoneTypes.VM_Catbird, value: true);
				}
				if (Constants.MS_CABIN == 0)
				{
					player.SetMilestone(MilestoneTypes.VM_Cabin, value: true);
				}
				if (Constants.MS_LLAMABOMB == 0)
				{
					player.SetMilestone(MilestoneTypes.VM_LlamaBomb, value: true);
				}
				if (Constants.MS_RESEARCH == 0)
				{
					player.SetMilestone(MilestoneTypes.VM_Research, value: true);
				}
				if (Constants.MS_ELEPHANTBIRD == 0)
				{
					player.SetMilestone(MilestoneTypes.VM_Elephantbird, value: true);
				}
				if (Constants.MS_SUPERZOMBIES == 0)
				{
					player.SetMilestone(MilestoneTypes.VM_Superzombies, value: true);
				}
				if (Constants.MS_EXPLOSIVEBUILDINGS == 0)
				{
					player.SetMilestone(MilestoneTypes.VM_ExplosiveBuildings, value: true);
				}
				if (Constants.MS_BIGOUTBREAKS == 0)
				{
					player.SetMilestone(MilestoneTypes.VM_BigOutbreaks, value: true);
				}
				// Forced modifiers are switched on after the log text is built, so they do not
				// appear in the campaign-modifier list.
				if (Constants.FORCE_NOQUARTER > 0)
				{
					player.SetGameModifiers(CampaignModifier.noQuarter, value: true);
				}
				if (Constants.FORCE_PERMADEATH > 0)
				{
					player.SetGameModifiers(CampaignModifier.permadeath, value: true);
				}
				if (Constants.FORCE_COMBATANT > 0)
				{
					player.SetGameModifiers(CampaignModifier.combatant, value: true);
				}
				if (Constants.FORCE_CHOOSER > 0)
				{
					player.SetGameModifiers(CampaignModifier.chooser, value: true);
				}
				if (Helpers.GameFlag(CampaignModifier.hotStart, player.GameModifiers))
				{
					if (Constants.MS_CATBIRD >= 0)
					{
						player.SetMilestone(MilestoneTypes.VM_Catbird, value: true);
					}
					if (Constants.MS_CABIN >= 0)
					{
						player.SetMilestone(MilestoneTypes.VM_Cabin, value: true);
					}
					if (Constants.MS_LLAMABOMB >= 0)
					{
						player.SetMilestone(MilestoneTypes.VM_LlamaBomb, value: true);
					}
					if (Constants.MS_RESEARCH >= 0)
					{
						player.SetMilestone(MilestoneTypes.VM_Research, value: true);
					}
					if (Constants.MS_ELEPHANTBIRD >= 0)
					{
						player.SetMilestone(MilestoneTypes.VM_Elephantbird, value: true);
					}
					if (Constants.MS_SUPERZOMBIES >= 0)
					{
						player.SetMilestone(MilestoneTypes.VM_Superzombies, value: true);
					}
					if (Constants.MS_EXPLOSIVEBUILDINGS >= 0)
					{
						player.SetMilestone(MilestoneTypes.VM_ExplosiveBuildings, value: true);
					}
					if (Constants.MS_BIGOUTBREAKS >= 0)
					{
						player.SetMilestone(MilestoneTypes.VM_BigOutbreaks, value: true);
					}
					if (Constants.MS_LLAMAPURCHASEABLE >= 0)
					{
						player.SetMilestone(MilestoneTypes.VM_LlamaPurchaseable, value: true);
					}
				}
				// Every merc in the generated pool is bought at once, each with a fresh squad
				// name, and the pool is then emptied.
				if (Helpers.GameFlag(CampaignModifier.hotStart, player.GameModifiers) || Constants.FORCE_ALLMERCS > 0)
				{
					List<Goodie> list = player.GenerateMercPool();
					for (int j = 0; j < list.Count; j++)
					{
						list[j].OnPurchase(Assets.screenManager.namegenerator.GenerateSquadName(), player);
					}
					player.ClearGoodiePool();
				}
			}
			else
			{
				player = saveData.player;
				LoadMap(saveData);
			}
			// Runs for both new and loaded maps; for a new map, `GenerateNewMap` has already made
			// one `Initialize` call per territory.
			for (int k = 0; k < territories.Length; k++)
			{
				territories[k].Initialize(regions, k);
			}
			geoControlbox = new GeoControlBox(player, this);
			// Must follow map creation or loading, because the sprites are derived from `regions`
			// and the final `width` and `height`.
			GenerateTileSprites();
			helpSystem = new HelpSystem();
			refugeeMode = new RefugeeMode(this);
			geoDisplay = new GeoDisplay(regions, territories.Length);
			camera = new Camera(width, height, Constants.CAM_GEOMAXCAMDIST, Constants.CAM_GEOMINCAMDIST);
			camera.ResetCameraSnap();
			filterWindow = new FilterWindow(player, SaveGameAndQuit, null, null);
			filterWindow.researchButtonAvailable = true;
			filterWindow.llamaButtonAvailable = true;
			filterWindow.Activate();
			Assets.screenManager.audiomanager.PlayMusic(MusicTypes.worldmap);
			// A new game starts by deploying the zeppelin. A loaded game uses the assault view,
			// and if an assault was saved mid-way, `Zeppelins[0]` (cast to `AssaultZeppelin`) is
			// sent back to that territory.
			if (saveData == null)
			{
				geoControlbox.ActivateMode(GeoControlBox.Mode.deployZeppelinView, null);
			}
			else if (currentAssaultTerritory >= 0)
			{
				geoControlbox.ActivateMode(GeoControlBox.Mode.deployAssaultZeppelinView, null);
				((AssaultZeppelin)player.Zeppelins[0]).GotoTerritory(currentAssaultTerritory);
			}
			else
			{
				geoControlbox.ActivateMode(GeoControlBox.Mode.deployAssaultZeppelinView, null);
			}
		}

		/// <summary>
		/// Sets the date directly with no range check; callers should keep `month` within 0 to 11,
		/// as `TimeAdvance` does.
		/// </summary>
		public void MP_SetDate(int year, int month)
		{
			dateYear = year;
			dateMonth = month;
		}

		public void SetModName(string mod)
		{
			modName = mod;
		}

		/// <summary>
		/// Restores map state from a save; the grid size comes from the saved array, so saves keep
		/// their own dimensions.
		/// </summary>
		private void LoadMap(CampaignData saveData)
		{
			modName = saveData.modName;
			saveFilename = saveData.savefile;
			regions = saveData.regions;
			territories = saveData.territories;
			dateMonth = saveData.dateMonth;
			dateYear = saveData.dateYear;
			currentAssaultTerritory = saveData.currentAssaultTerritory;
			width = regions.GetLength(0);
			height = regions.GetLength(1);
			for (int i = 0; i < territories.Length; i++)
			{
				// Passes each territory's own population back through `SetPopulation`, so whatever
				// that setter does also runs for loaded data.
				territories[i].SetPopulation(territories[i].Population);
			}
			player.LoadPlayerData();
		}

		/// <summary>
		/// Order matters: the capitals decide the territory count, the territories must exist
		/// before regions grow from their capitals, and `InitializeGeo` needs the finished grid.
		/// The count can be lower than `maxCities` when placements fail.
		/// </summary>
		private void GenerateNewMap()
		{

			Point[] capitals = GenerateCapitals();
			territories = new Territory[capitals.Length];
			for (int i = 0; i < territories.Length; i++)
			{
				territories[i] = new Territory(capitals[i], i);
			}
			GenerateRegions();
			for (int j = 0; j < territories.Length; j++)
			{
				territories[j].Initialize(regions, j);
			}
			InitializeGeo();
		}

		public void ShowResearchLlamaButton(bool value)
		{
			filterWindow.researchButtonAvailable = value;
			filterWindow.llamaButtonAvailable = value;
		}

		public void GotoLlamaMode()
		{
			player.ActiveCard.ForceLlama(value: true);
			geoControlbox.GotoPreviousMode(null, null);
		}

		/// <summary>
		/// Example: month 11 advances to month 0 of the next year.
		/// </summary>
		public void TimeAdvance()
		{
			dateMonth++;
			if (dateMonth > 11)
			{
				dateMonth = 0;
				dateYear++;
			}
		}

		/// <summary>
		/// Draws goodies from the list at random and places each one in a territory whose capital
		/// lies in that goodie's horizontal band. A goodie with no free territory is dropped. Each
		/// pass removes one entry, so the loop runs exactly as many times as there were goodies.
		/// </summary>
		private void PopulateGoodies()
		{
			List<Goodie> list = new List<Goodie>();
			for (int i = 0; i < Constants.GAME_GOODIEAMOUNT_SNIPERS; i++)
			{
				list.Add(new GdSnipers());
			}
			for (int j = 0; j < Constants.GAME_GOODIEAMOUNT_INFANTRY; j++)
			{
				list.Add(new GdInfantry());
			}
			for (int k = 0; k < Constants.GAME_GOODIEAMOUNT_LANDMINES; k++)
			{
				list.Add(new GdLandmine());
			}
			while (list.Count > 0)
			{
				int goodieIndex = Helpers.RandInt(0, list.Count);
				int territoryIndex = FindTerritoryInBounds(list[goodieIndex].MinX, list[goodieIndex].MaxX);
				if (territoryIndex < 0)
				{
					list.RemoveAt(goodieIndex);
					continue;
				}
				territories[territoryIndex].SetGoodie(list[goodieIndex]);
				list.RemoveAt(goodieIndex);
			}
		}

		/// <summary>
		/// Makes nine draws with replacement from the territories not owned by humans, so the same
		/// territory can be chosen more than once.
		/// </summary>
		private void PopulateArtillery()
		{
			int artilleryLocationCount = 9;
			List<int> list = new List<int>();
			for (int i = 0; i < territories.Length; i++)
			{
				if (territories[i].Owner != Faction.human)
				{
					list.Add(i);
				}
			}
			for (int j = 0; j < artilleryLocationCount; j++)
			{
				int index = Helpers.RandInt(0, list.Count);
				territories[list[index]].SetArtyLocation();
			}
		}

		/// <summary>
		/// `minX` and `maxX` are fractions of the grid width. For example, width 40 with 0.25 and
		/// 0.5 accepts capitals in columns 10 to 20. The first pass also requires no goodie and no
		/// artillery. The fallback returns the first territory without a goodie, anywhere on the
		/// map, and -1 means every territory has one.
		/// </summary>
		private int FindTerritoryInBounds(float minX, float maxX)
		{
			int minTileX = (int)((float)regions.GetLength(0) * minX);
			int maxTileX = (int)((float)regions.GetLength(0) * maxX);
			for (int i = 0; i < territories.Length; i++)
			{
				if (territories[i].CapitalPosition.X >= minTileX && territories[i].CapitalPosition.X <= maxTileX && territories[i].goodie1 == null && territories[i].ArtyLocations == null)
				{
					return i;
				}
			}
			for (int j = 0; j < territories.Length; j++)
			{
				if (territories[j].goodie1 == null)
				{
					return j;
				}
			}
			return -1;
		}

		/// <summary>
		/// Scales each capital's column to 0 to 1 across the map, then rounds the factor to one
		/// decimal place.
		/// </summary>
		private void PopulateResearchFactors()
		{
			for (int i = 0; i < territories.Length; i++)
			{
				int x = territories[i].CapitalPosition.X;
				float transition = Helpers.Clamp((float)x / (float)width);
				float researchFactor = GetResearchFactor(transition);
				researchFactor = (float)Math.Round(researchFactor, 1);
				territories[i].SetResearchFactor(researchFactor);
			}
		}

		/// <summary>
		/// Piecewise linear from `MAXFACTOR` at the left edge, through `MIDFACTOR` at the cutoff,
		/// to `MINFACTOR` at the right edge. With a cutoff of 0.5, a transition of 0.25 becomes 0.5
		/// on the first segment, halfway from max to mid. A transition of 0.75 becomes (0.25 × 2) =
		/// 0.5 on the second segment, halfway from mid to min.
		/// </summary>
		private float GetResearchFactor(float transition)
		{
			if (transition < Constants.GAME_RESEARCH_MAPCUTOFFPOINT)
			{
				float transition2 = transition * (1f / Constants.GAME_RESEARCH_MAPCUTOFFPOINT);
				return Helpers.Lerp(Constants.GAME_RESEARCH_MAXFACTOR, Constants.GAME_RESEARCH_MIDFACTOR, transition2);
			}
			float transition3 = (transition - Constants.GAME_RESEARCH_MAPCUTOFFPOINT) * (1f / (1f - Constants.GAME_RESEARCH_MAPCUTOFFPOINT));
			return Helpers.Lerp(Constants.GAME_RESEARCH_MIDFACTOR, Constants.GAME_RESEARCH_MINFACTOR, transition3);
		}

		/// <summary>
		/// Opens a contract screen for the territory's goodie, then clears it so the goodie can be
		/// claimed only once.
		/// </summary>
		public void GiveGoodie(int territoryToCapture)
		{
			if (Territories[territoryToCapture].goodie1 != null)
			{
				Assets.screenManager.AddScreen(new MercContract(Territories[territoryToCapture].goodie1, player));
				Territories[territoryToCapture].ClearGoodie();
			}
		}

		public void SetHoverDraw(bool value)
		{
			doHoverdraw = value;
			doHoverTerritory = value;
		}

		public void SetHoverDrawTerritory(bool value)
		{
			doHoverTerritory = value;
		}

		public void SetDormant(bool value)
		{
			isDormant = value;
		}

		/// <summary>
		/// The filter window is linked to this screen before the base initialization runs.
		/// </summary>
		public override void Initialize()
		{
			filterWindow.SetGeoscape(this);
			base.Initialize();
		}

		/// <summary>
		/// The home base is the territory whose capital is furthest right (largest X); on a tie,
		/// the earlier index wins because the test is strictly greater. Neighbor lists are then
		/// filled for every territory.
		/// </summary>
		private void InitializeGeo()
		{
			int maxCapitalX = 0;
			int homeTerritory = -1;
			for (int i = 0; i < territories.Length; i++)
			{
				if (territories[i].CapitalPosition.X > maxCapitalX)
				{
					maxCapitalX = territories[i].CapitalPosition.X;
					homeTerritory = i;
				}
			}
			territories[homeTerritory].SetOwner(Faction.human);
			territories[homeTerritory].SetHumanBase(true);
			for (int j = 0; j < territories.Length; j++)
			{
				territories[j].SetNeighbors(Helpers.GetAllFreeNeighbors(this, j, null));
			}
		}

		private void GenerateTileSprites()
		{
			regionSpriteDirections = new Cardinal[width, height];
			regionSprites = new SpriteData[width, height];
			for (int i = 0; i < height; i++)
			{
				for (int j = 0; j < width; j++)
				{
					if (j >= 0 && j <= width - 1 && i >= 0 && i <= height - 1)
					{
						regionSprites[j, i] = GetTileSprite(j, i, Regions[j, i], out Cardinal direction);
						regionSpriteDirections[j, i] = direction;
					}
				}
			}
		}

		/// <summary>
		/// Chooses a border piece from which of the eight neighbors share this territory; note that
		/// N is y+1 and S is y-1. The tests run from dead-end (three open sides), to corner (two
		/// adjacent sides), to straight (one side), to elbow (only a diagonal differs), to blank
		/// for interior tiles. Order decides overlaps: a lone tile matches the first test and
		/// becomes a dead-end facing north.
		/// </summary>
		private SpriteData GetTileSprite(int x, int y, int territoryIndex, out Cardinal direction)
		{
			bool sameSW = BelongsToTile(x - 1, y - 1, territoryIndex);
			bool sameS = BelongsToTile(x, y - 1, territoryIndex);
			bool sameSE = BelongsToTile(x + 1, y - 1, territoryIndex);
			bool sameW = BelongsToTile(x - 1, y, territoryIndex);
			bool sameE = BelongsToTile(x + 1, y, territoryIndex);
			bool sameNW = BelongsToTile(x - 1, y + 1, territoryIndex);
			bool sameN = BelongsToTile(x, y + 1, territoryIndex);
			bool sameNE = BelongsToTile(x + 1, y + 1, territoryIndex);
			if (!sameN && !sameW && !sameE)
			{
				direction = Cardinal.north;
				return Sprites.geoscape.tileDeadend;
			}
			if (!sameS && !sameW && !sameE)
			{
				direction = Cardinal.south;
				return Sprites.geoscape.tileDeadend;
			}
			if (!sameW && !sameN && !sameS)
			{
				direction = Cardinal.west;
				return Sprites.geoscape.tileDeadend;
			}
			if (!sameE && !sameN && !sameS)
			{
				direction = Cardinal.east;
				return Sprites.geoscape.tileDeadend;
			}
			if (!sameN && !sameW && sameE && sameS)
			{
				direction = Cardinal.north;
				return Sprites.geoscape.tileCorner;
			}
			if (!sameN && sameW && !sameE && sameS)
			{
				direction = Cardinal.east;
				return Sprites.geoscape.tileCorner;
			}
			if (sameN && !sameW && sameE && !sameS)
			{
				direction = Cardinal.west;
				return Sprites.geoscape.tileCorner;
			}
			if (sameN && sameW && !sameE && !sameS)
			{
				direction = Cardinal.south;
				return Sprites.geoscape.tileCorner;
			}
			// Reached with two opposite sides differing as well, e.g. only N and S matching. Such
			// a tile draws as straight using the first differing side in the order E, W, N, S.
			if (!sameE)
			{
				direction = Cardinal.south;
				return Sprites.geoscape.tileStraight;
			}
			if (!sameW)
			{
				direction = Cardinal.north;
				return Sprites.geoscape.tileStraight;
			}
			if (!sameN)
			{
				direction = Cardinal.east;
				return Sprites.geoscape.tileStraight;
			}
			if (!sameS)
			{
				direction = Cardinal.west;
				return Sprites.geoscape.tileStraight;
			}
			if (!sameNW)
			{
				direction = Cardinal.north;
				return Sprites.geoscape.tileElbow;
			}
			if (!sameNE)
			{
				direction = Cardinal.east;
				return Sprites.geoscape.tileElbow;
			}
			if (!sameSE)
			{
				direction = Cardinal.south;
				return Sprites.geoscape.tileElbow;
			}
			if (!sameSW)
			{
				direction = Cardinal.west;
				return Sprites.geoscape.tileElbow;
			}
			direction = Cardinal.north;
			return Sprites.blank;
		}

		/// <summary>
		/// Cells outside the grid count as the same territory, so the map edge draws no border.
		/// </summary>
		private bool BelongsToTile(int x, int y, int territoryIndex)
		{
			if (x < 0 || x > width - 1 || y < 0 || y > height - 1)
			{
				return true;
			}
			try
			{
				if (regions[x, y] == territoryIndex)
				{
					return true;
				}
			}
			catch
			{
			}
			return false;
		}

		/// <summary>
		/// Clears every cell to -1 (unclaimed), then seeds each capital's cell with its territory
		/// index as the starting point for growth.
		/// </summary>
		private void InitializeRegions()
		{
			regions = new int[width, height];
			for (int i = 0; i < width; i++)
			{
				for (int j = 0; j < height; j++)
				{
					regions[i, j] = -1;
				}
			}
			for (int k = 0; k < territories.Length; k++)
			{
				try
				{
					regions[territories[k].CapitalPosition.X, territories[k].CapitalPosition.Y] = k;
				}
				catch
				{
				}
			}
		}

		/// <summary>
		/// Grows all territories in lock-step: each pass, every unfinished territory claims one
		/// free tile next to its current area, so regions grow at similar rates until they meet. A
		/// territory is finished when none of its tiles borders a free cell. Growth stops once all
		/// are finished or after `ATTEMPTS` passes. Each territory's frontier is found by
		/// rescanning the whole grid.
		/// </summary>
		private void GenerateRegions()
		{
			InitializeRegions();
			if (territories == null)
			{
				return;
			}
			bool[] finished = new bool[territories.Length];
			int finishedCount = 0;
			for (int i = 0; i < ATTEMPTS; i++)
			{
				for (int j = 0; j < territories.Length; j++)
				{
					if (finished[j])
					{
						continue;
					}
					List<Point> list = new List<Point>();
					for (int k = 0; k < width; k++)
					{
						for (int l = 0; l < height; l++)
						{
							if (k >= 0 && k <= regions.GetLength(0) - 1 && l >= 0 && l <= regions.GetLength(1) - 1 && regions[k, l] == j && TileHasFreeNeighbor(k, l))
							{
								list.Add(new Point(k, l));
							}
						}
					}
					FindRegionCandidate(list.ToArray(), out int outX, out int outY);
					// A -1 result means the territory has no free tile left to expand into.
					if (outX < 0 || outY < 0)
					{
						finished[j] = true;
						finishedCount++;
					}
					else if (outX >= 0 && outX <= regions.GetLength(0) - 1 && outY >= 0 && outY <= regions.GetLength(1) - 1)
					{
						regions[outX, outY] = j;
					}
				}
				if (finishedCount >= territories.Length)
				{
					break;
				}
			}
		}

		/// <summary>
		/// Checks the four cross directions from `Helpers.surroundingCross(0..3)` for an in-bounds
		/// unclaimed cell.
		/// </summary>
		private bool TileHasFreeNeighbor(int x, int y)
		{
			for (int i = 0; i < 4; i++)
			{
				int x2 = x + Helpers.surroundingCross(i).X;
				int y2 = y + Helpers.surroundingCross(i).Y;
				if (IsTileInBorders(x2, y2) && regions[x2, y2] < 0)
				{
					return true;
				}
			}
			return false;
		}

		private bool IsTileInBorders(int X, int Y)
		{
			if (X < 0 || X > width - 1 || Y < 0 || Y > height - 1)
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// Shuffles in place: each step picks an index from 0 up to the current last slot,
		/// inclusive, and swaps it into that slot. For length 3, the first step swaps a pick from 0
		/// to 2 into slot 2, and the next swaps a pick from 0 to 1 into slot 1.
		/// </summary>
		public void ShuffleArray(Point[] points)
		{
			int num = points.Length;
			while (num > 1)
			{
				int index = Helpers.random.Next(num);
				num--;
				int x = points[num].X;
				int y = points[num].Y;
				points[num] = points[index];
				points[index] = new Point(x, y);
			}
		}

		/// <summary>
		/// Shuffles the frontier, then tries each point's four directions in random order and
		/// returns the first free in-bounds tile, giving random growth shapes. Returns (-1, -1) for
		/// an empty frontier or when nothing is free.
		/// </summary>
		private void FindRegionCandidate(Point[] currentPoints, out int outX, out int outY)
		{
			if (currentPoints.Length <= 0)
			{
				outX = -1;
				outY = -1;
				return;
			}
			ShuffleArray(currentPoints);
			int pointIndex = 0;
			for (int i = 0; i < currentPoints.Length; i++)
			{
				int[] randomSearchDirections = getRandomSearchDirections();
				for (int j = 0; j < randomSearchDirections.Length; j++)
				{
					int candidateX = currentPoints[pointIndex].X + Helpers.surroundingCross(randomSearchDirections[j]).X;
					int candidateY = currentPoints[pointIndex].Y + Helpers.surroundingCross(randomSearchDirections[j]).Y;
					if (IsTileInBorders(candidateX, candidateY) && regions[candidateX, candidateY] < 0)
					{
						outX = candidateX;
						outY = candidateY;
						return;
					}
				}
				pointIndex++;
			}
			outX = -1;
			outY = -1;
		}

		/// <summary>
		/// Keeps drawing directions and collects the distinct ones until all four are gathered,
		/// which yields a random order of the four. If the draw cap is reached first, fewer than
		/// four are returned.
		/// </summary>
		private int[] getRandomSearchDirections()
		{
			List<int> list = new List<int>();
			for (int i = 0; i < ATTEMPTS; i++)
			{
				int direction = Helpers.RandInt(0, 4);
				bool isNew = true;
				for (int j = 0; j < list.Count; j++)
				{
					if (list[j] == direction)
					{
						isNew = false;
						break;
					}
				}
				if (isNew)
				{
					list.Add(direction);
					if (list.Count >= 4)
					{
						return list.ToArray();
					}
				}
			}
			return list.ToArray();
		}

		/// <summary>
		/// Tries `maxCities` placements and drops failed ones (marked -1, -1), so the result can
		/// hold fewer capitals.
		/// </summary>
		private Point[] GenerateCapitals()
		{
			List<Point> list = new List<Point>();
			for (int i = 0; i < maxCities; i++)
			{
				Point item = generateCandidateCity(list);
				if (item.X >= 0 && item.Y >= 0)
				{
					list.Add(item);
				}
			}
			return list.ToArray();
		}

		/// <summary>
		/// Picks random points inside a `BORDERBUFFER` margin and rejects any point for which
		/// `GetDistanceCheap` against an existing city returns true. After `ATTEMPTS` rejections it
		/// returns (-1, -1).
		/// </summary>
		private Point generateCandidateCity(List<Point> existingCities)
		{
			for (int i = 0; i < ATTEMPTS; i++)
			{
				Point point = new Point(Helpers.RandInt(BORDERBUFFER, width - BORDERBUFFER), Helpers.RandInt(BORDERBUFFER, height - BORDERBUFFER));
				bool farEnough = true;
				for (int j = 0; j < existingCities.Count; j++)
				{
					if (Helpers.GetDistanceCheap(point.X, point.Y, existingCities[j].X, existingCities[j].Y, CITYBUFFER))
					{
						farEnough = false;
						break;
					}
				}
				if (farEnough)
				{
					return point;
				}
			}
			return new Point(-1, -1);
		}

		/// <summary>
		/// Input flows in order through help, camera, filter window (only when hover drawing is
		/// on), hover territory, then the active state. The hover is updated before the control box
		/// so the control box sees the current hover. The remaining keys are shortcuts, and the
		/// last group requires the console to be shown with Control held.
		/// </summary>
		public override void UpdateInput(float elapsedTime, InputManager inputManager)
		{
			Helpers.GetWorldFromMouse(ScreenManager.inputmanager.MousePos.X, ScreenManager.inputmanager.MousePos.Y, out double outMouseX, out double outMouseY);
			// Adding half a tile rounds to the nearest tile, since tile `j` is drawn at `j *
			// TILESIZE`. For example, with `TILESIZE` 32, world x 47 gives 63/32, which truncates
			// to 1, and x 49 gives 65/32, which truncates to 2.
			cursorX = (int)((outMouseX + Constants.TILESIZE / 2) / Constants.TILESIZE);
			if (cursorX < 0 || cursorX > width - 1)
			{
				cursorX = -1;
			}
			cursorY = (int)((outMouseY + Constants.TILESIZE / 2) / Constants.TILESIZE);
			if (cursorY < 0 || cursorY > height - 1)
			{
				cursorY = -1;
			}
			helpSystem.UpdateInput(elapsedTime, inputManager, player);
			camera.UpdateInput(elapsedTime, inputManager, cursorX, cursorY);
			if (doHoverdraw)
			{
				filterWindow.UpdateInput(elapsedTime, inputManager);
			}
			UpdateHoverTerritory(elapsedTime, inputManager, cursorX, cursorY);
			switch (geoscapeState)
			{
			case GeoscapeState.orders:
				geoControlbox.UpdateInput(elapsedTime, inputManager, cursorX, cursorY);
				break;
			case GeoscapeState.refugeeSelection:
				refugeeMode.UpdateBaseInput(elapsedTime, true, inputManager, cursorX, cursorY, null, 0);
				break;
			}
			// The K key spends 3 supplies to wipe out an infested hovered territory, setting its
			// population to 0 and clearing its zombie level.
			if (inputManager.PressK && hoverTerritory >= 0 && player.Supplies >= 3 && territories[hoverTerritory].ZombieLevel > 0)
			{
				player.AddSupplies(-3);
				territories[hoverTerritory].SetPopulation(0);
				territories[hoverTerritory].ClearZombieLevel();
			}
			// With the chooser modifier, Enter or middle-click opens the merc chooser, but only
			// while giving orders and while this screen is on top. An active Elephantbird card
			// blocks this and returns early, skipping the remaining keys.
			if (Helpers.GameFlag(CampaignModifier.chooser, player.GameModifiers) && (inputManager.PressEnter || inputManager.MouseMiddleClick) && geoscapeState == GeoscapeState.orders && Assets.screenManager.IsTopScreen(this))
			{
				if (player.ActiveCard.SuperArty)
				{
					
					Assets.screenManager.audiomanager.PlaySound("elephantready");
					Assets.screenManager.AddScreen(new Popup("ELEPHANTBIRD PROTOCOL", "The Elephantbird awakened and cannot be disarmed."));
					return;
				}
				Assets.screenManager.AddScreen(new MercChooser(player));
			}
			if (!Assets.screenManager.console.ShowMessages || !inputManager.HoldControl)
			{
				return;
			}
			// Z raises the hovered territory's zombie level, or lowers it with Shift, and sets its
			// population from `CITYPOPULATIONS` indexed by level. Raising clamps the index to the
			// table's end. Lowering to 0 or below clears the level and sets the population to 0.
			if (inputManager.PressZ)
			{
				if (hoverTerritory < 0)
				{
					return;
				}
				if (inputManager.HoldShift)
				{
					territories[hoverTerritory].IncreaseZombieLevel(-1f);
					int level = territories[hoverTerritory].ZombieLevel;
					if (level < 0)
					{
						level = 0;
					}
					territories[hoverTerritory].SetPopulation(Constants.CITYPOPULATIONS[level]);
					if (territories[hoverTerritory].ZombieLevel <= 0)
					{
						territories[hoverTerritory].ClearZombieLevel();
						territories[hoverTerritory].SetPopulation(0);
					}
				}
				else
				{
					territories[hoverTerritory].IncreaseZombieLevel(1f);
					int level = territories[hoverTerritory].ZombieLevel;
					if (level < 0)
					{
						level = 0;
					}
					if (level > Constants.CITYPOPULATIONS.Length - 1)
					{
						level = Constants.CITYPOPULATIONS.Length - 1;
					}
					territories[hoverTerritory].SetPopulation(Constants.CITYPOPULATIONS[level]);
				}
			}
			// X treats the hovered territory as won with 60 people rescued and no scientists,
			// advances the control-box mode and moves the calendar forward one month.
			if (!inputManager.PressX)
			{
				return;
			}
			if (hoverTerritory < 0)
			{
				Assets.screenManager.AddScreen(new Popup("DEBUG", "Hover the mouse over a territory to capture, then press X."));
				return;
			}
			geoControlbox.GotoNextMode(null, null);
			ReturnToGeoscape(60, 0, hoverTerritory, CityScape.VictoryState.allCiviliansGone);
			TimeAdvance();
		}

		/// <summary>
		/// Collects the distinct infested territories under the 5x5 circle of offsets around the
		/// cursor, skipping offsets that fall off the grid.
		/// </summary>
		private int[] GetLlamaTerritories(int cursorX, int cursorY)
		{
			Point item = new Point(cursorX, cursorY);
			List<int> list = new List<int>();
			for (int i = 0; i < Helpers.Get5x5Circle.Length; i++)
			{
				Point point = item + Helpers.Get5x5Circle[i];
				if (point.X < 0 || point.X > width - 1 || point.Y < 0 || point.Y > height - 1)
				{
					continue;
				}
				int territoryIndex = regions[point.X, point.Y];
				if (territories[territoryIndex].ZombieLevel > 0 && !list.Contains(territoryIndex))
				{
					list.Add(territoryIndex);
				}
			}
			return list.ToArray();
		}

		/// <summary>
		/// Saves under the plain save name; on success the popup it raises leads back to the title
		/// screen.
		/// </summary>
		public void SaveGameAndQuit(object sender, EventArgs e)
		{
			SaveGame(string.Empty, SaveSuccess);
		}

		/// <summary>
		/// Appends `AUTOSAVEPREFIX` to the save name and runs no callback afterwards.
		/// </summary>
		public void AutosaveGame(object sender, EventArgs e)
		{
			SaveGame(StorageManager.AUTOSAVEPREFIX, null);
		}

		/// <summary>
		/// Fills `CampaignData` with the same fields `LoadMap` reads back, taking the mod name from
		/// the loaded mod rather than from `modName`. If the first write fails, it retries up to
		/// three times under the bare save name, without the suffix. If all of those fail, an error
		/// popup sends the player to the title screen.
		/// </summary>
		private void SaveGame(string filenameSuffix, EventHandler<EventArgs> doneEvent)
		{
			CampaignData campaignData = new CampaignData();
			if (!string.IsNullOrEmpty(Constants.loadedModName))
			{
				campaignData.modName = Constants.loadedModName;
			}
			else
			{
				campaignData.modName = string.Empty;
			}
			campaignData.savefile = saveFilename;
			campaignData.dateMonth = dateMonth;
			campaignData.dateYear = dateYear;
			campaignData.regions = regions;
			campaignData.territories = territories;
			campaignData.player = player;
			campaignData.currentAssaultTerritory = currentAssaultTerritory;
			if (StorageManager.SaveCampaignData(campaignData, saveFilename + filenameSuffix))
			{
				if (doneEvent != null)
				{
					doneEvent(null, null);
				}
				return;
			}
			for (int i = 0; i < 3; i++)
			{
				if (StorageManager.SaveCampaignData(campaignData, saveFilename))
				{
					if (doneEvent != null)
					{
						doneEvent(null, null);
					}
					return;
				}
			}
			Assets.screenManager.audiomanager.PlaySound("clickerror");
			Popup popup = new Popup("FILE ERROR", "There was a problem saving the game.");
			popup.doneEvent += ReturnToTitlescreen;
			Assets.screenManager.AddScreen(popup);
		}

		private void SaveSuccess(object sender, EventArgs e)
		{
			
			Assets.screenManager.audiomanager.PlaySound("bark");
			string message = $"See you soon, {player.Name}.";
			Popup popup = new Popup("GAME SAVED", message);
			popup.doneEvent += ReturnToTitlescreen;
			Assets.screenManager.AddScreen(popup);
		}

		/// <summary>
		/// Removes every screen, this one included, before showing the title screen.
		/// </summary>
		private void ReturnToTitlescreen(object sender, EventArgs e)
		{
			Assets.screenManager.KillAllScreens();
			Assets.screenManager.AddScreen(new TitleScreen());
		}

		/// <summary>
		/// Hover is cleared while the pointer is over the filter window or help, and while the left
		/// button has been held for more than 0.1 s. For example, a 0.05 s click keeps the hover,
		/// while a drag held past 0.1 s drops it; releasing the button resets the timer.
		/// </summary>
		private void UpdateHoverTerritory(float elapsedTime, InputManager inputManager, int cursorX, int cursorY)
		{
			if (filterWindow.isCurrentlyHovering() || helpsystem.HasHovering())
			{
				hoverTerritory = -1;
				return;
			}
			if (inputManager.MouseLeftHeld)
			{
				mouseLeftHoldTimer += elapsedTime;
				if (mouseLeftHoldTimer > 0.1f)
				{
					hoverTerritory = -1;
					return;
				}
			}
			else if (mouseLeftHoldTimer > 0f)
			{
				mouseLeftHoldTimer = 0f;
			}
			if (cursorX < 0 || cursorX > width - 1 || cursorY < 0 || cursorY > height - 1)
			{
				hoverTerritory = -1;
			}
			else
			{
				hoverTerritory = regions[cursorX, cursorY];
			}
		}

		/// <summary>
		/// Applies the result of a city mission. The three win states empty the city (unless it is
		/// the human base), open refugee selection and add score. Scorched earth also grants bonus
		/// scientists. Any other result glides the camera to the map center. Zombies are cleared
		/// only for all-zombies-gone and scorched earth; all-civilians-gone leaves the zombie level
		/// in place.
		/// </summary>
		public void ReturnToGeoscape(int peopleRescued, int scientistsRescued, int territoryIndex, CityScape.VictoryState victoryState)
		{
			currentAssaultTerritory = -1;
			Assets.screenManager.audiomanager.PlayMusic(MusicTypes.worldmap);
			player.AddScientists(scientistsRescued);
			SetDormant(value: false);
			if (victoryState == CityScape.VictoryState.allCiviliansGone || victoryState == CityScape.VictoryState.allZombiesGone || victoryState == CityScape.VictoryState.scorchedEarthVictory)
			{
				if (!territories[territoryIndex].IsHumanBase)
				{
					territories[territoryIndex].SetPopulation(0);
				}
				geoscapeState = GeoscapeState.refugeeSelection;
				bool isDecimated = victoryState == CityScape.VictoryState.allZombiesGone || victoryState == CityScape.VictoryState.scorchedEarthVictory;
				refugeeMode.SetupData(territoryIndex, peopleRescued, isDecimated);
				// Integer division, so 59 rescued adds 5 points.
				player.AddHumanScore(peopleRescued / 10);
				if (victoryState == CityScape.VictoryState.scorchedEarthVictory)
				{
					player.AddScientists(Constants.GAME_ASSAULTSCIENTISTREWARD);
				}
			}
			else
			{
				int mapCenterX = Regions.GetLength(0) / 2 * Constants.TILESIZE;
				int mapCenterY = Regions.GetLength(1) / 2 * Constants.TILESIZE;
				camera.ChoreoMoveTo(mapCenterX, mapCenterY, 2f, 1f, false);
			}
			if (victoryState == CityScape.VictoryState.scorchedEarthVictory || victoryState == CityScape.VictoryState.allZombiesGone)
			{
				territories[territoryIndex].ClearZombieLevel();
			}
		}

		public void RefugeemodeDone()
		{
			geoscapeState = GeoscapeState.orders;
		}

		/// <summary>
		/// A dormant screen skips the camera, player and territory updates as well as the base
		/// update. Each territory is told whether it is the hovered one.
		/// </summary>
		public override void Update(float elapsedTime)
		{
			if (!isDormant)
			{
				camera.Update(elapsedTime);
				player.Update(elapsedTime);
				for (int i = 0; i < territories.Length; i++)
				{
					bool hover = hoverTerritory == i;
					territories[i].Update(elapsedTime, hover);
				}
				base.Update(elapsedTime);
			}
		}

		/// <summary>
		/// Draws the 3D pass first: floor, table frame, land tiles, then the line pass and a
		/// blended pass with hover highlights, markers and control-box geometry. It then switches
		/// to 2D for the HUD, territory labels, help, vignette, filter window and the initial fade.
		/// </summary>
		public override void Draw(float elapsedTime)
		{
			if (isDormant)
			{
				return;
			}
			ScreenManager.drawmanager.Start3D();
			Gl.glDepthMask(0);
			Gl.glDisable(3042);
			Gl.glTranslatef(camera.finalCameraX, camera.finalCameraY, camera.Height);
			Gl.glRotatef(-2f, 1f, 0f, 0f);
			Gl.glBegin(7);
			Color color = new Color(229, 196, 145);
			Assets.screenManager.drawmanager.DrawFloor(color, 1f);
			Assets.screenManager.drawmanager.DrawTable(width, height, Constants.TILESIZE * 3, Sprites.geoWood, Sprites.geoWoodCorner);
			for (int i = 0; i < height; i++)
			{
				for (int j = 0; j < width; j++)
				{
					if (j < 0 || j > width - 1 || i < 0 || i > height - 1)
					{
						continue;
					}
					// Tiles are darkened 10% toward black. Indexing through `regions` requires
					// every cell to be claimed by this point.
					Color landColor = territories[regions[j, i]].LandColor;
					landColor = Helpers.Lerp(landColor, Color.Black, 0.1f);
					// In netbook mode, tiles of neutral, uninfested territories are not drawn.
					if (Constants.optionsData.isNetbookMode && territories[regions[j, i]].ZombieLevel <= 0 && territories[regions[j, i]].Owner == Faction.none)
					{
						continue;
					}
					Assets.screenManager.drawmanager.DrawTile(j * Constants.TILESIZE, i * Constants.TILESIZE, 0f, regionSprites[j, i], regionSpriteDirections[j, i], landColor);
				}
			}
			Gl.glEnd();
			Gl.glLineWidth(2f);
			Gl.glBegin(1);
			geoControlbox.DrawLines();
			if (geoscapeState == GeoscapeState.refugeeSelection)
			{
				refugeeMode.DrawLines();
			}
			Gl.glEnd();
			Gl.glEnable(3042);
			Gl.glBegin(7);
			if (hoverTerritory >= 0 && doHoverTerritory)
			{
				for (int k = 0; k < height; k++)
				{
					for (int l = 0; l < width; l++)
					{
						if (hoverTerritory == Regions[l, k])
						{
							Color hoverColor = new Color(byte.MaxValue, byte.MaxValue, byte.MaxValue, 128);
							// The highlight pulses between half-white and white, fades in with the
							// territory's `HoverTransition`, and is drawn at height 2 so it sits
							// above the tiles at 0.
							hoverColor = Helpers.Lerp(hoverColor, Color.White, 0.5f + Helpers.Pulse(0.49f, 8f));
							hoverColor = Helpers.fadeColor(hoverColor, territories[hoverTerritory].HoverTransition);
							Assets.screenManager.drawmanager.DrawTile(l * Constants.TILESIZE, k * Constants.TILESIZE, 2f, Sprites.blank, Cardinal.north, hoverColor);
						}
					}
				}
			}
			geoDisplay.Draw();
			if (doHoverTerritory)
			{
				geoDisplay.DrawHover(hoverTerritory);
			}
			for (int m = 0; m < territories.Length; m++)
			{
				territories[m].Draw3D();
			}
			geoControlbox.Draw3D();
			Gl.glEnd();
			ScreenManager.drawmanager.Start2D();
			if (!string.IsNullOrEmpty(Constants.loadedModName) && !string.IsNullOrEmpty(Constants.loadedModPath))
			{
				DrawModName();
			}
			DrawDate();
			DrawCardData();
			DrawMercenaries();
			for (int n = 0; n < territories.Length; n++)
			{
				territories[n].Draw();
			}
			geoControlbox.Draw2D(elapsedTime);
			refugeeMode.Draw(elapsedTime);
			if (Assets.screenManager.IsTopScreen(this))
			{
				helpSystem.Draw();
			}
			Assets.screenManager.drawmanager.DrawVignette();
			if (doHoverdraw)
			{
				filterWindow.Draw(CityScape.CityScapeState.action);
				if (player.MilestoneFlag(MilestoneTypes.VM_Research))
				{
					Assets.screenManager.drawmanager.DrawScientists(player.Scientists);
				}
			}
			// The black overlay's alpha follows `initialFade` and stops being drawn once it
			// reaches 0.
			if (initialFade > 0f)
			{
				initialFade = Helpers.Transition(elapsedTime, initialFade, -0.8f);
				Assets.screenManager.drawmanager.DrawFade(Helpers.fadeColor(Color.Black, initialFade));
			}
		}

		public override void PositionMenuItems()
		{
			filterWindow.PositionMenuItems();
			geoControlbox.PositionMenuItems();
		}

		/// <summary>
		/// Lays out the roster below and to the right of the map: each available squad takes 44 px
		/// (16 + 28), then an optional Elephantbird line, then the away squads. With two available
		/// squads, entries sit at +24 and +68, the away header at +144 and the first away entry at
		/// +168. The away header appears only if some squad is away.
		/// </summary>
		private void DrawMercenaries()
		{
			SFML.Graphics.Vector2 vector = Helpers.GetCoordsFromWorld((width + 5) * Constants.TILESIZE, (height + 3) * Constants.TILESIZE);
			if (Helpers.GameFlag(CampaignModifier.chooser, player.GameModifiers))
			{
				Assets.screenManager.drawmanager.DrawString(Assets.Fonts.din015, "Press [Enter] to customize", vector + new SFML.Graphics.Vector2(0f, -20f), new Color(0, 0, 0, 192), 0f, TextAlign.leftTop, 0.5f);
			}
			Assets.screenManager.drawmanager.DrawString(Assets.Fonts.din015, "MERCENARY ROSTER", vector, new Color(0, 0, 0, 160), 0f, TextAlign.leftTop, 0.5f);
			vector.Y += 24f;
			for (int i = 0; i < player.controlmodes.Length; i++)
			{
				if (player.controlmodes[i].IsAvailable)
				{
					Assets.screenManager.drawmanager.Draw(player.controlmodes[i].AssociatedGoodie.iconimage, vector + new SFML.Graphics.Vector2(16f, 16f), new Color(0, 0, 0, 160), 0f, 1f);
					Assets.screenManager.drawmanager.DrawString(Assets.Fonts.din015, player.controlmodes[i].SquadName, vector + new SFML.Graphics.Vector2(38f, 0f), new Color(0, 0, 0, 160), 0f, TextAlign.leftTop, 0.5f);
					vector.Y += 16f;
					Assets.screenManager.drawmanager.DrawString(Assets.Fonts.din015, player.controlmodes[i].Name, vector + new SFML.Graphics.Vector2(38f, 0f), new Color(0, 0, 0, 96), 0f, TextAlign.leftTop, 0.5f);
					vector.Y += 28f;
				}
			}
			if (player.ActiveCard.SuperArty)
			{
				Assets.screenManager.drawmanager.Draw(Sprites.menu.bombIcon, vector + new SFML.Graphics.Vector2(16f, 11f), new Color(0, 0, 0, 160), 0f, 1f);
				Assets.screenManager.drawmanager.DrawString(Assets.Fonts.din015, "ELEPHANTBIRD Cannon", vector + new SFML.Graphics.Vector2(38f, 0f), new Color(0, 0, 0, 160), 0f, TextAlign.leftTop, 0.5f);
				vector.Y += 28f;
			}
			SFML.Graphics.Vector2 awayHeaderPos = vector + new SFML.Graphics.Vector2(0f, 32f);
			vector.Y += 32f;
			vector.Y += 24f;
			bool anyAway = false;
			for (int j = 0; j < player.controlmodes.Length; j++)
			{
				if (!player.controlmodes[j].IsAvailable)
				{
					Assets.screenManager.drawmanager.Draw(player.controlmodes[j].AssociatedGoodie.iconimage, vector + new SFML.Graphics.Vector2(16f, 16f), new Color(0, 0, 0, 96), 0f, 1f);
					Assets.screenManager.drawmanager.DrawString(Assets.Fonts.din015, player.controlmodes[j].SquadName, vector + new SFML.Graphics.Vector2(38f, 0f), new Color(0, 0, 0, 96), 0f, TextAlign.leftTop, 0.5f);
					vector.Y += 16f;
					Assets.screenManager.drawmanager.DrawString(Assets.Fonts.din015, player.controlmodes[j].Name, vector + new SFML.Graphics.Vector2(38f, 0f), new Color(0, 0, 0, 64), 0f, TextAlign.leftTop, 0.5f);
					vector.Y += 28f;
					anyAway = true;
				}
			}
			if (anyAway)
			{
				Assets.screenManager.drawmanager.DrawString(Assets.Fonts.din015, "ON AWAY MISSIONS", awayHeaderPos, new Color(0, 0, 0, 96), 0f, TextAlign.leftTop, 0.5f);
			}
		}

		private void DrawModName()
		{
			SFML.Graphics.Vector2 coordsFromWorld = Helpers.GetCoordsFromWorld((float)(Constants.TILESIZE * -3), (float)height * ((float)Constants.TILESIZE + 3.5f));
			Assets.screenManager.drawmanager.DrawString(Assets.Fonts.din015, Constants.loadedModName, coordsFromWorld, new Color(0, 0, 0, 160), 0f, TextAlign.leftBottom, 0.5f);
		}

		/// <summary>
		/// Shows the zero-based month name and the year offset by `START_YEAR`, just above the
		/// map's top-left corner.
		/// </summary>
		private void DrawDate()
		{
			SFML.Graphics.Vector2 coordsFromWorld = Helpers.GetCoordsFromWorld(Constants.TILESIZE * -3, Constants.TILESIZE * -3);
			Assets.screenManager.drawmanager.DrawString(Assets.Fonts.din015, "NUEVOS AIRES", coordsFromWorld, new Color(0, 0, 0, 96), 0f, TextAlign.leftTop, 0.5f);
			string text = string.Format("{0} {1}", Helpers.GetMonthName(dateMonth), dateYear + Constants.START_YEAR);
			Assets.screenManager.drawmanager.DrawString(Assets.Fonts.din015, text, coordsFromWorld + new SFML.Graphics.Vector2(160f, 0f), new Color(0, 0, 0, 128), 0f, TextAlign.leftTop, 0.5f);
		}

		/// <summary>
		/// Right-aligned name and description of the active card, placed above the map's top-right
		/// corner.
		/// </summary>
		private void DrawCardData()
		{
			SFML.Graphics.Vector2 coordsFromWorld = Helpers.GetCoordsFromWorld((width + 3) * Constants.TILESIZE, Constants.TILESIZE * -3);
			Assets.screenManager.drawmanager.DrawString(Assets.Fonts.din015, player.ActiveCard.Name, coordsFromWorld, new Color(0, 0, 0, 96), 0f, TextAlign.RightTop, 0.5f);
			coordsFromWorld.Y += 15f;
			Assets.screenManager.drawmanager.DrawString(Assets.Fonts.din018, player.ActiveCard.Description, coordsFromWorld, new Color(0, 0, 0, 128), 0f, TextAlign.RightTop, 0.6f);
		}

		/// <summary>
		/// Picks the arrow sprite set by distance bracket (up to 128, up to 256, beyond) and maps
		/// index 0 to 2 onto arrows 3 to 1 in reverse. Any other index returns null.
		/// </summary>
		private SpriteData GetZedArrow(int index, float distanceToTarget)
		{
			if (distanceToTarget <= 128f)
			{
				switch (index)
				{
				case 0:
					return Sprites.geoscape.zedArrow3_128;
				case 1:
					return Sprites.geoscape.zedArrow2_128;
				case 2:
					return Sprites.geoscape.zedArrow1_128;
				}
			}
			else if (distanceToTarget <= 256f)
			{
				switch (index)
				{
				case 0:
					return Sprites.geoscape.zedArrow3_256;
				case 1:
					return Sprites.geoscape.zedArrow2_256;
				case 2:
					return Sprites.geoscape.zedArrow1_256;
				}
			}
			else
			{
				switch (index)
				{
				case 0:
					return Sprites.geoscape.zedArrow3_384;
				case 1:
					return Sprites.geoscape.zedArrow2_384;
				case 2:
					return Sprites.geoscape.zedArrow1_384;
				}
			}
			return null;
		}

		/// <summary>
		/// The alpha pulses between about 96 and 255. The scale is the distance divided by its
		/// bracket length, so the sprite stretches to the target; for example, a distance of 200
		/// uses the 256 set at scale 0.78. The sprite also bobs a few pixels along the arrow's
		/// direction.
		/// </summary>
		private void DrawSingleZedArrow(int arrowIndex, float distanceToTarget, SFML.Graphics.Vector2 zedCityPos, float arrowAngle, Color arrowColor)
		{
			Color color = new Color(arrowColor.R, arrowColor.G, arrowColor.B, 255);
			arrowColor = Helpers.Lerp(new Color(arrowColor.R, arrowColor.G, arrowColor.B, 96), color, 0.5f + Helpers.Pulse(0.49f, 2f));
			SpriteData zedArrow = GetZedArrow(arrowIndex, distanceToTarget);
			if (zedArrow == null)
			{
				return;
			}
			float scalar;
			if (distanceToTarget <= 128f)
			{
				scalar = distanceToTarget / 128f;
			}
			else if (distanceToTarget <= 256f)
			{
				scalar = distanceToTarget / 256f;
			}
			else
			{
				scalar = distanceToTarget / 384f;
			}
			SFML.Graphics.Vector2 angledVector = Helpers.GetAngledVector(Helpers.Pulse(4f, 2f), 0f - arrowAngle);
			Assets.screenManager.drawmanager.Draw(zedArrow, zedCityPos + angledVector, arrowColor, arrowAngle, scalar, TextAlign.leftBottom, new SFML.Graphics.Vector2(0f, 0f));
		}

		private void DrawHoverTerritory()
		{
		}
	}
}
