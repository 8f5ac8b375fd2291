/*
 * Runs the research phase of a turn: each human lab's research points fly to the project panel and
 * feed the selected project, after which the player can pick a project and finish. Activate starts
 * the fanfare, or finishes at once when the humans hold no lab. StartOrders computes the research
 * speed, builds one SupplyDisplay per human lab territory, and either plays the tick animation or
 * goes straight to orders. The tick states reveal and then launch the displays one at a time, and
 * each arriving display calls OnTickMoveDone to add progress. Completed projects unlock items from
 * researchPool into researchableItems through DoUnlockKey.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace TalnoNo
{
    class ResearchMode : GeoControlMode
    {
        private const int DONEBUTTONWIDTH = 150;
        private const int DONEBUTTONHEIGHT = 50;

        /// <summary>
        /// The DELAY constants pace the reveal or launch of each display; the WAIT constants are
        /// pauses after the last one. All four are passed to GetDelta.
        /// </summary>
        private const float TICKREVEALDELAY = .1f;
        private const float TICKREVEALWAIT = 1f;
        private const float TICKMOVEDELAY = .08f;
        private const float TICKMOVEWAIT = .7f;

        private GeoScape ownerGeoscape;

        private MenuButton[] menuButtons;

        /// <summary>
        /// researchPool holds locked projects, researchableItems the ones that can be chosen, and
        /// completedItems the finished ones. Projects only move from pool to researchable to
        /// completed.
        /// </summary>
        private List<ResearchItem> researchPool;
        private List<ResearchItem> researchableItems;
        private List<ResearchItem> completedItems;

        private SupplyDisplay[] researchDisplays;

        public enum ResearchModeState
        {
            fanfare,
            tickReveal,
            tickRevealWait,
            tickMoving,
            tickMovingWait,
            orders
        }

        /// <summary>
        /// Index into researchableItems, or -1 when none is chosen. It is reset to -1 on completion
        /// because RemoveAt shifts the list.
        /// </summary>
        private int selectedItem = -1;
        /// <summary>
        /// Display index that tickReveal and tickMoving step through; it is reset to 0 between the
        /// two passes.
        /// </summary>
        private int tickingIndex;

        private float stateTransition = 0f;

        /// <summary>
        /// Sum of ResearchFactor over human lab territories. It is recomputed in StartOrders and
        /// used for the time-remaining text.
        /// </summary>
        private float currentResearchSpeed;


        private ResearchModeState researchModeState = ResearchModeState.fanfare;

        private event EventHandler<EventArgs> onDoneEvent;

        /// <summary>
        /// Projects and buttons are created here, so researchableItems and menuButtons exist before
        /// Activate or Draw use them.
        /// </summary>
        public ResearchMode(GeoScape geoscape, EventHandler<EventArgs> doneEvent)
        {
            ownerGeoscape = geoscape;
            onDoneEvent = doneEvent;

            completedItems = new List<ResearchItem>();

            AddInitialResearchItems();

            CreateMenuButtons();
        }

        private void CreateMenuButtons()
        {
            int optionsDataWidth = Constants.optionsData.VideoWidth;
            int optionsDataHeight = Constants.optionsData.VideoHeight;

            // Button coordinates act as centres, since DrawResearchButton subtracts half the width
            // and height. The done button sits 120 px from the right edge and 100 px from the
            // bottom.
            MenuButton doneButton = new MenuButton(
                optionsDataWidth - 120,
                optionsDataHeight - 100,
                DONEBUTTONWIDTH,
                DONEBUTTONHEIGHT,
                OnDone);

            // The panel button is centred horizontally. GenerateResearchDisplays uses its position
            // as the destination for the flying research points.
            MenuButton letterButton = new MenuButton(
                optionsDataWidth / 2,
                optionsDataHeight - 100,
                400,
                90,
                OnNewResearch);

            menuButtons = new MenuButton[] { doneButton, letterButton };
        }

        /// <summary>
        /// Counts human-owned territories that have any lab locations, not the labs themselves;
        /// three lab tiles in one territory count once.
        /// </summary>
        private int GetLabAmount()
        {
            int labAmount = 0;
            for (int i = 0; i < ownerGeoscape.Territories.Length; i++)
            {
                if (ownerGeoscape.Territories[i].Owner != Faction.human)
                {
                    continue;
                }
                if (ownerGeoscape.Territories[i].LabLocations == null)
                {
                    continue;
                }

                labAmount++;
            }
            return labAmount;
        }

        /// <summary>
        /// Two projects start out available, and two start locked in the pool until DoUnlockKey
        /// releases them.
        /// </summary>
        private void AddInitialResearchItems()
        {
            researchableItems = new List<ResearchItem>();
            researchableItems.Add(new RI_ZombieCorpse());
            researchableItems.Add(new RI_SiegeArtillery());

            researchPool = new List<ResearchItem>();
            researchPool.Add(new RI_SuperArtillery());
            researchPool.Add(new RI_ScorchedEarth());
        }

        /// <summary>
        /// Finishing is held back while no project is chosen, projects remain, at least one lab
        /// exists and orders is active: in that case it opens the ResearchScreen and a request
        /// popup and returns without raising onDoneEvent. In every other case hover drawing is
        /// turned off and onDoneEvent fires. A null handler makes it do nothing.
        /// </summary>
        private void OnDone(object sender, EventArgs e)
        {
            if (onDoneEvent == null)
            {
                return;
            }

            if (selectedItem < 0 && researchableItems.Count > 0)
            {
                if (GetLabAmount() > 0)
                {
                    if (researchModeState == ResearchModeState.orders)
                    {
                        Assets.screenManager.AddScreen(new ResearchScreen(
                            researchableItems,
                            selectedItem,
                            currentResearchSpeed,
                            OnResearchScreenSelectedItem));
                        Assets.screenManager.audiomanager.PlaySound("lab");
                        Assets.screenManager.AddScreen(new Popup("SELECT RESEARCH PROJECT", "The Department of Retribution requests you select their next research project."));
                        return;
                    }
                }
            }
            ownerGeoscape.SetHoverDraw(false);
            onDoneEvent(this, new EventArgs());
        }

        /// <summary>
        /// Opens the picker, which reports the choice back through OnResearchScreenSelectedItem.
        /// </summary>
        private void OnNewResearch(object sender, EventArgs e)
        {
            Assets.screenManager.AddScreen(new ResearchScreen(
                researchableItems, 
                selectedItem,
                currentResearchSpeed,
                OnResearchScreenSelectedItem));
        }

        private void OnResearchScreenSelectedItem(object sender, GenericArgs e)
        {
            if (e == null)
            {
                return;
            }

            // int01 must be a valid index. DrawResearchButton reads
            // researchableItems[selectedItem] for any value of 0 or more, while GetProjectName and
            // OnTickMoveDone check the range first.
            selectedItem = e.int01;
        }

        /// <summary>
        /// With no labs this goes straight to OnDone, which fires onDoneEvent because the lab check
        /// there also fails. Otherwise it resets tickingIndex, enters fanfare and moves the camera
        /// to the horizontal centre at 40% of the map's height.
        /// </summary>
        public override void Activate(int playerIndex, GenericArgs e)
        {
            if (GetLabAmount() <= 0)
            {
                OnDone(this, new EventArgs());
                return;
            }

            tickingIndex = 0;
            researchModeState = ResearchModeState.fanfare;
            Assets.screenManager.audiomanager.PlaySound("fanfare");
            base.Activate(playerIndex, e);
            ownerGeoscape.camera1.ChoreoMoveTo(
                ownerGeoscape.Regions.GetLength(0) / 2 * Constants.TILESIZE, 
                ownerGeoscape.Regions.GetLength(1) * .4f * Constants.TILESIZE, 
                1f, 
                1f, 
                false);
            GenerateDarkTiles_Friendly(ownerGeoscape);
        }

        /// <summary>
        /// The ticks play only when at least one lab display exists and a project is chosen. With
        /// no project chosen it goes straight to orders, since OnTickMoveDone would add nothing.
        /// </summary>
        public override void StartOrders()
        {
            currentResearchSpeed = GenerateResearchSpeed();

            if (GenerateResearchDisplays())
            {
                if (selectedItem >= 0)
                {
                    researchModeState = ResearchModeState.tickReveal;
                }
                else
                {
                    GotoOrdersMode();
                }
            }
            else
            {
                GotoOrdersMode();
            }
        }
        void GotoOrdersMode()
        {
            // Hover drawing is switched on here and switched off again in OnDone.
            ownerGeoscape.SetHoverDraw(true);
            researchModeState = ResearchModeState.orders;

            List<int> userTerritories = new List<int>();
            for (int i = 0; i < ownerGeoscape.Territories.Length; i++)
            {
                if (ownerGeoscape.Territories[i].Owner == Faction.human)
                {
                    userTerritories.Add(i);
                }
            }
        }

        /// <summary>
        /// For example, two human lab territories with factors 1.5 and 2 give 3.5; labs held by
        /// other factions add nothing.
        /// </summary>
        private float GenerateResearchSpeed()
        {
            float returnable = 0f;

            for (int i = 0; i < ownerGeoscape.Territories.Length; i++)
            {
                if (ownerGeoscape.Territories[i].Owner != Faction.human)
                {
                    continue;
                }
                if (ownerGeoscape.Territories[i].LabLocations == null)
                {
                    continue;
                }

                returnable += ownerGeoscape.Territories[i].ResearchFactor;
            }

            return returnable;
        }

        /// <summary>
        /// Builds one display per human territory with labs. Each starts at that territory's first
        /// lab tile, carries its ResearchFactor and calls OnTickMoveDone on arrival. It returns
        /// false when there are none, which makes StartOrders skip the animation.
        /// </summary>
        private bool GenerateResearchDisplays()
        {
            List<SupplyDisplay> researchpoints = new List<SupplyDisplay>();
            for (int i = 0; i < ownerGeoscape.Territories.Length; i++)
            {
                if (ownerGeoscape.Territories[i].Owner != Faction.human)
                {
                    continue;
                }

                if (ownerGeoscape.Territories[i].LabLocations != null)
                {
                    int tilePosX = ownerGeoscape.Territories[i].LabLocations[0].X;
                    int tilePosY = ownerGeoscape.Territories[i].LabLocations[0].Y;
                    SFML.Graphics.Vector2 destination = new SFML.Graphics.Vector2(menuButtons[1].PositionX, menuButtons[1].PositionY);
                    SupplyDisplay newResearchDisplay = new SupplyDisplay(
                        tilePosX,
                        tilePosY,
                        destination,
                        ownerGeoscape.Territories[i].ResearchFactor,
                        Constants.RESEARCHCOLOR,
                        OnTickMoveDone);

                    researchpoints.Add(newResearchDisplay);
                }
            }

            researchDisplays = researchpoints.ToArray();

            if (researchDisplays == null)
            {
                return false;
            }
            if (researchDisplays.Length <= 0)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Adds the arriving display's value to the selected project and completes the project once
        /// its progress reaches TimeRequired. After completion selectedItem is -1, so the range
        /// check discards displays that arrive later in the same turn.
        /// </summary>
        private void OnTickMoveDone(object sender, GenericArgs e)
        {
            if (selectedItem < 0 || selectedItem > researchableItems.Count - 1)
            {
                return;
            }

            float addAmount = (sender as SupplyDisplay).DisplayValue;
            researchableItems[selectedItem].AdvanceProgress(addAmount);
            if (researchableItems[selectedItem].Progress >= researchableItems[selectedItem].TimeRequired)
            {
                ResearchCompleted();
            }
        }

        /// <summary>
        /// The order matters: OnComplete and the unlocks read researchableItems[selectedItem]
        /// before RemoveAt drops it and selectedItem is cleared.
        /// </summary>
        private void ResearchCompleted()
        {
            researchableItems[selectedItem].OnComplete(ownerGeoscape.player1);
            if (researchableItems[selectedItem].UnlockItems != null)
            {
                for (int i = 0; i < researchableItems[selectedItem].UnlockItems.Length; i++)
                {
                    DoUnlockKey(researchableItems[selectedItem].UnlockItems[i]);
                }
            }


            completedItems.Add(researchableItems[selectedItem]);
            researchableItems.RemoveAt(selectedItem);
            selectedItem = -1;
        }

        /// <summary>
        /// Takes one key from the first pool item, scanning from the end, whose exact runtime type
        /// matches; when its keys reach zero it becomes researchable. With the default of one key a
        /// single unlock frees it, while an item with two keys needs two completed projects that
        /// name it. The break leaves any other items of the same type untouched.
        /// </summary>
        public void DoUnlockKey(Type itemType)
        {
            for (int i = researchPool.Count - 1; i >= 0; i--)
            {
                if (researchPool[i].GetType() != itemType)
                {
                    continue;
                }

                researchPool[i].ModifyKeys(-1);
                if (researchPool[i].UnlockKeys <= 0)
                {
                    researchableItems.Add(researchPool[i]);
                    researchPool.RemoveAt(i);
                }

                break;
            }
        }

        /// <summary>
        /// All three run every frame. UpdateOrders and the tick branches act only in their own
        /// states, and UpdateTicking updates the displays in every state.
        /// </summary>
        protected override void UpdateInput(float elapsedTime, InputManager inputManager, int cursorX, int cursorY, World world)
        {
            UpdateFanfare(elapsedTime, inputManager);
            UpdateOrders(elapsedTime, inputManager, cursorX, cursorY, world);
            UpdateTicking(elapsedTime);
        }

        private void UpdateTicking(float elapsedTime)
        {
            // Displays keep updating in every state, so ones still moving continue to animate
            // after orders begins.
            if (researchDisplays != null)
            {
                for (int i = 0; i < researchDisplays.Length; i++)
                {
                    researchDisplays[i].Update(elapsedTime);
                }
            }

            if (researchModeState == ResearchModeState.tickReveal)
            {
                stateTransition = Helpers.Clamp(stateTransition + Helpers.GetDelta(elapsedTime, TICKREVEALDELAY));
                if (stateTransition >= 1f)
                {
                    // researchDisplays has at least one entry here, because tickReveal is only
                    // entered after GenerateResearchDisplays returned true.
                    researchDisplays[tickingIndex].Activate();
                    stateTransition = 0f;
                    tickingIndex++;
                    // The click pitch climbs with each display: .5 after the first and .7 after
                    // the second.
                    float pitchAdd = .3f + (tickingIndex * .2f);
                    Assets.screenManager.audiomanager.PlaySound("click", pitchAdd);

                    if (tickingIndex > researchDisplays.Length - 1)
                    {
                        researchModeState = ResearchModeState.tickRevealWait;
                    }
                }
            }
            else if (researchModeState == ResearchModeState.tickRevealWait)
            {
                stateTransition = Helpers.Clamp(stateTransition + Helpers.GetDelta(elapsedTime, TICKREVEALWAIT));
                if (stateTransition >= 1f)
                {
                    stateTransition = 0f;
                    tickingIndex = 0;
                    researchModeState = ResearchModeState.tickMoving;
                }
            }
            else if (researchModeState == ResearchModeState.tickMoving)
            {
                stateTransition = Helpers.Clamp(stateTransition + Helpers.GetDelta(elapsedTime, TICKMOVEDELAY));
                if (stateTransition >= 1f)
                {
                    researchDisplays[tickingIndex].StartMoving();
                    // Here the index is read before the increment, so the pitches run .3, .6, .9.
                    float pitchAdd = .3f + (tickingIndex * .3f);
                    Assets.screenManager.audiomanager.PlaySound("click", pitchAdd);
                    stateTransition = 0f;
                    tickingIndex++;

                    if (tickingIndex > researchDisplays.Length - 1)
                    {
                        researchModeState = ResearchModeState.tickMovingWait;
                    }
                }
            }
            else if (researchModeState == ResearchModeState.tickMovingWait)
            {
                stateTransition = Helpers.Clamp(stateTransition + Helpers.GetDelta(elapsedTime, TICKMOVEWAIT));
                if (stateTransition >= 1f)
                {
                    stateTransition = 0f;
                    tickingIndex = 0;
                    // After the last launch and the TICKMOVEWAIT pause, the buttons become active.
                    researchModeState = ResearchModeState.orders;
                }
            }
        }

        private void UpdateOrders(float elapsedTime, InputManager inputManager, int cursorX, int cursorY, World world)
        {
            // The buttons ignore input until the ticking is over.
            if (researchModeState != ResearchModeState.orders)
            {
                return;
            }

            for (int i = 0; i < menuButtons.Length; i++)
            {
                menuButtons[i].UpdateInput(elapsedTime, inputManager);
            }
        }

        /// <summary>
        /// Logs to the console instead of exiting when no done handler is set; otherwise it takes
        /// the same path as the done button.
        /// </summary>
        private void ExitMode(object sender, EventArgs e)
        {
            if (onDoneEvent == null)
            {
                Assets.screenManager.console.AddMessage("sci mode: missing exit event handler");
                return;
            }

            OnDone(this, new EventArgs());
        }

        /// <summary>
        /// Draws the panel and buttons first, then the displays, then the fanfare text on top.
        /// </summary>
        public override void Draw(float elapsedTime)
        {
            DrawExitButton();
            DrawResearchButton();

            if (researchDisplays != null)
            {
                for (int i = 0; i < researchDisplays.Length; i++)
                {
                    researchDisplays[i].Draw();
                }
            }

            DrawFanfare("RESEARCH", "Games & Theory. Retribution in the air.", Constants.RESEARCHCOLOR);
        }

        private void DrawExitButton()
        { 
            Assets.screenManager.drawmanager.DrawFramedButton(
                menuButtons[0].PositionX, 
                menuButtons[0].PositionY,
                DONEBUTTONWIDTH,
                menuButtons[0].IsHovering ? Constants.DONECOLORHOVER : Constants.DONECOLOR, 1f);

            // The label is drawn 7 px above the button centre.
            Assets.screenManager.drawmanager.DrawString(
                Assets.Fonts.accid036,
                "Done",
                new SFML.Graphics.Vector2(menuButtons[0].PositionX, menuButtons[0].PositionY - 7),
                SFML.Graphics.Color.White,
                0f,
                TextAlign.CenterCenter,
                1.2f);
        }

        public override void Draw3D()
        {
            base.Draw3D();

            DrawDarkenedTiles();
        }

        /// <summary>
        /// The panel is centred on its button: 400 by 90 of paper starting at offset -200, -45. The
        /// project name sits 30 px above the centre, and the 350 by 40 bar sits 10 px below it.
        /// </summary>
        private void DrawResearchButton()
        {
            int barWidth = 350;

            int barHeight = 40;

            int menubuttonIndex = 1;

            Assets.screenManager.drawmanager.DrawPaper(
                menuButtons[menubuttonIndex].PositionX + (menuButtons[menubuttonIndex].Width / -2),
                menuButtons[menubuttonIndex].PositionY + (menuButtons[menubuttonIndex].Height / -2),
                menuButtons[menubuttonIndex].Width,
                menuButtons[menubuttonIndex].Height,
                Constants.PAPERCOLOR);

            SFML.Graphics.Vector2 barPosition = new SFML.Graphics.Vector2(menuButtons[menubuttonIndex].PositionX, menuButtons[menubuttonIndex].PositionY);
            barPosition.Y -= 30;


            Assets.screenManager.drawmanager.DrawString(
                Assets.Fonts.din018,
                GetProjectName().ToUpper(),
                barPosition,
                SFML.Graphics.Color.Black,
                0f,
                TextAlign.CenterCenter,
                .6f);

            barPosition.Y += 40;

            // The dark rectangle is the full bar. The fill drawn over it is barWidth scaled by
            // progress, so 3 of 12 gives 0.25 and 87.5 px.
            Assets.screenManager.drawmanager.Draw(
                Sprites.blank,
                barPosition + new SFML.Graphics.Vector2(barWidth / -2, barHeight / -2),
                new SFML.Graphics.Color(0, 0, 0, 128),
                0f,
                new SFML.Graphics.Vector2(0f, 0f),
                new SFML.Graphics.Vector2(barWidth, barHeight));

            if (selectedItem >= 0)
            {
                float barProgress = researchableItems[selectedItem].Progress / researchableItems[selectedItem].TimeRequired;
                if (barProgress > 0)
                {
                    float innerBarDrawnWidth = Helpers.Lerp(0f, barWidth, barProgress);

                    Assets.screenManager.drawmanager.Draw(
                        Sprites.blank,
                        barPosition + new SFML.Graphics.Vector2(barWidth / -2, barHeight / -2),
                        Constants.RESEARCHCOLOR,
                        0f,
                        new SFML.Graphics.Vector2(0f, 0f),
                        new SFML.Graphics.Vector2(innerBarDrawnWidth, barHeight));
                }

                // GetTimeRemaining receives currentResearchSpeed, so the estimate follows this
                // turn's lab total.
                string progressString = string.Format(
                    "{0} remaining",
                    Helpers.GetTimeRemaining(
                        currentResearchSpeed,
                        researchableItems[selectedItem].Progress,
                        researchableItems[selectedItem].TimeRequired));
                Assets.screenManager.drawmanager.DrawStringOutline(
                    Assets.Fonts.share027,
                    progressString,
                    barPosition,
                    SFML.Graphics.Color.White,
                    new SFML.Graphics.Color(0, 0, 0, 128),
                    0f,
                    TextAlign.CenterCenter,
                    .9f);
            }
        }

        /// <summary>
        /// Falls back to a prompt whenever selectedItem is outside researchableItems, including the
        /// -1 left after a completion.
        /// </summary>
        private string GetProjectName()
        {
            if (selectedItem < 0 || selectedItem > researchableItems.Count - 1)
            {
                return "SELECT RESEARCH PROJECT";
            }

            return researchableItems[selectedItem].Name;
        }
    }
}
