using System;
using SFML.Graphics;
using SFML.Window;

namespace TalnoNo
{
    /// <summary>
    /// Research store screen that lays out eight upgrade tiles in a 4-by-2 grid around screen
    /// centre, plus a DONE button. Each frame it forwards input to every tile, plays a tick when
    /// the hovered tile changes, and closes on Esc or DONE. Closing also clears the player's
    /// new-upgrade alerts. Draw fades the background, shows the scientist count and a header, then
    /// draws all tiles and the button shifted by one shared slide-in offset.
    /// </summary>
    class StoreScreen : Screen
    {
        const int ITEMWIDTH = 240;
        const int ITEMHEIGHT = 280;
        const int ITEMGAP = 12;

        Player ownerPlayer;
        Purchaseable[] purchaseables;
        MenuButton doneButton;

        /// <summary>
        /// Index of the last tile that was hovered. It starts at 0, so hovering the first tile
        /// before any other plays no tick.
        /// </summary>
        int lastItem;
        
        public StoreScreen(Player player)
        {
            transitionOnTime = 0.4f;
            transitionOffTime = 0.2f;

            ownerPlayer = player;
            
            Point screenCenter = new Point((int)Helpers.GetScreenCenter().X, (int)Helpers.GetScreenCenter().Y);

            // Centres the row. Four 240-wide tiles plus three 12-pixel gaps span 996 pixels, and 2
            // * 240 + 18 = 498 is half of that. With centre X 640 the columns start at 142, 394,
            // 646 and 898.
            int activeX = screenCenter.X - ITEMWIDTH * 2 - 18;
            // The first row's top is 130 pixels higher than a vertically centred tile. The second
            // row starts ITEMHEIGHT + ITEMGAP = 292 pixels lower.
            int activeY = screenCenter.Y - ITEMHEIGHT / 2 - 130;

            Purchaseable shuttle = new PU_HeliCapacity ();
            shuttle.SetSize (activeX, activeY, ITEMWIDTH, ITEMHEIGHT, player);
            activeX += ITEMWIDTH + ITEMGAP;
            Purchaseable llamas = new PU_LlamaCapacity ();
            llamas.SetSize (activeX, activeY, ITEMWIDTH, ITEMHEIGHT, player);
            activeX += ITEMWIDTH + ITEMGAP;

            Purchaseable barrage = new PU_Barrage ();
            barrage.SetSize (activeX, activeY, ITEMWIDTH, ITEMHEIGHT, player);
            activeX += ITEMWIDTH + ITEMGAP;
            Purchaseable elephant = new PU_Elephantbird ();
            elephant.SetSize (activeX, activeY, ITEMWIDTH, ITEMHEIGHT, player);

            activeX = screenCenter.X - ITEMWIDTH * 2 - 18;
            activeY += ITEMHEIGHT + ITEMGAP;

            Purchaseable speedup = new PU_XpBonus ();
            speedup.SetSize (activeX, activeY, ITEMWIDTH, ITEMHEIGHT, player);
            activeX += ITEMWIDTH + ITEMGAP;
            Purchaseable bird = new PU_Catbird ();
            bird.SetSize (activeX, activeY, ITEMWIDTH, ITEMHEIGHT, player);
            activeX += ITEMWIDTH + ITEMGAP;

            Purchaseable kraken = new PU_Kraken ();
            kraken.SetSize (activeX, activeY, ITEMWIDTH, ITEMHEIGHT, player);
            activeX += ITEMWIDTH + ITEMGAP;
            Purchaseable boots = new PU_SpeedBoots ();
            boots.SetSize (activeX, activeY, ITEMWIDTH, ITEMHEIGHT, player);

            purchaseables = new Purchaseable[] { shuttle, llamas, barrage, elephant, speedup, bird, kraken, boots };

            // Runs after every SetSize, because tile initialisation can wrap text to the tile
            // width and read the player.
            for (int i = 0; i < purchaseables.Length; i++) {
                purchaseables [i].Initialize ();
            }

            // DONE is placed 333 pixels below centre but never closer than 25 pixels to the
            // bottom. With a 720 video, 360 + 333 = 693 stays below 695, so 693 is used.
            int doneButtonY = Constants.optionsData.VideoHeight / 2 + (225 + 108);
            doneButtonY = Math.Min (Constants.optionsData.VideoHeight - 25, doneButtonY);

            doneButton = new MenuButton(Constants.optionsData.VideoWidth / 2, doneButtonY, 350, 50, OnClickDone);
            doneButton.name = "DONE";
        }

        public void OnClickDone(object sender, EventArgs e)
        {
            Assets.screenManager.audiomanager.PlaySound ("whoosh");

            this.ExitScreen();

            // The alerts are cleared only when the store closes, so "New!" badges stay visible for
            // the whole visit.
            ownerPlayer.newUpgradeAlert.Clear ();
        }

        public override void UpdateInput(float elapsedTime, InputManager inputManager)
        {
            for (int i = 0; i < purchaseables.Length; i++) {
                purchaseables [i].UpdateInput (elapsedTime, inputManager);

                // Plays the tick only when a different tile becomes hovered. Moving off a tile and
                // back onto it stays silent.
                if (purchaseables [i].isHovering && lastItem != i)
                {
                    lastItem = i;

                    Assets.screenManager.audiomanager.PlaySound ("clicktiny");
                }
            }

            if (inputManager.PressEsc)
            {
                // Esc closes the store the same way as DONE, with null sender and args.
                OnClickDone(null, null);
            }

            doneButton.UpdateInput (elapsedTime, inputManager);
        }

        public override void Draw(float elapsedTime)
        {
            // The backdrop darkens from clear to alpha 224 as the screen opens.
            Color fadeColor = Helpers.Lerp (new Color (0, 0, 0, 0), new Color (0, 0, 0, 224), Transition);

            Assets.screenManager.drawmanager.DrawFade (fadeColor);
            Assets.screenManager.drawmanager.DrawScientists (ownerPlayer.Scientists);

            Vector2 slideOffset = new Vector2 (0, 0);
            // One shared offset drives the header, the tiles and DONE, so the whole store slides
            // in together.
            slideOffset.Y = Helpers.PopLerp ((Constants.optionsData.VideoHeight - (Constants.optionsData.VideoHeight / 2 - 360)) * -1, 30, 0, Transition);

            Vector2 drawPos = new Vector2 (Constants.optionsData.VideoWidth / 2, Constants.optionsData.VideoHeight / 2 - 330) + slideOffset;
            Assets.screenManager.drawmanager.DrawString (Assets.Fonts.typolatin045, "NUEVOS AIRES APPLIED RESEARCH", drawPos, Constants.RESEARCHCOLOR, 0, TextAlign.CenterCenter, 1.1f);
            Assets.screenManager.drawmanager.Draw (Sprites.scientistIcon, drawPos + new Vector2(-285, 4), new Color(255, 255, 255, 224), Constants.worldTimer * -0.35f, 1.2f);
            Assets.screenManager.drawmanager.Draw (Sprites.scientistIcon, drawPos + new Vector2(285, 4), new Color(255, 255, 255, 224), Constants.worldTimer * -0.35f, 1.2f);

            drawPos.Y += 29;
            Assets.screenManager.drawmanager.DrawString (Assets.Fonts.din018, "DEPARTMENT OF GAMES & THEORY", drawPos, new Color(192, 192, 212), 0, TextAlign.CenterCenter, 0.6f);

            for (int i = 0; i < purchaseables.Length; i++)
            {
                // Tiles get the slide offset for drawing only. Their hit rectangles stay at the
                // positions set in the constructor.
                purchaseables [i].Draw (slideOffset);
            }

            doneButton.Draw (slideOffset, 1f);
        }
    }
}
