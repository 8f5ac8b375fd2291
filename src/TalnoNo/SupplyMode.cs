/*
 * Runs the supply phase on the geoscape. On activation it plays a fanfare, builds one
 * SupplyDisplay for each human-owned territory with no zombies, and moves the camera to their
 * center. After StartOrders, UpdateSupplying steps through timed states: it activates the displays
 * one by one, waits, sends them off one by one, then waits for the cash register sound and a final
 * pause before returning the camera and raising onDone. Each display that arrives credits player1
 * through OnSupplyAdd. supplyIndex and stateTransition are shared by the ticking and moving stages
 * and are reset between them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SFML.Audio;
using SFML.Graphics;
using SFML.Window;

namespace TalnoNo
{
	class SupplyMode : GeoControlMode
	{
		private enum SupplyModeState
		{
			fanfare,
			supplyTicking,
			supplyTickWait,
			supplyMoving,
			supplyDoneWait,
			supplyDone,
		}
		/// <summary>
		/// Delay between activating, and between launching, successive displays. With four
		/// territories, the last display activates after 4 × 0.2 = 0.8 seconds.
		/// </summary>
		private const float TICKGAP = 0.2f;
		private const float MOVEGAP = 0.05f;
		private const float TICKWAITTIME = 1f;
		private const float DONEWAITTIME = 1.5f;
		private const float CASHREGISTERDELAY = 0.5f;

		/// <summary>
		/// Makes the cash register sound play once per activation; Activate clears it.
		/// </summary>
		private bool playedRegister;
		private float registerTransition;

		private event EventHandler<System.EventArgs> onDone;
		private SupplyDisplay[] supplyDisplays;
		private SupplyModeState supplyModeState;
		private float stateTransition;
		private int supplyIndex;
		private GeoScape ownerGeoscape;
		private int[] friendTerritoryList;

		//	PUBLIC FUNCTIONS
		#region PUBLIC FUNCTIONS
		public SupplyMode(GeoScape geoscape, EventHandler<EventArgs> doneEvent)
		{
			this.ownerGeoscape = geoscape;
			this.onDone = doneEvent;
		}
		
		public override void StartOrders()
		{
			this.supplyModeState = SupplyModeState.supplyTicking;
			this.stateTransition = 0f;
		}

		public override void Activate(int playerIndex, GenericArgs e)
		{
			this.ownerGeoscape.SetHoverDraw(false);

			this.stateTransition = 0f;
			this.supplyModeState = SupplyModeState.fanfare;
			Assets.screenManager.audiomanager.PlaySound("fanfare");

			base.Activate(playerIndex, e);

			this.playedRegister = false;
			this.registerTransition = 0f;
			this.supplyIndex = 0;
			// An empty result leaves supplyDisplays null. UpdateSupplying treats that as nothing
			// to do and exits at once.
			this.friendTerritoryList = GetFriendlyTerritories();
			if (this.friendTerritoryList != null && friendTerritoryList.Length > 0)
			{
				this.supplyDisplays = new SupplyDisplay[friendTerritoryList.Length];
				for (int i = 0; i < this.supplyDisplays.Length; i++)
				{
					int x = this.ownerGeoscape.Territories[this.friendTerritoryList[i]].CapitalPosition.X;
					int y = this.ownerGeoscape.Territories[this.friendTerritoryList[i]].CapitalPosition.Y;
					// Integer division sets the supply value; for example, a population of 257
					// gives 25.
					int value = this.ownerGeoscape.Territories[this.friendTerritoryList[i]].Population / 10;
					Vector2 endPos = new Vector2(Constants.optionsData.VideoWidth - 100, 20f);
					this.supplyDisplays[i] = new SupplyDisplay(x, y, endPos, value, Constants.SUPPLYCOLOR, this.OnSupplyAdd);
				}
				Point middlePoint = Helpers.GetTerritoriesCenter(this.friendTerritoryList, this.ownerGeoscape);
				// middlePoint is in tiles, so it is multiplied by TILESIZE to get a world position
				// for the camera.
				this.ownerGeoscape.camera1.ChoreoMoveTo(middlePoint.X * Constants.TILESIZE, middlePoint.Y * Constants.TILESIZE, SupplyMode.DONEWAITTIME, 1f, false);
			}
			else
			{
				this.supplyDisplays = null;
			}
		}

		#endregion

		//PRIVATE FUNCTIONS
		#region PRIVATE FUNCTIONS

		private int[] GetFriendlyTerritories()
		{
			List<int> tempNumsFriendly = new List<int>();
			for (int i = 0; i < this.ownerGeoscape.Territories.Length; i++)
			{
				// A territory counts only when its zombie level is zero or less and humans own it.
				if (this.ownerGeoscape.Territories[i].ZombieLevel <= 0 && this.ownerGeoscape.Territories[i].Owner == Faction.human)
				{
					tempNumsFriendly.Add(i);
				}
			}

			//the list of all X positions
			int[] xList = new int[tempNumsFriendly.Count];
			for (int i = 0; i < xList.Length; i++)
			{
				xList[i] = this.ownerGeoscape.Territories[tempNumsFriendly[i]].CapitalPosition.X;
			}

			int[] outNums = tempNumsFriendly.ToArray();
			// Array.Sort reorders outNums together with its X keys, and the reverse puts the
			// largest capital X first. This sets the order in which displays are activated and
			// sent off. Equal X values may come out in either order.
			Array.Sort(xList, outNums);
			Array.Reverse(outNums);

			return outNums;
		}

		private void OnSupplyAdd(object sender, GenericArgs e)
		{
			if (e == null)
			{
				return;
			}

			// e.int01 is the display's amount, already truncated by SupplyDisplay.
			ownerGeoscape.player1.AddSupplies(e.int01);
		}
		#endregion





		//OVERRIDES
		#region OVERRIDES
		protected override void UpdateInput(float elapsedTime, InputManager inputManager, int cursorX, int cursorY, World world)
		{
			this.UpdateSupplying(elapsedTime);
			this.UpdateFanfare(elapsedTime, inputManager);
		}


		private void UpdateSupplying(float elapsedTime)
		{
			// The fanfare and supplyDone states fail this check, so nothing here runs before
			// StartOrders or after the phase ends.
			if (!(this.supplyModeState == SupplyModeState.supplyTicking || this.supplyModeState == SupplyModeState.supplyTickWait ||
				this.supplyModeState == SupplyModeState.supplyMoving || this.supplyModeState == SupplyModeState.supplyDoneWait))
			{
				return;
			}
			if (this.supplyDisplays == null)
			{
				this.supplyModeState = SupplyModeState.supplyDone;
				this.ExitSupplyMode();
				return;
			}
			// Every display is updated on each frame, whatever the mode state, so earlier displays
			// keep animating while later ones are still being activated.
			for (int i = 0; i < this.supplyDisplays.Length; i++)
			{
				this.supplyDisplays[i].Update(elapsedTime);
			}

			if (this.supplyModeState == SupplyModeState.supplyTicking)
			{
				this.stateTransition = Helpers.Clamp(this.stateTransition + Helpers.GetDelta(elapsedTime, SupplyMode.TICKGAP));
				if (this.stateTransition >= 1f)
				{
					this.stateTransition = 0f;
					this.supplyDisplays[this.supplyIndex].Activate();
					this.supplyIndex++;
					// Pitch rises with each display: after the first it is 0.3 + 1 × 0.15 = 0.45,
					// and after the third it is 0.75.
					float pitch = 0.3f + this.supplyIndex * 0.15f;
					Assets.screenManager.audiomanager.PlaySound("cashbeep", pitch);
					// Once every display is active, the wait begins. The stage blocks are separate
					// ifs, so the next stage starts advancing in the same frame.
					if (this.supplyIndex > this.supplyDisplays.Length - 1)
					{
						this.supplyModeState = SupplyModeState.supplyTickWait;
					}
				}
			}
			if (this.supplyModeState == SupplyModeState.supplyTickWait)
			{
				this.stateTransition = Helpers.Clamp(this.stateTransition + Helpers.GetDelta(elapsedTime, SupplyMode.TICKWAITTIME));
				if (this.stateTransition >= 1f)
				{
					// The index is reused for launching, so it goes back to the first display.
					this.supplyIndex = 0;
					this.stateTransition = 0f;
					this.supplyModeState = SupplyModeState.supplyMoving;
				}
			}

			if (this.supplyModeState == SupplyModeState.supplyMoving)
			{
				this.stateTransition = Helpers.Clamp(this.stateTransition + Helpers.GetDelta(elapsedTime, SupplyMode.MOVEGAP));
				if (this.stateTransition >= 1f)
				{
					this.stateTransition = 0f;
					this.supplyDisplays[this.supplyIndex].StartMoving();
					this.supplyIndex++;
					float pitch = 0.3f + this.supplyIndex * 0.15f;
					Assets.screenManager.audiomanager.PlaySound("cashbeep", pitch);
					if (this.supplyIndex > this.supplyDisplays.Length - 1)
					{
						this.supplyModeState = SupplyModeState.supplyDoneWait;
					}
				}
			}

			if (this.supplyModeState == SupplyModeState.supplyDoneWait)
			{
				if (!this.playedRegister)
				{
					// The register sound plays 0.5 seconds into the final wait, inside the
					// 1.5-second DONEWAITTIME.
					this.registerTransition = Helpers.Clamp(this.registerTransition + Helpers.GetDelta(elapsedTime, SupplyMode.CASHREGISTERDELAY));
					if (registerTransition >= 1f)
					{
						this.playedRegister = true;
						Assets.screenManager.audiomanager.PlaySound("cashregister");
					}
				}
				this.stateTransition = Helpers.Clamp(this.stateTransition + Helpers.GetDelta(elapsedTime, SupplyMode.DONEWAITTIME));
				if (this.stateTransition >= 1f)
				{
					this.stateTransition = 0f;
					this.supplyModeState = SupplyModeState.supplyDone;
					this.ExitSupplyMode();
				}
			}
		}

		private void ExitSupplyMode()
		{
			// Integer division happens before the multiply, so 75 columns give 37 × TILESIZE.
			int x = this.ownerGeoscape.Regions.GetLength(0) / 2 * Constants.TILESIZE;
			int y = this.ownerGeoscape.Regions.GetLength(1) / 2 * Constants.TILESIZE;
			this.ownerGeoscape.camera1.ChoreoMoveTo(x, y, 0.7f, 1f, false);
            // Raised on both exit paths, including the case with no displays.
            this.onDone.Invoke(this, new EventArgs());
		}

		public override void Draw(float elapsedTime)
		{
			// The fanfare banner is drawn on every frame. Each display hides itself while inactive
			// or done.
			this.DrawFanfare("SUPPLIES", "Oiling the war machine.", Constants.SUPPLYCOLOR);
			if (this.supplyDisplays == null)
			{
				return;
			}
			for (int i = 0; i < this.supplyDisplays.Length; i++)
			{
				this.supplyDisplays[i].Draw();
			}
		}
		#endregion
	}
}
