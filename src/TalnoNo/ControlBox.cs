/*
 * Runs the command bar along the bottom of a city mission. It holds the player's control modes,
 * builds on-screen buttons from them, tracks which button each player has selected, and slides the
 * bar down and back up. SetModes fills controlModes first, and GenerateButtons then builds
 * displayModes from it, adding a catbird button at the end if asked; AddDoneButton can append a
 * done button after that. Update, UpdateInput and the Draw methods only work once both arrays
 * exist. Each player's selection is kept in activeModes as an index into displayModes, with -1
 * meaning none, and every new selection goes through SelectMode. UpdateInput reads selection input
 * only while the bar is idle; in the other states it moves the bar and fires the stored callbacks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SFML;
using SFML.Window;
using SFML.Graphics;
using SFML.Audio;

using GridPoint = TalnoNo.Point;

namespace TalnoNo
{
    public class ControlBox
    {
        /// <summary>
        /// Distance in pixels from the right screen edge to the done button when it shares a row
        /// with other buttons; when the done button is the only one, AddDoneButton uses 128
        /// instead.
        /// </summary>
        const int DONEBUTTONMARGIN = 80;
        const int PLAYERINDEX_MOUSE = 0;

       /// <summary>
       /// Durations passed to Helpers.GetDelta for the bar animation. LOWERTIME also sets the bar's
       /// speed while rising, so with these values the bar is fully up after the 0.2 duration while
       /// the rising state lasts until the 0.3 one ends.
       /// </summary>
       const  float LOWERTIME = 0.2f;
        const float RAISETIME = 0.3f;
        /// <summary>
        /// Length of the pause in waitingLowered between the bar going down and starting back up.
        /// </summary>
        const  float WAITTIME = 0.5f;

        /// <summary>
        /// Horizontal pixels between buttons; buttonSpace everywhere is this gap plus the mode
        /// button sprite width.
        /// </summary>
        const int BUTTONGAP = 4;

        /// <summary>
        /// Normal cycle: Activate goes from dormant to rising and then idle, and LowerControlbox
        /// goes from idle to lowering, waitingLowered, rising and back to idle. Kill returns to
        /// dormant, where UpdateInput does nothing.
        /// </summary>
        enum ControlBoxState
        {
            dormant,
            rising,
            idle,
            lowering,
            waitingLowered 
        }

        /// <summary>
        /// Only the idle state accepts selection input; every other state just advances the two
        /// transitions.
        /// </summary>
        ControlBoxState controlboxState;
        /// <summary>
        /// How far the bar is shown, where 1 is fully on screen and 0 is fully below it; DrawBar
        /// turns this into a pixel offset.
        /// </summary>
        float barTransition;
        /// <summary>
        /// Progress from 0 to 1 through the current timed state; it is reset to 0 each time a state
        /// completes.
        /// </summary>
        float stateTransition;

        /// <summary>
        /// Modes that are updated and drawn in the world: the available modes from SetModes, or the
        /// two super-artillery modes. Many members loop over it without a null check, so SetModes
        /// must run first.
        /// </summary>
        protected ControlMode[] controlModes;
        /// <summary>
        /// Bar buttons built by GenerateButtons or AddDoneButton; every index in activeModes,
        /// hoverModes and lastHover points into this array, so replacing it also means resetting
        /// the selections.
        /// </summary>
        private ControlMode[] displayModes;
        /// <summary>
        /// One entry per player, holding that player's selected index into displayModes, or -1 for
        /// none; SelectMode and isModeActive keep any one index held by at most one player.
        /// </summary>
        private int[] activeModes;
        private int[] hoverModes;
        /// <summary>
        /// Hover index from the previous frame, kept so the mouse cursor is changed only when the
        /// hovered button changes.
        /// </summary>
        private int[] lastHover;
        /// <summary>
        /// When set, the last displayModes entry is the catbird button, which is not in
        /// controlModes, so Update and Draw3D reach it separately by position.
        /// </summary>
        private bool catbirdActive;

        /// <summary>
        /// 0 when the bar is hidden and 1 when it is fully raised.
        /// </summary>
        public float BarTransition { get { return barTransition; } }

        public CityScape OwnerCity { get { return ownerCity; } }
        
        GeoScape ownerGeoscape;
        CityScape ownerCity;
        
        /// <summary>
        /// Callbacks fired at the end of lowering and rising; each LowerControlbox call replaces
        /// them, and they stay set for later rises.
        /// </summary>
        private event EventHandler<EventArgs> OnLowered;
        private event EventHandler<EventArgs> OnRaised;
        

        /// <summary>
        /// Sizes the per-player arrays to Constants.MAXPLAYERS and clears every selection to -1.
        /// controlModes and displayModes stay null until SetModes and GenerateButtons run.
        /// </summary>
        public ControlBox(CityScape city, GeoScape geoscape)
        {
            ownerGeoscape = geoscape;
            ownerCity = city;

            lastHover   = new int[Constants.MAXPLAYERS];
            activeModes = new int[Constants.MAXPLAYERS];
            hoverModes  = new int[Constants.MAXPLAYERS];

            DeselectAll();
        }

        /// <summary>
        /// Forwards loss of window focus to every bar button, which includes catbird and done
        /// buttons.
        /// </summary>
        public void OnLostFocus()
        {
            for (int i = 0; i < displayModes.Length; i++)
            {
                displayModes[i].OnLostFocus();
            }
        }

        /// <summary>
        /// Gathers the building index claimed by each control mode, skipping negative values, which
        /// mean no building. Duplicates are kept.
        /// </summary>
        public int[] GetOccupiedBuildings()
        {
            List<int> buildingList = new List<int>();

            for (int i = 0; i < controlModes.Length; i++)
            {
                int building = controlModes[i].GetOccupiedBuilding();
                if (building < 0)
                {
                    continue;
                }
                buildingList.Add(building);
            }

            return buildingList.ToArray();
        }

        /// <summary>
        /// Concatenates the tile lists of all control modes in order, skipping modes that return
        /// null. The result may contain the same point more than once.
        /// </summary>
        public Point[] GetOccupiedTilePoints()
        {
            List<Point> pointList = new List<Point>();

            for (int i = 0; i < controlModes.Length; i++)
            {
                Point[] points = controlModes[i].GetOccupiedTiles();
                if (points == null)
                {
                    continue;
                }
                for (int j = 0; j < points.Length; j++)
                {
                    pointList.Add(points[j]);
                }
            }

            return pointList.ToArray();
        }

        /// <summary>
        /// Returns a map where true means free and false means a control mode occupies the tile.
        /// pointsToInclude are then forced back to true, so callers can exempt their own tiles. For
        /// example, a mode on (2,3) makes [2,3] false, but passing (2,3) in pointsToInclude turns
        /// it true again.
        /// </summary>
        public bool[,] GetOccupiedTiles(Point[] pointsToInclude)
        {
            bool[,] occupiedArr = new bool[ownerCity.gameworld.Width, ownerCity.gameworld.Height];
            Point[] occupiedPoints = GetOccupiedTilePoints();

            for (int i = 0; i < occupiedArr.GetLength(0); i++)
            {
                for (int j = 0; j < occupiedArr.GetLength(1); j++)
                {
                    occupiedArr[i, j] = true;
                }
            }

            for (int i = 0; i < occupiedPoints.Length; i++)
            {
                int x = occupiedPoints[i].X;
                int y = occupiedPoints[i].Y;
                // Points outside the world grid are ignored rather than indexed.
                if (x < 0 || y < 0 || x > occupiedArr.GetLength(0) - 1 || y > occupiedArr.GetLength(1) - 1)
                {
                    continue;
                }

                occupiedArr[x, y] = false;
            }

            // With no exemptions given, the map is returned after only the occupied tiles have
            // been marked.
            if (pointsToInclude == null || pointsToInclude.Length <= 0)
            {
                return occupiedArr;
            }

            for (int i = 0; i < pointsToInclude.Length; i++)
            {
                int x = pointsToInclude[i].X;
                int y = pointsToInclude[i].Y;
                if (x < 0 || y < 0 || x > occupiedArr.GetLength(0) - 1 || y > occupiedArr.GetLength(1) - 1)
                {
                    continue;
                }
                
                occupiedArr[ x, y ] = true;
            }

            return occupiedArr;
        }

        /// <summary>
        /// Reports whether any control mode occupies exactly this tile, by a linear scan over the
        /// gathered points; the meaning here is the reverse of the array overload, so true means
        /// occupied.
        /// </summary>
        public bool GetOccupiedTiles(int cursorX, int cursorY)
        {
            Point[] occPoints = GetOccupiedTilePoints();

            for (int i = 0; i < occPoints.Length; i++)
            {
                if (occPoints[i].X == cursorX &&
                    occPoints[i].Y == cursorY)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Only changes the state, so the rise continues from whatever stateTransition and
        /// barTransition currently hold.
        /// </summary>
        public void Activate()
        {
            controlboxState = ControlBoxState.rising;
        }

        /// <summary>
        /// Runs victory cleanup on the modes still marked available, then drops every player's
        /// selection.
        /// </summary>
        public void DoVictoryCleanup()
        {
            for (int i = 0; i < controlModes.Length; i++)
            {
                if (!controlModes[i].IsAvailable)
                {
                    continue;
                }

                controlModes[i].VictoryCleanup();
            }

            DeselectAll();
        }

        public void Kill()
        {
            controlboxState = ControlBoxState.dormant;
        }

        /// <summary>
        /// Forwarded to every control mode, whether or not it is available, so each can release the
        /// destroyed building.
        /// </summary>
        public void BuildingDestroyed(int  buildingIndex)
        {
            for (int i = 0; i < controlModes.Length; i++)
            {
                controlModes[i].BuildingDestroyed(buildingIndex);
            }
        }

        /// <summary>
        /// Starts the bar from fully shown and stores the two callbacks, replacing any earlier
        /// ones. The callbacks fire from UpdateInput as the lowering and rising states finish.
        /// </summary>
        public void LowerControlbox(EventHandler<EventArgs> lowerEvent, EventHandler<EventArgs> raiseEvent)
        {
            barTransition = 1;
            stateTransition = 0;
            OnLowered = lowerEvent;
            OnRaised = raiseEvent;
            controlboxState = ControlBoxState.lowering;
        }

        /// <summary>
        /// These three forward to the bar buttons rather than to controlModes, so they need
        /// displayModes to be built first.
        /// </summary>
        public void SaveMercStates()
        {
            for (int i = 0; i < displayModes.Length; i++)
            {
                displayModes[i].OnSavePositions();
            }
        }

        public void RestoreMercStates()
        {
            for (int i = 0; i < displayModes.Length; i++)
            {
                displayModes[i].OnRestorePositions();
            }
        }

        public void ClearMercStates()
        {
            for (int i = 0; i < displayModes.Length; i++)
            {
                displayModes[i].OnClearSavePositions();
            }
        }

        /// <summary>
        /// Checks by reference whether the given mode is the selected button of any player.
        /// </summary>
        public bool isModeActive(ControlMode mode)
        {
            for (int i = 0; i < activeModes.Length; i++)
            {
                if (activeModes[i] < 0)
                {
                    continue;
                }
                if (mode == displayModes[activeModes[i]])
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// True when any player's selection equals index. Passing -1 returns true as soon as one
        /// player has nothing selected, and GetAvailableMode relies on this to skip -1.
        /// </summary>
        public bool isModeActive(int index)
        {
            for (int i = 0; i < activeModes.Length; i++)
            {
                if (index == activeModes[i])
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// True only when the control mode at index reports a null ReadyForAction message, meaning
        /// it has nothing blocking it. A null mode at or before index makes the result false
        /// straight away.
        /// </summary>
        public bool ReadyForAction(int  index)
        {
            if (activeModes == null)
            {
                return false;
            }
            
            if (activeModes.Length <= 0)
            {
                return false;
            }

            for (int i = 0; i < controlModes.Length; i++)
            {
                if (i > controlModes.Length - 1)
                {
                    continue;
                }
                if (controlModes[i] == null)
                {
                    return false;
                }

                if (index == i && controlModes[i].ReadyForAction() == null)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Collects every non-null message from the control modes; returns null instead of an empty
        /// array when no mode has a message.
        /// </summary>
        public string[] ReadyForAction()
        {
            List<string> readyActionsList = new List<string>();
            for (int i = 0; i < controlModes.Length; i++)
            {
                string result = controlModes[i].ReadyForAction();
                if (result != null)
                {
                    readyActionsList.Add(result);
                }
            }

            if (readyActionsList.Count <= 0)
            {
                return null;
            }

            return readyActionsList.ToArray();
        }

        /// <summary>
        /// If player1's active card has SuperArty, the player's modes are replaced by the two-mode
        /// set from SetupSuperArty. Otherwise null or unavailable modes are dropped and the rest
        /// are wired to this bar and reset.
        /// </summary>
        public virtual void SetModes(ControlMode[] modes)
        {
            if (ownerGeoscape.player1.ActiveCard.SuperArty)
            {
                controlModes = SetupSuperArty(modes);
                return;
            }

            List<ControlMode> activeModeList = new List<ControlMode>();
            for (int i = 0; i < modes.Length; i++)
            {
                if (modes[i] == null || !modes[i].IsAvailable)
                {
                    continue;
                }
                
                activeModeList.Add(modes[i]);
            }

            controlModes = activeModeList.ToArray();
            
            for (int i = 0; i < controlModes.Length; i++)
            {
                controlModes[i] = InitializeMode(controlModes[i]);
            }
        }

        /// <summary>
        /// Gives the mode its geoscape and this bar as owner, then resets it; the same instance is
        /// returned so calls can be chained.
        /// </summary>
        private ControlMode InitializeMode(ControlMode mode)
        {
            mode.SetGeoscape(ownerGeoscape);
            mode.SetOwner(this);
            mode.Reset();

            return mode;
        }

        /// <summary>
        /// Slot 0 gets the first mode whose exact runtime type is HeliMode, and slot 1 always gets
        /// a new SuperBombMode. Other modes are left out.
        /// </summary>
        private ControlMode[] SetupSuperArty(ControlMode[] playerModes)
        {
            ControlMode[] superArtyModes = new ControlMode[2];

            for (int i = 0; i < playerModes.Length; i++)
            {
                // GetType equality matches HeliMode only, not subclasses; the heli helpers below
                // use the same test.
                if (playerModes[i].GetType() == typeof(HeliMode))
                {
                    superArtyModes[0] = InitializeMode(playerModes[i]);
                    break;
                }
            }

            superArtyModes[1] = InitializeMode(new SuperBombMode());

            return superArtyModes;
        }

        /// <summary>
        /// Attaches both callbacks to every HeliMode among the control modes.
        /// </summary>
        public void SetupHeliEvent(EventHandler<GenericArgs> liftoffEvent, EventHandler<GenericArgs> rescueEvent)
        {
            for (int i = 0; i < controlModes.Length; i++)
            {
                if (controlModes[i].GetType() == typeof(HeliMode))
                {
                    ((HeliMode)controlModes[i]).SetLiftoffEvent(liftoffEvent);
                    ((HeliMode)controlModes[i]).SetRescueEvent(rescueEvent);
                }
            }
        }

        public void ForceHeliTakeoff()
        {
            for (int i = 0; i < controlModes.Length; i++)
            {
                if (controlModes[i].GetType() == typeof(HeliMode))
                {
                    ((HeliMode)controlModes[i]).ForceTakeoff();
                }
            }
        }

        /// <summary>
        /// Answers for the first HeliMode found, and returns true when there is none.
        /// </summary>
        public bool HeliIsAirborne()
        {
            for (int i = 0; i < controlModes.Length; i++)
            {
                if (controlModes[i].GetType() == typeof(HeliMode))
                {
                    return ((HeliMode)controlModes[i]).HeliIsAirborne();
                }
            }

            return true;
        }

        /// <summary>
        /// Passenger count of the first HeliMode found, or 0 when there is none.
        /// </summary>
        public int HeliCurrentPassengers()
        {
            for (int i = 0; i < controlModes.Length; i++)
            {
                if (controlModes[i].GetType() == typeof(HeliMode))
                {
                    return ((HeliMode)controlModes[i]).GetPassengersCount();
                }
            }

            return 0;
        }

        /// <summary>
        /// Rebuilds the bar buttons from controlModes for the given mode filter and mission,
        /// clearing all selections first because old indices would point into the previous array.
        /// Each button's hotkey number is its index, which matches the number keys read in
        /// UpdateOrderInput.
        /// </summary>
        public void GenerateButtons(ControlMode.ModeType filterType, MissionType missionType, bool hasCatbird)
        {
            catbirdActive = hasCatbird;
            DeselectAll();

            List<ControlMode> buttonList = new List<ControlMode>();

            for (int i = 0; i < controlModes.Length; i++)
            {
                if (controlModes[i] == null)
                {
                    continue;
                }
                if (!controlModes[i].IsAvailable)
                {
                    continue;
                }
                // A mode that does not fit this mission is marked unavailable, which also removes
                // it from later GenerateButtons and DoVictoryCleanup calls.
                if (!Helpers.MissionCompare(controlModes[i].missionfilters, missionType))
                {
                    controlModes[i].SetAvailable(false);
                    continue;
                }

                if (ModeCompare(controlModes[i].modetype, filterType))
                {
                    buttonList.Add(controlModes[i]);
                }
            }

            // The catbird button is created fresh on each call and always placed last, which
            // Update and Draw3D depend on.
            if (hasCatbird)
            {
                ControlMode catbirdMode = new CatbirdMode();
                catbirdMode = InitializeMode(catbirdMode);
                buttonList.Add(catbirdMode);
            }

            displayModes = buttonList.ToArray();

            for (int i = 0; i < displayModes.Length; i++)
            {
                displayModes[i].hotkeyNumber = i;
            }

            PositionControlButtons(false);
        }

        /// <summary>
        /// X position of the first button. With more than 10 buttons, the row starts near the left
        /// edge at half a button width plus 14. Otherwise it is centred on the screen: with
        /// VideoWidth 1280, 8 slots and a buttonSpace of 64, the result is 640 - 64 * 3 = 448.
        /// </summary>
        public int buttonStartX()
        {
            int buttonSlots = Constants.UI_CONTROLBOX_BUTTONS;

            int buttonSpace = BUTTONGAP + Sprites.menu.modebutton.rectangle.Width;
            
            if (displayModes.Length > 10)
            {
                return (Sprites.menu.modebutton.rectangle.Width / 2) + 14;
            }

            return (Constants.optionsData.VideoWidth / 2) - (buttonSpace * ((buttonSlots / 2) - 1));
        }

        /// <summary>
        /// Lays the buttons out left to right on the bar's vertical centre, calling Initialize
        /// after each SetPosition. When x reaches within 200 pixels of the right edge, the next
        /// button starts a new row 60 pixels higher.
        /// </summary>
        public void PositionControlButtons(bool hasDoneButton)
        {
            int screenHeight = Constants.optionsData.VideoHeight;

            int buttonSpace = BUTTONGAP + Sprites.menu.modebutton.rectangle.Width;
            int startX = buttonStartX();

            int startY = screenHeight - Constants.BARHEIGHT / 2;

            //Place buttons:
            for (int i = 0; i < displayModes.Length; i++)
            {
                displayModes[i].SetPosition(startX, startY);
                displayModes[i].Initialize();
                startX += buttonSpace;

                if (startX >= Constants.optionsData.VideoWidth - 200)
                {
                    startX = buttonStartX();
                    startY -= 60;
                }
            }

            //Manually put the end-button at the end of the row:
            if (hasDoneButton)
            {
                // Assumes the done button is the last entry and moves it to the right edge,
                // keeping the row it was placed on.
                int screenWidth = Constants.optionsData.VideoWidth;
                displayModes[displayModes.Length - 1].SetPosition(screenWidth - DONEBUTTONMARGIN, displayModes[displayModes.Length - 1].PositionY);
            }
        }
        
        public void ClearButtons()
        {
            displayModes = null;
        }

        /// <summary>
        /// Appends a done button that calls doneEvent when chosen. If buttons already exist, it
        /// sits DONEBUTTONMARGIN from the right edge on the first button's row. Otherwise it
        /// becomes the only button, at 128 pixels from the right on the bar centre, and selections
        /// are cleared because the old indices no longer apply.
        /// </summary>
        public void AddDoneButton(EventHandler<EventArgs> doneEvent)
        {
            if (displayModes != null && displayModes.Length > 0)
            {
                //Add the done button to the end of the displayModes array:
                ControlMode[] buttonArray = new ControlMode[displayModes.Length + 1];
                for (int i = 0; i < displayModes.Length; i++)
                {
                    buttonArray[i] = displayModes[i];
                }

                int screenWidth = Constants.optionsData.VideoWidth;

                int startX = screenWidth - DONEBUTTONMARGIN;
                int startY = buttonArray[0].PositionY;
                
                DoneButton doneButton = new DoneButton();
                doneButton.OnSelect += doneEvent;
                doneButton.SetPosition(startX, startY);
                doneButton.SetMissionTip(GetDonebuttonString());

                buttonArray[buttonArray.Length - 1] = doneButton;
                displayModes = buttonArray;
            }
            else
            {
                int screenWidth = Constants.optionsData.VideoWidth;

                int startX = screenWidth - 128;
                int startY = Constants.optionsData.VideoHeight - Constants.BARHEIGHT / 2;

                DoneButton doneButton = new DoneButton();
                doneButton.OnSelect += doneEvent;
                doneButton.SetPosition(startX, startY);
                doneButton.SetMissionTip(GetDonebuttonString());

                displayModes = new ControlMode[1] { doneButton };

                DeselectAll();
            }
        }

        /// <summary>
        /// Tooltip lines for the done button. Scorched earth missions ask only for destroying the
        /// Zed. A player with no missions so far, outside the PaxDemo option, is asked only to
        /// rescue. Everyone else gets both goals joined by an OR line.
        /// </summary>
        private string[] GetDonebuttonString() {
            if (ownerCity.missiontype == MissionType.scorchedEarth) {
                return new string[] { "Start the mission!", string.Empty, "MISSION OBJECTIVE:", "Destroy all Zed before", "nightfall." };
            }

            if (ownerGeoscape.player1.MissionCount <= 0 && !Constants.optionsData.IsPaxDemo) {
                return new string[] {
                    "Start the mission!",
                    string.Empty,
                    "MISSION OBJECTIVE:",
                    string.Format("Rescue at least {0} civilians.", ownerCity.RescueThreshold)
                };
            }

            return new string[] {
                    "Start the mission!",
                    string.Empty,
                    "MISSION OBJECTIVE:",
                    string.Format("Rescue at least {0} civilians", ownerCity.RescueThreshold),
                    string.Empty,
                    "               - OR -",
                    string.Empty,
                    "Destroy all Zed before",
                    "nightfall."
                };
        }

        /// <summary>
        /// True when every bit set in type2 is also set in type1, so a filter of zero matches every
        /// mode.
        /// </summary>
        private bool ModeCompare(ControlMode.ModeType type1, ControlMode.ModeType type2)
        {
            if ((type1 & type2) == type2)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Passed to every bar button, including done and catbird buttons.
        /// </summary>
        public void AddCatbirdPoints(int amount)
        {
            for (int i = 0; i < displayModes.Length; i++)
            {
                displayModes[i].OnAddCatbirdpoints(amount);
            }
        }
        
        /// <summary>
        /// Updates every control mode, then the catbird button, which is reached as the last bar
        /// button. cityState is not read here.
        /// </summary>
        public void Update(float elapsedTime, float gameTime, World world, CityScape.CityScapeState cityState)
        {
            for (int i = 0; i < controlModes.Length; i++)
            {
                controlModes[i].Update(elapsedTime, gameTime, world);
            }
            if (catbirdActive)
            {
                displayModes[displayModes.Length - 1].Update(elapsedTime, gameTime, world);
            }
        }

        /// <summary>
        /// Moves a player's selection one step in dir and plays a click. Nothing happens for dir 0
        /// or when every button is already taken.
        /// </summary>
        private void SelectNext(int playerindex, int dir)
        {
            if (dir == 0)
            {
                return;
            }

            int startIndex = activeModes[playerindex];
            int nextIndex  = GetAvailableMode(startIndex, dir);
            if (nextIndex < 0)
            {
                return;
            }

            Assets.screenManager.audiomanager.PlaySound("clicktiny");
            SelectMode(nextIndex, playerindex);
        }

        /// <summary>
        /// Searches from startIndex in the direction of dir for a button no player holds, then
        /// wraps around and searches the whole array from the other end. For example, with 4
        /// buttons, this player on 1 and another player on 2, a forward step skips 1 and 2 and
        /// returns 3. Returns -1 if nothing is free.
        /// </summary>
        private int GetAvailableMode(int startIndex, int dir)
        {
            if (dir > 0)
            {
                for (int i = startIndex; i < displayModes.Length; i++)
                {
                    if (!isModeActive(i))
                    {
                        return i;
                    }
                }

                for (int i = 0; i < displayModes.Length; i++)
                {
                    if (!isModeActive(i))
                    {
                        return i;
                    }
                }
            }
            else if (dir < 0)
            {
                for (int i = startIndex; i >= 0; i--)
                {
                    if (!isModeActive(i))
                    {
                        return i;
                    }
                }
                
                for (int i = displayModes.Length - 1; i >= 0; i--)
                {
                    if (!isModeActive(i))
                    {
                        return i;
                    }
                }
            }

            return -1;
        }
        
        /// <summary>
        /// While idle, each control type (player) can deselect or step its selection, and then
        /// buttons and modes handle input. The other states advance the timed bar transitions.
        /// </summary>
        public void UpdateInput(float elapsedTime, InputManager inputManager, World world, CityScape.CityScapeState cityState)
        {
            if (controlboxState == ControlBoxState.idle)
            {
                bool deselectAny = false;
                for (int i = 0; i < inputManager.GetControltypeCount; i++)
                {
                    if (inputManager.DeselectPress(i))
                    {
                        if (activeModes[i] >= 0)
                        {
                            deselectAny = true;
                        }
                        // Deselecting clears the slot even when it was already -1; the sound plays
                        // only if at least one player actually had something selected.
                        activeModes[i] = -1;
                    }
                    else if (inputManager.PreviousPress(i))
                    {
                        SelectNext(i, -1);
                    }
                    else if (inputManager.NextPress(i))
                    {
                        SelectNext(i, 1);
                    }
                }

                if (deselectAny)
                {
                    Assets.screenManager.audiomanager.PlaySound("minedelete");
                }

                UpdateOrderInput(elapsedTime, inputManager, world, cityState);
            }
            else if(controlboxState == ControlBoxState.lowering)
            {
                // Both values move by the same step, so the bar goes from fully shown to hidden
                // over the time stateTransition takes to reach 1.
                stateTransition = Helpers.Clamp(stateTransition + Helpers.GetDelta(elapsedTime, LOWERTIME));
                barTransition = Helpers.Clamp(barTransition - Helpers.GetDelta(elapsedTime, LOWERTIME));
                
                if (stateTransition >= 1)
                {
                    stateTransition = 0;
                    controlboxState = ControlBoxState.waitingLowered;
                    
                    if (OnLowered != null)
                    {
                        OnLowered(this, new EventArgs());
                    }
                }
            }
            else if (controlboxState == ControlBoxState.waitingLowered)
            {
                //before raising the control box, wait a half-second
                stateTransition = Helpers.Clamp(stateTransition + Helpers.GetDelta(elapsedTime, WAITTIME));

                if (stateTransition >= 1)
                {
                    stateTransition = 0;
                    controlboxState = ControlBoxState.rising;
                }
            }
            else if(controlboxState == ControlBoxState.rising)
            {
                stateTransition = Helpers.Clamp(stateTransition + Helpers.GetDelta(elapsedTime, RAISETIME));
                // The bar uses LOWERTIME while the state uses RAISETIME, so the bar can be fully
                // up before the rising state ends.
                barTransition   = Helpers.Clamp(barTransition   + Helpers.GetDelta(elapsedTime, LOWERTIME));

                if (stateTransition >= 1)
                {
                    if (OnRaised != null)
                    {
                        OnRaised(this, new EventArgs());
                    }

                    stateTransition = 0;
                    controlboxState = ControlBoxState.idle;
                }
            }
        }

        /// <summary>
        /// Number keys 1 to 9 and 0 select buttons 0 to 9 for player 0; keys beyond the button
        /// count are ignored by the bounds check in SelectMode. Hover runs before UpdateModes, so a
        /// click can be handled by both in the same frame.
        /// </summary>
        private void UpdateOrderInput(float elapsedTime, InputManager inputManager, World world, CityScape.CityScapeState cityState)
        {
            //Button pressing:
            if (inputManager.Press1)
            {
                SelectMode(0, 0);
            }
            if (inputManager.Press2)
            {
                SelectMode(1, 0);
            }
            if (inputManager.Press3)
            {
                SelectMode(2, 0);
            }
            if (inputManager.Press4)
            {
                SelectMode(3, 0);
            }
            if (inputManager.Press5)
            {
                SelectMode(4, 0);
            }
            if (inputManager.Press6)
            {
                SelectMode(5, 0);
            }
            if (inputManager.Press7)
            {
                SelectMode(6, 0);
            }
            if (inputManager.Press8)
            {
                SelectMode(7, 0);
            }
            if (inputManager.Press9)
            {
                SelectMode(8, 0);
            }
            if (inputManager.Press0)
            {
                SelectMode(9, 0);
            }

            UpdateHover(elapsedTime, inputManager);
            UpdateModes(elapsedTime, inputManager, world, cityState);
        }

        /// <summary>
        /// Each button gets the world cursor of the player who has selected it, or (0,0) if nobody
        /// has. When a button reports a choice, a select press selects it for the pressing player,
        /// and otherwise an action press clears it.
        /// </summary>
        private void UpdateModes(float elapsedTime, InputManager inputManager, World world, CityScape.CityScapeState cityState)
        {
            for (int j = 0; j < displayModes.Length; j++)
            {
                GridPoint mousePos = new GridPoint(0, 0);
                int playerindex = GetControllingPlayer(j);
                
                if(playerindex >= 0)
                {
                    mousePos = Helpers.GetCursorPos(playerindex, world);
                }

                int selectPress = inputManager.SelectPress;
                int actionPress = inputManager.GetActionPress;

                bool choiceMade = displayModes[j].UpdateBaseInput(elapsedTime, isModeActive(j), inputManager, mousePos.X, mousePos.Y, world, selectPress);
                
                if (choiceMade)
                {
                    if (selectPress >= 0)
                    {
                        SelectMode(j, selectPress);
                    }
                    else if(actionPress >= 0)
                    {
                        ClearMode(j, actionPress);
                    }
                }
            }
        }

        /// <summary>
        /// For each player, finds the nearest button under their mouse, switches the cursor to a
        /// finger when the hovered button changes, and selects the hovered button on that player's
        /// select press. After that, the hovered buttons ramp their hoverTransition up, and every
        /// other button drops to 0.
        /// </summary>
        private void UpdateHover(float elapsedTime, InputManager inputManager)
        {
            bool[] updateTansition = new bool[displayModes.Length];
            for (int playerIndex = 0; playerIndex < activeModes.Length; playerIndex++)
            {
                // A player who is placing with their selected mode keeps their old hover state, so
                // placing clicks do not also select buttons.
                if (activeModes[playerIndex] >= 0 && displayModes[activeModes[playerIndex]].isCurrentlyPlacing())
                {
                    continue;
                }

                int hoverIndex = GetHoverItem(playerIndex);
                hoverModes[playerIndex] = hoverIndex;
                if (hoverIndex >= 0)
                {
                    for (int i = 0; i < displayModes.Length; i++)
                    {
                        if (i == hoverIndex)
                        {
                            updateTansition[i] = true;
                        }
                    }
                }

                if (lastHover[playerIndex] != hoverIndex)
                {
                    if (hoverIndex >= 0)
                    {
                        Assets.screenManager.ChangeCursor(ScreenManager.MouseCursor.finger, playerIndex);
                    }
                    else
                    {
                        Assets.screenManager.ChangeCursor(ScreenManager.MouseCursor.normal, playerIndex);
                    }

                    lastHover[playerIndex] = hoverIndex;
                }

                // A press with no hovered button reaches SelectMode with -1, which its bounds
                // check ignores. Setting lastHover to -1 makes the next frame set the cursor
                // again.
                int pressed = inputManager.SelectPress;
                if (pressed == playerIndex && pressed >= 0)
                {
                    SelectMode(hoverIndex, pressed);
                    Assets.screenManager.ChangeCursor(ScreenManager.MouseCursor.normal, playerIndex);
                    lastHover[playerIndex] = -1;
                }
            }

            for (int i = 0; i < displayModes.Length; i++)
            {
                if (updateTansition[i])
                {
                    displayModes[i].hoverTransition = Helpers.Clamp(displayModes[i].hoverTransition + Helpers.GetDelta(elapsedTime, 0.15f));
                }
                else
                {
                    displayModes[i].hoverTransition = 0;
                }
            }
        }
        
        /// <summary>
        /// Returns the nearest button within Constants.HOVERTOLERANCE of this player's mouse,
        /// skipping the button they already hold. Ties go to the lower index because the comparison
        /// is strict. Returns -1 once the level is done.
        /// </summary>
        private int GetHoverItem(int playerIndex)
        {
            if (ownerCity.levelIsDone)
            {
                return -1;
            }

            int closestDist = int.MaxValue;
            int closestThing = -1;

            for (int i = 0; i < displayModes.Length; i++)
            {
                if (activeModes[playerIndex] == i)
                {
                    continue;
                }

                int mouseX = Assets.screenManager.inputmanager.GetMousePos(playerIndex).X;
                int mouseY = Assets.screenManager.inputmanager.GetMousePos(playerIndex).Y;

                int thisDist = displayModes[i].GetDistanceTo(mouseX, mouseY);

                if (thisDist > Constants.HOVERTOLERANCE)
                {
                    continue;
                }

                if (thisDist < closestDist)
                {
                    closestDist = thisDist;
                    closestThing = i;
                }
            }

            return closestThing;
        }

        /// <summary>
        /// Returns the first player whose selection equals index, or -1 when no one has selected
        /// it.
        /// </summary>
        public int GetControllingPlayer(int index)
        {
            for (int pCount = 0; pCount < activeModes.Length; pCount++)
            {
                if (index == activeModes[pCount])
                {
                    return pCount;
                }
            }

            return -1;
        }

        public void DeselectAll()
        {
            for (int i = 0; i < activeModes.Length; i++)
            {
                activeModes[i] = -1;
            }
        }

        /// <summary>
        /// Clears one player's selection without deactivating the mode.
        /// </summary>
        public void DeselectAll(int playerIndex)
        {
            activeModes[playerIndex] = -1;
        }

        /// <summary>
        /// playerIndex is not used; out-of-range indices are ignored.
        /// </summary>
        private void ClearMode(int index, int playerIndex)
        {
            if (index < 0 || index > displayModes.Length - 1)
            {
                return;
            }

            displayModes[index].ClearMode();
        }

        /// <summary>
        /// Ignores out-of-range indices and buttons already held by any player, the same player
        /// included, so a repeated press does not reactivate a mode. Otherwise the player's
        /// previous mode is deactivated before the new one is recorded and activated.
        /// </summary>
        private void SelectMode(int index, int playerIndex)
        {
            if (index < 0 || index > displayModes.Length - 1)
            {
                return;
            }

            if (isModeActive(index))
            {
                return;
            }

            if (activeModes[playerIndex] >= 0)
            {
                displayModes[activeModes[playerIndex]].Deactivate();
            }

            activeModes[playerIndex] = index;
            displayModes[index].Activate(playerIndex, new GenericArgs());
        }

        /// <summary>
        /// Returns early if SetModes has not run; the catbird button is drawn separately for the
        /// same reason as in Update.
        /// </summary>
        public void Draw3D(CityScape.CityScapeState cityState)
        {
            if (controlModes == null)
            {
                return;
            }

            for (int i = 0; i < controlModes.Length; i++)
            {
                controlModes[i].Draw3D();
            }
            if (catbirdActive)
            {
                displayModes[displayModes.Length - 1].Draw3D();
            }
        }

        public void DrawLines()
        {
            if (controlModes == null)
            {
                return;
            }

            for (int i = 0; i < controlModes.Length; i++)
            {
                controlModes[i].DrawLines();
            }
        }

        /// <summary>
        /// Modes are drawn first so the bar and its buttons are drawn on top of them.
        /// </summary>
        public void Draw(float elapsedTime)
        {
            DrawModes(elapsedTime);
            DrawBar(barTransition);
        }

        /// <summary>
        /// Each mode's hover circle is drawn before the mode itself.
        /// </summary>
        private void DrawModes(float elapsedTime)
        {
            for (int i = 0; i < controlModes.Length; i++)
            {
                controlModes[i].DrawHoverCircle();
                controlModes[i].Draw(elapsedTime);
            }
        }   

        private void DrawBar(float transition)
        {
            int screenHeight = Constants.optionsData.VideoHeight;
            int screenWidth  = Constants.optionsData.VideoWidth;

            // Converts barTransition into a downward pixel offset: 1 gives 0, fully shown, and 0
            // gives BARHEIGHT, fully off screen; with a linear Lerp, 0.5 gives half of BARHEIGHT.
            float yOffset = Helpers.Lerp(Constants.BARHEIGHT, 0, transition);

            Vector2 basePos = new Vector2(0, screenHeight - Constants.BARHEIGHT + yOffset);

            Assets.screenManager.drawmanager.Draw(Sprites.blank,
                                                  basePos,
                                                  new Color(68, 87, 45),
                                                  0,
                                                  new Vector2(0,0),
                                                  new Vector2(screenWidth, Constants.BARHEIGHT));

            const int LINEOPACITY = 128;

            // Tiles the line sprite across the full width along the top of the bar at half alpha.
            for (int i = 0; i < Constants.optionsData.VideoWidth; i+= Sprites.paper.line1.rectangle.Width)
            {
                Assets.screenManager.drawmanager.Draw(Sprites.paper.line1, basePos + new Vector2(i,0), new Color(0,0,0,LINEOPACITY), 0, 1, TextAlign.leftTop, new Vector2(0, 0));
            }

            // Seven empty slot frames are drawn from the first button position, every other one
            // turned by about half a turn.
            int EMPTYROW   = 7;
            int buttonGap  = BUTTONGAP + Sprites.menu.modebutton.rectangle.Width;

            Vector2 buttonPos = new Vector2(buttonStartX(), Constants.optionsData.VideoHeight - Constants.BARHEIGHT / 2 + yOffset);
            for (int i = 0; i < EMPTYROW; i++)
            {
                Assets.screenManager.drawmanager.Draw(Sprites.menu.modeEmptyFrame,
                                                 buttonPos,
                                                 new Color(0, 0, 0, 128),
                                                 ((i % 2) == 0) ? 0 : 3.14f,
                                                 1);
                buttonPos.X += buttonGap;
            }

            for (int i = 0; i < displayModes.Length; i++)
            {
                // Buttons get yOffset so they slide together with the bar.
                displayModes[i].DrawBarButton(yOffset, i);

                if (isModeActive(i))
                {
                    // A marker is drawn 22 pixels below the centre of each selected button.
                    Assets.screenManager.drawmanager.Draw(Sprites.menu.modearrow, new Vector2(displayModes[i].PositionX, displayModes[i].PositionY + 22 + yOffset), Color.White, 0, 1);
                }
            }
        }

        /// <summary>
        /// Each player with a selection lets that mode draw its own cursor.
        /// </summary>
        public void DrawMouseCursor(float elapsedTime)
        {

            for (int i = 0; i < activeModes.Length; i++)
            {
                if (activeModes[i] < 0) { continue; }
                if (displayModes[activeModes[i]] == null) { continue; }

                displayModes[activeModes[i]].DrawMouseCursor(elapsedTime);
            }
        }
    }
}
