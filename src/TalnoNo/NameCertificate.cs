/*
 * Runs the start of a new game. NewGameScreen shows an animated logo after a short black delay,
 * then, on timeout or any key, replaces itself with the intro comic, whose callback opens
 * NameCertificate. NameCertificate either collects a player name on a certificate and saves a new
 * profile, or, when a profile is already loaded, goes straight to a brief loading pause. Both
 * screens are timed state machines stepped in UpdateInput with Helpers.Transition. NameCertificate
 * ends by clearing every screen and starting GeoScape with the victory points and modifiers passed
 * down from NewGameScreen.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using SFML.Graphics;
using SFML.Window;

namespace TalnoNo
{
    internal class NameCertificate : Screen
    {
        private const float FANFARETIME = 0.5f;
        private const float FADETIME = 0.5f;
        private TextBox textBox;
        private MenuButton okButton;
        /// <summary>
        /// Progress of the current timed state, reset to 0 on each state change.
        /// </summary>
        private float stateTransition;

        private int maxVictoryPoints;
        private bool[] gamemodifiers;

        /// <summary>
        /// With skip set, the text box and button stay null and the state starts at loadPause. The
        /// orders state, the only one that touches them, is then never entered, and Draw checks
        /// both for null. Without skip, the state keeps its default value, orders, which is the
        /// first enum value.
        /// </summary>
        public NameCertificate(bool skip, int victoryPoints, bool[] modifiers)
        {
            this.gamemodifiers = modifiers;
            this.maxVictoryPoints = victoryPoints;
            if (skip)
            {
                this.stateTransition = 0f;
                this.nameCertificateState = NameCertificateState.loadPause;
            }
            else
            {
                // The text box starts 30 pixels right of and 48 above the screen center.
                // UpdateInput recenters it horizontally every frame.
                this.textBox = new TextBox(Helpers.GetScreenCenter() + new Vector2(30, -48), Assets.Fonts.dustismo036, 1.2f);
                this.textBox.maxLength = 20;
                this.okButton = new MenuButton(Constants.optionsData.VideoWidth - 100, Constants.optionsData.VideoHeight - 50, 150, 50, this.ConfirmName);
                this.okButton.name = "DONE";
            }
        }
        private NameCertificateState nameCertificateState;

        /// <summary>
        /// States run in order: orders, fanfare, fadeOut, loadPause, then done. Only ConfirmName,
        /// UpdateInput and DoneFading advance them.
        /// </summary>
        private enum NameCertificateState
        {
            orders,
            fanfare,
            fadeOut,
            loadPause,
            done
        }

        /// <summary>
        /// Reached from Enter or the DONE button, both only in the orders state. A blank name or a
        /// name already taken plays an error sound, shows a popup and leaves the state at orders so
        /// the player can try again.
        /// </summary>
        private void ConfirmName(object sender, EventArgs e)
        {
            string playerName = this.textBox.FinalString;
            playerName = playerName.Trim();
            if (playerName.Length <= 0)
            {
                Assets.screenManager.audiomanager.PlaySound("clickerror");
                Assets.screenManager.AddScreen(new Popup("MISSING NAME", "Your graduation certificate is incomplete. Please enter your name."));
                return;
            }

            ProfileData newProfile = NewProfile(playerName);
            // Names are compared ignoring case, so a name that differs from a saved profile only
            // in case is refused.
            string[] profiles = StorageManager.GetProfileArray();
            if (CheckExistingProfiles(profiles, playerName))
            {
                Assets.screenManager.audiomanager.PlaySound("clickerror");
                Assets.screenManager.AddScreen(new Popup("PROFILE ALREADY EXISTS", "Someone on this computer is already using that name. Please choose a different name."));
                return;
            }
            bool isSaveSuccessful = StorageManager.SaveProfile(newProfile);
            if (!isSaveSuccessful)
            {
                Assets.screenManager.audiomanager.PlaySound("clickerror");
                Assets.screenManager.AddScreen(new Popup("PROFILE ERROR", "There was an problem saving your profile."));
            }
            this.textBox.ShowCursor(false);
            // The new profile becomes the current one and the fanfare starts. The cursor is hidden
            // because typing ends with the orders state.
            Constants.profileData = newProfile;
            this.nameCertificateState = NameCertificateState.fanfare;
            Assets.screenManager.audiomanager.PlaySound("clickselect");
        }

        /// <summary>
        /// The done check ensures a second call cannot clear the screens and add GeoScape again.
        /// </summary>
        private void DoneFading()
        {
            if (this.nameCertificateState == NameCertificateState.done)
            {
                return;
            }
            this.nameCertificateState = NameCertificateState.done;
            // Every screen is cleared first, so GeoScape becomes the only screen.
            Assets.screenManager.KillAllScreens();
            Assets.screenManager.AddScreen(new GeoScape(null, this.maxVictoryPoints, this.gamemodifiers));
        }

        /// <summary>
        /// A new profile: no kills or medals yet, the intro comic unlocked. The profile manager and the PAX demo make theirs here too.
        /// </summary>
        internal static ProfileData NewProfile(string playerName)
        {
            // Kill counts get 32 slots and medal counts 3. All 256 comic slots hold empty strings
            // except slot 0.
            ProfileData newProfile = new ProfileData();
            newProfile.name = playerName;
            newProfile.stat_kills = new int[32];
            newProfile.stat_medals = new int[3];
            newProfile.comicsUnlocked = new string[256];
            for (int i = 0; i < newProfile.comicsUnlocked.Length; i++)
            {
                if (i <= 0)
                {
                    newProfile.comicsUnlocked[i] = "intro";
                }
                else
                {
                    newProfile.comicsUnlocked[i] = String.Empty;
                }
            }
            return newProfile;
        }

        /// <summary>
        /// A null or empty list means there is no clash. Otherwise, any entry equal to playerName
        /// ignoring case returns true.
        /// </summary>
        internal static bool CheckExistingProfiles(string[] existingProfiles, string playerName)
        {
            if (existingProfiles == null || existingProfiles.Length <= 0)
            {
                return false;
            }
            for (int i = 0; i < existingProfiles.Length; i++)
            {
                if (String.Compare(existingProfiles[i], playerName, true) == 0)
                {
                    return true;
                }
            }
            return false;
        }

        public override void UpdateInput(float elapsedTime, InputManager inputManager)
        {
            if (this.nameCertificateState == NameCertificateState.orders)
            {
                this.textBox.Update(elapsedTime, inputManager);
                // Recenters the name as it is typed using X = center + 48 - width / 2. For
                // example, a center of 640 and a 200-pixel name give 588.
                int width = (int)Assets.screenManager.drawmanager.GetStringWidth(this.textBox.FinalString, Assets.Fonts.dustismo036, 1.2f);
                this.textBox.SetPosition(Helpers.GetScreenCenter().X + 30 + 18 - (width / 2), this.textBox.Position.Y);
                if (inputManager.PressEnter)
                {
                    this.ConfirmName(null, null);
                }
                this.okButton.UpdateInput(elapsedTime, inputManager);
            }
            else if (this.nameCertificateState == NameCertificateState.fanfare)
            {
                // Each timed state runs its own clock from 0 to 1 and then resets it and moves on.
                // The durations passed are FANFARETIME, FADETIME and 0.2 respectively.
                this.stateTransition = Helpers.Transition(elapsedTime, this.stateTransition, FANFARETIME);
                if (this.stateTransition >= 1.0f)
                {
                    this.stateTransition = 0f;
                    this.nameCertificateState = NameCertificateState.fadeOut;
                }
            }
            else if (this.nameCertificateState == NameCertificateState.fadeOut)
            {
                this.stateTransition = Helpers.Transition(elapsedTime, this.stateTransition, FADETIME);
                if (this.stateTransition >= 1.0f)
                {
                    this.stateTransition = 0f;
                    this.nameCertificateState = NameCertificateState.loadPause;
                }
            }
            else if (this.nameCertificateState == NameCertificateState.loadPause)
            {
                this.stateTransition = Helpers.Transition(elapsedTime, this.stateTransition, 0.2f);
                if (this.stateTransition >= 1.0f)
                {
                    this.DoneFading();
                }
            }
        }

        public override void Draw(float elapsedTime)
        {
            // A full black backdrop is drawn every frame. The loading state shows only LOADING on
            // top of it and stops there.
            this.ScreenManager.drawmanager.DrawFade(Color.Black);
            if (this.nameCertificateState == NameCertificateState.loadPause)
            {
                Assets.screenManager.drawmanager.DrawString(Assets.Fonts.din027, "LOADING", Helpers.GetScreenCenter(), new Color(192, 192, 192), 0.0f, TextAlign.CenterCenter, 0.9f);
                return;
            }
            // The certificate grows in from size zero with the screen's Transition. The text box
            // and DONE button appear only once Transition reaches 1.
            float size = Helpers.PopLerp(0.0f, 1.2f, 1.0f, this.Transition);
            this.ScreenManager.drawmanager.Draw(Sprites.certificate, Helpers.GetScreenCenter(), Color.White, 0f, size);

            if (this.textBox != null && this.Transition >= 1.0f)
            {
                this.textBox.Draw(elapsedTime, new Vector2(0,0), 1.0f);
            }

            if (this.Transition >= 1f && this.nameCertificateState == NameCertificateState.orders)
            {
                if (this.okButton != null)
                {
                    this.okButton.Draw();
                }
            }

            if (this.nameCertificateState == NameCertificateState.fadeOut)
            {
                // During fadeOut, a black overlay darkens with stateTransition and covers the
                // certificate before loading.
                Assets.screenManager.drawmanager.DrawFade(Helpers.fadeColor(Color.Black, this.stateTransition));
            }
        }
    }

    /// <summary>
    /// Black intro screen that shows the logo and the GAMES text before the intro comic.
    /// </summary>
    internal class NewGameScreen : Screen
    {
        private const float INITIALDELAYTIME = 0.5f;

        private float stateTime;
        private float endTimer;
        private float alphaTransition;

        private NewGameState newgameState;

        private enum NewGameState
        {
            initialDelay,
            Teltavel,
            Games,
            Presents
        }

        private int maxVictoryPoints;
        private bool[] gamemodifiers;

        public NewGameScreen(int victoryPoints, bool[] modifiers)
        {
            this.gamemodifiers = modifiers;
            this.maxVictoryPoints = victoryPoints;
            // Music is stopped at construction, and the title music starts when the initial delay
            // ends.
            Assets.screenManager.audiomanager.KillAllMusic();
        }

        /// <summary>
        /// If a profile is already loaded, the certificate is skipped straight to its loading
        /// pause.
        /// </summary>
        private void OnDoneComic(object sender, EventArgs e)
        {
            bool hasProfile = (Constants.profileData != null);
            Assets.screenManager.AddScreen(new NameCertificate(hasProfile, maxVictoryPoints, this.gamemodifiers));
        }

        /// <summary>
        /// Called on timeout or on any skip input. It exits this screen and adds the intro comic,
        /// whose completion opens NameCertificate.
        /// </summary>
        private void DoneLogo()
        {
            this.ExitScreen();
            this.ScreenManager.AddScreen(new ComicScreen("intro", this.OnDoneComic));
        }

        public override void UpdateInput(float elapsedTime, InputManager inputManager)
        {
            // Esc, either mouse click, Enter, Space, Right or Down skips at once, even during the
            // initial delay.
            if (inputManager.PressEsc || inputManager.MouseLeftClick || inputManager.MouseRightClick || inputManager.PressEnter || inputManager.PressSpacebar || inputManager.PressRight || inputManager.PressDown)
            {
                this.DoneLogo();
            }

            // endTimer only runs after the delay, so the logo's 2.8-second run toward DoneLogo
            // starts when it first appears.
            if (this.newgameState != NewGameState.initialDelay)
            {
                this.endTimer = Helpers.Transition(elapsedTime, this.endTimer, 2.8f);
            }
            if (this.endTimer >= 1.0f)
            {
                this.DoneLogo();
            }

            if (this.newgameState != NewGameState.initialDelay)
            {
                this.alphaTransition = Helpers.Transition(elapsedTime, this.alphaTransition, 0.2f);
            }

            // The delay is followed by two more timed states. Presents has no branch, so it is the
            // last state, and the screen ends through endTimer or input.
            if (this.newgameState == NewGameState.initialDelay)
            {
                this.stateTime = Helpers.Transition(elapsedTime, this.stateTime, INITIALDELAYTIME);
                if (this.stateTime >= 1.0f)
                {
                    this.ScreenManager.audiomanager.PlayMusic(MusicTypes.titlepage);
                    this.stateTime = 0.0f;
                    this.newgameState = NewGameState.Teltavel;
                }
            }
            else if (this.newgameState == NewGameState.Teltavel)
            {
                this.stateTime = Helpers.Transition(elapsedTime, this.stateTime, 0.37f);
                if (this.stateTime >= 1.0f)
                {
                    this.stateTime = 0.0f;
                    this.newgameState = NewGameState.Games;
                }
            }
            else if (this.newgameState == NewGameState.Games)
            {
                this.stateTime = Helpers.Transition(elapsedTime, this.stateTime, 0.35f);
                if (this.stateTime >= 1.0f)
                {
                    this.stateTime = 0.0f;
                    this.newgameState = NewGameState.Presents;
                }
            }

        }

        public override void Draw(float elapsedTime)
        {
            this.ScreenManager.drawmanager.DrawFade(Color.Black);
            // All three states after the delay draw the same logo; here they differ only in
            // timing.
            if (this.newgameState == NewGameState.Teltavel || this.newgameState == NewGameState.Games || this.newgameState == NewGameState.Presents)
            {
                Color fadeColor = Helpers.fadeColor(Color.White, this.alphaTransition);
                // The logo scales from 0.9 to 1.2 and the text from 1.0 to 1.4 with endTimer, so
                // both keep growing until the screen ends. Their alpha comes from the faster 0.2
                // alphaTransition.
                float size = Helpers.Lerp(0.9f, 1.2f, this.endTimer);
                this.ScreenManager.drawmanager.Draw(Sprites.teltavelLogo, Helpers.GetScreenCenter() + new Vector2(0, -30), fadeColor, 0, size);
                float stretchSize = Helpers.Lerp(1.0f, 1.4f, this.endTimer);
                this.ScreenManager.drawmanager.DrawString(Assets.Fonts.din036, "GAMES", Helpers.GetScreenCenter() + new Vector2(60, 20) + new Vector2(0, -30), fadeColor, 0, TextAlign.leftTop, stretchSize);
            }
        }
    }

}
