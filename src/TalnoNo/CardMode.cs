/*
 * Runs the monthly briefing screen on the geoscape. Activate picks the player's next playable
 * card, may advance time, builds the merc availability tooltip and sets up the optional Zedpedia
 * and vignette unlock buttons. UpdateInput then steps through fadeIn, tickerEnter, orders and
 * fadeout, ramping the transition fields each frame, and Draw reads those fields to slide the
 * ticker machine, tape and merc list in and out. The mode leaves orders only through OnClickDone;
 * when the fade-out finishes, OnFadeDone packs the outbreak size and virulence flag from the
 * active card. ExitMode then advances the card index, recentres the camera and raises the done
 * callback given to the constructor.
 */
using System;
using SFML.Graphics;
using SFML.Window;
using System.Collections.Generic;
using System.Linq;

namespace TalnoNo
{
    class CardMode : GeoControlMode
    {
        /// <summary>
        /// Durations passed to Helpers.Transition: FADETIME drives the screen dim, the tutorial
        /// arrow and the state timer while fading in; FADEOUTTIME drives the exit ramps; TAPETIME
        /// drives the tape slide; MACHINETIME drives the ticker machine.
        /// </summary>
        const float FADETIME = 0.3f;
        const float FADEOUTTIME = 0.4f;
        const float TAPETIME = 1.0f;
        const float MACHINETIME = 0.8f;

        GeoScape ownerGeoscape;

        /// <summary>
        /// Progress values from 0 to 1. stateTransition times the current state, while the other
        /// three place on-screen elements that Draw interpolates between fixed start and end
        /// positions.
        /// </summary>
        float tickerMachineTransition = 0.0f;
        float tickerTapeTransition = 0.0f;
        float stateTransition = 0.0f;
        float screenTransition = 0.0f;

        /// <summary>
        /// Lines for the merc panel tooltip, rebuilt on every Activate from each mode's
        /// availability.
        /// </summary>
        string[] mercTooltip;

        /// <summary>
        /// Only the branch for the current value runs in each UpdateInput call.
        /// </summary>
        CardModeState cardModeState;
        /// <summary>
        /// Starts empty so Draw's loops do nothing before the first Activate fills it.
        /// </summary>
        MenuButton[] buttons = new MenuButton[0];
        MenuButton zedpediaButton;
        MenuButton vignetteButton;
        float arrowTransition = 0.0f;

        /// <summary>
        /// The stages run in declaration order. dormant has no branch in UpdateInput, so the mode
        /// stays inert after the done callback until Activate sets fadeIn again.
        /// </summary>
        enum CardModeState
        {
            fadeIn,
            tickerEnter,
            orders,
            fadeout,
            dormant,
        }

        /// <summary>
        /// Raised by ExitMode with the outbreak arguments; it is set only through the constructor.
        /// </summary>
        event EventHandler<GenericArgs> onDone;

        public CardMode(GeoScape geoscape, EventHandler<GenericArgs> doneEvent)
        {
            ownerGeoscape = geoscape;
            onDone = doneEvent;
        }

        public override void Activate(int playerIndex, GenericArgs e)
        {
            // Each activation restarts the machine and the tape from their off-screen positions.
            tickerMachineTransition = 0.0f;
            tickerTapeTransition = 0.0f;
            cardModeState = CardModeState.fadeIn;
            // TimeAdvance is called only once at least one mission has been played, so the
            // briefing before the first mission leaves the time unchanged.
            if (ownerGeoscape.player1.MissionCount > 0) {
                ownerGeoscape.TimeAdvance();
            }
            ownerGeoscape.SetHoverDraw(false);
            // The stored index is resolved to a card whose mission requirement is met, which may
            // regenerate the deck, before that card becomes active. The tape later reads
            // cards[cardIndex], so both must agree.
            ownerGeoscape.player1.cardIndex = GetNextValidCardIndex(ownerGeoscape.player1.cardIndex);
            ownerGeoscape.player1.SetActiveCard(ownerGeoscape.player1.cards[ownerGeoscape.player1.cardIndex]);
            // In the demo build, the bomb, infantry and sniper modes get a bench time of 999, and
            // the offensive sniper and infantry counts are set to zero.
            if (Constants.optionsData.IsPaxDemo) {
                for (int i = 0; i < ownerGeoscape.player1.controlmodes.Length; i++) {
                    if (ownerGeoscape.player1.controlmodes[i].GetType() == typeof(BombMode) || ownerGeoscape.player1.controlmodes[i].GetType() == typeof(InfantryMode) || ownerGeoscape.player1.controlmodes[i].GetType() == typeof(SniperMode)) {
                        ownerGeoscape.player1.controlmodes[i].BenchTime = 999;
                    }
                    Constants.MERCS_OFFENSIVE_SNIPERS = 0;
                    Constants.MERCS_OFFENSIVE_INFANTRY = 0;
                }
            }
            // Availability must be recomputed before the tooltip loop below reads IsAvailable.
            ownerGeoscape.player1.SetUnitAvailability();
            List<string> ttStrings = new List<string>();
            ttStrings.Add("These mercs are available");
            ttStrings.Add("to you this month.");

            // The unavailable heading is added once, before the first unavailable merc; if every
            // merc is available, the tooltip is just the two opening lines. Example: with modes A
            // available and B and C away, the result is the two lines, a blank line, three heading
            // lines, then "- B" and "- C".
            bool printedUnAvailableString = false;
            for (int i = 0; i < ownerGeoscape.player1.controlmodes.Length; i++) {
                if (ownerGeoscape.player1.controlmodes[i].IsAvailable) {
                    continue;
                }
                if (!printedUnAvailableString) {
                    printedUnAvailableString = true;
                    ttStrings.Add(string.Empty);
                    ttStrings.Add("The following mercs are on");
                    ttStrings.Add("\"away missions\" and are");
                    ttStrings.Add("unavailable this month:");
                }
                ttStrings.Add(string.Format("- {0}", ownerGeoscape.player1.controlmodes[i].Name));
            }
            mercTooltip = ttStrings.ToArray();
            // CONTINUE is rebuilt on every activation, while the unlock buttons may keep their
            // previous value on the opening turn because of their early returns.
            GenerateButtons();
            GenerateZedpediaButton();
            GenerateVignetteButton();
        }

        /// <summary>
        /// Opens the merc chooser unless the active card has the super artillery flag, in which
        /// case a sound and a popup take its place.
        /// </summary>
        void OnClickMercs()
        {
            if (ownerGeoscape.player1.ActiveCard.SuperArty) {
                Assets.screenManager.audiomanager.PlaySound("elephantready");
                Assets.screenManager.AddScreen(new Popup("ELEPHANTBIRD PROTOCOL", "The Elephantbird cannot be disarmed."));
                return;
            }
            Assets.screenManager.AddScreen(new MercChooser(ownerGeoscape.player1));
        }

        void GenerateVignetteButton()
        {
            // On the opening turn, when month and year are both zero or less, the field is left as
            // it is rather than cleared.
            if (ownerGeoscape.DateMonth <= 0 && ownerGeoscape.DateYear <= 0) {
                return;
            }
            // Vignettes are offered only in months divisible by 3; month 0 of a later year also
            // passes, since 0 % 3 is 0. Example: months 3, 6 and 9 qualify, and month 4 clears the
            // button.
            if (ownerGeoscape.DateMonth%3 != 0) {
                vignetteButton = null;
                return;
            }
            // An empty string covers the demo case and null covers a missing or exhausted comic
            // list; both leave no button.
            string nextComic = GetNextVignette();
            if (string.IsNullOrEmpty(nextComic)) {
                vignetteButton = null;
                return;
            }
            // The button sits 70 px above the vertical centre, clear of the Zedpedia button's slot
            // 110 px below it.
            int centerX = Constants.optionsData.VideoWidth / 2;
            int centerY = (Constants.optionsData.VideoHeight / 2) - 70;
            vignetteButton = new MenuButton(centerX, centerY, 370, 50, OnClickVignetteButton);
            vignetteButton.name = string.Format("\"{0}\"", Helpers.GetSentenceCase(nextComic));
            // The click handler gets the raw comic name, while the displayed name is
            // sentence-cased and wrapped in quotes.
            vignetteButton.parameterStr1 = nextComic;
        }

        string GetNextVignette()
        {
            if (Helpers.isDemo) {
                return string.Empty;
            }
            // Comics the profile has not recorded are preferred. Once all have been seen, the full
            // list is used, so repeats become possible.
            string[] newComicList = GetRawComicList(true);
            if (newComicList == null || newComicList.Length <= 0) {
                newComicList = GetRawComicList(false);
            }
            if (newComicList == null || newComicList.Length <= 0) {
                return null;
            }
            // A random entry is picked and recorded in the profile as soon as it is chosen, before
            // the player clicks the button.
            int r = Helpers.RandInt(0, newComicList.Length);
            string ret = newComicList[r];
            if (!Constants.profileData.HasComic(ret)) {
                Constants.profileData.AddComic(ret);
            }
            return ret;
        }

        string[] GetRawComicList(bool excludeExistingComics)
        {
            // The comic list file is read on every call; an unreadable or empty file yields null.
            string rawFile = Helpers.io.GetFileContents(Helpers.ContentPath("content", "data", "comics.txt"));
            if (string.IsNullOrEmpty(rawFile)) {
                return null;
            }
            string[] rawComicNames = Helpers.CommentStrip(rawFile);
            List<string> comicList = new List<string>();
            for (int i = 0; i < rawComicNames.Length; i++) {
                if (excludeExistingComics && Constants.profileData.HasComic(rawComicNames[i])) {
                    continue;
                }
                comicList.Add(rawComicNames[i]);
            }
            // Returns null rather than an empty array, which GetNextVignette handles the same way
            // as a missing file.
            if (comicList.Count <= 0) {
                return null;
            }
            return comicList.ToArray();
        }

        void GenerateZedpediaButton()
        {
            if (ownerGeoscape.DateMonth <= 0 && ownerGeoscape.DateYear <= 0) {
                return;
            }
            // Zedpedia unlocks come every fourth month. Example: month 8 qualifies, and month 6
            // clears the button.
            if (ownerGeoscape.DateMonth%4 != 0) {
                zedpediaButton = null;
                return;
            }
            // The next page is added to the player's collection here, before the display-name
            // check below decides whether a button is made.
            string nextZedpediaPage = GetNextZedpediaName();
            string properZedpediaName = Helpers.GetProperZedpediaName(nextZedpediaPage);

            // The button needs both values: label holds the page key passed to the Zedpedia
            // screen, and name holds the display name.
            if (nextZedpediaPage != null && properZedpediaName != null) {
                int centerX = Constants.optionsData.VideoWidth / 2;
                int centerY = (Constants.optionsData.VideoHeight / 2) + 110;
                zedpediaButton = new MenuButton(centerX, centerY, 370, 50, OnClickZedpediaButton);
                zedpediaButton.name = properZedpediaName;
                zedpediaButton.label = nextZedpediaPage;
            } else {
                zedpediaButton = null;
            }
        }

        void OnClickVignetteButton(object sender, EventArgs e)
        {
            if (vignetteButton == null) {
                return;
            }
            // The comic is opened by its raw name, which GenerateVignetteButton stored in
            // parameterStr1.
            Assets.screenManager.AddScreen(new ComicScreen(vignetteButton.parameterStr1, null));
            if (sender == null) {
                return;
            }
            if (sender.GetType() != typeof(MenuButton)) {
                return;
            }
            // Only a MenuButton sender gets parameter1 set to 1. DrawUnlockButton reads that value
            // and stops drawing the attention glow.
            MenuButton sendButton = (MenuButton)sender;
            sendButton.parameter1 = 1;
        }

        void OnClickZedpediaButton(object sender, EventArgs e)
        {
            if (zedpediaButton == null) {
                return;
            }
            if (zedpediaButton.label == null) {
                return;
            }
            // The new Zedpedia screen receives the player's page collection and the key stored in
            // the button's label.
            Assets.screenManager.AddScreen(new Zedpedia(ownerGeoscape.player1.zedpedia_Pages,zedpediaButton.label));
            if (sender == null) {
                return;
            }
            if (sender.GetType() != typeof(MenuButton)) {
                return;
            }
            MenuButton sendButton = (MenuButton)sender;
            sendButton.parameter1 = 1;
        }

        /// <summary>
        /// Walks the unlock list in order and returns the first entry for which AddZedpediaPage
        /// returns true, or null if none does.
        /// </summary>
        string GetNextZedpediaName()
        {
            for (int i = 0; i < Constants.ZEDPEDIA_UNLOCKS.Length; i++) {
                string s = Constants.ZEDPEDIA_UNLOCKS[i];
                if (ownerGeoscape.player1.AddZedpediaPage(s)) {
                    return s;
                }
            }
            return null;
        }

        void GenerateButtons()
        {
            // The CONTINUE button sits 200 px from the right edge and 70 px from the bottom.
            // Draw's tutorial arrow relies on it being buttons[0].
            int centerX = Constants.optionsData.VideoWidth - 200;
            int centerY = Constants.optionsData.VideoHeight - 70;
            MenuButton doneButton = new MenuButton(centerX, centerY, 300, 50, OnClickDone);
            doneButton.name = "CONTINUE";
            doneButton.SetTooltip(new string[]{"[Enter]"});
            buttons = new[]{ doneButton};
        }

        int GetNextValidCardIndex(int startIndex)
        {
            // Example: with minimums [0, 3, 5], MissionCount 2 and start 1, indices 1 and 2 both
            // fail and FindValidCard returns -1. The deck is then regenerated and scanned from 0,
            // and if nothing qualifies, index 0 is returned anyway.
            int index = FindValidCard(startIndex);
            if (index >= 0) {
                return index;
            }
            // Regenerate all cards and look for a valid one.
            ownerGeoscape.player1.cards = ownerGeoscape.player1.GenerateCards();
            // The scan restarts at 0 because cards was reassigned just above, so CardIsValid reads
            // the new deck.
            for (int i = 0; i < ownerGeoscape.player1.cards.Length; i++) {
                if (CardIsValid(i)) {
                    return i;
                }
            }
            // Fallback.
            return 0;
        }

        /// <summary>
        /// Searches only forward from startIndex and never wraps; -1 means no match, which includes
        /// a startIndex past the end.
        /// </summary>
        int FindValidCard(int startIndex)
        {
            for (int i = startIndex; i < ownerGeoscape.player1.cards.Length; i++) {
                if (CardIsValid(i)) {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// A card is playable once MissionCount reaches its MinimumMissionCount; equal counts pass.
        /// </summary>
        bool CardIsValid(int index)
        {
            if (ownerGeoscape.player1.cards[index].MinimumMissionCount > ownerGeoscape.player1.MissionCount) {
                return false;
            }
            return true;
        }

        protected override void UpdateInput(float elapsedTime, InputManager inputManager, int cursorX, int cursorY, World world)
        {
            // The machine ramp advances at the top of every call, in every state.
            tickerMachineTransition = Helpers.Transition(elapsedTime, tickerMachineTransition, MACHINETIME);

            // fadeIn dims the screen and waits FADETIME, then moves to tickerEnter.
            // stateTransition is reset so that the next state times from zero.
            if (cardModeState == CardModeState.fadeIn) {
                screenTransition = Helpers.Transition(elapsedTime, screenTransition, FADETIME);
                stateTransition = Helpers.Transition(elapsedTime, stateTransition, FADETIME);
                if (stateTransition >= 1.0f) {
                    stateTransition = 0.0f;
                    cardModeState = CardModeState.tickerEnter;
                    Assets.screenManager.audiomanager.PlaySound("modem");
                }
                return;
            }
            // tickerEnter lasts TAPETIME while the tape slides in.
            if (cardModeState == CardModeState.tickerEnter) {
                stateTransition = Helpers.Transition(elapsedTime, stateTransition, TAPETIME);
                tickerTapeTransition = Helpers.Transition(elapsedTime, tickerTapeTransition, TAPETIME);
                screenTransition = Helpers.Transition(elapsedTime, screenTransition, FADETIME);
                // Any confirm key or click skips the animation by forcing all three values to 1,
                // except while a help tip is hovered.
                if (inputManager.PressEnter || inputManager.MouseLeftClick || inputManager.PressSpacebar || inputManager.PressEsc) {
                    if (!ownerGeoscape.helpsystem.HasHovering()) {
                        stateTransition = 1.0f;
                        tickerMachineTransition = 1.0f;
                        tickerTapeTransition = 1.0f;
                    }
                }
                // Reaching 1, whether by time or by the skip, switches to orders within this same
                // call.
                if (stateTransition >= 1.0f) {
                    stateTransition = 0.0f;
                    cardModeState = CardModeState.orders;
                }
                return;
            }
            // In orders the mode waits for the player, while the screen dim and the tape keep
            // ramping until they are full.
            if (cardModeState == CardModeState.orders) {
                screenTransition = Helpers.Transition(elapsedTime, screenTransition, FADETIME);
                tickerTapeTransition = Helpers.Transition(elapsedTime, tickerTapeTransition, TAPETIME);
                // Keyboard confirm and the CONTINUE button are ignored while a help tip is
                // hovered. OnClickDone acts only on the first confirm, because it leaves orders.
                if (!ownerGeoscape.helpsystem.HasHovering()) {
                    if (inputManager.PressEnter || inputManager.PressSpacebar || inputManager.PressEsc) {
                        OnClickDone(null, null);
                    }
                    for (int i = 0; i < buttons.Length; i++) {
                        buttons[i].UpdateInput(elapsedTime, inputManager);
                    }
                }
                // Middle click opens the merc chooser only when the campaign has the chooser
                // modifier.
                if (inputManager.MouseMiddleClick && Helpers.GameFlag(CampaignModifier.chooser, ownerGeoscape.player1.GameModifiers)) {
                    OnClickMercs();
                }
                // The unlock buttons take input even while a help tip is hovered.
                if (zedpediaButton != null) {
                    zedpediaButton.UpdateInput(elapsedTime, inputManager);
                }
                if (vignetteButton != null) {
                    vignetteButton.UpdateInput(elapsedTime, inputManager);
                }
                return;
            }
            // fadeout counts stateTransition up over FADEOUTTIME while the machine, tape and
            // screen get the negated duration. At 1 the mode goes dormant and OnFadeDone fires,
            // and dormant has no branch to fire it again.
            if (cardModeState == CardModeState.fadeout) {
                stateTransition = Helpers.Transition(elapsedTime, stateTransition, FADEOUTTIME);
                tickerMachineTransition = Helpers.Transition(elapsedTime, tickerMachineTransition, -FADEOUTTIME);
                tickerTapeTransition = Helpers.Transition(elapsedTime, tickerTapeTransition, -FADEOUTTIME);
                screenTransition = Helpers.Transition(elapsedTime, screenTransition, -FADEOUTTIME);
                if (stateTransition >= 1.0f) {
                    cardModeState = CardModeState.dormant;
                    OnFadeDone();
                }
            }
        }

        void OnClickDone(object sender, EventArgs e)
        {
            // Outside orders this call does nothing, so keyboard confirm and the button cannot
            // start the fade twice.
            if (cardModeState != CardModeState.orders) {
                return;
            }
            cardModeState = CardModeState.fadeout;
            Assets.screenManager.audiomanager.PlaySound("camzoomin");
        }

        void OnFadeDone()
        {
            GenericArgs playerArgs = new GenericArgs();
            // The outbreak size is the card's own amount when positive, otherwise the table entry
            // for the current month, and the cascade option overrides both with 4. Example:
            // OutbreakAmount 0 in month 5 uses GAME_NEWOUTBREAKAMOUNTS[5], so DateMonth must be a
            // valid index into that table.
            if (ownerGeoscape.player1.ActiveCard.OutbreakAmount > 0) {
                playerArgs.int01 = ownerGeoscape.player1.ActiveCard.OutbreakAmount;
            }else{
                playerArgs.int01 = Constants.GAME_NEWOUTBREAKAMOUNTS[ownerGeoscape.DateMonth];
            }
            if (Constants.CASCADE_OUTBREAKS) {
                playerArgs.int01 = 4;
            }
            playerArgs.bool01 = ownerGeoscape.player1.ActiveCard.VirulentExplosions;
            ExitMode(playerArgs);
        }

        void ExitMode(GenericArgs e)
        {
            // The next briefing starts from the following card, and running past the end wraps to
            // 0 with a freshly generated deck. Example: with 4 cards, index 3 becomes 4, which
            // exceeds 3, so it resets to 0.
            ownerGeoscape.player1.cardIndex++;
            if (ownerGeoscape.player1.cardIndex > ownerGeoscape.player1.cards.Length-1) {
                ownerGeoscape.player1.cardIndex = 0;
                ownerGeoscape.player1.cards = ownerGeoscape.player1.GenerateCards();
            }
            // The camera target is the map centre in world units: half the region grid, halved as
            // integers, times TILESIZE. Example: a 41 by 30 grid with TILESIZE 16 gives (320,
            // 240).
            int camX = (ownerGeoscape.Regions.GetLength(0) / 2) * Constants.TILESIZE;
            int camY = (ownerGeoscape.Regions.GetLength(1) / 2) * Constants.TILESIZE;
            ownerGeoscape.camera1.ChoreoMoveTo(camX, camY, 1.0f, 1.0f, false);
            // The callback runs last, after the index, deck and camera target are set.
            onDone(this, e);
        }

        public override void Draw(float elapsedTime)
        {
            // Layers are drawn back to front: the dim, the unlock buttons, the tape, the merc
            // list, then the machine over them. CONTINUE and its tooltip come last, with all
            // tooltips drawn after all buttons.
            Assets.screenManager.drawmanager.DrawFade(Helpers.fadeColor(new Color(0, 0, 0, 192), screenTransition));
            DrawUnlockButton(zedpediaButton, "NEW ZEDPEDIA ENTRY:", Sprites.question);
            DrawUnlockButton(vignetteButton, "NEW VIGNETTE:", Sprites.camera);
            DrawTickerTape();
            DrawAvailableMercs();
            DrawTickerMachine();
            if (cardModeState == CardModeState.orders) {
                for (int i = 0; i < buttons.Length; i++) {
                    buttons[i].Draw();
                }
                for (int i = 0; i < buttons.Length; i++) {
                    buttons[i].DrawTooltip();
                }
                // The tutorial arrow fades in during orders and out otherwise, and it is drawn
                // only on the opening turn.
                arrowTransition = Helpers.Transition(elapsedTime, arrowTransition, FADETIME);
            } else {
                arrowTransition = Helpers.Transition(elapsedTime, arrowTransition, -0.2f);
            }
            if (arrowTransition > 0 && ownerGeoscape.DateMonth <= 0 && ownerGeoscape.DateYear <= 0) {
                float pulseMod = Helpers.Pulse(16.0f, 8.0f);
                float pulseAngle = -Helpers.Pulse(0.05f, 8.0f);
                // The arrow bobs and rocks near the top right of buttons[0], which GenerateButtons
                // creates during Activate.
                Vector2 arrowPos = new Vector2(buttons[0].PositionX, buttons[0].PositionY + pulseMod) + new Vector2(30, -30);
                Assets.screenManager.drawmanager.Draw(Sprites.tut_arrow2, arrowPos, Color.White, pulseAngle,
                    Helpers.PopLerp(0, 2.5f, 2.0f, arrowTransition), TextAlign.RightBottom);
            }
        }

        void DrawUnlockButton(MenuButton button, string heading, SpriteData img)
        {
            // Draws nothing outside orders, or for a button not offered this month.
            if (button == null || cardModeState != CardModeState.orders) {
                return;
            }
            button.Draw(new Vector2(0, 0), screenTransition);
            // The icon sits 25 px inside the button's left edge.
            Vector2 iconPos = new Vector2(button.PositionX - (button.Width/2) + 25, button.PositionY);
            // The glow and the two counter-rotating flares stay until a click sets parameter1 to
            // 1.
            if (button.parameter1 <= 0) {
                Assets.screenManager.drawmanager.Draw(Sprites.particles.glow16, iconPos, Constants.UICOLOR, 0, 2.0f + Helpers.Pulse(0.05f, 8.0f));
                Assets.screenManager.drawmanager.Draw(Sprites.particles.lightFlare, iconPos, Constants.UICOLOR, Constants.worldTimer * -1, 1.0f + Helpers.Pulse(0.05f, 8.0f));
                Assets.screenManager.drawmanager.Draw(Sprites.particles.lightFlare, iconPos, Constants.UICOLOR, Constants.worldTimer * -0.5f, 0.8f + Helpers.Pulse(-0.05f, 8.0f));
            }
            // Frame, face and icon grow with HoverTransition; for example, the frame goes from
            // 0.75 to 0.95 scale.
            Assets.screenManager.drawmanager.Draw(Sprites.menu.actionButtonFrame, iconPos, Color.White, 0.0f, Helpers.Lerp(0.75f, 0.95f, button.HoverTransition));
            Assets.screenManager.drawmanager.Draw(Sprites.menu.actionButton, iconPos, Constants.UICOLOR, 0.0f, Helpers.Lerp(0.8f, 1.0f, button.HoverTransition));
            Assets.screenManager.drawmanager.Draw(img, iconPos, Color.Black, Helpers.Pulse(0.04f, 4.0f), Helpers.Lerp(0.8f, 1.0f, button.HoverTransition));

            Assets.screenManager.drawmanager.DrawString(Assets.Fonts.din018, heading, new Vector2(button.PositionX, button.PositionY - 40), Helpers.fadeColor(Constants.UICOLOR, screenTransition), 0, TextAlign.CenterCenter, 0.6f);
        }

        void DrawAvailableMercs()
        {
            // The panel tracks the ticker machine: at tickerMachineTransition 0 it sits 250 px
            // further right and 100 px higher, and it lands at its final spot at 1. Example: on a
            // 1280 px wide screen with the machine fully in, X is 1280 - 250 = 1030.
            Vector2 mercPos = Helpers.GetScreenCenter();
            mercPos.X = Constants.optionsData.VideoWidth - 250;
            // Keep everything in sync with the machine.
            mercPos.X += Helpers.Lerp(250, 0, tickerMachineTransition);
            mercPos.Y += Helpers.Lerp(-100, 0, tickerMachineTransition);
            // Up it a bit.
            mercPos.Y += -340;

            // The hover box starts 10 px left of the heading and spans 250 by 295 px from the
            // heading's top.
            Vector2 mercPosClickBox = new Vector2(mercPos.X - 10, mercPos.Y);

            Assets.screenManager.drawmanager.DrawString(Assets.Fonts.accid027, "AVAILABLE MERCENARIES", mercPos, new Color(212, 212, 212), 0.0f, TextAlign.leftTop, 0.9f);

            mercPos.Y += 40;

            // Only available mercs are listed, 55 px apart, and the super artillery entry follows
            // the last of them.
            for (int i = 0; i < ownerGeoscape.player1.controlmodes.Length; i++) {
                if (!ownerGeoscape.player1.controlmodes[i].IsAvailable) {
                    continue;
                }
                DrawMercEntry(ownerGeoscape.player1.controlmodes[i].AssociatedGoodie.iconimage, 
                              ownerGeoscape.player1.controlmodes[i].SquadName, 
                              ownerGeoscape.player1.controlmodes[i].Name, mercPos);
                mercPos.Y += 55;
            }
            if (ownerGeoscape.player1.ActiveCard.SuperArty) {
                DrawMercEntry(Sprites.menu.bombIcon, "ELEPHANTBIRD Cannon", string.Empty, mercPos);
            }

            // The chooser prompt, hover border, tooltip and click handling are active only in
            // orders.
            if (cardModeState == CardModeState.orders) {
                if (Helpers.GameFlag(CampaignModifier.chooser, ownerGeoscape.player1.GameModifiers)) {
                    float sinX = Helpers.Pulse(6.0f, 4.0f);
                    float sinY = Helpers.Pulse(2.0f, 4.0f);
                    Assets.screenManager.drawmanager.DrawString(Assets.Fonts.din018, "CLICK HERE TO\nSELECT MERCS", 
                        mercPosClickBox + new Vector2(-10+sinX, 100+sinY), new Color(255, 200, 0), 
                        0.05f, TextAlign.RightTop, 0.6f);
                    Assets.screenManager.drawmanager.Draw(Sprites.tut_arrow1, 
                        mercPosClickBox + new Vector2(-30+sinX, 160+sinY), new Color(255, 200, 0), 1.57f, 
                        FADEOUTTIME);
                }
                int mousex = Assets.screenManager.inputmanager.MousePos.X;
                int mousey = Assets.screenManager.inputmanager.MousePos.Y;
                if (mousex > mercPosClickBox.X && mousex < mercPosClickBox.X + 250 &&
                    mousey > mercPosClickBox.Y && mousey < mercPosClickBox.Y + 295) {
                    Assets.screenManager.drawmanager.DrawBorder((int)mercPosClickBox.X, 
                        (int)mercPosClickBox.Y, 250, 295, 
                        new Color(96, 128, 96));
                    Assets.screenManager.drawmanager.DrawTooltip(mercTooltip);
                    // A click opens the chooser only while the geoscape is the top screen, so a
                    // click on a screen above it does not reach here, and only with the chooser
                    // modifier.
                    if (Assets.screenManager.inputmanager.MouseLeftClick
                        && Assets.screenManager.IsTopScreen(ownerGeoscape)
                        && Helpers.GameFlag(CampaignModifier.chooser, ownerGeoscape.player1.GameModifiers)) {
                        OnClickMercs();
                    }
                }
            }
        }

        /// <summary>
        /// Draws the icon at the left, then the squad name on the first line and the merc type 20
        /// px below it, both 40 px right of pos.
        /// </summary>
        void DrawMercEntry(SpriteData icon, string squadname, string merctype, Vector2 pos)
        {
            Assets.screenManager.drawmanager.Draw(icon, pos + new Vector2(16, 4), new Color(212, 212, 212), 0, 1.0f);
            Assets.screenManager.drawmanager.DrawString(Assets.Fonts.share018, squadname, pos + new Vector2(40, 0), new Color(224, 224, 224), 0.0f, TextAlign.leftCenter, 0.6f);
            Assets.screenManager.drawmanager.DrawString(Assets.Fonts.share018, merctype, pos + new Vector2(40, 20), new Color(160, 160, 160), 0.0f, TextAlign.leftCenter, 0.6f);
        }

        void DrawTickerMachine()
        {
            // Position and tilt use the smoothstepped value, while sprite and text scale use the
            // raw linear one. The machine travels from 700 px past the right edge and below the
            // screen to 350 px left of and 50 px above the centre.
            float trans = Helpers.smoothstep(tickerMachineTransition);
            Vector2 startPos = new Vector2(Constants.optionsData.VideoWidth + 700, Constants.optionsData.VideoHeight + 50);
            Vector2 endPos = Helpers.GetScreenCenter() + new Vector2(-350, -50);
            Vector2 monitorPos = Helpers.Lerp(startPos, endPos, trans);

            monitorPos.Y += Helpers.Pulse(5.0f, 2.0f);

            float angle = Helpers.Lerp(-0.5f, 0.0f, trans) + Helpers.Pulse(0.05f, 1.0f);
            float scale = Helpers.Lerp(5.0f, 1.0f, tickerMachineTransition);
            // The date text shrinks from scale 48 to 3.5 as the machine arrives, keeping it in
            // step with the machine's own shrink from 5 to 1.
            float textScale = Helpers.Lerp(48.0f, 3.5f, tickerMachineTransition);
            float textAngle = Helpers.Lerp(-1.8f, 0.0f, trans);
            Assets.screenManager.drawmanager.Draw(Sprites.tickerMachine, monitorPos, Color.White, angle, scale);
            // Shows the current month's name and the year offset by START_YEAR.
            string dateToDisplay = string.Format("{0} {1}", Helpers.GetMonthName(ownerGeoscape.DateMonth), ownerGeoscape.DateYear+Constants.START_YEAR);
            Assets.screenManager.drawmanager.DrawStringOutline(Assets.Fonts.accid099, dateToDisplay,
                monitorPos + new Vector2(90, -250), new Color(224, 224, 224), Color.Black, textAngle, TextAlign.leftCenter, textScale);
            // A loaded mod's name is printed under the date whenever it is set.
            if (!string.IsNullOrEmpty(Constants.loadedModName)) {
                Assets.screenManager.drawmanager.DrawString(Assets.Fonts.share027, 
                    Constants.loadedModName, 
                    monitorPos + new Vector2(93, -165), Color.White, textAngle, TextAlign.leftCenter, 0.7f);
            }
        }

        void DrawTickerTape()
        {
            int w = Constants.optionsData.VideoWidth;
            int h = Constants.optionsData.VideoHeight;
            // The tape slides from one screen width left and 300 px up to its resting place, using
            // the smoothstepped tape value.
            Vector2 tapePos = new Vector2(0, 0) + new Vector2(Helpers.Lerp(-Constants.optionsData.VideoWidth, 0, Helpers.smoothstep(tickerTapeTransition)), Helpers.Lerp(-300, 0, Helpers.smoothstep(tickerTapeTransition)));

            // A blank strip covers the width minus 128 px, and the torn-paper sprite fills the
            // last 128 px. Faint line overlays run along the top and, rotated by about pi, along
            // the bottom.
            int stripAmount = w - 128;
            Assets.screenManager.drawmanager.Draw(Sprites.blank, new Vector2(0, h / 2 - 32) + tapePos, Color.White, 0, new Vector2(0, 0), new Vector2(stripAmount, 64));
            Assets.screenManager.drawmanager.Draw(Sprites.paper.rip, new Vector2(w - 128, h / 2 - 32) + tapePos, Color.White, 0, 1.0f, TextAlign.leftTop);

            Color paperFragmentColor = new Color(120, 100, 80, 96);
            Assets.screenManager.drawmanager.Draw(Sprites.paper.line1, new Vector2(0, h / 2 - 32) + tapePos, paperFragmentColor, 0, new Vector2(0, 0), new Vector2(stripAmount + 20, 32));
            Assets.screenManager.drawmanager.Draw(Sprites.paper.line1, new Vector2(w - 128 + 12, h / 2 + 32) + tapePos, paperFragmentColor, 3.14f, new Vector2(0, 0), new Vector2(w, 32));

            // Card infos
            Assets.screenManager.drawmanager.DrawString(Assets.Fonts.veteran027, ownerGeoscape.player1.cards[ownerGeoscape.player1.cardIndex].Name, new Vector2(w / 2, h / 2 - 15) + tapePos, Color.Black, 0, TextAlign.CenterCenter, 0.7f);
            // The name sits 15 px above the tape's middle and the description 8 px below it, both
            // taken from the card at cardIndex that Activate set.
            Assets.screenManager.drawmanager.DrawString(Assets.Fonts.din027, ownerGeoscape.player1.cards[ownerGeoscape.player1.cardIndex].Description, new Vector2(w / 2, h / 2 + 8) + tapePos, new Color(0, 0, 0, 224), 0, TextAlign.CenterCenter, 0.8f);
        }
    }
}
