using System;
using SFML.Graphics;

namespace TalnoNo
{
    /// <summary>
    /// Decal prop
    /// </summary>
    class Decal
    {
        #region Variables

        /// <summary>
        /// Sprite
        /// </summary>
        SpriteData sprite;

        /// <summary>
        /// Cardinal rotation
        /// </summary>
        Cardinal rotation;

        /// <summary>
        /// Image size
        /// </summary>
        float size;

        /// <summary>
        /// Offset pos
        /// </summary>
        float posX, posY;

        /// <summary>
        /// Draw color
        /// </summary>
        float colorR, colorG, colorB;

        #endregion

        #region Methods

        /// <summary>
        /// Initilizes new Decal
        /// </summary>
        public Decal()
        {
            
        }

        /// <summary>
        /// Activates/sets the decal
        /// </summary>
        public void Activate(SpriteData spr, float Size, float x, float y, float r, float g, float b)
        {
            sprite = spr;
            // Rotation is chosen here rather than passed in, so callers cannot set it and each
            // activation gets a new random cardinal.
            rotation = Helpers.GetRandomCardinal(); //decal objects always rotate randomly
            size = Size;
            posX = x;
            posY = y;
            colorR = r;
            colorG = g;
            colorB = b;
        }

        /// <summary>
        /// Draw the decal
        /// </summary>
        public void Draw()
        {
            Assets.screenManager.drawmanager.DrawDecal(posX, posY, sprite, rotation, 
                size, colorR, colorG, colorB);
        }

        #endregion
    }

    /// <summary>
    /// Handles drawing static graphic props
    /// </summary>
    public class DecalManager
    {
        #region Variables

        /// <summary>
        /// What is the next decal index?
        /// </summary>
        int decalIndex;

        /// <summary>
        /// Array containing new decals
        /// </summary>
        Decal[] decals;

        #endregion

        #region Methods

        /// <summary>
        /// Initializes the DecalManager
        /// </summary>
        public DecalManager()
        {
            // The pool is filled once up front, so adding a decal only reconfigures an existing
            // object instead of allocating.
            decals = new Decal[Constants.MAXDECALS];
            for (int i = 0; i < decals.Length; i++)
            {
                decals[i] = new Decal();
            }
        }

        /// <summary>
        /// Add a new decal object to the list
        /// </summary>
        /// <param name="sprite">Sprite to draw</param>
        /// <param name="x">Decal x pos</param>
        /// <param name="y">Decal y pos</param>
        /// <param name="size">Decal size</param>
        /// <param name="r">Color R</param>
        /// <param name="g">Color G</param>
        /// <param name="b">Color B</param>
        private void AddDecal(SpriteData sprite, float x, float y, float size, float r, float g, float b)
        {
            //Don't do decals if somebody is playing on a netbook
            if (Constants.optionsData.isNetbookMode) { return; }

            // The pool has no recycling: once MAXDECALS decals exist, every further decal is
            // silently dropped.
            if (decalIndex > decals.Length - 1) { return; }

            decals[decalIndex].Activate(sprite, size, x, y, r, g, b);
            decalIndex++;
        }

        /// <summary>
        /// Add a new crater
        /// </summary>
        /// <param name="tileX">Zero based tile X</param>
        /// <param name="tileY">Zero based tile Y</param>
        public void AddCrater(int tileX, int tileY)
        {
            // Converts zero-based tile indices to world units by scaling with TILESIZE.
            float xx = tileX * Constants.TILESIZE;
            float yy = tileY * Constants.TILESIZE;
            // Crater size is 128 shifted by Helpers.RandFloat(-32, 32), so craters vary around
            // that base.
            float s = 128f + Helpers.RandFloat(-32, 32);
            // All colour channels are 0, so craters are tinted black.
            AddDecal(Sprites.crater1, xx, yy, s, 0, 0, 0);
        }

        /// <summary>
        /// Adds human blood splatter
        /// </summary>
        /// <param name="x">World X</param>
        /// <param name="y">World Y</param>
        public void AddBlood(float x, float y)
        {
            // Byte colour channels are scaled to 0..1 for DrawDecal. For example, 255 becomes 1.0
            // and 128 becomes about 0.502.
            AddDecal(Sprites.blood1, x, y, GetBloodSize, 
                Constants.HUMANBLOODCOLOR.R/255f, Constants.HUMANBLOODCOLOR.G/255f, Constants.HUMANBLOODCOLOR.B/255f);
        }

        /// <summary>
        /// Each read returns a new random size around 16, so repeated splatters differ.
        /// </summary>
        private float GetBloodSize
        {
            get { return 16f + Helpers.RandFloat(-8, 8); }
        }

        /// <summary>
        /// Adds zombie blood splatter
        /// </summary>
        /// <param name="x">World X</param>
        /// <param name="y">World Y</param>
        public void AddZombieBlood(float x, float y)
        {
            AddDecal(Sprites.blood1, x, y, GetBloodSize, 
                Constants.ZOMBIEBLOODCOLOR.R/255f, Constants.ZOMBIEBLOODCOLOR.G/255f, Constants.ZOMBIEBLOODCOLOR.B/255f);
        }

        /// <summary>
        /// Draw all spattered decals
        /// </summary>
        public void Draw()
        {
            // Matches the early return in AddDecal, so netbook mode neither stores nor draws
            // decals.
            if (Constants.optionsData.isNetbookMode) { return; }

            // Min keeps the loop inside the array even if decalIndex were ever past its length.
            int index = Math.Min(decalIndex, decals.Length);
            for (int i = 0; i < index; i++)
            {
                decals[i].Draw();
            }
        }

        #endregion

    }
}
