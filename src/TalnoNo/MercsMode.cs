/*
 * A geoscape control mode for hiring mercenaries. Activating it plays a fanfare sound, and Draw
 * shows a mercenaries banner. StartOrders pushes a MercsScreen and gives it ExitMode as its done
 * handler, so closing that screen passes completion on to the handler given to the constructor.
 */
using System;

using SFML.Window;
using SFML.Graphics;

namespace TalnoNo {
    class MercsMode : GeoControlMode {

        GeoScape ownerGeoscape = null;

        private event EventHandler<EventArgs> onDone;

        public MercsMode(GeoScape geoscape, EventHandler<EventArgs> doneEvent) {
            fanfareFontSize = 3.4f;
            ownerGeoscape = geoscape;
            onDone = doneEvent;
        }

        public override void Activate(int playerIndex, GenericArgs e) {
            Assets.screenManager.audiomanager.PlaySound("fanfare");
            base.Activate(playerIndex, e);
        }

        public override void StartOrders() {
            Assets.screenManager.AddScreen(new MercsScreen(ownerGeoscape, ExitMode));
        }

        protected override void UpdateInput(float elapsedTime, InputManager inputManager, int cursorX, int cursorY, World world) {
            UpdateFanfare(elapsedTime, inputManager);
        }

        /// <summary>
        /// MercsScreen calls this as its done handler. If no handler was supplied, it only logs a
        /// console message and the mode never reports that it is done.
        /// </summary>
        private void ExitMode(object sender, EventArgs e) {
            if (onDone == null) {
                Assets.screenManager.console.AddMessage("mercs mode: missing exit event handler");
                return;
            }
            onDone(this, new EventArgs());
        }

        public override void Draw(float elapsedTime) {
            DrawFanfare("MERCENARIES", "Hearts & minds. Blood & thunder.", Constants.MERCSCOLOR);
        }

    }
}
