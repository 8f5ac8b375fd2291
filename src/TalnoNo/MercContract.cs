/*
 * Shows a mercenary contract for one goodie, lets the player rename the squad and sign, then gives
 * the goodie to the player and closes. A state field drives the flow. In normal, the screen takes
 * input and adds the help entry once; signing, started by the sign button or by Enter, Esc or
 * Space, animates the signature. Waiting then pauses for WAITTIME, and done gives the item, plays
 * a fanfare and exits. Rename opens NameCustomizer, whose result replaces the squad name.
 */
using SFML.Graphics;
namespace TalnoNo
{
    internal class MercContract : MenuScreen
    {
        private enum MercContractState
        {
            normal,
            signing,
            waiting,
            done
        }

        private const int MAXCONTRACTS = 8;
        // sign button
        private const int HIREWIDTH = 250;
        private const int HIREHEIGHT = 70;
        // contract panel
        private const int PANELWIDTH = 600;
        private const int PANELHEIGHT = 600;
        // done signing, before squidie window appears
        private const float WAITTIME = 0.4f;
        // this goodie is given to player
        private Goodie goodie;
        private Player player;
        // 7, 6, etc
        private int contractNumber;
        private float signatureTransition;
        // amount of time each state state occurs (usually time for sound effect)
        private float stateTransition;
        private HelpSystem helpSystem;
        // signing, waiting, done
        private MercContractState mercContractState;
        // only want to show this when the state is done, doesn't make sense otherwise
        private bool hasShownHelp;

        public MercContract(Goodie item, Player plyr)
        {
            transitionOnTime = 0.2f; // this has to be fast to match menu music speed
            transitionOffTime = 0.15f;
            player = plyr;
            // With 2 goodies already owned, contractNumber is 8 - 2 = 6, which DrawDescription
            // shows as "Contract 5 of 7".
            contractNumber = MAXCONTRACTS - plyr.GetGoodieAmount();
            // A generated squad name is set before the contract is shown, so it has a name even if
            // the player never renames it.
            item.SetSquadName(Assets.screenManager.namegenerator.GenerateSquadName());
            goodie = item;
            Vector2 center = Helpers.GetScreenCenter();
            // Button order matters: index 0 is rename and index 1 is sign, and DrawDescription
            // reads hover state by these indexes.
            MenuButton rename = new MenuButton((int)center.X, (int)center.Y + 115, 280, 30, OnRename);
            MenuButton sign = new MenuButton((int)center.X, (int)center.Y + 235, HIREWIDTH, HIREHEIGHT, OnSign);
            menuButtons = new MenuButton[] { rename, sign };
            helpSystem = new HelpSystem();
        }

        private void OnRename(object sender, System.EventArgs e)
        {
            Assets.screenManager.audiomanager.PlaySound("pageturn");
            string displayTitle = string.Format("Name of {0} team:", goodie.shortname);
            this.ScreenManager.AddScreen(new NameCustomizer(displayTitle, OnRenameDone, null));
        }

        private void OnRenameDone(object sender, GenericArgs e)
        {
            // Both null checks leave the current name unchanged when no result comes back.
            // NameCustomizer raises its event only with a trimmed, non-empty string.
            if (e == null)
            {
                return;
            }
            if (e.string01 == null)
            {
                return;
            }
            Assets.screenManager.audiomanager.PlaySound("signature");
            goodie.SetSquadName(e.string01);
        }

        private void OnSign(object sender, System.EventArgs e)
        {
            // This is reachable only in the normal state, because the key check and
            // base.UpdateInput, which runs the buttons, are both skipped once signing starts.
            mercContractState = MercContractState.signing;
            Assets.screenManager.audiomanager.PlaySound("signature");
        }

        public override void UpdateInput(float elapsedTime, InputManager inputManager)
        {
            // state transition
            if (mercContractState == MercContractState.signing)
            {
                // Both timers start at 0 and advance at the same rate, so the signature animation
                // is full exactly when the state moves on to waiting.
                stateTransition = Helpers.Clamp(stateTransition + Helpers.GetDelta(elapsedTime, Constants.GAME_SIGNATURETIME));
                signatureTransition = Helpers.Clamp(signatureTransition + Helpers.GetDelta(elapsedTime, Constants.GAME_SIGNATURETIME));
                if (stateTransition >= 1f)
                {
                    stateTransition = 0f;
                    mercContractState = MercContractState.waiting;
                }
            }
            // done signing. Wait for a bit to show dialogue.
            else if (mercContractState == MercContractState.waiting)
            {
                stateTransition = Helpers.Clamp(stateTransition + Helpers.GetDelta(elapsedTime, WAITTIME));
                if (stateTransition >= 1f)
                {
                    stateTransition = 0f;
                    // done has no branch here, so GiveItem and ExitScreen run once, and later
                    // frames do nothing while the screen leaves.
                    mercContractState = MercContractState.done;
                    GiveItem();
                    Assets.screenManager.audiomanager.PlaySound("fanfareitem");
                    ExitScreen();
                }
            }
            else if (mercContractState == MercContractState.normal)
            {
                helpSystem.UpdateInput(elapsedTime, inputManager, player);
                // Enter, Esc and Space all sign. The return skips the help and button updates for
                // that frame.
                if (inputManager.PressEnter || inputManager.PressEsc || inputManager.PressSpacebar)
                {
                    OnSign(null, null);
                    return;
                }
                // show help first
                if (!hasShownHelp)
                {
                    // The flag is set before the help is added, so the goodie's help entry is
                    // added only once.
                    hasShownHelp = true;
                    helpSystem.AddItem(goodie.Name, goodie.ZedpediaString, player);
                }
                base.UpdateInput(elapsedTime, inputManager);
            }
        }

        private void GiveItem()
        {
            if (player == null)
            {
                return;
            }
            // The purchase uses the current squad name, so a rename made before signing is what
            // the player receives and what goes into the log.
            goodie.OnPurchase(goodie.SquadName, player);
            // add this squad to the player log
            string log = string.Format("NEW MERCENARY CONTRACT:\n{0} ({1})\n\n", goodie.SquadName, goodie.Name);
            player.AddLog(log);
        }

        public override void Draw(float elapsedTime)
        {
            // veil effect (transparency fade screen)
            this.ScreenManager.drawmanager.DrawFade(Helpers.fadeColor(new Color(0, 0, 0, 212), Transition));
            DrawDescription();
            helpSystem.Draw();
        }
        /// <summary>
        /// draw panel like attack description but with signatures
        /// </summary>
        private void DrawDescription()
        {
            Vector2 center = Helpers.GetScreenCenter();
            // start side of window and go down to center
            Vector2 pos = center + new Vector2(0 - PANELWIDTH / 2, 0 - PANELHEIGHT / 2 - 10);
            // negative if we have to travel to the right side of the screen before screenwrapping to start
            int offscreenWidth = Constants.optionsData.VideoWidth - (int)pos.X;
            Vector2 displacement = new Vector2(0f, 0f);
            // The panel slides in from the right: at Transition 0 it is shifted by offscreenWidth,
            // putting its left edge at the screen's right edge. With a width of 1024 and centre
            // 512, pos.X is 212 and the shift starts at 812.
            displacement.X = Helpers.Lerp(offscreenWidth, 0f, Transition);
            pos += displacement;
            this.ScreenManager.drawmanager.DrawPaper(pos.X, pos.Y, PANELWIDTH, PANELHEIGHT, Constants.PAPERCOLOR);
            // title text
            Vector2 textPos = pos + new Vector2(PANELWIDTH / 2, 14);
            this.ScreenManager.drawmanager.DrawString(Assets.Fonts.din018, "NUEVOS AIRES MERCENARY CONTRACT", textPos, new Color(0, 0, 0, 160), 0f, TextAlign.CenterTop, 0.6f);
            textPos.Y += 20f;
            this.ScreenManager.drawmanager.DrawString(Assets.Fonts.dustismoi027, "Department of Hearts & Minds", textPos, new Color(0, 0, 0, 96), 0f, TextAlign.CenterTop, 0.7f);
            textPos.Y += 27f;
            // Both numbers are shown one lower, so contract 6 of 8 reads as 5 of 7.
            string contractName = string.Format("Contract {0} of {1}", contractNumber - 1, MAXCONTRACTS - 1);
            this.ScreenManager.drawmanager.DrawString(Assets.Fonts.dustismoi015, contractName, textPos, new Color(0, 0, 0, 96), 0f, TextAlign.CenterTop, 0.5f);
            // photo
            int photoOffsetY = 85;
            if (goodie.PhotoImage != null)
            {
                this.ScreenManager.drawmanager.DrawPhoto(pos + new Vector2(24, photoOffsetY), goodie.PhotoImage);
            }
            // name
            Vector2 namePos = pos + new Vector2(300, 315);
            string showString = goodie.SquadName;
            // outline only works for ints, so shadow instead
            this.ScreenManager.drawmanager.DrawString(Assets.Fonts.fette027, showString, namePos + new Vector2(3f, 3f), Color.Black, 0f, TextAlign.CenterTop, 0.9f);
            this.ScreenManager.drawmanager.DrawStringOutline(Assets.Fonts.fette027, showString, namePos, Constants.UICOLOR, Color.Black, 0f, TextAlign.CenterTop, 0.9f);
            // description
            Vector2 descriptionPos = (pos + new Vector2(300f, 375f));
            descriptionPos.Y += 15f;
            this.ScreenManager.drawmanager.DrawString(Assets.Fonts.veteran018, goodie.Description, descriptionPos, Color.Black, 0f, TextAlign.CenterTop, 0.6f);
            descriptionPos.Y += 23f;
            // The rename prompt, coloured by the rename button's hover, is shown only before
            // signing starts.
            if (mercContractState == MercContractState.normal)
            {
                Color clickHereColor = menuButtons[0].IsHovering ? new Color(0, 144, 255) : new Color(0, 0, 0, 96);
                float scaleFactor = menuButtons[0].IsHovering ? 0.6f : 0.57f;
                this.ScreenManager.drawmanager.DrawString(Assets.Fonts.din018, "CLICK HERE TO RENAME", descriptionPos, clickHereColor, 0f, TextAlign.CenterTop, scaleFactor);
            }
            descriptionPos.Y += 45f;
            this.ScreenManager.drawmanager.DrawString(Assets.Fonts.veteran018, "IN WITNESS WHEREOF, the parties hereto have executed", descriptionPos, Color.Black, 0f, TextAlign.CenterTop, 0.6f);
            descriptionPos.Y += 20f;
            this.ScreenManager.drawmanager.DrawString(Assets.Fonts.veteran018, "this Contract to the Agreement for mercenary services.", descriptionPos, Color.Black, 0f, TextAlign.CenterTop, 0.6f);
            // signature area
            Vector2 signaturePos = new Vector2(menubuttons[1].PositionX, menubuttons[1].PositionY) + new Vector2(-125, -35);
            signaturePos += displacement;
            // signatureTransition drives the drawn signature, which advances only during the
            // signing state.
            this.ScreenManager.drawmanager.DrawSignatureLine(signaturePos, menuButtons[1].IsHovering, signatureTransition, Transition, player.Name);
            // tooltip text for signing button
            if (menuButtons[1].IsHovering && mercContractState == MercContractState.normal)
            {
                this.ScreenManager.drawmanager.DrawTooltip(new string[] { "Add this mercenary", "to your roster." });
            }
        }
    }
}
