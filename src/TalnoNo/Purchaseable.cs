/*
 * Base tile for one upgrade in the research store. It owns the tile's rectangle, a BUY button and
 * the owning player. SetSize must run first, because it supplies the size, the button and the
 * player that the other methods use. This class never assigns upgradeType, name, description,
 * price or costArray itself. OnBuy checks the level cap and the player's scientists, then
 * OnPurchase spends them, raises the player's level and calls Initialize again. Draw renders a
 * locked placeholder, a maxed-out tile, or a full tile with costs, a "New!" badge and the
 * hover-revealed BUY button.
 */
using System;
using SFML.Graphics;
using SFML.Window;

namespace TalnoNo
{
    class Purchaseable
    {
        int posX, posY;
        int height;
        int width;

        protected UpgradeType upgradeType;
        protected string name;

        protected string description;
        protected int price;

        /// <summary>
        /// Its length sets the level cap checked in IsPurchaseable. It is also passed to the
        /// player's UpgradeIncrease.
        /// </summary>
        protected int[] costArray;

        MenuButton buyButton;
        protected Player ownerPlayer;

        /// <summary>
        /// Set by SetupData when this upgradeType appears in the player's newUpgradeAlert list.
        /// Nothing here clears it.
        /// </summary>
        bool showNewAlert;

        public bool isHovering;
        float hoverTransition;
        public float HoverTransition {get { return hoverTransition; }}

        public Purchaseable()
        {
        }

        public void SetSize(int x, int y, int wid, int hei, Player player)
        {
            posX = x;
            posY = y;

            width = wid;
            height = hei;

            // BUY is centred horizontally, 32 pixels above the tile's bottom edge.
            buyButton = new MenuButton (posX + width / 2, posY + height - 32, 210, 50, OnBuy);
            buyButton.name = "BUY";

            ownerPlayer = player;
        }
        protected virtual bool IsLocked()
        {
            return false;
        }
        protected virtual bool IsPurchaseable()
        {
            // Buying stops once the player's level reaches costArray.Length - 1. For example, a
            // 4-entry array allows purchases at levels 0, 1 and 2 only.
            if (ownerPlayer.UpgradeArray(upgradeType) >= costArray.Length-1) {
                return false;
            }

            return true;
        }

        public virtual void Initialize()
        {
            
        }

        protected void SetupData()
        {
            // Wraps to the tile width less 30 pixels, so width must already be set by SetSize.
            description = Assets.screenManager.drawmanager.StringWrap (description, width - 30, Assets.Fonts.share018, 0.6f);

            for (int i = 0; i < ownerPlayer.newUpgradeAlert.Count; i++)
            {
                if (ownerPlayer.newUpgradeAlert [i] == upgradeType) { showNewAlert = true; }
            }
        }

        public void OnBuy(object sender, EventArgs e)
        {
            // A maxed-out upgrade ignores the click silently. Too few scientists plays an error
            // sound and opens a popup instead.
            if (!IsPurchaseable()) { return; }

            if (ownerPlayer.Scientists < price) {
                Assets.screenManager.audiomanager.PlaySound ("clickerror");

                string message = string.Format ("It costs {0} scientists to develop this technology. You currently have {1} scientists.\n\nOnward and upward, commander: rescue more scientists.", price, ownerPlayer.Scientists);
                Assets.screenManager.AddScreen (new Popup ("INSUFFICIENT SCIENTISTS", message));

                return;
            }

            OnPurchase ();
        }

        public virtual void OnPurchase()
        {
            Assets.screenManager.audiomanager.PlaySound ("cashregister");

            // The scientists are spent before Initialize runs again, so the deduction uses the
            // price that was just shown.
            ownerPlayer.AddScientists (-price);
            string purchaseLog = string.Format ("RESEARCH LAB\n{0} upgrade.\n\n", name);
            ownerPlayer.AddLog (purchaseLog);

            ownerPlayer.UpgradeIncrease (upgradeType, costArray);
            Initialize ();
        }

        public void UpdateInput(float elapsedTime, InputManager inputManager)
        {
            // Locked tiles neither track hover nor pass input to BUY.
            if (IsLocked ()) { return; }

            if (inputManager.MousePos.X > posX && inputManager.MousePos.X < posX + width &&
                inputManager.MousePos.Y > posY && inputManager.MousePos.Y < posY + height)
            {
                // Hover fades in with rate 0.2 and out with rate -0.25. hoverTransition drives the
                // "You have" line and the BUY button in Draw.
                hoverTransition = Helpers.Transition (elapsedTime, hoverTransition, 0.2f);
                isHovering = true;
            }
            else
            {
                hoverTransition = Helpers.Transition (elapsedTime, hoverTransition, -0.25f);
                isHovering = false;
            }

            buyButton.UpdateInput (elapsedTime, inputManager);
        }

        /// <summary>
        /// Replaces the description with a fixed message and reruns SetupData, which rewraps it and
        /// rechecks the new-upgrade alert.
        /// </summary>
        protected void NoMoreUpgradesAvailable()
        {
            description = "No more upgrades available.";
            SetupData ();
        }

        public void Draw(Vector2 offset)
        {
            int x = posX + (int)offset.X;
            int y = posY + (int)offset.Y; 

            if (IsLocked ())
            {
                // A locked tile is a darkened, 10-pixel-inset panel with a faint "?" whose
                // rotation comes from Helpers.Pulse. Nothing else is drawn for it.
                Assets.screenManager.drawmanager.DrawPaper (x + 10, y + 10, width - 20, height - 20, Helpers.Lerp (Constants.PAPERCOLOR, Color.Black, 0.4f));
                Assets.screenManager.drawmanager.DrawString (Assets.Fonts.fette054, "?", new Vector2(x + width / 2, y + height / 2), new Color(0,0,0,36), Helpers.Pulse(0.1f, 4f), TextAlign.CenterCenter, 3f);
                return;
            }

            Assets.screenManager.drawmanager.DrawPaper (x, y, width, height, Constants.PAPERCOLOR);

            // The shown level is the stored level plus one, so a stored level of 0 reads as "Name
            // 1".
            string label = string.Format ("{0} {1}", name, ownerPlayer.UpgradeArray (upgradeType) + 1);
            
            Assets.screenManager.drawmanager.DrawString (Assets.Fonts.typolatin027, label, new Vector2(x + width / 2, y + 20), new Color(90, 70, 0), 0f, TextAlign.CenterCenter, 0.7f);
            Assets.screenManager.drawmanager.DrawString (Assets.Fonts.share018, description, new Vector2(x + width / 2 + 5, y + 50), new Color(0, 0, 0, 212), 0, TextAlign.CenterCenter, 0.6f);

            // Once no more purchases are possible, costs, the badge and BUY are all hidden.
            if (!IsPurchaseable()) { return; }

            bool adequateFunds = ownerPlayer.Scientists >= price;

            // "You have:" sits 30 pixels above "Cost:" and shows only while hover is fading in or
            // out.
            if (hoverTransition > 0) {
                DrawCostLine (new Vector2(x + width / 2, y + height - 100), "You have:", ownerPlayer.Scientists, adequateFunds, hoverTransition);
            }

            DrawCostLine (new Vector2(x + width / 2, y + height - 70), "Cost:", price, adequateFunds, 1f);

            if (showNewAlert)
            {
                Vector2 newTagPos = new Vector2 (x + 16, y + 16);
                newTagPos.Y += Helpers.Pulse(2, 4);
                Assets.screenManager.drawmanager.Draw (Sprites.particles.lightFlare, newTagPos, Color.White, Constants.worldTimer * -.5f, 0.75f, BlendMode.Add);

                Assets.screenManager.drawmanager.Draw (Sprites.menu.circle40, newTagPos, Helpers.Lerp (Constants.RESEARCHCOLOR, Color.Black, 0.5f), 0, 1.05f);
                Assets.screenManager.drawmanager.Draw (Sprites.menu.circle40, newTagPos, Constants.RESEARCHCOLOR, 0, 0.9f);

                Assets.screenManager.drawmanager.DrawStringOutline (Assets.Fonts.accid027, "New!", newTagPos + new Vector2(-3, -6), Color.White, new Color(0, 0, 0, 128), 0.5f, TextAlign.CenterCenter, 0.8f);
            }

            if (hoverTransition > 0f) {
                buyButton.Draw (new Vector2 (0, 0), hoverTransition);
            }
        }
        
        /// <summary>
        /// Lays out a label right-aligned 16 pixels left of pos, a scientist icon at pos, and the
        /// amount left-aligned 14 pixels right. Lacking funds turns the amount red. The whole line
        /// is faded by transition.
        /// </summary>
        void DrawCostLine(Vector2 pos, string textLabel, int amount, bool adequateFunds, float transition)
        {
            Color textColor = adequateFunds ? new Color(0, 0, 0, 192) : new Color (192, 0, 0);
            textColor = Helpers.fadeColor (textColor, transition);
            Color labelColor = Helpers.fadeColor (new Color (0, 0, 0, 192), transition);

            Assets.screenManager.drawmanager.DrawString (Assets.Fonts.share018, textLabel, pos + new Vector2(-16f, -3f), labelColor, 0, TextAlign.RightCenter, 0.6f);
            Assets.screenManager.drawmanager.DrawScientistIcon (pos, transition);
            Assets.screenManager.drawmanager.DrawString (Assets.Fonts.din027, amount.ToString (), pos + new Vector2(14f, -3f), textColor, 0, TextAlign.leftCenter, 0.8f);
        }
    }
}
