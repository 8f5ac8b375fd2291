using System;
using SFML.Graphics;
using SFML.Window;

namespace TalnoNo
{
    /// <summary>
    /// Show-floor (PAX) reset: shows a loading frame, then starts a fresh campaign on an empty screen stack.
    /// </summary>
    internal class PAXLoading : Screen
    {
        private const string DEFAULTPROFILENAME = "Commander";

        private float stateTransition;
        private bool isDone;

        public PAXLoading()
        {
        }

        private void StartCampaign()
        {
            if (this.isDone)
            {
                return;
            }
            this.isDone = true;

            // undo what the last demo run changed (CardMode benches mercs in the show demo)
            Constants.InitializeVariables();

            if (Constants.profileData == null)
            {
                Constants.profileData = StorageManager.LoadLatestProfile();
            }
            if (Constants.profileData == null)
            {
                Constants.profileData = NameCertificate.NewProfile(DEFAULTPROFILENAME);
                StorageManager.SaveProfile(Constants.profileData);
            }

            Assets.screenManager.KillAllScreens();
            Assets.screenManager.AddScreen(new GeoScape(null, Constants.DEFAULTVICTORYPOINTS, new bool[Constants.MAXMODIFIERS]));
        }

        public override void UpdateInput(float elapsedTime, InputManager inputManager)
        {
            // let the loading frame show before the world map is built
            this.stateTransition = Helpers.Transition(elapsedTime, this.stateTransition, 0.2f);
            if (this.stateTransition >= 1.0f)
            {
                this.StartCampaign();
            }
        }

        public override void Draw(float elapsedTime)
        {
            this.ScreenManager.drawmanager.DrawFade(Color.Black);
            Assets.screenManager.drawmanager.DrawString(Assets.Fonts.din027, "LOADING", Helpers.GetScreenCenter(), new Color(192, 192, 192), 0.0f, TextAlign.CenterCenter, 0.9f);
        }
    }
}
