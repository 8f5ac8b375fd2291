/*
 * Runs the geoscape's zombie turn. Activate spreads zombies from maxed territories, then picks how
 * many outbreaks occur and at what levels. StartOrders either ends the turn in a non-outbreak
 * month or lays out the tray and starts the first outbreak. Each frame, UpdateInput drives a state
 * machine: a marker flies from the tray to a random candidate territory, and OnSwarmArrive raises
 * that territory's level. A territory that reaches the maximum sends pooled SwarmIcons to its
 * eligible neighbours, and each arrival calls OnSwarmArrive again, so spread cascades. After the
 * last outbreak and a short wait, ExitZombieMode recentres the camera and fires the done event.
 */
using System;
using System.Collections.Generic;
using SFML.Graphics;

namespace TalnoNo
{
	class ZombieMode : GeoControlMode
	{
		/// <summary>
		/// Per outbreak, the state goes from newOutbreaks to newOutbreakSpreading and back. After
		/// the last outbreak it goes to doneWait, then done.
		/// </summary>
		enum ZombieModeState { newOutbreaks, newOutbreakSpreading, doneWait, done }
		ZombieModeState zombieModeState;
		/// <summary>
		/// Progress from 0 to 1 through the doneWait delay.
		/// </summary>
		float stateTransition;
		/// <summary>
		/// Durations fed to Helpers.GetDelta. DoSpeedup lowers them and Activate restores them, so
		/// they change at run time despite the capital names.
		/// </summary>
		float DONEWAITTIME = 0.3f;
		float NEWOUTBREAK_ANIMTIME = 0.8f;
		float SWARMMOVETIME = 1.3f;
		GeoScape ownerGeoscape;
		int newOutbreakMax;
		int newOutbreakIndex;
		/// <summary>
		/// The four arrays below the tray positions are sized newOutbreakMax and indexed by
		/// newOutbreakIndex, the outbreak currently animating.
		/// </summary>
		Point[] newOutbreakTrayPositions;
		int newOutbreakTargetTerritory;
		float[] newOutbreakTransition;
		int[] newOutbreakLevels;
		SwarmIcon[] swarmIcons;
		event EventHandler<GenericArgs> onDone;
		bool speedupEnabled;
		/// <summary>
		/// Cycles through 0, 1 and 2 so that simultaneous swarms get staggered travel times.
		/// </summary>
		int swarmOffset;


		public ZombieMode(GeoScape geoscape, EventHandler<GenericArgs> doneEvent)
		{
			ownerGeoscape = geoscape;
			this.onDone = doneEvent;
			// The pool size caps how many swarms can be in flight at once. SendSwarm drops any
			// swarm beyond it.
			swarmIcons = new SwarmIcon[16];
			//when one finishes, send swarms if needed to that region's neighbors.
			for (int i = 0; i < swarmIcons.Length; i++) swarmIcons[i] = new SwarmIcon(OnSwarmArrive);
		}

		public override void StartOrders()
		{
			// OUTBREAKMONTHS is indexed by month. A false entry skips outbreaks, although Activate
			// has already done the assault spread.
			if (!Constants.OUTBREAKMONTHS[ownerGeoscape.DateMonth])
			{
				Assets.screenManager.AddScreen(new Popup("FROSTBITE", "Winter conditions hit Nuevos Aires. No new Zed outbreaks."));
				ExitZombieMode();
				return;
			}
			
			//update # of visual outbreak markers
			newOutbreakTransition = new float[newOutbreakMax];
			newOutbreakTrayPositions = GenerateTrayPositions();
			StartNewOutbreaks();
		}


		Point[] GenerateTrayPositions()
		{
			//position the visual indicators within the control
			Point[] newOutbreakTrayPositions = new Point[newOutbreakMax];
			int posX = Constants.optionsData.VideoWidth / 2;
			// Centres a row of 64-pixel slots; the +32 moves each point to a slot's centre.
			// Example: width 1280 and 3 outbreaks give 640 − 96 + 32 = 576, so the points are 576,
			// 640 and 704.
			posX -= ((newOutbreakMax * 64) / 2);
			posX += 32;
			int posY = Constants.optionsData.VideoHeight - 70;
			for (int i = 0; i < newOutbreakMax; i++)
			{
				newOutbreakTrayPositions[i] = new Point(posX, posY);
				posX += 64;
			}
			return newOutbreakTrayPositions;
		}
		bool IsNoQuarter()
		{
			// No-quarter applies when the campaign flag is set or when FORCE_NOQUARTER is
			// positive.
			if (!Helpers.GameFlag(CampaignModifier.noQuarter, ownerGeoscape.player1.GameModifiers) &&
				(Constants.FORCE_NOQUARTER <= 0)) return false;
			else return true;
		}
		
		int GetCandidateTerritory()
		{
			List<int> candidateIndices = new List<int>();
			for (int i = 0; i < ownerGeoscape.Territories.Length; i++)
			{
				// Maxed territories are never chosen. Under no-quarter, human-owned and empty
				// territories become eligible.
				if (ownerGeoscape.Territories[i].ZombieLevel >= Constants.GAME_MAXZOMBIELEVEL) continue;
				if (!IsNoQuarter())
				{
					if (ownerGeoscape.Territories[i].Owner == Faction.human) continue;
					if (ownerGeoscape.Territories[i].Population <= 0) continue;
				}
				candidateIndices.Add(i);
			}
			// -1 means no candidate, which GetNewOutbreak treats as the end of the turn.
			if (candidateIndices.Count <= 0) return -1;
			return candidateIndices[Helpers.RandInt(0, candidateIndices.Count)];
		}

		int[] GetAssaultTerritories()
		{
			List<int> assaultIndices = new List<int>();
			for (int i = 0; i < ownerGeoscape.Territories.Length; i++)
			{
				if (ownerGeoscape.Territories[i].ZombieLevel >= Constants.GAME_MAXZOMBIELEVEL)
					assaultIndices.Add(i);
			}
			return assaultIndices.ToArray();
		}


		void DoAssaultSpread()
		{
			int[] assaultTerritories = GetAssaultTerritories();
			for (int j = 0; j < assaultTerritories.Length; j++)
			{
				// Neighbours are taken in list order, not at random. Example: GAME_ASSAULTSPREAD 2
				// with eligible neighbours [4, 7, 9] raises 4 and 7. This path calls
				// IncreaseZombieLevel directly, so it updates no population or scientists and
				// starts no cascade.
				int[] SpreadNeighbors = GetSpreadNeighbors(assaultTerritories[j]);
				for (int i = 0; i < Math.Min(Constants.GAME_ASSAULTSPREAD, SpreadNeighbors.Length); i++)
					ownerGeoscape.Territories[SpreadNeighbors[i]].IncreaseZombieLevel(1);
			}
		}				


		public override void Activate(int playerIndex, GenericArgs e)
        {
            // DoSpeedup shortens these durations, so each activation puts back the normal timings.
            speedupEnabled = false; //reset for next go
            DONEWAITTIME = 0.3f;
            NEWOUTBREAK_ANIMTIME = 0.8f;
            SWARMMOVETIME = 1.3f;
            if (Constants.GAME_ASSAULTSPREAD > 0)
            {
                //zombie sound
                Assets.screenManager.audiomanager.PlaySound("zombie");
                DoAssaultSpread();
            }

            int outbreakAmount = e.int01;
            // Zero outbreaks fires onDone directly, skipping ExitZombieMode: the camera does not
            // move and the state is not set to done.
            if (outbreakAmount <= 0)
            {
                onDone(this, new GenericArgs());
                return;
            }

            bool hotStart = Helpers.GameFlag(CampaignModifier.hotStart, ownerGeoscape.player1.GameModifiers);
            //override multiple outbreaks in the first month
            if (ownerGeoscape.DateMonth <= 0 && ownerGeoscape.DateYear <= 0 && !hotStart && !ownerGeoscape.player1.MilestoneFlag(MilestoneTypes.VM_BigOutbreaks)) { outbreakAmount = 1; }

            newOutbreakMax = outbreakAmount;
            // This has to follow the assignment above, because UniformWave and the random loop
            // size their arrays from newOutbreakMax.
            newOutbreakLevels = GenerateOutbreakLevels(); //calculate outbreak severities
            StartOrders();
        }

		int[] GenerateOutbreakLevels()
		{
			// With this card active, every outbreak starts at the maximum level.
			if (ownerGeoscape.player1.ActiveCard.VirulentExplosions) return UniformWave(Constants.GAME_MAXZOMBIELEVEL);
			// In the first month without the milestone, every level is 1 even under hot start,
			// which differs from the count rule in Activate.
			if (ownerGeoscape.DateMonth <= 0 && ownerGeoscape.DateYear <= 0 &&
				!ownerGeoscape.player1.MilestoneFlag(MilestoneTypes.VM_BigOutbreaks)) { return UniformWave(1); }
			// Each month's entry holds the minimum and maximum level.
			int levelMin = Constants.NEWOUTBREAKLEVELS[ownerGeoscape.DateMonth][0];
			int levelMax = Constants.NEWOUTBREAKLEVELS[ownerGeoscape.DateMonth][1];
			bool hotStart = Helpers.GameFlag(CampaignModifier.hotStart, ownerGeoscape.player1.GameModifiers);
			if (!ownerGeoscape.player1.MilestoneFlag(MilestoneTypes.VM_BigOutbreaks) && !hotStart)
			{
				// Initially until player has cleared out his VM,
				// only small outbreaks. Both hot start (easy mode) and cold start (normal mode) though, at Jan/Feb.
				levelMin = 1;
				levelMax = 2;
			}
			// These overrides run in order and the last applicable one wins: milestone rule 1–2,
			// demo 2–3, cascade 1–4.
			if (Helpers.isDemo)
			{
				levelMin = 2;
				levelMax = 3;
			}
			if (Constants.CASCADE_OUTBREAKS)
			{
				levelMin = 1;
				levelMax = 4;
			}
			List<int> resultList = new List<int>();
			for (int i = 0; i < this.newOutbreakMax; i++)
			{
				resultList.Add(Helpers.RandInt(levelMin, levelMax));
			}
			// Sorting puts the smallest outbreaks first, in both the tray and the order they land.
			resultList.Sort();
			return resultList.ToArray();
		}

		int[] UniformWave(int value)
		{
			int[] result = new int[newOutbreakMax];
			for (int i = 0; i < result.Length; i++)
			{
				result[i] = value;
			}
			return result;
		}

		void DoSpeedup()
		{
			// The guard means the sound and the timing change happen once per turn.
			if(this.speedupEnabled) { return; }
			
			this.speedupEnabled = true;
			Assets.screenManager.audiomanager.PlaySound("unpause");
			
			this.DONEWAITTIME = 0.1f;
			this.NEWOUTBREAK_ANIMTIME = 0.1f;
			this.SWARMMOVETIME = 0.1f;
		}
		
        protected override void UpdateInput(float elapsedTime, InputManager inputManager, int cursorX, int cursorY, World world)
        {
            if (inputManager.PressEsc) DoSpeedup();
            UpdateNewOutbreaks(elapsedTime);
			for (int i = 0; i < swarmIcons.Length; i++) swarmIcons[i].Update(elapsedTime);
			if (zombieModeState == ZombieModeState.doneWait)
			{
				// Once the delay fills, the turn ends through ExitZombieMode.
				stateTransition = Helpers.Clamp(stateTransition + Helpers.GetDelta(elapsedTime, DONEWAITTIME));
				if (stateTransition >= 1.0f) //continue after delay
				{
					stateTransition = 0.0f;
                    ExitZombieMode();
				}
			}
		}


		void StartNewOutbreaks()
		{
			newOutbreakIndex = 0;
			GetNewOutbreak();
		}
		void GetNewOutbreak()
		{
			zombieModeState = ZombieModeState.newOutbreaks;
			newOutbreakTargetTerritory = GetCandidateTerritory();
			// Running out of candidates ends the turn even if outbreaks remain.
			if(newOutbreakTargetTerritory < 0) //no candidate?
			{
				ExitZombieMode();
				return;
			}
			// Example: the third outbreak, at index 2, plays at pitch 0.9 + 0.1 = 1.0.
			float newpitch = 0.9f + (newOutbreakIndex * 0.05f); //each new outbreak foreshadow is higher in pitch. SFX.
			Assets.screenManager.audiomanager.PlaySound("klaxonshort", newpitch); //scary climb alert
		}
		void UpdateNewOutbreaks(float elapsedTime)
		{
			if (zombieModeState == ZombieModeState.newOutbreaks)
			{
				// When the marker lands, its territory and level go to OnSwarmArrive as if a swarm
				// had arrived there.
				newOutbreakTransition[newOutbreakIndex] = Helpers.Clamp(newOutbreakTransition[newOutbreakIndex] + Helpers.GetDelta(elapsedTime, NEWOUTBREAK_ANIMTIME));
				if (newOutbreakTransition[newOutbreakIndex] >= 1.0f) //submerge.
				{
					int outbreakLevel = newOutbreakLevels[newOutbreakIndex];
					OnSwarmArrive(this, new GenericArgs { int01 = newOutbreakTargetTerritory, int02 = outbreakLevel });
					zombieModeState = ZombieModeState.newOutbreakSpreading;
				}
			}
			else if (zombieModeState == ZombieModeState.newOutbreakSpreading)
			{
				// Waits until every pooled swarm, including swarms sent by cascades, has gone
				// dormant.
				if (SwarmIsActive()) return;
				newOutbreakIndex++; //as this outbreak goes out of scope, next one backfills in
				if (newOutbreakIndex > newOutbreakMax - 1) { GotoZombieWait(); }//continue after delay
				else { GetNewOutbreak(); }
			}
		}
		bool SwarmIsActive()
		{
			for (int i = 0; i < swarmIcons.Length; i++) if (!swarmIcons[i].isDormant) return true;
			return false;
		}

		int GetPopulation(int outbreakLevel)
		{
			try
			{
				int resultIndex = outbreakLevel;
				if (resultIndex < 0) resultIndex = 0;
				// Clamps the level into the table. If the table were empty, the index would become
				// -1, the lookup would throw, and the fallback of 100 would apply.
				if (resultIndex > Constants.CITYPOPULATIONS.Length - 1) resultIndex = Constants.CITYPOPULATIONS.Length - 1;
				return Constants.CITYPOPULATIONS[resultIndex];
			}
			catch { }
			return 100;
		}




		void OnSwarmArrive(object sender, GenericArgs e)
		{
			if (e == null) return;
			int territoryIndex = e.int01;
			int levelIncrease = e.int02;
			// Only the upper bound of the index is checked here.
			if (territoryIndex > (ownerGeoscape.Territories.Length - 1)) return;
			// Arrivals at an already maxed territory do nothing, which keeps cascades from
			// bouncing back and forth.
			if (ownerGeoscape.Territories[territoryIndex].ZombieLevel >= Constants.GAME_MAXZOMBIELEVEL) return;
			ownerGeoscape.Territories[territoryIndex].IncreaseZombieLevel(levelIncrease);
			int territoryZombieLevel = ownerGeoscape.Territories[territoryIndex].ZombieLevel;
			int territoryPopulation = GetPopulation(ownerGeoscape.Territories[territoryIndex].ZombieLevel);
			ownerGeoscape.Territories[territoryIndex].SetPopulation(territoryPopulation);
			
			int usedIndex = (Helpers.Clamp(territoryZombieLevel, 0, Constants.SCIENTISTAMOUNTS.Length - 1));
			int setScientists = (Constants.SCIENTISTAMOUNTS[usedIndex]);
			// Scientists stay at zero until the research milestone is reached.
			if (!ownerGeoscape.player1.MilestoneFlag(MilestoneTypes.VM_Research)) setScientists = 0;
			ownerGeoscape.Territories[territoryIndex].SetScientists(setScientists);
			// Only a territory that has just reached the maximum spreads further.
			if (ownerGeoscape.Territories[territoryIndex].ZombieLevel < Constants.GAME_MAXZOMBIELEVEL) return;
			
			//zombie growl
			Assets.screenManager.audiomanager.PlaySound("zombie");
			
			int[] spreadNeighbors = GetSpreadNeighbors(territoryIndex);
			for (int i = 0; i < spreadNeighbors.Length; i++)
			{
				// Each eligible neighbour gets one swarm, and its arrival adds one level.
				SendSwarm(territoryIndex, spreadNeighbors[i]);
			}
		}
		void SendSwarm(int startTerritory, int endTerritory)
		{
			int freeIndex = GetFreeSwarmIndex();
			// When the pool is exhausted, the swarm is silently dropped.
			if (freeIndex < 0) return;
			swarmOffset++;
			if(swarmOffset >= 3) { swarmOffset = 0; }
			// The offset advances before use, so successive swarms take 1.5, 1.7, 1.3, 1.5…
			// seconds at the default SWARMMOVETIME of 1.3.
			float transTime = SWARMMOVETIME + (swarmOffset * 0.2f);
			swarmIcons[freeIndex].Activate(startTerritory, endTerritory, transTime, ownerGeoscape);
		}
		int GetFreeSwarmIndex()
		{
			for (int i = 0; i < swarmIcons.Length; i++)
				if (swarmIcons[i].isDormant) return i;
			return -1;
		}
		int[] GetSpreadNeighbors(int territoryIndex)
		{
			int amount = ownerGeoscape.Territories[territoryIndex].Neighbors.Length;
			List<int> resultList = new List<int>();
			for (int i = 0; i < amount; i++)
			{
				int neighborIndex = ownerGeoscape.Territories[territoryIndex].Neighbors[i];
				//don't spread to unoccupied or maxed our territories
				if (ownerGeoscape.Territories[neighborIndex].Population <= 0 && !IsNoQuarter()) continue;
				if (ownerGeoscape.Territories[neighborIndex].ZombieLevel >= Constants.GAME_MAXZOMBIELEVEL) continue;
				if (ownerGeoscape.Territories[neighborIndex].Owner == Faction.human && !IsNoQuarter()) continue;
				resultList.Add(neighborIndex);
			}
			return resultList.ToArray();
		}

		void GotoZombieWait()
		{
			zombieModeState = ZombieModeState.doneWait;
			stateTransition = 0.0f;
		}
		void ExitZombieMode()
		{
			// Aims the camera at the centre of the map, converted from tiles to world pixels.
			int cameraX = (ownerGeoscape.Regions.GetLength(0) / 2) * Constants.TILESIZE;
			int cameraY = (ownerGeoscape.Regions.GetLength(1) / 2) * Constants.TILESIZE;
			ownerGeoscape.camera1.ChoreoMoveTo(cameraX, cameraY, 0.3f, 1.0f, false);
			// Listeners are notified before the state is set to done.
			onDone.Invoke(this, new GenericArgs());
			zombieModeState = ZombieModeState.done;
			if (ownerGeoscape.player1.MilestoneFlag(MilestoneTypes.VM_Research))
			{
				// With the milestone, every territory's scientists are reset from its current
				// level.
				for (int i = 0; i < ownerGeoscape.Territories.Length; i++)
				{
					int usedIndex = (Helpers.Clamp(ownerGeoscape.Territories[i].ZombieLevel, 0, Constants.SCIENTISTAMOUNTS.Length - 1));
					int setScientists = (Constants.SCIENTISTAMOUNTS[usedIndex]);
					ownerGeoscape.Territories[i].SetScientists(setScientists);
				}
			}
						
		}


		public override void Draw(float elapsedTime)
		{
			//draw tray with incoming outbreaks
			if(zombieModeState == ZombieModeState.newOutbreaks || zombieModeState == ZombieModeState.newOutbreakSpreading)
            {
				for (int i = 0; i < newOutbreakTrayPositions.Length; i++)
                {
					// Landed markers disappear. Later markers stay at 0 and wait in the tray until
					// their turn.
					if (newOutbreakTransition[i] >= 1) continue;
					if(newOutbreakTargetTerritory < 0) continue;
					float textScale = Helpers.Lerp(1.3f, 0.6f, newOutbreakTransition[i]);
					float iconScale = Helpers.Lerp(1.8f, 1.0f, newOutbreakTransition[i]);	
					float textYOffset = Helpers.Lerp(-6.0f, -3.0f, newOutbreakTransition[i]);
					
					Vector2 posVec;
					Vector2 trayPos = new Vector2(newOutbreakTrayPositions[i].X, newOutbreakTrayPositions[i].Y);
					if (newOutbreakTransition[i] > 0)
					{
						float newTrans = Helpers.smoothstep(newOutbreakTransition[i]);
						Vector2 outbreakVec = Helpers.GetCoordsFromWorld(
							ownerGeoscape.Territories[newOutbreakTargetTerritory].CapitalPosition.X * Constants.TILESIZE,
							ownerGeoscape.Territories[newOutbreakTargetTerritory].CapitalPosition.Y * Constants.TILESIZE);
						// Eased movement from the tray slot to the capital on screen. The sine arc
						// bends the path up 32 and right 96 pixels at its midpoint, and to nothing
						// at both ends.
						posVec = Helpers.Lerp(trayPos, outbreakVec, newTrans);
						posVec.Y -= ((float)Math.Sin(newTrans * Math.PI) * 32.0f);
						posVec.X += ((float)Math.Sin(newTrans * Math.PI) * 96.0f);
					}
					else posVec = new Vector2(trayPos.X, trayPos.Y);

					// The glow fades to transparent as the marker travels.
					Color glowColor = Helpers.Lerp(Color.White, new Color(255, 255, 255, 0), newOutbreakTransition[i]);
					Assets.screenManager.drawmanager.Draw(Sprites.particles.glow16, posVec, glowColor,
						0, 5.0f);
					Assets.screenManager.drawmanager.Draw(Sprites.geoscape.outbreakIcon, posVec, Color.White,
						0, iconScale);
					
					Assets.screenManager.drawmanager.DrawString(Assets.Fonts.accid027, newOutbreakLevels[i].ToString(),
						posVec + new Vector2(0, textYOffset),
						Color.White, 0, TextAlign.CenterCenter, textScale);
				}
            }
			for (int i = 0; i < swarmIcons.Length; i++) swarmIcons[i].Draw(ownerGeoscape);
		}
	}

	/// <summary>
	/// An arrow that travels from one territory capital to another over transitionMax. On landing
	/// it goes dormant and reports the destination with a level increase of 1 to the owner's
	/// handler.
	/// </summary>
	class SwarmIcon
	{
		enum SwarmIconState { dormant, active }
		SwarmIconState swarmIconState;
		int startTerritory;
		int endTerritory;
		float transitionMax = 0.0f;
		/// <summary>
		/// Progress from 0 to 1. transitionMax is the travel time that GetDelta divides against.
		/// </summary>
		float transition = 0.0f;
		float arrowAngle;
		event EventHandler<GenericArgs> doneEvent;
		public bool isDormant { get { return (swarmIconState == SwarmIconState.dormant); } }
		public SwarmIcon(EventHandler<GenericArgs> donevent) { doneEvent = donevent; }

		public void Activate(int start, int end, float transTime, GeoScape geoscape)
		{
			transitionMax = transTime;
			startTerritory = start;
			endTerritory = end;
			transition = 0;
			swarmIconState = SwarmIconState.active;
			Vector2 startPos = Helpers.GetCoordsFromWorld(geoscape.Territories[startTerritory].CapitalPosition.X, geoscape.Territories[startTerritory].CapitalPosition.Y);
			Vector2 endPos = Helpers.GetCoordsFromWorld(geoscape.Territories[endTerritory].CapitalPosition.X, geoscape.Territories[endTerritory].CapitalPosition.Y);
			// The arrow's rotation is fixed once, from the start capital toward the end capital.
			arrowAngle = Helpers.GetVectorAngle(startPos, endPos);
		}
		public void Update(float elapsedTime)
		{
			if (swarmIconState == SwarmIconState.dormant) return;
			transition = Helpers.Clamp(transition += Helpers.GetDelta(elapsedTime, transitionMax));
			if (transition >= 1.0f)
			{
				swarmIconState = SwarmIconState.dormant;
				// Going dormant before the callback frees this slot, so the handler can reuse it
				// for the next swarm.
				if (doneEvent != null) doneEvent(this, new GenericArgs { int01 = endTerritory, int02 = 1 });
			}
		}
		public void Draw(GeoScape ownerGeoscape)
        {
			if (swarmIconState == SwarmIconState.dormant) return;
			Vector2 startPos = Helpers.GetCoordsFromWorld(ownerGeoscape.Territories[startTerritory].CapitalPosition.X * Constants.TILESIZE,
				ownerGeoscape.Territories[startTerritory].CapitalPosition.Y * Constants.TILESIZE);
			Vector2 endPos = Helpers.GetCoordsFromWorld(ownerGeoscape.Territories[endTerritory].CapitalPosition.X * Constants.TILESIZE,
				ownerGeoscape.Territories[endTerritory].CapitalPosition.Y * Constants.TILESIZE);

			float newTrans = Helpers.smoothstep(transition);
			Vector2 posVec = Helpers.Lerp(startPos, endPos, newTrans);
			float alphaScale = 1.0f;
			//fade in
			float fadeIn = 0.3f;
			float subTrans = transition;
			// The first 30% of travel ramps alpha from 0 to 1, and the last 30% ramps it back.
			// Example: at transition 0.85, (0.85 − 0.7) / 0.3 = 0.5, so alpha is 0.5.
			if (transition < fadeIn)
			{
				float unitFactor = 1.0f / fadeIn;
				subTrans = transition * unitFactor;
				alphaScale = Helpers.Lerp(0.0f, 1.0f, subTrans);
			}
			//fade out
			float fadeOut = (1.0f - 0.3f);
			if (transition > fadeOut)
			{
				subTrans = transition - fadeOut;
				float unitFactor = 1.0f / (1.0f - fadeOut);
				subTrans *= unitFactor;
				alphaScale = Helpers.Lerp(1.0f, 0.0f, subTrans);
			}
			
			Assets.screenManager.drawmanager.Draw(Sprites.menu.arrow, posVec, Color.White,
				-arrowAngle + (float)3.14, alphaScale);
		}
	}
}
