/*
 * Shows a roster screen where the player picks one of their control modes (squads), sees its
 * detail panel and spends upgrade points on its upgradeable items. The constructor builds one
 * squad button per control mode, places every mode's upgradeables and creates the Done and Next
 * buttons. Each input tick, the squad buttons, keyboard shortcuts, the selected mode's
 * upgradeables and the mission-count hover test are updated, all keyed off `selectedIndex`.
 * Drawing reads the same `selectedIndex` and `missionCountHover` state to render the squad list,
 * the detail panel, the buttons, tooltips and a title block. Renaming runs through a separate
 * `NameCustomizer` screen whose callback writes back to the mode selected when that callback
 * fires.
 */
using System;
using System.Collections.Generic;
using SFML.Audio;
using SFML.Graphics;
using SFML.Window;

namespace TalnoNo
{
    internal class UpgradeScreen : MenuScreen
    {
        /// <summary>
        /// Size of the paper background drawn behind the detail panel.
        /// </summary>
        const int PANELWIDTH = 580;
        const int PANELHEIGHT = 550;

        /// <summary>
        /// Source of the control modes, whose array order gives the squad button order and the
        /// index used everywhere as `selectedIndex`.
        /// </summary>
        Player player;
        private MercButton[] squadButtons;
        /// <summary>
        /// Index into both `squadButtons` and `player.controlmodes`, which line up one to one. It
        /// is -1 until the constructor sets it, and methods that treat -1 as "nothing selected"
        /// return early.
        /// </summary>
        int selectedIndex = -1;

        /// <summary>
        /// Unslid anchor of the detail panel at screen center plus (-100, -265). Upgradeable
        /// positions and the mission-count hover box are measured from it.
        /// </summary>
        Vector2 leftTopCorner;
        /// <summary>
        /// Written during input by `UpdateMissionCountHover` and read in `Draw` to decide whether
        /// to show the veterancy tooltip.
        /// </summary>
        bool missionCountHover;

        /// <summary>
        /// `startIndex` is a control-mode index. `FindSelectedIndex` maps it to a button index.
        /// `player` and `leftTopCorner` must be set before `GenerateUpgradeInfo` runs, because it
        /// reads both.
        /// </summary>
        public UpgradeScreen(Player thisplayer, int startIndex)
        {
            leftTopCorner = Helpers.GetScreenCenter() + new Vector2(-100, -265);
            player = thisplayer;
            Vector2 originPoint = Helpers.GetScreenCenter();

            GenerateSquadButtons();
            GenerateUpgradeInfo();

            //Back Button
            int yPos = (int)originPoint.Y + 320;
            //Make sure that menubutton isn't cut off by bottom of screen
            yPos = Math.Min((Constants.optionsData.VideoHeight - 25), yPos);
            // The buttons sit 320 below center, capped at 25 above the bottom edge. For example,
            // with center Y 360 and `VideoHeight` 690, the value 680 is cut to 665.
            MenuButton backButton = new MenuButton((int)originPoint.X - 10, yPos, 170, 50, OnDoneButton);
            backButton.name = "DONE";

            MenuButton nextButton = new MenuButton((int)originPoint.X + 285, yPos, 390, 50, OnNextButton);
            nextButton.name = "SELECT NEXT UNIT";

            //Add all buttons into the array
            menuButtons = new MenuButton[2] { backButton, nextButton };
            // Must run after `GenerateSquadButtons`, since it searches `squadButtons`.
            selectedIndex = FindSelectedIndex(startIndex);
            Assets.screenManager.audiomanager.PlaySound("whoosh");
        }
        /// <summary>
        /// Returns the position of the button bound to control index `index`. If no button matches,
        /// it falls back to 0, so the first squad is selected rather than none.
        /// </summary>
        private int FindSelectedIndex(int index)
        {
            for (int i=0;i<squadButtons.Length;i++)
            {
                if (squadButtons[i].AssociatedControlIndex==index)
                    return i;
            }
            return 0;
        }
        private int FindUpgradeableItem()
        {
            return 0;
        }

        /// <summary>
        /// Stacks one button per control mode in a column starting at center minus (300, 240), each
        /// 50 lower. With three modes the rows are at center Y -240, -190 and -140. Button i is
        /// bound to control index i, which keeps the two arrays aligned.
        /// </summary>
        private void GenerateSquadButtons()
        {
            List<MercButton> buttonList = new List<MercButton>();
            Vector2 originPoint = Helpers.GetScreenCenter();
            Point startPoint = new Point((int)originPoint.X - 300, (int)originPoint.Y - 240);
            for (int i = 0; i < player.controlmodes.Length; i++)
            {
                MercButton newButton = new MercButton(startPoint.X, startPoint.Y, 350, 50, OnSelectSquad);
                newButton.SetAssociatedIndex(i);
                newButton.SkipInitialDelay();
                buttonList.Add(newButton);
                startPoint.Y += 50;
            }
            squadButtons = buttonList.ToArray();
        }

        /// <summary>
        /// Gives each upgradeable its owner and screen position. The offset restarts at
        /// `leftTopCorner` + (240, 415) for every control mode, so each mode's list occupies the
        /// same spot: items at +415, +447, +479 and so on. This works because only the selected
        /// mode's list is drawn or updated. Modes with a null list are skipped.
        /// </summary>
        private void GenerateUpgradeInfo()
        {
            for (int i=0;i< player.controlmodes.Length; i++)
            {
                if (player.controlmodes[i].Upgradeables == null)
                    continue;
                Vector2 offset = leftTopCorner + new Vector2(240, 415);
                for (int j=0;j<player.controlmodes[i].Upgradeables.Length;j++)
                {
                    player.controlmodes[i].Upgradeables[j].SetOwnerControlmode(player.controlmodes[i]);
                    player.controlmodes[i].Upgradeables[j].SetUIPosition(offset);
                    offset.Y += 32;
                }
            }
        }

        /// <summary>
        /// Returns the first hovered squad button, or -1 when the mouse is over none.
        /// </summary>
        private int FindHoverSquad()
        {
            for (int i=0;i<squadButtons.Length;i++)
            {
                if (squadButtons[i].IsHovering)
                    return i;
            }
            return -1;
        }
        /// <summary>
        /// Click handler shared by all squad buttons. It finds the clicked button by hover state
        /// and ignores the event if nothing is hovered.
        /// </summary>
        private void OnSelectSquad(object sender, EventArgs e)
        {
            int sel = FindHoverSquad();
            if (sel < 0)
                return;
            Assets.screenManager.audiomanager.PlaySound("pageturn");
            selectedIndex = sel;
            DoUpgradeableAnimation();
        }
        /// <summary>
        /// Plays the chime once through the first upgradeable, then starts every item's animation.
        /// It does nothing when nothing is selected or the selected mode has no upgradeables.
        /// </summary>
        private void DoUpgradeableAnimation()
        {
            if (selectedIndex < 0)
                return;
            if (player.controlmodes[selectedIndex].Upgradeables == null)
                return;
            if (player.controlmodes[selectedIndex].Upgradeables.Length <= 0)
                return; //Not viable, abort
            player.controlmodes[selectedIndex].Upgradeables[0].DoAnimationChime();
            for (int i=0;i< player.controlmodes[selectedIndex].Upgradeables.Length;i++)
            {
                player.controlmodes[selectedIndex].Upgradeables[i].DoAnimation();
            }
        }

        /// <summary>
        /// Searches forward from the entry after `startIndex` for a mode with upgrade points,
        /// wrapping round. With 4 modes and `startIndex` 3, the start wraps to 0. If only mode 1
        /// has points and `startIndex` is 1, the first loop checks 2 and 3, and the second finds 1
        /// itself. It returns -1 when no mode has points.
        /// </summary>
        private int GetNextAvailableItem(int startIndex)
        {
            startIndex++;
            if (startIndex>player.controlmodes.Length-1)
                startIndex=0;
            for (int i = startIndex; i < player.controlmodes.Length; i++)
            {
                if (player.controlmodes[i].AvailableUpgradePoints>0)
                    return i;
            }
            for (int i = 0; i < player.controlmodes.Length; i++)
            {
                if (player.controlmodes[i].AvailableUpgradePoints > 0)
                    return i;
            }

            return -1; //Nothing found
        }

        /// <summary>
        /// Used by the Done button and by Esc, F4 and failed Left/Right presses.
        /// </summary>
        private void OnDoneButton(object sender, EventArgs e)
        {
            Assets.screenManager.audiomanager.PlaySound("whoosh");
            ExitScreen();
        }


        private void OnNextButton(object sender, EventArgs e)
        {
            DoNextButton();
        }

        /// <summary>
        /// Shared by the Next button and the Left/Right keys. It applies the same visibility test
        /// as drawing, so a hidden Next button cannot act through the keyboard either. It returns
        /// false when nothing happens, which `UpdateInput` treats as a reason to close.
        /// </summary>
        private bool DoNextButton()
        {
            //Can we even see this button?
            if (!ShouldDrawUpgradeButton())
                return false;
            int sel = GetNextAvailableItem(selectedIndex);
            if (sel < 0)
                return false;
            Assets.screenManager.audiomanager.PlaySound("pageturn");
            selectedIndex = sel;
            DoUpgradeableAnimation();
            return true;
        }
        /// <summary>
        /// Shows Next whenever moving elsewhere can reach points. With no mode holding points it is
        /// hidden. With exactly one such mode it shows only if that mode is not the selected one,
        /// since Next would land back on it. With two or more it always shows.
        /// </summary>
        private bool ShouldDrawUpgradeButton()
        {
            if (UpgradesAvailable() <= 0)
                return false;

            //Only draw the 'next' arrows under certain conditions
            if (UpgradesAvailable()<=1)
            {
                //One or less available upgradable items
                if (player.controlmodes[selectedIndex].AvailableUpgradePoints<=0)
                    return true;

                if (player.controlmodes[selectedIndex].AvailableUpgradePoints > 0)
                    return false;
            }
            return true;
        }
        /// <summary>
        /// Counts modes that have points, not the total of points: modes holding 3, 0 and 1 points
        /// give 2.
        /// </summary>
        private int UpgradesAvailable()
        {
            int count = 0;
            for (int i = 0; i < player.controlmodes.Length; i++)
            {
                if (player.controlmodes[i].AvailableUpgradePoints > 0)
                    count++;
            }
            return count;
        }

        /// <summary>
        /// Order matters here: base buttons and squad buttons first, then keyboard shortcuts, then
        /// the selected mode's upgradeables, then the hover test. The upgradeables therefore see
        /// the selection as changed by this tick.
        /// </summary>
        public override void UpdateInput(float elapsedTime, InputManager inputManager)
        {
            base.UpdateInput(elapsedTime, inputManager);
            for (int i = 0; i < squadButtons.Length; i++)
            {
                squadButtons[i].UpdateInput(elapsedTime, inputManager);
            }

            //Perform arrow left/right shortcuts for the 'next vet' button
            if (inputManager.PressLeft || inputManager.PressRight)
            {
                // A press with nowhere to go closes the screen.
                if (!DoNextButton())
                {
                    //Unsuccessful, close the window?
                    OnDoneButton(null, null);
                }
            }

            // Up and Down wrap. With 4 squads, Down at 3 goes to 0 and Up at 0 goes to 3. Home and
            // End jump to the ends. Each change restarts the upgradeable animation.
            if (inputManager.PressDown)
            {
                if (selectedIndex < squadButtons.Length - 1)
                    selectedIndex += 1;
                else
                    selectedIndex = 0;
                Assets.screenManager.audiomanager.PlaySound("clicktiny");
                DoUpgradeableAnimation();
            }
            else if (inputManager.PressUp)
            {
                if (selectedIndex > 0)
                    selectedIndex -= 1;
                else
                    selectedIndex = squadButtons.Length - 1;
                Assets.screenManager.audiomanager.PlaySound("clicktiny");
                DoUpgradeableAnimation();
            }
            else if (inputManager.PressHome)
            {
                selectedIndex = 0;
                DoUpgradeableAnimation();
            }
            else if (inputManager.PressEnd)
            {
                selectedIndex = squadButtons.Length - 1;
                DoUpgradeableAnimation();
            }
            if (inputManager.PressEsc || inputManager.PressF4)
                OnDoneButton(null, null);

            UpdateUpgradesInput(elapsedTime, inputManager);
            UpdateMissionCountHover(inputManager);
        }
        /// <summary>
        /// Only the selected mode's upgradeables get input, so hidden modes' items cannot react to
        /// clicks.
        /// </summary>
        private void UpdateUpgradesInput(float elapsedTime, InputManager inputmanager)
        {
            if (selectedIndex < 0)
                return;
            if (player.controlmodes[selectedIndex].Upgradeables != null)
            {
                for (int i = 0; i < player.controlmodes[selectedIndex].Upgradeables.Length; i++)
                {
                    player.controlmodes[selectedIndex].Upgradeables[i].UpdateInput(elapsedTime, inputmanager);
                }
            }
        }

        /// <summary>
        /// The box spans X from `leftTopCorner.X` + 190 to + 390 and Y from +40 to +60, with edges
        /// excluded. It uses the unslid anchor, so it ignores the panel's slide-in offset.
        /// </summary>
        private void UpdateMissionCountHover(InputManager inputManager)
        {
            if (selectedIndex<0)
            {
                missionCountHover = false;
                return;
            }
            //The hover box for mission count is -100 ~ +100 wide and 40~60 tall
            int mouseX = inputManager.MousePos.X, mouseY = inputManager.MousePos.Y;
            if (mouseY>leftTopCorner.Y+40 && mouseY<leftTopCorner.Y+60 && mouseX>leftTopCorner.X+290-100 && mouseX<leftTopCorner.X + 290 + 100)
                missionCountHover = true;
            else
                missionCountHover = false;
        }
        /// <summary>
        /// Draw order sets layering: fade, squad list, detail panel, Done/Next, veterancy tooltip,
        /// then the title block on top. The fade is black at alpha 212, scaled by `Transition`.
        /// </summary>
        public override void Draw(float elapsedTime)
        {
            //Darken/Lighten screen, depending on active state
            Color fadeColor = Helpers.fadeColor(new Color(0, 0, 0, 212), Transition);
            ScreenManager.drawmanager.DrawFade(fadeColor);

            DrawSquadButtons(elapsedTime);

            DrawUpgradePanel(selectedIndex);

            DrawExitButton();

            if (missionCountHover && selectedIndex >= 0)
            {
                // A count of zero shows no tooltip even while hovering.
                int count = player.controlmodes[selectedIndex].MissionCount;
                if (count > 0)
                    Assets.screenManager.drawmanager.DrawTooltip("Mission veterancy: " + count);
            }

            //CREDIT BLOCK
            Vector2 titlePos = Helpers.GetScreenCenter() + new Vector2(-440, -305);
            titlePos.Y += Helpers.PopLerp(-200, 20, 0, Transition);
            Assets.screenManager.drawmanager.Draw(Sprites.menu.nuevosCrest, titlePos, Color.White);
            titlePos.X += 40;
            Assets.screenManager.drawmanager.DrawString(Assets.Fonts.fette054, "MERCENARY ROSTER", titlePos + new Vector2(2, 2), Color.Black, 0, TextAlign.leftCenter, 1.4f);
            Assets.screenManager.drawmanager.DrawString(Assets.Fonts.fette054, "MERCENARY ROSTER", titlePos, new Color(224, 224, 224), 0, TextAlign.leftCenter, 1.4f);

            titlePos.Y -= 5;
            titlePos.X += 700;
            Assets.screenManager.drawmanager.DrawString(Assets.Fonts.dustismoi018, "Nuevos Aires Dept.", titlePos, new Color(212, 212, 212), 0, TextAlign.leftCenter, 0.6f);
            titlePos.Y += 20;
            Assets.screenManager.drawmanager.DrawString(Assets.Fonts.dustismoi018, "of Hearts & Minds", titlePos, new Color(212, 212, 212), 0, TextAlign.leftCenter, 0.6f);
        }

        /// <summary>
        /// Draw the Done and Next buttons.
        /// </summary>
        private void DrawExitButton()
        {
            Vector2 buttonOffset = new Vector2(0, 0);
            // Both buttons share one vertical slide offset driven by `Transition`.
            buttonOffset.Y += Helpers.PopLerp(200, -30, 0, Transition);
            for (int i=0;i<menubuttons.Length;i++)
            {
                //Always draw the back button
                if (i == 0)
                    menubuttons[i].Draw(buttonOffset, 1f);
                //Only draw the next button if we have upgrades available
                else if (ShouldDrawUpgradeButton())
                    menubuttons[i].Draw(buttonOffset, 1f);
            }            
        }
        /// <summary>
        /// The test uses strict comparisons, so a mouse exactly on an edge counts as outside.
        /// </summary>
        private bool MouseInCoords(float topLeftX, float topLeftY, int width, int height)
        {
            int mouseX = Assets.screenManager.inputmanager.MousePos.X;
            int mouseY = Assets.screenManager.inputmanager.MousePos.Y;
            if (mouseX>topLeftX && mouseX<topLeftX+width && mouseY>topLeftY && mouseY<topLeftY+height)
                return true;
            return false;
        }

        /// <summary>
        /// While `Transition` is below 1, the panel is shifted by `xOffset`. The same offset is
        /// passed to `DrawUpgradeButtons` so the points text and upgradeables slide with the paper.
        /// The hover boxes use the shifted `topLeft`.
        /// </summary>
        private void DrawUpgradePanel(int index)
        {
            if (index < 0)
                return;
            if (selectedIndex<0)
                return;
            Vector2 topLeft = new Vector2(leftTopCorner.X, leftTopCorner.Y);
            float xOffset = 0;
            if (Transition < 1.0f)
            {
                xOffset = Helpers.PopLerp(Constants.optionsData.VideoWidth - (int)leftTopCorner.X, -40, 0, Transition);
                topLeft.X += xOffset;
            }
            this.ScreenManager.drawmanager.DrawPaper(topLeft.X, topLeft.Y, PANELWIDTH, PANELHEIGHT, Constants.PAPERCOLOR);
            //Draw the portrait
            if (player.controlmodes[index].AssociatedGoodie.PhotoImage!=null)
            {

                this.ScreenManager.drawmanager.DrawPhoto(topLeft + new Vector2(14, 70), player.controlmodes[index].AssociatedGoodie.PhotoImage);
            }
            Vector2 squadPos = topLeft + new Vector2(290, 24);
            int missionCount = player.controlmodes[index].MissionCount;
            Assets.screenManager.drawmanager.DrawMissionStars(squadPos + new Vector2(0, 25), missionCount, Color.Black, false);
            //Find out if the mouse is hovering over that
            if (MouseInCoords(topLeft.X + 290, topLeft.Y + 16, 250, 20) && Assets.screenManager.IsTopScreen(this))
            {
                int xp = player.controlmodes[selectedIndex].Xp;
                int myLevel = player.controlmodes[selectedIndex].Level;
                // The milestone index is level minus one, floored at 0, so levels 0 and 1 both
                // read entry 0.
                int nextlvl = Constants.LEVELMILESTONES[Math.Max(myLevel - 1, 0)];
                string strXP = string.Format("XP: {0}", xp);
                string strNext = string.Format("Next Level: {0}", nextlvl);
                Assets.screenManager.drawmanager.DrawTooltip(strXP, strNext);
            }
            // The squad-name box left of the level text. A left click there while it is hovered
            // pushes the rename screen, with `OnRenameDone` as callback.
            if (MouseInCoords(topLeft.X + 35, topLeft.Y + 16, 250, 20) && Assets.screenManager.IsTopScreen(this))
            {
                Assets.screenManager.drawmanager.DrawTooltip("Left-click", "to rename.");
                if (Assets.screenManager.inputmanager.MouseLeftClick)
                {
                    string goodieName = player.controlmodes[selectedIndex].AssociatedGoodie.shortname;
                    string prompt = string.Format("Name of {0} team:", goodieName);
                    ScreenManager.AddScreen(new NameCustomizer(prompt, OnRenameDone));
                    Assets.screenManager.audiomanager.PlaySound("clicktiny");
                }
            }
            //Squad Name
            string squadName = player.controlmodes[index].SquadName;
            ScreenManager.drawmanager.DrawString(Assets.Fonts.veteran027, squadName, squadPos + new Vector2(-10, 0), Color.Black, 0, TextAlign.RightCenter, 0.65f);

            //Level
            string levelText = string.Format("Level {0} {1}", player.controlmodes[index].Level, player.controlmodes[index].Name);
            ScreenManager.drawmanager.DrawString(Assets.Fonts.veteran018, levelText, squadPos + new Vector2(10, 0), new Color(0, 0, 0, 160), 0, TextAlign.leftCenter, 0.6f);


            DrawUpgradeButtons(index, xOffset);


            // The upgrade text is bottom-aligned to Y + 525, with 18 pixels per line. Three lines
            // start at +471 and are drawn at +471, +489 and +507.
            string[] verbiage = player.controlmodes[index].GetUpgradeText();
            if (verbiage != null)
            {
                int ySpace = 18;
                Vector2 offset = topLeft + new Vector2(290, 525);
                offset.Y -= verbiage.Length * ySpace;
                for (int i = 0; i < verbiage.Length; i++)
                {
                    Assets.screenManager.drawmanager.DrawString(Assets.Fonts.veteran018, verbiage[i], offset, new Color(0, 0, 0, 192), 0, TextAlign.CenterTop, 0.6f);
                    offset.Y += ySpace;
                }
            }
        }

        /// <summary>
        /// Applies the typed name to whichever mode is selected when the callback runs. A null
        /// argument, a null string or no selection leaves names unchanged.
        /// </summary>
        private void OnRenameDone(object sender, GenericArgs e)
        {
            if (e == null)
                return;
            if (e.string01 == null)
                return;
            if (selectedIndex < 0)
                return;
            string newName = e.string01;
            Assets.screenManager.audiomanager.PlaySound("signature");
            player.controlmodes[selectedIndex].SetSquadName(newName);
        }

        /// <summary>
        /// Writes a killed-in-action notice for the squad at `index` below the panel area, shifted
        /// horizontally by `offset`.
        /// </summary>
        private void DrawDeathMessage(int index, float offset)
        {
            Vector2 msgPos = leftTopCorner + new Vector2(290, 400);
            msgPos.X += offset;
            string deathMsg = string.Format("{0} K.I.A.", player.controlmodes[index].SquadName);
            ScreenManager.drawmanager.DrawString(Assets.Fonts.veteran027, deathMsg, msgPos, Color.Black, 0, TextAlign.CenterCenter, 0.65f);
            msgPos.Y += 50;
            ScreenManager.drawmanager.DrawString(Assets.Fonts.veteran027, "Reserve replacements arrive", msgPos, Color.Black, 0, TextAlign.CenterCenter, 0.65f);
            msgPos.Y += 25;
            ScreenManager.drawmanager.DrawString(Assets.Fonts.veteran027, "within fourteen (14) days.", msgPos, Color.Black, 0, TextAlign.CenterCenter, 0.65f);
        }
        /// <summary>
        /// The points line is centered at `leftTopCorner` + (290, 383). The number is placed half
        /// the label's measured width plus 8 to its right, so it follows the centered label's right
        /// end.
        /// </summary>
        private void DrawUpgradeButtons(int index, float offset)
        {
            Vector2 buttonPos = leftTopCorner + new Vector2(290, 383);
            buttonPos.X += offset;
            if (player.controlmodes[index].AvailableUpgradePoints > 0)
            {
                string pointsText = player.controlmodes[index].AvailableUpgradePoints.ToString();
                string availableUpgradesTextString = string.Format("Available {0} upgrade points:", player.controlmodes[index].AssociatedGoodie.shortname);
                ScreenManager.drawmanager.DrawString(Assets.Fonts.veteran018, availableUpgradesTextString, buttonPos, Color.Black, 0, TextAlign.CenterCenter, 0.6f);
                float textLength = Assets.screenManager.drawmanager.GetStringWidth(availableUpgradesTextString, Assets.Fonts.veteran018, 0.6f);
                // The number alternates between opaque and alpha 160 as `worldTimer` times 3 moves
                // between even and odd whole values, switching every third of a timer unit.
                Color numberColor = ((int)(Constants.worldTimer * 3) % 2 == 0) ? Color.Black : new Color(0, 0, 0, 160);
                ScreenManager.drawmanager.DrawString(Assets.Fonts.veteran018, pointsText, buttonPos + new Vector2(textLength / 2 + 8, 0), numberColor, 0, TextAlign.leftCenter, 0.6f);
            }
            if (player.controlmodes[index].Upgradeables != null)
            {
                for (int i = 0; i < player.controlmodes[index].Upgradeables.Length; i++)
                {
                    player.controlmodes[index].Upgradeables[i].Draw(offset);
                }
            }
        }
        /// <summary>
        /// All squad rows slide in together horizontally with `Transition`. The button body is
        /// drawn before its icon, name and plus marker so they appear on top.
        /// </summary>
        private void DrawSquadButtons(float elapsedTime)
        {
            if (squadButtons == null)
                return;
            Vector2 slideOffset = new Vector2(0, 0);
            slideOffset.X = Helpers.PopLerp(-300, 30, 0, Transition);
            for (int i = 0; i < squadButtons.Length; i++)
            {
                squadButtons[i].Draw(slideOffset, 1f);
                DrawSquadButton(i, slideOffset);
            }
        }
        private void DrawSquadButton(int index, Vector2 buttonOffset)
        {
            // Text and icon tint blend from `UICOLOR` toward `UI_BUTTONIDLE` as the button's hover
            // transition rises.
            Color baseColor = Helpers.Lerp(Constants.UICOLOR, Constants.UI_BUTTONIDLE, squadButtons[index].HoverTransition);
            // `PositionX` is treated as the button's center, since half the width is subtracted
            // below. With width 350 the left edge is X-175, the icon X-150, the name X-131 and the
            // plus marker X+151.
            Vector2 baseLoc = new Vector2(squadButtons[index].PositionX, squadButtons[index].PositionY);
            baseLoc += buttonOffset;
            if (selectedIndex == index)
            {
                // A pulsing marker sits just outside the left edge of the selected row (half width
                // + 2 to the left). Its arrow is drawn rotated by 3.14, roughly a half turn.
                Vector2 arrowPos = baseLoc + new Vector2(squadButtons[index].Width / -2 - 2, 0);
                arrowPos.X += Helpers.Pulse(2, 8);
                Assets.screenManager.drawmanager.Draw(Sprites.menu.circle24, arrowPos, Color.Black);
                Assets.screenManager.drawmanager.Draw(Sprites.menu.circle24, arrowPos, Constants.UICOLOR, 0, 0.9f);
                Assets.screenManager.drawmanager.Draw(Sprites.menu.arrow, arrowPos, Color.Black, 3.14f, 0.8f);
            }
            string squadName = player.controlmodes[index].SquadName;
            baseLoc.X -= squadButtons[index].Width / 2;
            baseLoc.X += 25;
            // A mode without an associated goodie gets no icon, but its name and plus marker are
            // still drawn.
            if (player.controlmodes[index].AssociatedGoodie!=null)
            {
                ScreenManager.drawmanager.Draw(player.controlmodes[index].AssociatedGoodie.iconimage, baseLoc, baseColor); //Icon
            }
            baseLoc.X += 19;
            ScreenManager.drawmanager.DrawString(Assets.Fonts.accid027, squadName, baseLoc+new Vector2(0,-5), baseColor, 0, TextAlign.leftCenter, 0.9f);
            if (player.controlmodes[index].AvailableUpgradePoints>0)
            {
                //Draw the plus button if we have points left to distribute
                baseLoc.X += 282;
                Assets.screenManager.drawmanager.Draw(Sprites.menu.checkbox28Frame, baseLoc, Color.White);
                Assets.screenManager.drawmanager.Draw(Sprites.menu.checkbox28Button, baseLoc, Constants.UI_BUTTONIDLE);
                Assets.screenManager.drawmanager.Draw(Sprites.menu.plusButton, baseLoc, Constants.UICOLOR);
            }
        }
        /// <summary>
        /// Only the selected mode's upgradeables draw cursors, which matches the input routing in
        /// `UpdateUpgradesInput`.
        /// </summary>
        public override void DrawMouseCursor(float elapsedTime)
        {
            if (selectedIndex < 0)
                return;
            if (player.controlmodes[selectedIndex].Upgradeables != null)
            {
                for (int i = 0; i < player.controlmodes[selectedIndex].Upgradeables.Length; i++)
                {
                    player.controlmodes[selectedIndex].Upgradeables[i].DrawMouseCursor();
                }
            }
        }
    }
}
