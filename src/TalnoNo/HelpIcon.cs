/*
 * Drives one help shortcut icon through the spawning, idle, fading and dormant states and draws it
 * in a column at the right edge of the screen. Update advances stateTimer within the current state
 * and switches to the next state when the timer reaches 1.0, resetting it to 0. Update and Draw
 * each take an itemIndex, which GetItemPos turns into a screen position, so the same index must be
 * passed to both for the hit test and the drawing to line up. While the icon is idle, a left click
 * opens the Zedpedia page named by entryName and a right click dismisses the icon. IsDormant
 * reports when the cycle has ended.
 */
using SFML.Graphics;

namespace TalnoNo
{
    class HelpIcon
    {
        /// <summary>
        /// Each state's constant is passed to Helpers.GetDelta along with elapsedTime, and the
        /// result sets how quickly stateTimer climbs to 1.0 in that state.
        /// </summary>
        const int IDLETIME = 120;
        const float FADEINTIME = 0.8f;
        const float FADEOUTTIME = 0.1f;
        /// <summary>
        /// Vertical spacing in pixels between stacked icons, applied per index in GetItemPos.
        /// </summary>
        const int ITEMGAP = 72;
        
        /// <summary>
        /// Progress through the current state, which ends when this value reaches 1.0; every state
        /// change resets it to 0.
        /// </summary>
        float stateTimer;

        /// <summary>
        /// Starts as spawning, the enum's first member, because the constructor never assigns this
        /// field.
        /// </summary>
        HelpIconState helpIconState;
        
        string displayName;
        
        string entryName;

        bool isHovering; // Is the mouse hovering over any given help menu item.

        enum HelpIconState
        {
            spawning,
            idle,
            fading,
            dormant
        }

        public HelpIcon(string name, string entry)
        {
            displayName = name;
            entryName = entry;
        }

        /// <summary>
        /// True once the icon has finished fading or has been clicked open; Update changes nothing
        /// further in this state.
        /// </summary>
        public bool IsDormant
        {
            get
            {
                return helpIconState == HelpIconState.dormant;
            }
        }

        public bool IsHovering
        {
            get
            {
                return isHovering;
            }
        }

        /// <summary>
        /// Places items 50 pixels in from the right edge and starts the column at 45% of the screen
        /// height, moving ITEMGAP down for each index. For a 1280x720 video mode, index 2 gives x =
        /// 1230 and y = 324 + 144 = 468.
        /// </summary>
        Vector2 GetItemPos(int itemIndex)
        {
            int x = Constants.optionsData.VideoWidth - 50;
            int y = (int)(Constants.optionsData.VideoHeight*0.45f);

            y += itemIndex * ITEMGAP;

            return new Vector2(x, y);
        }

        public void Update(float elapsedTime, InputManager inputManager, int itemIndex, Player player)
        {
            if (helpIconState == HelpIconState.spawning)
            {
                // Spawning ignores the mouse, so the icon can't be clicked until it becomes idle.
                stateTimer = Helpers.Clamp(stateTimer + Helpers.GetDelta(elapsedTime, FADEINTIME));

                if (stateTimer >= 1.0f)
                {
                    stateTimer = 0.0f;
                    helpIconState = HelpIconState.idle;
                }
            }
            else if (helpIconState == HelpIconState.idle)
            {
                // The idle timer keeps running while the mouse hovers, so an icon that is never
                // clicked still begins to fade when the timer reaches 1.0.
                stateTimer = Helpers.Clamp(stateTimer + Helpers.GetDelta(elapsedTime, IDLETIME));

                // Determine if the mouse is hovering over the item.
                Vector2 itemPos = GetItemPos(itemIndex);

                // The hit box is a 48x48 square centred on the item position with strict bounds,
                // so a cursor exactly 24 pixels off does not count.
                if (inputManager.MousePos.X > itemPos.X - 24 && inputManager.MousePos.X < itemPos.X + 24 &&
                    inputManager.MousePos.Y > itemPos.Y - 24 && inputManager.MousePos.Y < itemPos.Y + 24)
                {
                    // Play SFX.
                    if (!isHovering)
                    {
                        // Plays only on the first update after the cursor enters, because
                        // isHovering is still false from the previous update at that point.
                        Assets.screenManager.audiomanager.PlaySound("clicktiny");
                    }

                    isHovering = true;

                    // Check input. Open up help menu page if we click on it.
                    if (inputManager.MouseLeftClick)
                    {
                        // Goes straight to dormant and skips the fade, so the icon is removed as
                        // the help page opens.
                        Assets.screenManager.AddScreen(new Zedpedia(player.zedpedia_Pages, entryName));
                        helpIconState = HelpIconState.dormant;
                    }
                    // Kill it if the player right-clicks on it.
                    else if (inputManager.MouseRightClick)
                    {
                        Assets.screenManager.audiomanager.PlaySound("minedelete");
                        // isHovering is left true here and is only updated while idle, so the fade
                        // is drawn with the hover colours and scales.
                        helpIconState = HelpIconState.fading;
                    }
                }
                else
                {
                    isHovering = false;
                }

                if (stateTimer >= 1.0f)
                {
                    stateTimer = 0.0f;
                    helpIconState = HelpIconState.fading;
                }
            }
            else if (helpIconState == HelpIconState.fading)
            {
                // No input is read while fading; the icon only plays out its exit.
                stateTimer = Helpers.Clamp(stateTimer + Helpers.GetDelta(elapsedTime, FADEOUTTIME));

                if (stateTimer >= 1.0f)
                {
                    stateTimer = 0.0f;
                    helpIconState = HelpIconState.dormant;
                }
            }
        }


        /// <summary>
        /// Hovering brightens and pulses the colours and enlarges the text and glow. Spawning
        /// slides the icon in with a shrinking flare. Fading slides it to the right while scaling
        /// every colour by 1 - stateTimer.
        /// </summary>
        public void Draw(int itemIndex)
        {
            // Draw the item.
            Color colorFade = Color.White;
            Color colorIcon = new Color(255, 170, 0);
            Color colorIconOutline = Color.Black;
            Color colorText = new Color(224, 224, 224);
            Color colorShadow = Color.Black;

            float textScale = 0.7f;
            float glowScale = 1.0f;

            if (isHovering)
            {
                // Both lines use the same Helpers.Pulse arguments as their blend factor, so the
                // outline and the icon colour pulse in step.
                colorIconOutline = Helpers.Lerp(new Color(255, 255, 255, 160), Color.White, 0.5f + Helpers.Pulse(0.49f, 12f));
                colorIcon = Helpers.Lerp(new Color(255, 170, 0), new Color(255, 200, 0), 0.5f + Helpers.Pulse(0.49f, 12f));
                colorText = Color.White;
                textScale = 0.75f;
                glowScale = 1.5f;
            }

            Vector2 drawPos = GetItemPos(itemIndex);

            //Spawning state
            if (helpIconState == HelpIconState.spawning)
            {
                
                // The slide-in offset comes from Helpers.PopLerp over stateTimer and is added to
                // the slot position for drawing only.
                drawPos.X += Helpers.PopLerp(-300, 20, 0.0f, stateTimer);
                
                // The flare scale is interpolated between 24 and 3 as stateTimer rises.
                float flareScale = Helpers.Lerp(24, 3, stateTimer);
                Assets.screenManager.drawmanager.Draw(Sprites.particles.glow16, drawPos, Color.White, 0, flareScale);
            }
            //Fading state
            else
            {
                // Idle and dormant icons are drawn at the slot position with unfaded colours.
                if (helpIconState == HelpIconState.fading)
                {
                    // The icon drifts right by up to 32 pixels as the fade progresses.
                    drawPos.X += Helpers.Lerp(0, 32, stateTimer);

                    // The same fade factor scales every colour. For example, a stateTimer of 0.25
                    // gives a factor of 0.75.
                    float fader = 1.0f - stateTimer;

                    colorFade = Helpers.fadeColor(colorFade, fader);
                    colorIcon = Helpers.fadeColor(colorIcon, fader);
                    colorIconOutline = Helpers.fadeColor(colorIconOutline, fader);
                    colorText = Helpers.fadeColor(colorText, fader);
                    colorShadow = Helpers.fadeColor(colorShadow, fader);
                }
            }
            // Glow

            Assets.screenManager.drawmanager.Draw(Sprites.particles.lightFlare, drawPos, colorIcon, Constants.worldTimer * -0.6f, glowScale - 0.3f + Helpers.Pulse(0.1f, 8f), BlendMode.Add);
            // The second additive layer uses a colour halfway to white, spins more slowly and is
            // drawn 0.3 larger than the first.
            Assets.screenManager.drawmanager.Draw(Sprites.particles.lightFlare, drawPos, Helpers.Lerp(colorIcon, Color.White, 0.5f), Constants.worldTimer * -0.2f, glowScale + Helpers.Pulse(0.1f, 8f), BlendMode.Add);

            // The frame scale grows when the mouse is over the icon.
            float buttonScale = isHovering ? 1.03f : 0.93f;

            Assets.screenManager.drawmanager.Draw(Sprites.menu.actionButtonFrame, drawPos, colorFade, 0, buttonScale);
            Assets.screenManager.drawmanager.Draw(Sprites.menu.actionButton, drawPos, colorIcon, 0, 1.0f);
            Assets.screenManager.drawmanager.Draw(Sprites.question, drawPos, colorIconOutline, Helpers.Pulse(0.04f, 4f), 1.0f);

            // The label anchor is 32 pixels left of the icon centre and 4 pixels up. Right-centre
            // alignment makes the text extend leftward, away from the icon.
            Vector2 textDrawPos = drawPos + new Vector2(-32, -4);

            // The shadow is drawn first, 2 pixels down and to the right, so the outlined label
            // drawn next covers it.
            Assets.screenManager.drawmanager.DrawString(Assets.Fonts.share027, displayName, textDrawPos + new Vector2(2, 2), colorShadow, 0, TextAlign.RightCenter, textScale);
            Assets.screenManager.drawmanager.DrawStringOutline(Assets.Fonts.share027, displayName, textDrawPos, colorText, new Color(0,0, 0,64), 0, TextAlign.RightCenter, textScale);
        }
    }
}
