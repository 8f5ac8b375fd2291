/*
 * Runs the geoscape as a fixed cycle of five control modes: card, zombie, llama, zeppelin and
 * territory scoring. Only one is active at a time. Each mode is built with GotoNextMode as its
 * callback, so a mode that finishes hands control to the next one, and after the last the cycle
 * wraps back to the first. Input and draw calls are forwarded only to the active mode. activeMode
 * stays -1 until ActivateMode is first called, so the draw methods do nothing before then and
 * UpdateInput needs a mode to have been activated.
 */
using SFML;
using SFML.Graphics;
using SFML.Audio;
using SFML.Window;

namespace TalnoNo
{
    class GeoControlBox
    {
        ControlMode[] controlModes;
        
        int activeMode = -1;

        // the mode the map starts in: a new campaign at the month's card, a loaded one at the zeppelin
        public static class Mode
        {
            /// <summary>
            /// Both values are indexes into controlModes: 0 is the CardMode slot and 3 the
            /// ZeppelinMode slot, so they can be passed straight to ActivateMode.
            /// </summary>
            public const int deployZeppelinView = 0;
            public const int deployAssaultZeppelinView = 3;
        }

        public GeoControlBox(Player player, GeoScape geoscape)
        {
            controlModes = new ControlMode[5];

            controlModes[0] = new CardMode(geoscape, GotoNextMode);
            controlModes[1] = new ZombieMode(geoscape, GotoNextMode);
            controlModes[2] = new LLamaMode(geoscape, GotoNextMode);
            controlModes[3] = new ZeppelinMode(player, geoscape, GotoNextMode);
            controlModes[4] = new TerritoryScoring(geoscape, GotoNextMode);
        }

        public void PositionMenuItems()
        {
            for (int i = 0; i < controlModes.Length; i++)
            {
                controlModes[i].PositionMenuItems();
            }
        }

        public void ActivateMode(int modeIndex, GenericArgs e)
        {
            if (modeIndex < 0) return;

            activeMode = modeIndex;
            controlModes[modeIndex].Activate(-1, e);
        }

        // Activate mode and go to default/selected menu item
        public void GotoPreviousMode(object sender, GenericArgs e)
        {
            int previousIndex = activeMode - 1;
            if (previousIndex < 0) return;

            ActivateMode(previousIndex, e);
        }

        // Activate mode and go to default/selected menu item
        public void GotoNextMode(object sender, GenericArgs e)
        {
            int nextIndex = activeMode + 1;
            // Wraps around: from index 4 the next would be 5, which exceeds 4, so index 0, the
            // card mode, is activated again.
            if (nextIndex > controlModes.Length - 1) nextIndex = 0;

            ActivateMode(nextIndex, e);
        }

        public void UpdateInput(float elapsedTime, InputManager inputManager, int cursorX, int cursorY)
        {
            controlModes[activeMode].UpdateBaseInput(elapsedTime, true, inputManager, cursorX, cursorY, null, 0);
        }

        public void Draw2D(float elapsedTime)
        {
            if (activeMode < 0) return;
            controlModes[activeMode].Draw(elapsedTime);
        }

        public void DrawLines()
        {
            if (activeMode < 0) return;
            controlModes[activeMode].DrawLines();
        }

        public void Draw3D()
        {
            if (activeMode < 0) return;
            controlModes[activeMode].Draw3D();
        }
    }
}
