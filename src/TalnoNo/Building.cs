/*
 * Models one destructible building that occupies a set of map tiles. The constructor derives tile
 * bounds, pixel bounds, center, a random look, height and health from the points, and prebuilds
 * two damage decals. Damage lowers health; at zero, Kill frees the building's tiles in the World
 * and switches it to crumbling. Update then shrinks height toward 1 with periodic shakes and
 * particles until the state becomes destroyed, and detonates the surrounding tiles once if the
 * building was made explosive. Draw and DrawDamage render through the shared draw manager, and
 * decals appear as health falls.
 */
using SFML.Graphics;
using System;

namespace TalnoNo
{
    public class Building
    {
        /// <summary>
        /// Lifecycle: Update ignores alive buildings, animates crumbling ones, and nothing is
        /// updated or drawn once destroyed.
        /// </summary>
        enum BuildingState
        {
            alive,
            crumbling,
            destroyed,
        }

        enum BuildingType
        {
            normal,
            explosive,
        }

        /// <summary>
        /// Kill sets the crumble duration to this value plus RandFloat(0, BASECRUMBLETIME).
        /// </summary>
        private const float BASECRUMBLETIME = 0.5f;
        /// <summary>
        /// Interval between shake jolts and crumble particle bursts while crumbling.
        /// </summary>
        private const float BASESHAKETIME = 0.1f;
        /// <summary>
        /// Each shake offset is drawn with RandInt(-7, 7) on each axis.
        /// </summary>
        private const int MAXSHAKEAMOUNT = 7;

        /// <summary>
        /// Height captured by Kill, so the crumble lerp has a fixed starting value while height
        /// itself shrinks.
        /// </summary>
        private int startHeight;
        private float crumbleTime;
        private float crumbleTransition;
        private float shakeTransition;
        private int shakeX;
        private int shakeY;
        /// <summary>
        /// Side length of a damage decal; GenerateDamageData enlarges it for large footprints.
        /// </summary>
        private int damageDecalSize = Constants.TILESIZE;
        private Vector2[] damagePositions;
        private SpriteData[] damageSprites;
        private BuildingState buildingState;
        private int maxHealth;
        private int health;
        private Point centerPoint;
        private int minX;
        private int maxX;
        private int minY;
        private int maxY;
        private Point[] points;
        private Cardinal roofDirection;
        private Color wallcolor;
        private Color roofcolor;
        /// <summary>
        /// Pixel edges of the tile bounding box, lying half a tile outside the outermost tile
        /// centers.
        /// </summary>
        private float absMinX;
        private float absMinY;
        private float absMaxX;
        private float absMaxY;
        private int height;
        private SpriteData roofTexture;
        private SpriteData wallTexture;
        /// <summary>
        /// Keeps the gas-line explosion to a single firing per building.
        /// </summary>
        private bool hasExploded;
        private float explosiveTimer;
        private BuildingType buildingType;


        /// <summary>
        /// pts are tile coordinates; the loop below folds them into an inclusive tile bounding box.
        /// </summary>
        public Building(Point[] pts)
        {
            roofTexture = randomRoofTexture;
            wallTexture = randomBuildingTexture;
            roofDirection = Helpers.GetRandomCardinal();

            wallcolor = RandomBuildingColor();
            roofcolor = RandomRoofColor();
            // calculate min max

            minX = 99999;
            maxX = -1;
            minY = 99999;
            maxX = -1;

            points = pts;

            for (int index = 0; index < points.Length; index++)
            {
                if (points[index].X < minX) { minX = points[index].X; }
                if (points[index].X > maxX) { maxX = points[index].X; }

                if (points[index].Y < minY) { minY = points[index].Y; }
                if (points[index].Y > maxY) { maxY = points[index].Y; }
            }

            // find an average center
            centerPoint = new Point(0, 0);

            // Tile n is centered at n * TILESIZE, so the box edges lie half a tile out. For
            // example, minX 2 and maxX 4 give 1.5T to 4.5T with a center x of 3T.
            absMinX = minX * Constants.TILESIZE - 0.5f * Constants.TILESIZE;
            absMaxX = maxX * Constants.TILESIZE + 0.5f * Constants.TILESIZE;
            absMinY = minY * Constants.TILESIZE - 0.5f * Constants.TILESIZE;
            absMaxY = maxY * Constants.TILESIZE + 0.5f * Constants.TILESIZE;

            centerPoint = new Point((int)(absMinX + ((absMaxX - absMinX) / 2f)), (int)(absMinY + ((absMaxY - absMinY) / 2f)));

            // determine height
            int midHeight = (Constants.MAXBUILDINGHEIGHT - Constants.MINBUILDINGHEIGHT) / 2;
            // Footprints at most two tiles wide (maxX - minX <= 1) draw a height from the range
            // that ends at midHeight; wider ones draw from midHeight upward.
            if ((maxX - minX <= 1))
            {
                height = Helpers.RandInt(Math.Min(Constants.MINBUILDINGHEIGHT, midHeight), midHeight);
            }
            else
            {
                height = Helpers.RandInt(midHeight, Math.Max(Constants.MAXBUILDINGHEIGHT, midHeight));
            }

            // determine health
            int value = Helpers.Clamp(points.Length, 0f, 6f);
            // The tile count is capped at 6 and then shifted down by one, so 1 to 6 tiles map to a
            // lerp of 0 to 1. For example, 3 tiles gives 2/5 = 0.4 of the way from minimum to
            // maximum health.
            value--;
            float healthLerp = ((float)value) / 5f;
            maxHealth = (int)Helpers.Lerp((float)Constants.GAME_BLD_MINHEALTH, Constants.GAME_BLD_MAXHEALTH, healthLerp);
            health = maxHealth;

            // Decal placement reads absMin/absMax, so it must run after they are computed.
            GenerateDamageData();
        }

        public int ShakeX => shakeX;
        public int ShakeY => shakeY;

        /// <summary>
        /// Depends on health alone, so it is already false while the building is still crumbling.
        /// </summary>
        public bool IsAlive => (health > 0); 

        public Cardinal RoofDirection => roofDirection;
        public Color wallColor => wallcolor;
        public Color roofColor => roofcolor;
        public int Height => height;
        public SpriteData rooftexture => roofTexture;
        public SpriteData WallTexture => wallTexture;
        public bool isExplosive => buildingType == BuildingType.explosive;  
        
        public int MinX => minX;
        public int MaxX => maxX;
        public int MinY => minY;
        public int MaxY => maxY;

        public Point[] Points => points;

        /// <summary>
        /// Uniform pick among four fixed wall tints.
        /// </summary>
        public Color RandomBuildingColor()
        {
            Color[] colors = new[]
            {
                new Color(220,220,190), 
                new Color(200,200,190), 
                new Color(190,200,190), 
                new Color(220,195,160)
            };

            return colors[Helpers.random.Next(colors.Length)];
        }

        /// <summary>
        /// Only the current health is scaled. maxHealth keeps its earlier value, so DrawDamage
        /// thresholds still compare against the unscaled maximum. Passing false resets the type but
        /// keeps the red colors.
        /// </summary>
        public void SetExplosive(bool value)
        {
            if (value)
            {
                buildingType = BuildingType.explosive;
                roofcolor = new Color(200, 100, 100);
                wallcolor = Color.Red;
                health = (int)(health * Constants.GAME_EXPLOSIVEBUILDING_HEALTHMOD);    
            }
            else
            {
                buildingType = BuildingType.normal;
            }
        }

        /// <summary>
        /// Picks one of three palettes with equal chance, then blends randomly between that
        /// palette's two end colors.
        /// </summary>
        private Color RandomRoofColor()
        {
            int pick = Helpers.random.Next(3);

            if (pick == 0)
            {
                // toilet paper tan, whoa boy 
                return Helpers.Lerp(new Color(180, 160, 120), new Color(240, 225, 180), Helpers.RandFloat());
            }
            else if (pick == 1)
            {
                // whoa boy grey
                return Helpers.Lerp(new Color(200, 200,200), new Color(255, 240, 220), Helpers.RandFloat());
            }
            else 
            {
                // whoa boy green
                return Helpers.Lerp(new Color(150, 155, 150), new Color(202, 208, 202), Helpers.RandFloat());
            }
        }

        /// <summary>
        /// Builds a fresh array and picks a sprite on every read; the constructor reads it once and
        /// stores the result.
        /// </summary>
        private SpriteData randomRoofTexture => new[] 
        {
            Sprites.rooftop1, 
            Sprites.rooftop2, 
            Sprites.rooftop3 , 
            Sprites.rooftop4, 
            Sprites.rooftop5, 
            Sprites.rooftop6 }[Helpers.random.Next(6)];

        private SpriteData randomBuildingTexture => new[]
        { 
            Sprites.building1,
            Sprites.building2,
        }[Helpers.random.Next(2)];

        public Point CenterPoint => centerPoint;

        /// <summary>
        /// Places the two decals in opposite corners of the pixel box, each inset by half a decal.
        /// The diagonal is chosen at random.
        /// </summary>
        private void GenerateDamageData()
        {
           // Footprints spanning at least three tiles on both axes get a decal between 1.5 and 2
           // tiles wide.
           if (MaxX - minX >= 2 && maxY - minY >= 2)
            {
                damageDecalSize = Helpers.RandInt((int)(Constants.TILESIZE * 1.5f), Constants.TILESIZE * 2);
            }

            damagePositions = new Vector2[2];
            damageSprites = new SpriteData[2];

            if (Helpers.RandInt(0, 2) <= 0)
            {
                damagePositions[0] = new Vector2(absMinX + damageDecalSize / 2, absMaxY - damageDecalSize / 2);
                damageSprites[0] = Sprites.bldDamageNW;

                damagePositions[1] = new Vector2(absMaxX - damageDecalSize / 2, absMinY + damageDecalSize / 2);
                damageSprites[1] = Sprites.bldDamageSE;
            }
            else
            {
                damagePositions[0] = new Vector2(absMaxX - damageDecalSize / 2, absMaxY - damageDecalSize / 2);
                damageSprites[0] = Sprites.bldDamageNE;

                damagePositions[1] = new Vector2(absMinX + damageDecalSize / 2, absMinY + damageDecalSize / 2);
                damageSprites[1] = Sprites.bldDamageSW;
            }
        }

        /// <summary>
        /// Converts the pixel center to tile coordinates by integer division, gathers a circle of
        /// tiles bounded by the world size, and detonates them with the fixed damage.
        /// </summary>
        private void DoBuildingExplosion(CityScape city)
        {
            int radius = Constants.GAME_EXPLOSIVEBUILDING_RADIUS;
            int damage = Constants.GAME_EXPLOSIVEBUILDING_DAMAGE;

            Point[] rPos = Helpers.GetCirclePoints(centerPoint.X / Constants.TILESIZE, centerPoint.Y / Constants.TILESIZE, radius, city.gameworld.Width, city.gameworld.Height);
            city.gameworld.Detonate(rPos, damage);
        }

        /// <summary>
        /// Only crumbling buildings advance. The explosive countdown, the height collapse and the
        /// shaking all run in the same frames.
        /// </summary>
        public void Update(float gameTime, CityScape city, GameMessageManager gameMessageManager)
        {
            if (buildingState == BuildingState.alive || buildingState == BuildingState.destroyed)
                return;

            if (buildingType == BuildingType.explosive && !hasExploded)
            {
                // determine explode time
                explosiveTimer = Helpers.Transition(gameTime, explosiveTimer, 0.3f);

                if (explosiveTimer >= 1f)
                {
                    hasExploded = true;
                    DoBuildingExplosion(city);
                    gameMessageManager.AddMessage(new[] { "GAS LINE", "EXPLOSION" }, centerPoint.X / Constants.TILESIZE, centerPoint.Y / Constants.TILESIZE, Color.White);
                    Assets.screenManager.particlemanager.DoGaslineExplosion(centerPoint.X, centerPoint.Y, 10f);
                }
            }
            
                // crumbleTransition runs from 0 to 1 over crumbleTime, and height is lerped from
                // startHeight down to 1. For example, startHeight 9 at the halfway point gives a
                // height of 5.
                crumbleTransition = Helpers.Clamp(crumbleTransition + Helpers.GetDelta(gameTime, crumbleTime));
                height = (int)Helpers.Lerp(startHeight, 1, crumbleTransition);

                shakeTransition = Helpers.Clamp(shakeTransition + Helpers.GetDelta(gameTime, BASESHAKETIME));
                // Each time the shake timer fills, it restarts and picks a new random offset with
                // a particle burst, giving one jolt per BASESHAKETIME.
                if (shakeTransition >= 1f)
                {
                    shakeTransition = 0;

                    shakeX = Helpers.RandInt(-MAXSHAKEAMOUNT, MAXSHAKEAMOUNT);
                    shakeY = Helpers.RandInt(-MAXSHAKEAMOUNT, MAXSHAKEAMOUNT);

                    Assets.screenManager.particlemanager.DoBuildingCrumble(absMinX, absMinY, absMaxX, absMaxY, centerPoint.X, centerPoint.Y);
                }


                // Once fully collapsed, Update and Draw stop handling this building.
                if (crumbleTransition >= 1f)
                {
                    buildingState = BuildingState.destroyed;
                }
            
        }

        /// <summary>
        /// Returns true only on the hit that brings health to zero or below; buildings that are
        /// crumbling take no damage and return false.
        /// </summary>
        public bool Damage(World world, int amount)
        {
            if (buildingState == BuildingState.crumbling) // no need to be damaged when in crumbling state 
                return false;

            if (health > 0)
                health -= amount; 

            if (health <= 0)
            {
                Kill(world);
                Assets.screenManager.audiomanager.PlaySound("demolition");
                return true;
            }

            return false;
        }
        
        /// <summary>
        /// Removes the building at once: tiles are unmarked and the state goes straight to
        /// destroyed, with no crumble, particles or sound.
        /// </summary>
        public void Delete(World world)
        {
            for (int p = 0; p < points.Length; p++)
                world.MarkPosition(points[p].X, points[p].Y, false);

            buildingState = BuildingState.destroyed;
            health = 0;
        }

        /// <summary>
        /// Returns early if already crumbling, so the crumble timing and startHeight are not
        /// restarted.
        /// </summary>
        public void Kill(World world)
        {
            if (buildingState == BuildingState.crumbling)
                return;

            health = 0;

            for (int p = 0; p < points.Length; p++)
                world.MarkPosition(points[p].X, points[p].Y, false);

            buildingState = BuildingState.crumbling;
            // A random duration, so neighbouring buildings destroyed together collapse at
            // different speeds.
            crumbleTime = BASECRUMBLETIME + Helpers.RandFloat(0, BASECRUMBLETIME);
            startHeight = height;
        }

        public void Draw(float elapsedTime)
        {
            if (buildingState == BuildingState.destroyed)
                return;

            Assets.screenManager.drawmanager.DrawBuilding(this);
        }

        /// <summary>
        /// The first decal appears as soon as any health is lost; the second appears at half health
        /// or less. For example, with maxHealth 100 the first shows at 99 and the second at 50
        /// (integer division).
        /// </summary>
        public void DrawDamage()
        {
            if (buildingState == BuildingState.destroyed)
                return;

            if (health >= maxHealth)
                return;


            // Drawn at height + 2, tied to the current height, so the decal follows the roof as
            // the building sinks.
            Assets.screenManager.drawmanager.DrawPoly(
                damagePositions[0].X, 
                damagePositions[0].Y, 
                (height + 2),
                0f,
                0f,
                damageDecalSize, 
                damageDecalSize,
                0f,
                damageSprites[0],
                Cardinal.north,
                new Color(0,0,0,160)
            );

            if (health > (maxHealth / 2))
                return;

            Assets.screenManager.drawmanager.DrawPoly(
                damagePositions[1].X,
                damagePositions[1].Y,
                (height + 2),
                0,
                0,
                damageDecalSize,
                damageDecalSize,
                0f,
                damageSprites[1],
                Cardinal.north,
                new Color(0, 0, 0, 160)
            );
        }
    }
}
