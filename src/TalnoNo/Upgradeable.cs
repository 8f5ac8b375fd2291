/*
 * Models one upgradable stat shown as a menu row: a table of values indexed by the current level,
 * a plus button that buys the next level, and hover tooltips. Each frame the owner calls
 * UpdateInput, which advances the flash animation and handles the button before the bar hover
 * checks. Draw and DrawMouseCursor then render from the hover transitions those updates left.
 * AddButtonAvailable reads the ControlMode set with SetOwnerControlmode, so it must be set before
 * input or drawing. DoAnimation restarts the button flash, and DoAnimationChime plays only when a
 * purchase is possible.
 */
using SFML.Graphics;
using SFML.Window;

namespace TalnoNo
{
    public class Upgradeable
    {
        /// <summary>
        /// Horizontal distance from ui_position to the plus button. The bar hover region and the
        /// next-stat text are laid out from it too.
        /// </summary>
        const int ADDPOS_OFFSET = 105;

        string name;
        int currentLevel;
        /// <summary>
        /// Last valid index of upgradeSteps, so currentLevel ranges from 0 to maxLevel.
        /// </summary>
        int maxLevel;
        float[] upgradeSteps;
        Vector2 ui_position;

        float addHoverTransition;
        float barHoverTransition;
        float descHoverTransition;
        ControlMode ownerControlMode;
        string[] descTooltip;
        string[] addTooltip;
        string unitName;
        float flashAnimationTransition;
        /// <summary>
        /// Scales only the displayed numbers; GetCurrentValue still returns the raw table entry.
        /// </summary>
        float displayStatModifier = 1f;

        public Upgradeable(string statName, float[] upgradesteps, string[] desctooltip, string[] bartooltip, string[] addtooltip, string unitStr)
        {
            this.name = statName;
            this.upgradeSteps = upgradesteps;
            this.maxLevel = upgradesteps.Length - 1;
            this.descTooltip = desctooltip;
            this.addTooltip = addtooltip;
            this.unitName = unitStr;
        }
        /// <summary>
        /// Same as the first constructor plus the display modifier.
        /// </summary>
        public Upgradeable(string statName, float[] upgradesteps, string[] desctooltip, string[] bartooltip, string[] addtooltip, float modifier, string unitStr)
        {
            this.name = statName;
            this.upgradeSteps = upgradesteps;
            this.maxLevel = upgradesteps.Length - 1;
            this.descTooltip = desctooltip;
            this.addTooltip = addtooltip;
            this.unitName = unitStr;
            this.displayStatModifier = modifier;
        }

        public string Name
        {
            get { return name; }
        }
        public int CurrentLevel
        {
            get { return this.currentLevel; }
        }
        public int MaxLevel
        {
            get { return this.maxLevel; }
        }
        public float[] UpgradeSteps
        {
            get { return this.upgradeSteps; }
        }
        public Vector2 ui_Position
        {
            get { return this.ui_position; }
        }
        /// <summary>
        /// Has no range check: the value must stay within 0 to maxLevel, or GetCurrentValue indexes
        /// outside upgradeSteps.
        /// </summary>
        public void SetCurrentLevel(int amount)
        {
            this.currentLevel = amount;
        }
        public float GetCurrentValue()
        {
            return this.upgradeSteps[this.currentLevel];
        }
        public void SetUIPosition(Vector2 pos)
        {
            this.ui_position = pos;
        }
        public void SetOwnerControlmode(ControlMode mode)
        {
            this.ownerControlMode = mode;
        }
        public void UpdateInput(float elapsedTime, InputManager inputManager)
        {
            this.flashAnimationTransition = Helpers.Transition(elapsedTime, this.flashAnimationTransition, 0.5f);

            UpdateAddButton(elapsedTime, inputManager);
            UpdateBar(elapsedTime, inputManager);
        }
        void UpdateBar(float elapsedTime, InputManager inputManager)
        {
            int mousex = inputManager.MousePos.X;
            int mousey = inputManager.MousePos.Y;

            // The bar region is 30 pixels tall, centred on ui_position.Y, and spans X to X+85
            // (ADDPOS_OFFSET minus 20). Leaving it drops the transition straight to 0 instead of
            // fading it.
            if (mousey > ui_position.Y - 15 && mousey < ui_position.Y + 15 &&
                mousex > ui_position.X && mousex < ui_position.X + ADDPOS_OFFSET - 20)
                barHoverTransition = Helpers.Clamp(barHoverTransition + Helpers.GetDelta(elapsedTime, 0.2f));
            else
                barHoverTransition = 0f;

            // The description region runs from 130 pixels left to 80 pixels right of ui_position,
            // with the same height.
            if (mousey > ui_position.Y - 15 && mousey < ui_position.Y + 15 &&
                mousex > ui_position.X - 130 && mousex < ui_position.X + 80)
                descHoverTransition = Helpers.Clamp(descHoverTransition + Helpers.GetDelta(elapsedTime, 0.2f));
            else
                descHoverTransition = 0f;
        }

        void UpdateAddButton(float elapsedTime, InputManager inputManager)
        {
            // With no point to spend, or at the top level, the button is hidden and its hover
            // state is cleared.
            if (!AddButtonAvailable())
            {
                this.addHoverTransition = 0f;
                return;
            }

            Vector2 pos = this.ui_position + new Vector2(ADDPOS_OFFSET, 0f);
            // Hovering means being within about 15 pixels of the button centre. A left click while
            // hovering buys one level per click event.
            if (Helpers.GetDistanceCheap((int)pos.X, (int)pos.Y, inputManager.MousePos.X, inputManager.MousePos.Y, 15))
            {
                this.addHoverTransition = Helpers.Clamp(this.addHoverTransition + Helpers.GetDelta(elapsedTime, 0.2f));
                if (inputManager.MouseLeftClick == true)
                    DoUpgrade();
            }
            else
                this.addHoverTransition = 0f;
        }

        void DoUpgrade()
        {
            this.currentLevel++;
            ownerControlMode.AddAvailableUpgradePoints(-1);
            // Pitch rises with level: level 1 plays at 0.65, level 4 at 1.1.
            float pitch = 0.5f + (float)currentLevel * 0.15f;
            Assets.screenManager.audiomanager.PlaySound("upgrade", pitch);
        }

        public void DoAnimationChime()
        {
            if (AddButtonAvailable())
                Assets.screenManager.audiomanager.PlaySound("chime");
        }

        public void DoAnimation()
        {
            this.flashAnimationTransition = 0f;
        }

        /// <summary>
        /// offset only shifts what is drawn; the hit tests in UpdateBar and UpdateAddButton use
        /// ui_position without it.
        /// </summary>
        public void Draw(float offset)
        {
            string labeltext = string.Format("{0}:", this.name);
            Assets.screenManager.drawmanager.DrawString(Assets.Fonts.veteran027, labeltext, ui_position + new Vector2(offset, -3), new Color(0, 0, 0, 144), 0f, TextAlign.RightCenter, 0.65f);
            // Example: steps {1, 2, 3}, modifier 10 and level 1 show "20" followed by unitName.
            string statText = string.Format("{0} {1}", GetCurrentStat(), unitName);
            Assets.screenManager.drawmanager.DrawString(Assets.Fonts.veteran027, statText, ui_position + new Vector2(offset + 12, -3), Color.Black, 0f, TextAlign.leftCenter, 0.65f);

            // The next-level preview fades in with the add hover. That hover only becomes positive
            // while the button is available, so GetNextStat's 0 fallback is not reached here.
            if (this.addHoverTransition > 0f)
            {
                Color clr = Helpers.fadeColor(new Color(0, 0, 0, 160), this.addHoverTransition);
                string nextStatText = string.Format("{0} {1}", GetNextStat(), unitName);
                Vector2 textpos = this.ui_position + new Vector2(offset + ADDPOS_OFFSET + 40, 0);
                Assets.screenManager.drawmanager.Draw(Sprites.menu.arrow, textpos + new Vector2(Helpers.Pulse(3f, 5f), 3), clr, 3.14f, 1f);
                Assets.screenManager.drawmanager.DrawString(Assets.Fonts.veteran027, nextStatText, textpos + new Vector2(18, 0), clr, 0f, TextAlign.leftCenter, 0.65f);
            }

            Vector2 barpos = ui_position + new Vector2(16, 0);
            barpos.X += offset;

            Color btnFlashColor = Constants.UICOLOR;
            float flashIncrease = 0.9f;
            // Alternates between the UI colour at scale 0.9 and a pale yellow at scale 1.1 each
            // time worldTimer times 3 passes a whole number.
            if ((int)(Constants.worldTimer * 3f) % 2 == 0)
            {
                btnFlashColor = new Color(255, 240, 150);
                flashIncrease = 1.1f;
            }
            Color GlowColor = Helpers.Lerp(Constants.UI_BUTTONIDLEGLOW, Constants.UICOLOR, this.addHoverTransition);
            // As hover grows, the glow moves toward UICOLOR and the plus sign settles on the idle
            // colour, damping the flash.
            btnFlashColor = Helpers.Lerp(btnFlashColor, Constants.UI_BUTTONIDLE, this.addHoverTransition);

            if (AddButtonAvailable())
            {
                Vector2 addpos = ui_position + new Vector2(ADDPOS_OFFSET + offset, 0);
                // After DoAnimation resets the transition to 0, an additive ring shrinks from
                // radius 12 to 0. Its colour fades in toward full UICOLOR as the transition climbs
                // to 1.
                if (flashAnimationTransition < 1f)
                {
                    float flashRadius = Helpers.Lerp(12f, 0f, flashAnimationTransition);
                    Color flashColor = Helpers.Lerp(Helpers.fadeColor(Constants.UICOLOR), Constants.UICOLOR, flashAnimationTransition);

                    Assets.screenManager.drawmanager.Draw(Sprites.particles.lightdonut64, addpos, flashColor,
                        0f, flashRadius, BlendMode.Add);
                }
                Assets.screenManager.drawmanager.Draw(Sprites.menu.checkbox28Frame, addpos, Color.White, 0f, 1f);
                Assets.screenManager.drawmanager.Draw(Sprites.menu.checkbox28Button, addpos, GlowColor, 0f, 1f);
                Assets.screenManager.drawmanager.Draw(Sprites.menu.plusButton, addpos, btnFlashColor, 0f, flashIncrease);
            }
        }

        public void DrawMouseCursor()
        {
            int mousex = Assets.screenManager.inputmanager.MousePos.X;
            int mousey = Assets.screenManager.inputmanager.MousePos.Y;

            // The add tooltip takes priority; the description tooltip shows only when the button
            // is not hovered.
            if (this.addHoverTransition > 0f)
                Assets.screenManager.drawmanager.DrawTooltip(mousex + 14, mousey + 28, this.addTooltip, null, Constants.TOOLTIPCOLOR, this.addHoverTransition);
            else if (this.descHoverTransition > 0f)
                Assets.screenManager.drawmanager.DrawTooltip(mousex + 14, mousey + 28, this.descTooltip, null, Constants.TOOLTIPCOLOR, this.descHoverTransition);
        }

        float GetCurrentStat()
        {
            float amount = this.upgradeSteps[this.currentLevel];
            if (displayStatModifier != 1f)
                amount *= displayStatModifier;

            return amount;
        }
        float GetNextStat()
        {
            // At the top level there is no next value, so 0 is returned.
            if (this.currentLevel >= this.upgradeSteps.Length - 1)
                return 0f;
            float amount = this.upgradeSteps[this.currentLevel + 1];
            if (displayStatModifier != 1f)
                amount *= displayStatModifier;

            return amount;
        }
        bool AddButtonAvailable()
        {
            if (this.currentLevel >= this.maxLevel)
                return false;
            if (ownerControlMode.AvailableUpgradePoints <= 0)
                return false;
            return true;
        }
    }
}
