/*
 * Base for an item bought for a territory: subclasses fill the protected fields, and the rest of
 * the game reads them through read-only properties. Virtual hooks let a subclass set its name and
 * info, state whether a purchase needs naming (true by default) and react to the purchase (nothing
 * by default). On the map, DrawTerritoryIcon draws the item's icon on a tile inside round
 * merc-coloured discs. DrawInfoBox shows its name as a tooltip when the mouse is near that tile.
 */
using SFML;
using SFML.Graphics;
using SFML.Audio;
using SFML.Window;

namespace TalnoNo
{
    public class Goodie
    {
        protected float minX; //Minimum possible amount
        protected float maxX; //Maximum possible amount
        protected string name;
        protected string shortName;
        protected string squadName;
        protected string zedpediaName; //To create the link on the zedpedia
        protected string description;

        protected SpriteData iconImage;
        protected SpriteData photoImage;

        /// <summary>
        /// Goodie itself never assigns amount or cost, so they stay 0 unless a subclass sets them.
        /// </summary>
        protected int amount;
        protected int cost;
        public int originTerritory; //For the ZEPPELIN. Indicates which segment it will go to.
        public bool isPurchased = false;

        public Goodie()
        {

        }

        public float MinX
        {
            get { return minX; }
        }

        public float MaxX
        {
            get { return maxX; }
        }

        public string Name
        {
            get { return name; }
        }

        public string shortname
        {
            get { return shortName; }
        }

        public string SquadName
        {
            get { return squadName; }
        }

        public string ZedpediaString
        {
            get { return zedpediaName; }
        }

        public string Description
        {
            get { return description; }
        }

        public SpriteData iconimage
        {
            get { return iconImage; }
        }

        public SpriteData PhotoImage
        {
            get { return photoImage; }
        }

        public int Amount
        {
            get { return amount; }
        }

        public int Cost
        {
            get { return cost; }
        }

        public virtual void SetName(string str)
        {
            name = str;
        }

        public virtual void SetInfo(ControlMode controlmode)
        {

        }

        public void SetSquadName(string value)
        {
            squadName = value;
        }

        public virtual bool RequiresNaming(Player player)
        {
            return true;
        }

        public virtual void OnPurchase(string name, Player player)
        {
            
        }

        /// <summary>
        /// Draws nothing without an icon. transition, from 0 to 1, shifts the icon by PopLerp over
        /// 0, -3 and -2, fades in a drop shadow offset 3 pixels and swaps the two disc colours. At
        /// 0 the middle is merc-coloured with a white edge, and at 1 it is the reverse.
        /// </summary>
        public  void DrawTerritoryIcon(int tileX, int tileY, float transition, bool isHumanOwned, float zombieLevel)
        {
            if (iconImage == null) return;

            //Factions
            float layer = 0.6f;
            float darkLayer = 0.5f;
            Vector2 newpos = Helpers.GetCoordsFromWorld(tileX * Constants.TILESIZE, tileY * Constants.TILESIZE);
            newpos.X += Helpers.PopLerp(0, -3, -2, transition);
            newpos.Y += Helpers.PopLerp(0, -3, -2, transition);

            // With any zombie level above 0 the icon moves 19 pixels right.
            if (zombieLevel > 0)
            {
                newpos.X += 19;
            }


            if (transition > 0)
            {
                //Darken shadow
                Color shadowcolor = Helpers.fadeColor(new Color(0, 0, 0, 128), transition);
                Assets.screenManager.drawmanager.Draw(Sprites.menu.circle40, newpos + new Vector2(3, 3),
                    shadowcolor, 0, darkLayer + 0.1f);
            }

            //Mercs face
            Color middleColor = Helpers.Lerp(Constants.MERCSCOLOR, Color.White, transition);
            Color edgeColor = Helpers.Lerp(Color.White, Constants.MERCSCOLOR, transition);

            //Mercs back/border
            Assets.screenManager.drawmanager.Draw(Sprites.menu.circle40,
                newpos, edgeColor, 0, darkLayer + 0.07f);

            //Mercs middle
            Assets.screenManager.drawmanager.Draw(Sprites.menu.circle40,
                newpos, middleColor, 0, darkLayer);

            //Mercs image
            Assets.screenManager.drawmanager.Draw(iconImage,
                newpos, edgeColor, 0, layer);
        }

        /// <summary>
        /// Shows the tooltip only when the mouse lies within 14 pixels of the tile's screen
        /// position, and places it 22 pixels right and 14 up from there; a goodie with no name
        /// never shows one.
        /// </summary>
        public void DrawInfoBox(int tileX, int tileY)
        {
            if (name == null) return;

            Vector2 iconLocation = Helpers.GetCoordsFromWorld(tileX * Constants.TILESIZE, tileY * Constants.TILESIZE);
            float distance = Helpers.GetDistanceActual(Assets.screenManager.inputmanager.MousePos.X, Assets.screenManager.inputmanager.MousePos.Y, (int)iconLocation.X, (int)iconLocation.Y);

            int localHoverRange = 14;

            if (distance > localHoverRange) return;

            iconLocation.X += 22;
            iconLocation.Y -= 14;

            Assets.screenManager.drawmanager.DrawTooltip(iconLocation.X, iconLocation.Y, new string[] { name, }, null, Constants.MERCSCOLOR, 1f);
            
        }
    }
}
