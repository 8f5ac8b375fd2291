/*
 * Draws and drives the black HUD bar across the top of the screen, the dropdown of menu entries
 * and game speed controls that slides out beneath it, and the research and llama bomb buttons at
 * its right. The owner calls Activate to start the bar's slide-in, then calls UpdateInput and Draw
 * every frame. Draw, DrawRestartPrompt and DrawScientistsRescued all return at once while the bar
 * is dormant, and no input is handled until the rising animation reaches the orders state.
 * Dropdown rows, hotkeys and the speed keys all route to the same OnClick handlers, which open
 * screens through Assets.screenManager or change the player's timescale. The llama handlers return
 * early until SetGeoscape has supplied a geoscape.
 */
using System;
using System.Collections.Generic;
using SFML.Graphics;
using SFML.Window;

namespace TalnoNo
{
	/// <summary>
	/// Menu bar along the top of the HUD with a drop-down menu, game speed controls and research/llama buttons.
	/// </summary>
	public class FilterWindow
	{
		//animate drop down
		private float displayTransition = 0;
		/// <summary>
		/// Dropdown mode: it becomes active when the pointer reaches the reveal corner, and it
		/// drops back to dormant once the pointer leaves the panel or KillMenu runs. UpdateInput
		/// slides displayTransition toward 1 or toward 0 to match.
		/// </summary>
		private enum DropDownState
		{
			dormant,
			active
		}
		DropDownState dropDownState = DropDownState.dormant;

		/// <summary>
		/// Lifecycle of the whole bar. While dormant it draws and handles nothing; while rising it
		/// plays the slide-in and ignores input; orders is the normal interactive state. Activate
		/// moves dormant to rising, UpdateInput moves rising to orders, and HideFilterWindow jumps
		/// straight to dormant or orders.
		/// </summary>
		enum FilterWindowState
		{
			dormant,
			rising,
			orders
		}
		FilterWindowState filterWindowState = FilterWindowState.dormant;
		float stateTransition = 0; //animation from hidden to show filtered objects for selection
		float barTransition = 0; //the main bar slide down tranitition animation

		/// <summary>
		/// Built once in the constructor in a fixed order: the six menu entries, then the optional
		/// restart and concede entries, then pause, decrease and increase. DrawButtonImage and the
		/// speed index properties depend on that order.
		/// </summary>
		MenuButton[] dropdownButtons;

		Player player;
		/// <summary>
		/// Every speed change sets this to 1, and UpdateInput moves it on each frame in the orders
		/// state. Draw shows the centered game-speed banner while it is above zero.
		/// </summary>
		float timescaleTransition = 0;

		/// <summary>
		/// The llama button's X is this far left of the screen's right edge. That puts it 230
		/// pixels left of the research button, which sits 260 from the edge.
		/// </summary>
		private const int LLAMABUTTON_OFFSET = 490;
		/// <summary>
		/// Width of the top-left hot zone that opens the dropdown. The pointer must also be above
		/// SUPPLYBAR_HEIGHT to count as inside it.
		/// </summary>
		private const int REVEALBUTTON_MAX_X = 40;
		/// <summary>
		/// Time for the dropdown to open; closing uses the slower 0.4 below.
		/// </summary>
		private const float DROPDOWNTRANS_ON_TIME = 0.2f;
		private const float DROPDOWNTRANS_OFF_TIME = 0.4f;
		/// <summary>
		/// Menu rows are 250 wide and centered at X 125, so they span 0 to 250. IsMouseInPanel and
		/// the tooltip's X of 255 both rely on this width.
		/// </summary>
		private const int BUTTONWIDTH = 250;
		private const int BUTTONHEIGHT = 40;
		private const int SPEEDBUTTONWIDTH = 60;

		/// <summary>
		/// Set by the owner. The research and llama buttons are only updated and drawn when this
		/// flag and the matching player milestone are both on.
		/// </summary>
		public bool researchButtonAvailable;
		public bool llamaButtonAvailable;

		MenuButton researchButton;
		MenuButton llamaButton;

		System.EventHandler<System.EventArgs> saveEvent; //saved event handler passed through from GameScreen

		/// <summary>
		/// Only set when a restart handler is passed to the constructor. It also decides whether
		/// DrawButtonImage draws icons for rows 6 and 7.
		/// </summary>
		System.EventHandler<System.EventArgs> restartEvent;

		System.EventHandler<System.EventArgs> concedeEvent;

		/// <summary>
		/// Optional owners, set after construction. Only the cityscape is told about lost focus
		/// when the pause menu opens, and the llama handlers need the geoscape's player1.
		/// </summary>
		CityScape ownerCityscape;
		GeoScape ownerGeoscape;

		//rolling up transitions and structures
		private const float RISINGTIME = 0.4f;

		/// <summary>
		/// Speed in effect when pause was last pressed, restored on the next pause press. A saved
		/// value of 0.1 or less falls back to TIMESCALE_DEFAULT.
		/// </summary>
		float lastTimescale;

		/// <summary>
		/// Key-repeat countdowns for a held plus or minus key. HandleTimeControl resets each one to
		/// 0.5 while its key is up, and to 0.07 after each repeat.
		/// </summary>
		float holdPlusTimer = 0;
		float holdMinusTimer = 0;

		/// <summary>
		/// Progress of the scientist-count flash, advanced by Helpers.Transition with 0.4. A value
		/// of 0 starts a flash and 1 ends it, so starting at 0 plays one flash on the first
		/// updates.
		/// </summary>
		float scienceGlowTransition = 0;

		//the three speed buttons are always the last ones in the list
		int PAUSEINDEX
		{
			// With only the six fixed entries the array holds 9 buttons, giving speed indices 6, 7
			// and 8. With restart and concede added it holds 11, giving 8, 9 and 10.
			get { return dropdownButtons.Length - 3; }
		}
		int REWINDINDEX
		{
			get { return dropdownButtons.Length - 2; }
		}
		int FORWARDINDEX
		{
			get { return dropdownButtons.Length - 1; }
		}

		/// <summary>
		/// Lays out every dropdown button from top to bottom at 40-pixel steps below the bar.
		/// Restart and concede rows are only added when their handler is not null, and each one
		/// added pushes the speed row down by one row.
		/// </summary>
		public FilterWindow(Player player1, System.EventHandler<System.EventArgs> saveevent, System.EventHandler<System.EventArgs> restartevent, System.EventHandler<System.EventArgs> concedeevent)
		{
			saveEvent = saveevent;
			player = player1;

			//we went to the rigorous method of using an expandable list. There is actually quite a lot of data from each button, we cannot
			//just simply keep reproducing every time we resize the list.
			List<MenuButton> worklist = new List<MenuButton>();

			// Running top offset of the next row below the bar, grown by BUTTONHEIGHT as rows are
			// placed.
			int dropY = 0;

			// X 125 and the extra 20 put the button's center in the middle of a 250 by 40 row.
			// DrawFilterButton subtracts 125 and 20 again to find the row's top-left corner.
			MenuButton item1 = new MenuButton(125, Constants.SUPPLYBAR_HEIGHT + dropY + 20, BUTTONWIDTH, BUTTONHEIGHT, OnClickMainMenu);
			item1.name = "Menu";
			item1.SetTooltip(new string[] { "Menu [ESC]", "----------------", "Game and system options." });
			worklist.Add(item1);
			dropY += BUTTONHEIGHT;

			//Zedpedia
			MenuButton item7 = new MenuButton(125, Constants.SUPPLYBAR_HEIGHT + dropY + 20, BUTTONWIDTH, BUTTONHEIGHT, OnClickZedpedia);
			item7.name = "Zedpedia (help)";
			item7.SetTooltip(new string[] { "Zedpedia [F1]", "----------------", "Collected help files", "and Zed research." });
			worklist.Add(item7);
			dropY += BUTTONHEIGHT;

			//Log of transactions for the entire game
			MenuButton item2 = new MenuButton(125, Constants.SUPPLYBAR_HEIGHT + dropY + 20, BUTTONWIDTH, BUTTONHEIGHT, OnClickLog);
			item2.name = "Campaign Log";
			item2.SetTooltip(new string[] { "Campaign Log [F2]", "----------------", "Recorded campaign log of", "pertinent events." });
			worklist.Add(item2);
			dropY += BUTTONHEIGHT;

			//Victory progress: shows strengths and weaknesses of player based on their stats up to now
			MenuButton item4 = new MenuButton(125, Constants.SUPPLYBAR_HEIGHT + dropY + 20, BUTTONWIDTH, BUTTONHEIGHT, OnClickVictory);
			item4.name = "Victory Track";
			item4.SetTooltip(new string[] { "Victory Track [F3]", "----------------", "View how close to victory", "you currently are." });
			worklist.Add(item4);
			dropY += BUTTONHEIGHT;

			//Upgrade roster
			MenuButton item6 = new MenuButton(125, Constants.SUPPLYBAR_HEIGHT + dropY + 20, BUTTONWIDTH, BUTTONHEIGHT, OnClickRoster);
			item6.name = "Mercenary Roster";
			item6.SetTooltip(new string[] { "Mercenary Roster [F4]", "----------------", "View and upgrade your", "hired mercenaries." });
			worklist.Add(item6);
			dropY += BUTTONHEIGHT;

			//Add or remove players
			MenuButton item5 = new MenuButton(125, Constants.SUPPLYBAR_HEIGHT + dropY + 20, BUTTONWIDTH, BUTTONHEIGHT, OnClickAddPlayer);
			item5.name = "Add/Remove Players";
			item5.SetTooltip(new string[] { "Add/Remove Players [F5]", "----------------", "Add or remove players, and", "configure joystick buttons." });
			// dropY is not advanced here. Each optional row advances it before placing itself, and
			// the step after them opens the speed row. With neither optional row the speed row
			// sits at offset 240; with both it sits at 320.
			worklist.Add(item5);

			if (restartevent != null)
			{
				restartEvent = restartevent;
				dropY += BUTTONHEIGHT;
				MenuButton item8 = new MenuButton(125, Constants.SUPPLYBAR_HEIGHT + dropY + 20, BUTTONWIDTH, BUTTONHEIGHT, OnClickRestart);
				item8.name = "Restart mission";
				item8.SetTooltip(new string[] { "Restart mission [F9]", "----------------", "Restart the current mission." });
				worklist.Add(item8);
			}

			if (concedeevent != null)
			{
				concedeEvent = concedeevent;
				dropY += BUTTONHEIGHT;
				MenuButton item9 = new MenuButton(125, Constants.SUPPLYBAR_HEIGHT + dropY + 20, BUTTONWIDTH, BUTTONHEIGHT, OnClickConcede);
				item9.name = "Concede";
				item9.SetTooltip(new string[] { "Concede", "----------------", "Abandon this mission." });
				worklist.Add(item9);
			}

			dropY += BUTTONHEIGHT;

			// The speed row fills the 250-pixel width from the left. Pause, centered at 20 and 40
			// wide, spans 0 to 40. Decrease, centered at 70, spans 40 to 100. Draw puts the speed
			// readout at 100 to 190, and increase, centered at 220, spans 190 to 250.
			int speedX = 20;
			MenuButton item11 = new MenuButton(speedX, Constants.SUPPLYBAR_HEIGHT + dropY + 20, BUTTONHEIGHT, BUTTONHEIGHT, OnClickPause);
			item11.SetTooltip(new string[] { "Pause [Spacebar]", "--------------------", "Toggle pause during", "missions." });
			worklist.Add(item11);
			speedX += 50;

			MenuButton item12 = new MenuButton(speedX, Constants.SUPPLYBAR_HEIGHT + dropY + 20, SPEEDBUTTONWIDTH, BUTTONHEIGHT, OnClickDecrease);
			item12.SetTooltip(new string[] { "Decrease speed [-]", "--------------------", "Decrease mission game speed." });
			worklist.Add(item12);

			speedX = 220;
			MenuButton item13 = new MenuButton(speedX, Constants.SUPPLYBAR_HEIGHT + dropY + 20, SPEEDBUTTONWIDTH, BUTTONHEIGHT, OnClickIncrease);
			item13.SetTooltip(new string[] { "Increase speed [+]", "--------------------", "Increase mission game speed." });
			worklist.Add(item13);

			// The order is fixed from here on and the array is never rebuilt, so the optional rows
			// can only be chosen at construction.
			dropdownButtons = worklist.ToArray();

			//set up some other misc buttons that only show up when available
			researchButton = new MenuButton(Constants.optionsData.VideoWidth - 260, 19, 230, 30, OnClickResearch);
			researchButton.playClickSound = true; //OnClickResearch can be called from hotkey also
			// Both side buttons are placed relative to VideoWidth at Y 19; PositionMenuItems
			// repeats this after a resolution change.
			llamaButton = new MenuButton(Constants.optionsData.VideoWidth-LLAMABUTTON_OFFSET, 19, 200, 30, OnClickLlamaConfirm);
			llamaButton.playClickSound = true; //OnClickLlamaConfirm can be called from hotkey also
		}

		public bool isActive
		{
			get
			{
				if (dropDownState == DropDownState.active) return true;
				return false;
			}
		}

		public bool filterbarActive
		{
			get
			{
				// True only once the slide-in has finished, not while rising.
				return (filterWindowState == FilterWindowState.orders);
			}
		}

		public void SetCityscape(CityScape city)
		{
			ownerCityscape = city;
		}
		public void SetGeoscape(GeoScape geo)
		{
			ownerGeoscape = geo;
		}
		/// <summary>
		/// Closes the dropdown before handing control to the concede handler, which receives a null
		/// sender and null arguments.
		/// </summary>
		void OnClickConcede(object sender, System.EventArgs e)
		{
			if (concedeEvent == null) return; //nothing was initialized so ignore the click

			KillMenu();
			concedeEvent(null, null);
		}
		/// <summary>
		/// Invokes the restart handler with a null sender and null arguments; the dropdown state is
		/// left as it is.
		/// </summary>
		void OnClickRestart(object sender, System.EventArgs e)
		{
			if (restartEvent == null) return; //nothing was initialized so ignore the click

			restartEvent(null, null);
		}

		//perhaps we changed video resolution so adjust UI
		public void PositionMenuItems()
		{
			// Keeps both side buttons anchored to the right edge after VideoWidth changes. Both
			// take the research button's current Y.
			researchButton.SetPosition(Constants.optionsData.VideoWidth - 260, researchButton.PositionY);
			llamaButton.SetPosition(Constants.optionsData.VideoWidth - LLAMABUTTON_OFFSET, researchButton.PositionY);
		}

		void OnClickLlamaConfirm(object sender, System.EventArgs e)
		{
			// With no geoscape set, both the llama button and the L key do nothing.
			if (ownerGeoscape == null) return;

			// On a shortfall this plays an error sound and shows a popup quoting the cost and the
			// current count, and nothing is spent.
			if (ownerGeoscape.player1.Scientists < Constants.LLAMA_COST)
			{
				Assets.screenManager.audiomanager.PlaySound("clickerror");
				string comment = String.Format("It costs {0} scientists to request Llama Bombs. You currently have {1} scientists.", Constants.LLAMA_COST, ownerGeoscape.player1.Scientists);
				Assets.screenManager.AddScreen(new Popup("INSUFFICIENT SCIENTISTS", comment));
				return;
			}
			Assets.screenManager.audiomanager.PlaySound("llama");
			// The bomb count offered comes from LLAMA_UPG_AMOUNTS, indexed by the player's
			// llamabombLevel upgrade. Scientists are only deducted in OnClickLlama, which is
			// handed to the YesNoPopup as a handler.
			string commentConfirm = String.Format("Spend {0} scientists to purchase {1} Llama Bombs?", Constants.LLAMA_COST, Constants.LLAMA_UPG_AMOUNTS[ownerGeoscape.player1.UpgradeArray(UpgradeType.llamabombLevel)]);
			YesNoPopup confirm1 = new YesNoPopup("LLAMA CONFIRMATION", commentConfirm, null, OnClickLlama);
			Assets.screenManager.AddScreen(confirm1);
		}

		void OnClickLlama(object sender, System.EventArgs e)
		{
			// Spends the cost as a negative AddScientists amount, then switches the geoscape into
			// llama mode.
			ownerGeoscape.player1.AddScientists(-Constants.LLAMA_COST);
			Assets.screenManager.audiomanager.PlaySound("cashregister");

			ownerGeoscape.GotoLlamaMode();
		}

		void OnClickResearch(object sender, System.EventArgs e)
		{
			Assets.screenManager.audiomanager.PlaySound("lab");
			// The store opens for the player passed to the constructor, not for the geoscape's
			// player1.
			Assets.screenManager.AddScreen(new StoreScreen(player));
		}

		void OnClickAddPlayer(object sender, System.EventArgs e)
		{
			KillMenu();
			Assets.screenManager.AddScreen(new ControlSetup());
		}

		void OnClickRoster(object sender, System.EventArgs e)
		{
			KillMenu();
			Assets.screenManager.AddScreen(new UpgradeScreen(player, 0));
		}

		public void Activate()
		{
			// Calling this while rising leaves the animation running; only the dormant state
			// actually changes here.
			if (filterWindowState == FilterWindowState.orders) return; //already active

			filterWindowState = FilterWindowState.rising;
		}
		public void OnClickMainMenu(object sender, System.EventArgs e)
		{
			// Clicks while the bar is hidden are ignored. Otherwise the dropdown closes before the
			// pause menu opens with the save handler passed through.
			if (filterWindowState == FilterWindowState.dormant) return; //bar isn't shown so ignore click
			KillMenu();
			Assets.screenManager.AddScreen(new PauseMenu(saveEvent));

			// The cityscape, if one is set, is told it lost focus as the pause menu takes over.
			if (ownerCityscape != null) ownerCityscape.LostFocus();
		}

		void OnClickLog(object sender, System.EventArgs e)
		{
			KillMenu();
			Assets.screenManager.AddScreen(new LogScreen(player));
		}
		void OnClickZedpedia(object sender, System.EventArgs e)
		{
			// Help pages come from the player. With no player the click is ignored and the menu
			// stays open.
			if (player == null) return;

			KillMenu();
			Assets.screenManager.AddScreen(new Zedpedia(player.zedpedia_Pages, null));
		}

		void OnClickVictory(object sender, System.EventArgs e)
		{
			KillMenu();
			Assets.screenManager.AddScreen(new VictoryTrack(null, player));
		}

		void OnClickDecrease(object sender, System.EventArgs e)
		{
			// With Control held, the speed drops by 90 in one step instead of 0.1, and the pause
			// sound plays.
			if (Assets.screenManager.inputmanager.HoldControl)
			{
				ChangeTimescale(-90f);
				Assets.screenManager.audiomanager.PlaySound("pause");
				return;
			}

			// The sound choice only signals whether the floor was already reached; ChangeTimescale
			// is still called with -0.1 either way.
			if (player.TimeScale > Constants.TIMESCALE_MIN)
			{
				Assets.screenManager.audiomanager.PlaySound("click", 0.9f);
			}
			else
			{
				Assets.screenManager.audiomanager.PlaySound("clickselect");
			}

			ChangeTimescale(-0.1f);
		}
		void OnClickIncrease(object sender, System.EventArgs e)
		{
			// Mirrors OnClickDecrease: Control adds 90, otherwise the speed steps up by 0.1, with
			// a different sound once TIMESCALE_MAX is reached.
			if (Assets.screenManager.inputmanager.HoldControl)
			{
				Assets.screenManager.audiomanager.PlaySound("unpause");
				ChangeTimescale(90f);
				return;
			}

			if (player.TimeScale < Constants.TIMESCALE_MAX)
			{
				Assets.screenManager.audiomanager.PlaySound("click", 1.1f);
			}
			else
			{
				Assets.screenManager.audiomanager.PlaySound("clickselect");
			}

			ChangeTimescale(0.1f);
		}
		void OnClickPause(object sender, System.EventArgs e)
		{
			// With Control held, the speed is set straight to 0.7 and lastTimescale is left
			// untouched.
			if (Assets.screenManager.inputmanager.HoldControl)
			{
				SetTimescale(0.7f);
				Assets.screenManager.audiomanager.PlaySound("unpause");
				return;
			}

			// Any speed above 0.1 counts as running. Pausing saves that speed and subtracts 999
			// from it. For example, pausing at 1.5 stores 1.5, and the next press restores exactly
			// 1.5.
			if (player.TimeScale > 0.1f)
			{
				//pause
				lastTimescale = player.TimeScale;
				ChangeTimescale(-999f);
				Assets.screenManager.audiomanager.PlaySound("pause");
			}
			else
			{
				//resume
				if (lastTimescale <= 0.1f) lastTimescale = Constants.TIMESCALE_DEFAULT;
				SetTimescale(lastTimescale);
				Assets.screenManager.audiomanager.PlaySound("unpause");
			}
		}

		/// <summary>
		/// True hides the bar at once. False makes it interactive at once, skipping the rising
		/// animation. The dropdown state is left as it is either way.
		/// </summary>
		public void HideFilterWindow(bool value)
		{
			//regular input or dormant state
			if (value) filterWindowState = FilterWindowState.dormant;
			else filterWindowState = FilterWindowState.orders;
		}

		/// <summary>
		/// Closes the dropdown menu.
		/// </summary>
		void KillMenu()
		{
			// Closing also zeroes displayTransition, so the panel vanishes in the same frame. When
			// the pointer leaves instead, the panel slides away.
			dropDownState = DropDownState.dormant;
			displayTransition = 0;
		}

		public bool isCurrentlyHovering()
		{
			// Anything above SUPPLYBAR_HEIGHT counts as the bar, whether or not the bar is shown.
			// The dropdown area only counts while the dropdown is active.
			if (Assets.screenManager.inputmanager.MousePos.Y < Constants.SUPPLYBAR_HEIGHT) return true;
			//check dropdownmenu
			if (dropDownState == DropDownState.active && IsMouseInPanel()) return true;
			return false;
		}

		bool IsRevealButtonHovering(InputManager inputManager)
		{
			// The reveal hot zone is the bar's left 40 pixels, and X and Y must both be inside it.
			if (inputManager.MousePos.X < REVEALBUTTON_MAX_X && inputManager.MousePos.Y < Constants.SUPPLYBAR_HEIGHT)
			{
				return true;
			}
			return false;
		}
		bool IsMouseInPanel()
		{
			// The panel height covers every menu row plus the speed row: Length-3 menu rows and
			// one speed row make Length-2 rows. With 9 buttons that is 7 rows, so Y runs up to
			// SUPPLYBAR_HEIGHT + 280. Counting the reveal zone keeps the menu open while the
			// pointer moves from the zone into the panel.
			if ((Assets.screenManager.inputmanager.MousePos.X < BUTTONWIDTH &&
			     Assets.screenManager.inputmanager.MousePos.Y > Constants.SUPPLYBAR_HEIGHT - 1 &&
			     Assets.screenManager.inputmanager.MousePos.Y < Constants.SUPPLYBAR_HEIGHT + ((dropdownButtons.Length-2) * BUTTONHEIGHT)) ||
			    IsRevealButtonHovering(Assets.screenManager.inputmanager))
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Both setters mark timescaleTransition as 1, so the game-speed banner appears after every
		/// change, including changes made at a limit.
		/// </summary>
		void SetTimescale(float amt)
		{
			player.SetTimescale(amt);
			timescaleTransition = 1;
		}
		void ChangeTimescale(float delta)
		{
			player.ChangeTimescale(delta);
			timescaleTransition = 1;
		}

		public void DoScientistGlow()
		{
			scienceGlowTransition = 0; //do a flash each time requested
		}

		void HandleTimeControl(float elapsedTime, InputManager inputManager)
		{
			// Spacebar runs the same toggle as the pause button, so Control plus Spacebar sets the
			// speed to 0.7.
			if (inputManager.PressSpacebar) OnClickPause(null, null);

			// A held plus key steps once on the press frame, again when the 0.5 countdown runs
			// out, then every 0.07. Held for 1.0 of elapsed time, that is the press step, one at
			// 0.5 and about seven more: roughly nine 0.1 steps in all.
			if (inputManager.HoldPlus)
			{
				if (inputManager.PressPlus)
				{
					OnClickIncrease(null, null);
				}
				holdPlusTimer -= elapsedTime;
				if (holdPlusTimer <= 0)
				{
					OnClickIncrease(null, null);
					holdPlusTimer = 0.07f;
				}
			}
			else holdPlusTimer = 0.5f;

			// Same repeat timing for the minus key, driving OnClickDecrease.
			if (inputManager.HoldMinus)
			{
				if (inputManager.PressMinus)
				{
					OnClickDecrease(null, null);
				}
				holdMinusTimer -= elapsedTime;
				if (holdMinusTimer <= 0)
				{
					OnClickDecrease(null, null);
					holdMinusTimer = 0.07f;
				}
			}
			else holdMinusTimer = 0.5f;
		}

		/// <summary>
		/// Runs every frame. The glow advances even while the bar is hidden. Everything else waits
		/// for the bar: nothing happens while dormant, only the slide-in runs while rising, and
		/// hotkeys, speed keys, the side buttons and the dropdown are handled only in orders.
		/// </summary>
		public void UpdateInput(float elapsedTime, InputManager inputManager)
		{
			if (scienceGlowTransition < 1) scienceGlowTransition = Helpers.Transition(elapsedTime, scienceGlowTransition, 0.4f);

			if (filterWindowState == FilterWindowState.dormant) return;

			//animate rollup bar and wait to slide out
			if(filterWindowState == FilterWindowState.rising)
			{
				//roll up animation
				stateTransition = Helpers.Transition(elapsedTime, stateTransition, RISINGTIME);
				// Only stateTransition is checked and reset. barTransition is left where it got
				// to, so Draw keeps the bar in place.
				barTransition = Helpers.Transition(elapsedTime, barTransition, RISINGTIME);
				if (stateTransition >= 1) //wait until the bar rolls down from the top,
				{
					stateTransition = 0; //reset temporary counter

					filterWindowState = FilterWindowState.orders; //go to filterWindowState 2
				}
				// Returning here means no hotkey or click is handled on any rising frame,
				// including the one that finishes the rise.
				return;
			}

			//during game mode...
			timescaleTransition = Helpers.Transition(elapsedTime, timescaleTransition, -1);

			//CHOOSE ONE BUTTON FROM THE FILTER LIST
			if (inputManager.PressEsc || inputManager.PressPause) OnClickMainMenu(null, null);
			// F1 opens the help screen directly rather than through OnClickZedpedia, so it does
			// not close the dropdown.
			if (inputManager.PressF1) Assets.screenManager.AddScreen(new Zedpedia(player.zedpedia_Pages, null));
			if (inputManager.PressF2) OnClickLog(null, null);
			if (inputManager.PressF3) OnClickVictory(null, null);
			if (inputManager.PressF4) OnClickRoster(null, null);
			if (inputManager.PressF5) OnClickAddPlayer(null, null);

			//universal game controls that work across more than one game
			HandleTimeControl(elapsedTime, inputManager);

			// Same gate as in Draw, so a hidden button takes neither clicks nor its R or L hotkey.
			if (player.MilestoneFlag(MilestoneTypes.VM_Research) && researchButtonAvailable)
			{
				researchButton.UpdateInput(elapsedTime,inputManager);
				if (inputManager.PressR) OnClickResearch(null, null);
			}
			if (player.MilestoneFlag(MilestoneTypes.VM_LlamaPurchaseable) && llamaButtonAvailable)
			{
				llamaButton.UpdateInput(elapsedTime,inputManager);
				if (inputManager.PressL) OnClickLlamaConfirm(null, null);
			}

			//see if they are hovering over the reveal button
			if (dropDownState == DropDownState.dormant)
			{
				// While dormant, the panel slides shut over DROPDOWNTRANS_OFF_TIME, and touching
				// the reveal zone reopens it with a sound.
				displayTransition = Helpers.Clamp(displayTransition - Helpers.GetDelta(elapsedTime, DROPDOWNTRANS_OFF_TIME));
				if (IsRevealButtonHovering(inputManager))
				{
					dropDownState = DropDownState.active;
					Assets.screenManager.audiomanager.PlaySound("whoosh",1.1f);
				}
			}
			else if (dropDownState == DropDownState.active)
			{
				// Opening uses the quicker DROPDOWNTRANS_ON_TIME.
				displayTransition = Helpers.Clamp(displayTransition + Helpers.GetDelta(elapsedTime, DROPDOWNTRANS_ON_TIME));

				//is mouse still in the menu panel boundaries?
				if (!IsMouseInPanel())
				{
					// Leaving the panel closes it and returns before any button input, so nothing
					// is clicked on the frame the pointer leaves.
					dropDownState = DropDownState.dormant;
					return;
				}

				//if we mouse is in the panel show tooltips and receive clicks
				for (int i = 0; i < dropdownButtons.Length; ++i)
				{
					//input child buttons
					dropdownButtons[i].UpdateInput(elapsedTime, inputManager);

					// Buttons only receive input while the panel is open and the pointer is inside
					// it.
					if (dropdownButtons[i].IsHovering && inputManager.MouseLeftClick) ToggleButton(i);
				}
			}
		}

		void ToggleButton(int index)
		{
		}

		/// <summary>
		/// Centers an icon on a speed button, shifted by the panel's current slide offset and
		/// tinted UICOLOR while hovered.
		/// </summary>
		void DrawSpeedIcon(int buttonIndex, SpriteData icon, float angle, float offset)
		{
			Vector2 position = new Vector2(dropdownButtons[buttonIndex].PositionX, dropdownButtons[buttonIndex].PositionY);
			position.Y += offset;
			Color col = dropdownButtons[buttonIndex].IsHovering ? Constants.UICOLOR : Color.White;
			Assets.screenManager.drawmanager.Draw(icon, position, col, angle, 1);
		}

		public void DrawRestartPrompt()
		{
			//return if not even animating transition yet
			if (filterWindowState == FilterWindowState.dormant) return;

			//these (potentially) sliding things slide from top vs from right
			Vector2 transitionOffset = new Vector2(0, 0);
			// Starts twice the bar's height above its place, so the prompt is fully off screen at
			// barTransition 0.
			transitionOffset.Y += Helpers.Lerp(-(Constants.SUPPLYBAR_HEIGHT * 2), 0, barTransition);

			// int(worldTimer*2) is even at worldTimer 0.3 and odd at 0.7, so the color flips
			// between UICOLOR and gold every half unit of worldTimer.
			Color textColor =((int)(Constants.worldTimer * 2) % 2 == 0) ? Constants.UICOLOR : new Color(192, 150, 0);
			// Placed 30 pixels above screen center, with a black copy offset by 3,3 drawn first as
			// a shadow.
			Vector2 messagePos = new Vector2(Constants.optionsData.VideoWidth / 2, Constants.optionsData.VideoHeight / 2 - 30) + transitionOffset;
			messagePos.Y += Helpers.Pulse(4, 4);
			string message = "Press F9 to restart";
			Assets.screenManager.drawmanager.DrawString(Assets.Fonts.accid063,
													   message,
													   messagePos + new Vector2(3, 3),
													   Color.Black,
													   0,
													   TextAlign.CenterCenter,
													   1.8f);
			Assets.screenManager.drawmanager.DrawStringOutline(Assets.Fonts.accid063,
													    message,
													     messagePos,
													     textColor,
													     new Color(0, 0, 0, 96),
													     0,
													     TextAlign.CenterCenter,
													     1.8f);
		}

		public void DrawScientistsRescued(int amount)
		{
			//return if not even animating transition yet
			if (filterWindowState == FilterWindowState.dormant) return;

			//these (potentially) sliding things slide from top vs from right
			Vector2 transitionOffset = new Vector2(0, 0);
			transitionOffset.Y += Helpers.Lerp(-(Constants.SUPPLYBAR_HEIGHT * 2), 0, barTransition);

			// The scientist count sits near the top right, left of the research button, and slides
			// in with the bar.
			Vector2 amountPos = new Vector2(Constants.optionsData.VideoWidth - 310, 15);
			amountPos += transitionOffset;

			// Flash started by DoScientistGlow: as scienceGlowTransition runs to 1, the halo goes
			// from fully transparent to white while shrinking from scale 14 to 0.2. It stops
			// drawing at 1.
			if (scienceGlowTransition < 1)
			{
				Assets.screenManager.drawmanager.Draw(Sprites.particles.lightdonut64,
											  amountPos,
											  Helpers.Lerp(new Color(255, 255, 255, 0), Color.White, scienceGlowTransition),
											  0,
											  Helpers.Lerp(14, 0.2f, scienceGlowTransition));
			}

			Assets.screenManager.drawmanager.DrawScientistIcon(amountPos);

			Assets.screenManager.drawmanager.DrawString(Assets.Fonts.din018,
													   amount.ToString(),
													   amountPos + new Vector2(15, -1),
													   Color.White,
													   0,
													   TextAlign.leftCenter,
													   0.6f);

			//tooltip icons
			if (Helpers.IsPointInBox((int)amountPos.X - 16, (int)amountPos.X + 30, 0, Constants.SUPPLYBAR_HEIGHT - 5,
								 Assets.screenManager.inputmanager.MousePos.X, Assets.screenManager.inputmanager.MousePos.Y))
			{
				// The hover box spans from 16 pixels left of the icon to 30 pixels right of it,
				// and from the top of the screen down to 5 pixels above the bar's bottom.
				Assets.screenManager.drawmanager.DrawTooltip(new string[] { "Scientists rescued" });
			}
		}

		/// <summary>
		/// Draws the dropdown first and the bar over it, so the panel appears to slide out from
		/// under the bar. The reveal button, banners and side buttons are drawn last, on top.
		/// </summary>
		public void Draw(CityScape.CityScapeState cityState)
		{
			//return if not even animating transition yet
			if (filterWindowState == FilterWindowState.dormant) return;

			//these (potentially) sliding things slide from top vs from right
			Vector2 transitionOffset = new Vector2(0, 0);
			// The main bar starts one bar height above the screen and reaches 0 as barTransition
			// reaches 1.
			transitionOffset.Y += Helpers.Lerp(-Constants.SUPPLYBAR_HEIGHT, 0, barTransition);

			//menu bar animations sliding down from top of screen
			if(displayTransition > 0)
			{
		    	// At displayTransition 0 the panel sits its full height plus the bar's height
		    	// above its place; smoothstep eases both ends of the slide.
		    	float height = Constants.SUPPLYBAR_HEIGHT + (dropdownButtons.Length*BUTTONHEIGHT);
				float yDropTransition = Helpers.Lerp(-height, 0, Helpers.smoothstep(displayTransition));

				// The readout box sits on the speed row between the decrease and increase buttons.
				// The -20 moves it from the last button's center up to its row top.
				Vector2 timescalePos = new Vector2(100, dropdownButtons[dropdownButtons.Length-1].PositionY - 20);
				timescalePos.Y += yDropTransition;

				int width = 90;
				Assets.screenManager.drawmanager.Draw(Sprites.blank, timescalePos, new Color(0,0,0,192), 0, new Vector2(0,0), new Vector2(width, 40));
				// Shown as a whole percent; for example, TimeScale 0.7 gives 70%.
				int perc = Convert.ToInt32(100 * player.TimeScale);

				string message = String.Format("{0}%", perc);
				Assets.screenManager.drawmanager.DrawString(Assets.Fonts.share018,
													  message,
													  timescalePos + new Vector2(width / 2, 17),
													  Color.White,
													  0,
													  TextAlign.CenterCenter,
													  0.6f);

				// Every row, speed buttons included, gets its panel, border and tooltip from
				// DrawFilterButton. The speed icons are drawn afterwards, on top.
				for (int i = 0; i < dropdownButtons.Length; ++i)
				{
					//draw background panel, and text
					DrawFilterButton(i);
				}

				DrawSpeedIcon(PAUSEINDEX, Sprites.menu.pause, 0, yDropTransition);
				// Rewind reuses the fast-forward sprite rotated by 3.14 radians, so it points the
				// other way.
				DrawSpeedIcon(REWINDINDEX, Sprites.menu.fastForward, 3.14f, yDropTransition);
				DrawSpeedIcon(FORWARDINDEX, Sprites.menu.fastForward, 0, yDropTransition);
			}

			//main menu bar along the top of screen that reveals all from above
			Assets.screenManager.drawmanager.Draw(Sprites.blank,
											  new Vector2(0 , 0) + transitionOffset,
											  new Color(0, 0, 0),
											  0,
											  new Vector2(0,0),
											  new Vector2(Constants.optionsData.VideoWidth, Constants.SUPPLYBAR_HEIGHT));

			//draw button to pull down a new menu based on the category you selected
			DrawRevealButton(transitionOffset);
			// The label shows only in the cityscape's planning state, centered in the bar.
			if (cityState == CityScape.CityScapeState.planning)
			{
				Assets.screenManager.drawmanager.DrawStringOutline(Assets.Fonts.fette027, "PLANNING PHASE", new Vector2(Constants.optionsData.VideoWidth / 2, 14) + transitionOffset, Color.White, Color.Black, 0, TextAlign.CenterCenter, 0.8f);
			}

			// The banner stays on while timescaleTransition is above zero after a speed change. It
			// is drawn at screen center with a shadow offset by 2,2.
			if (timescaleTransition > 0)
			{
				int perc = Convert.ToInt32(100 * player.TimeScale);
				string message = String.Format("Game speed: {0}%", perc);
				Assets.screenManager.drawmanager.DrawString(Assets.Fonts.accid036,
													  message,
													  Helpers.GetScreenCenter() + new Vector2(2, 2),
													  Color.Black,
													  0,
													  TextAlign.CenterCenter,
													  1.2f);
				Assets.screenManager.drawmanager.DrawStringOutline(Assets.Fonts.accid036,
													   message,
													   Helpers.GetScreenCenter(),
													   Constants.UICOLOR,
													   Color.Black,
													   0,
													   TextAlign.CenterCenter,
													   1.2f);
			}

			if (player.MilestoneFlag(MilestoneTypes.VM_Research) && researchButtonAvailable)
			{
				DrawResearchButton(transitionOffset);
			}
			if (player.MilestoneFlag(MilestoneTypes.VM_LlamaPurchaseable) && llamaButtonAvailable)
			{
				DrawLlamaButton(transitionOffset);
			}
		}

		/// <summary>
		/// Llama bomb purchase button, in the geoscape
		/// </summary>
		void DrawLlamaButton(Vector2 transitionOffset)
		{
			// The rounded rectangles are drawn 14 pixels narrower than the button's hit width.
			int llamaWidth = llamaButton.Width - 14; //10px from edges

			Color color1 = new Color(225, 120, 000);
			// Hovering swaps the two colors. The four offset copies form a rim in transb and the
			// front face uses transf. At HoverTransition 0 the rim is white and the face orange;
			// at 1 it is the reverse.
			Color transb = Helpers.Lerp(Color.White, color1, llamaButton.HoverTransition);
			Color transf = Helpers.Lerp(color1, Color.White, llamaButton.HoverTransition);
			// When not hovered, the icon and label pulse between white and light gray; when
			// hovered, they take the button color.
			Color textbutton = llamaButton.IsHovering ? color1 : Helpers.Lerp(Color.White, new Color(224, 224, 224), 0.5f + Helpers.Pulse(0.49f, 6));

			Vector2 buttonPos = new Vector2(llamaButton.PositionX, llamaButton.PositionY) + transitionOffset;

			//draw the in-up-left corner
			Assets.screenManager.drawmanager.DrawRoundRectangle(buttonPos + new Vector2(-1.5f, -1.5f),
															  llamaWidth, transb, 30);
			Assets.screenManager.drawmanager.DrawRoundRectangle(buttonPos + new Vector2(1.5f, -1.5f),
															  llamaWidth, transb, 30);
			Assets.screenManager.drawmanager.DrawRoundRectangle(buttonPos + new Vector2(-1.5f, 1.2f),
															  llamaWidth, transb, 30);
			Assets.screenManager.drawmanager.DrawRoundRectangle(buttonPos + new Vector2(1.5f, 1.2f),
															  llamaWidth, transb, 30);

			//draw the back one
			Assets.screenManager.drawmanager.DrawRoundRectangle(buttonPos,
															llamaWidth, transf, 30);
			// The bomb icon sits 80 pixels left of center and rocks slightly through
			// Helpers.Pulse.
			Assets.screenManager.drawmanager.Draw(Sprites.menu.bombIcon,
											  buttonPos + new Vector2(-80,0),
											  textbutton,
											  Helpers.Pulse(0.1f,8),
											  1);
			Assets.screenManager.drawmanager.DrawString(Assets.Fonts.typolatin027,
													"LLAMA BOMB",
													buttonPos + new Vector2(14,-4),
													textbutton,
													0,
													TextAlign.CenterCenter,
													0.8f);
			if (llamaButton.IsHovering) Assets.screenManager.drawmanager.DrawTooltip(new string[] { "Destroy all Zed in multiple", String.Format("territories. Costs {0} scientists. [L]",Constants.LLAMA_COST) });
		}

		/// <summary>
		/// Research lab, in the geoscape
		/// </summary>
		void DrawResearchButton(Vector2 transitionOffset)
		{
			// Same layered rim and face as the llama button, in RESEARCHCOLOR.
			int rwidth = researchButton.Width - 14; //10px from edges

			Color color1 = Constants.RESEARCHCOLOR;
			Color transb = Helpers.Lerp(Color.White, color1, researchButton.HoverTransition);
			Color transf = Helpers.Lerp(color1, Color.White, researchButton.HoverTransition);
			Color textbutton = researchButton.IsHovering ? Constants.RESEARCHCOLOR : Helpers.Lerp(Color.White,new Color(224, 224, 224),0.5f+ Helpers.Pulse(0.49f, 6));

			Vector2 buttonPos = new Vector2(researchButton.PositionX, researchButton.PositionY) + transitionOffset;

			//draw the in-up-left corner
			Assets.screenManager.drawmanager.DrawRoundRectangle(buttonPos + new Vector2(-1.5f, -1.5f),
															  rwidth, transb, 30);
			Assets.screenManager.drawmanager.DrawRoundRectangle(buttonPos + new Vector2(1.5f, -1.5f),
															  rwidth, transb, 30);
			Assets.screenManager.drawmanager.DrawRoundRectangle(buttonPos + new Vector2(-1.5f, 1.2f),
															  rwidth, transb, 30);
			Assets.screenManager.drawmanager.DrawRoundRectangle(buttonPos + new Vector2(1.5f, 1.2f),
															  rwidth, transb, 30);

			//draw the back one
			Assets.screenManager.drawmanager.DrawRoundRectangle(buttonPos,
															rwidth, transf, 30);
			// The scientist icon spins with worldTimer.
			Assets.screenManager.drawmanager.Draw(Sprites.scientistIcon,
											  buttonPos + new Vector2(-90,0),
											  textbutton,
											  Constants.worldTimer * -1,
											  1);
			Assets.screenManager.drawmanager.DrawString(Assets.Fonts.typolatin027,
													"RESEARCH LAB",
													buttonPos + new Vector2(14,-4),
													textbutton,
													0,
													TextAlign.CenterCenter,
													0.8f);


			// While the player has any new upgrade alerts, a pulsing bubble with an arrow and a
			// label is drawn below the button's left half.
			if (player != null && player.newUpgradeAlert.Count > 0)
			{
				Vector2 bubblepos = buttonPos + new Vector2(-rwidth / 2, 36);
				Vector2 textlive = bubblepos + new Vector2(30, -4);
				// The bubble bobs diagonally, while the text moves only up and down.
				bubblepos.Y += Helpers.Pulse(9f, 6);
				bubblepos.X -= Helpers.Pulse(9f, 6);
				textlive.Y += Helpers.Pulse(2f, 6);
				Assets.screenManager.drawmanager.Draw(Sprites.particles.lightFlare, bubblepos, Color.White, Constants.worldTimer * -2, 0.75f, BlendMode.Add);
				Assets.screenManager.drawmanager.Draw(Sprites.menu.circle24, bubblepos, Color.White, 0, 1.2f);
				Assets.screenManager.drawmanager.Draw(Sprites.menu.circle24, bubblepos, Constants.RESEARCHCOLOR, 0, 1);
				Assets.screenManager.drawmanager.Draw(Sprites.menu.arrow, bubblepos, Color.White, -2.4f, 1);

				Assets.screenManager.drawmanager.DrawString(Assets.Fonts.accid027,
														"New Research Items!",
														textlive + new Vector2(2, 2),
														Color.Black,
														0,
														TextAlign.leftCenter,
														0.9f);
				Assets.screenManager.drawmanager.DrawStringOutline(Assets.Fonts.accid027,
														"New Research Items!",
														textlive,
														Color.White,
														Color.Black,
														0,
														TextAlign.leftCenter,
														0.9f);
			}

			if (researchButton.IsHovering) Assets.screenManager.drawmanager.DrawTooltip(new string[] { "Spend scientists to develop", "upgrades and technology. [R]" });
		}


		/// <summary>
		/// Marks the reveal hot zone at the bar's left and slides with the bar. Both scales come
		/// from PopLerp over displayTransition: 1.0 and 1.6 for the glass, 0.8 and 1 for the
		/// backing.
		/// </summary>
		void DrawRevealButton(Vector2 offset)
		{
			Vector2 position = new Vector2(20, Constants.SUPPLYBAR_HEIGHT - 12);
			position += offset;

			//set icon in bottom left corner
			float effectScale = Helpers.PopLerp(0.8f, 1f, 0.9f, displayTransition);
			float iconScale = Helpers.PopLerp(1.0f, 1.6f, 1.5f, displayTransition);
			Color iconColor = Color.Black;

			//draw the in-up-left corner
			Assets.screenManager.drawmanager.Draw(Sprites.menu.actionButton, position, Constants.PAPERCOLOR, 0, effectScale);
			Assets.screenManager.drawmanager.Draw(Sprites.menu.magnifyingGlass, position, iconColor, 0, iconScale);
		}

		void DrawFilterButton(int index)
		{
			// For menu rows this gives the row's top-left corner at X 0; the -20 undoes the
			// centering offset added in the constructor.
			Vector2 position = new Vector2(dropdownButtons[index].PositionX - 125, dropdownButtons[index].PositionY - 20);
			Color borderColor = new Color(40, 50, 90);

			// The same slide offset that Draw computes, worked out again for each row.
			float height = Constants.SUPPLYBAR_HEIGHT + (dropdownButtons.Length * BUTTONHEIGHT);
			float yDropTransition = Helpers.Lerp(-height, 0, Helpers.smoothstep(displayTransition));
			position.Y += yDropTransition;

			//slidedown transitions
			Color buttonColor = dropdownButtons[index].IsHovering ? Color.Black : new Color(0, 0, 0, 192);
			// The background covers the button's own hit rectangle. It is opaque black while
			// hovered and translucent otherwise.
			Vector2 buttonPos = new Vector2(dropdownButtons[index].PositionX - dropdownButtons[index].Width / 2, dropdownButtons[index].PositionY - dropdownButtons[index].Height / 2);
			buttonPos.Y += yDropTransition;

			Assets.screenManager.drawmanager.Draw(Sprites.blank, buttonPos, buttonColor, 0, new Vector2(0, 0), new Vector2(dropdownButtons[index].Width, dropdownButtons[index].Height));


			// The border is always drawn from X 0 at the full row width minus 2, whatever the
			// button's own width.
			Assets.screenManager.drawmanager.DrawBorder(0, (int)position.Y + 1, BUTTONWIDTH - 2, BUTTONHEIGHT - 2, borderColor);
			//text color
			Color textColor = dropdownButtons[index].IsHovering ? new Color(255, 210, 0) : Color.White;

			//draw icon instead of words
			Vector2 icon = position + new Vector2(25, 20);
			// The icon is centered 25 pixels in, and the name starts 45 pixels in.
			DrawButtonImage(index, icon);

			Vector2 textpos = position + new Vector2(45, 17);
			Assets.screenManager.drawmanager.DrawString(Assets.Fonts.share018,
													   dropdownButtons[index].name,
													   textpos,
													   textColor,
													    0,
													    TextAlign.leftCenter,
													    0.6f);

			DrawButtonTip(index);
		}

		void DrawButtonTip(int index)
		{
			//tooltip drawn at end
			if (!dropdownButtons[index].IsHovering) return;
			// No tooltips are drawn while the panel slides shut, even if a button still reports
			// hover.
			if (dropDownState == DropDownState.dormant) return;
			int mouseY = Assets.screenManager.inputmanager.MousePos.Y;

			// The tooltip sits at X 255, just right of the 250-wide panel. It follows the
			// pointer's Y and fades in with HoverTransition.
			Assets.screenManager.drawmanager.DrawTooltip(255, (float)mouseY, dropdownButtons[index].Tooltip, null, Constants.UICOLOR, Color.Black, dropdownButtons[index].HoverTransition);
		}

		/// <summary>
		/// Icons are chosen by row index in construction order: 0 menu, 1 help, 2 log, 3 victory
		/// track, 4 roster, 5 players. Rows 6 and 7 get the restart and concede icons only when a
		/// restart handler exists; all other indices get none.
		/// </summary>
		void DrawButtonImage(int index, Vector2 position)
		{
			if (index == 0)
			{
				Assets.screenManager.drawmanager.Draw(Sprites.menu.checkbox28Button, position, Color.White, 0, 1.1f);
				Assets.screenManager.drawmanager.Draw(Sprites.menu.checkbox28Button, position, new Color(150, 120, 60), 0, 0.9f);
			}
			else if(index == 1)
			{
				Assets.screenManager.drawmanager.Draw(Sprites.menu.circle24, position, Constants.UICOLOR, 0, 1);
				Assets.screenManager.drawmanager.Draw(Sprites.question, position, Color.Black, 0, 0.6f);
			}
			else if (index == 2)
			{
				Assets.screenManager.drawmanager.Draw(Sprites.menu.circle24, position, Color.White, 0, 0.95f);
				Assets.screenManager.drawmanager.Draw(Sprites.menu.circle24, position, new Color(64, 64, 64), 0, 0.8f);
				Assets.screenManager.drawmanager.Draw(Sprites.menu.circle24, position, Color.White, 0, 0.65f);
			}
			else if (index == 3)
			{
				Assets.screenManager.drawmanager.Draw(Sprites.menu.circle24, position, Color.White, 0, 0.95f);
				Assets.screenManager.drawmanager.Draw(Sprites.menu.circle24, position, Constants.ZOMBIECOLOR, 0, 0.8f);
			}
			else if (index == 4)
			{
				Assets.screenManager.drawmanager.Draw(Sprites.civilianIcon, position, new Color(90, 230, 80), 0, 1);
			}
			else if (index == 5)
			{
				Assets.screenManager.drawmanager.Draw(Sprites.civilianIcon, position, Constants.UICOLOR, 0, 1);
			}
			else if (index == 6 && restartEvent != null)
			{
				Assets.screenManager.drawmanager.Draw(Sprites.menu.circle24, position, new Color(212, 0, 0), 0, 1);
				Assets.screenManager.drawmanager.Draw(Sprites.menu.arrow, position, Color.White, 0, 0.8f);
			}
			else if (index == 7 && restartEvent != null)
			{
				Assets.screenManager.drawmanager.Draw(Sprites.menu.circle24, position, new Color(64, 96, 64), 0, 1.1f);
				Assets.screenManager.drawmanager.Draw(Sprites.menu.skull, position, Color.White, 0, 0.8f);
			}
		}
	}
}
