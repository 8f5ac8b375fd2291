using System;
using System.Collections.Generic;
using SFML;
using SFML.Graphics;

namespace TalnoNo
{

    /// <summary>
    /// A character that walks tile paths from PathFinder by lerping between jittered tile
    /// positions. Its type and behaviour decide its speed, infection and drawing.
    /// </summary>
    public class Person
    {
        protected bool useDiagonals;
        /// <summary>
        /// Starting at 1 makes the first Update treat the person as arrived, which sends them
        /// through ReachedEndOfPath to get a first path.
        /// </summary>
        private float currentTransition = 1f; // our transition we will use to lerp between two positions
        protected PersonType personType;
        private PersonBehavior personBehavior;
        private float zombieMovespeedModifier = 1f;
        private float humanMovespeedModifier = 1f;
        private bool isScientist = false;
        private int glowOffset;
        protected Color skincolor;

        private Vector2 position;
        /// <summary>
        /// This is the index into pathPoints of the point currently being walked to. At or beyond
        /// Count, the path is finished.
        /// </summary>
        protected int pathIndex;
        /// <summary>
        /// It is never null after either constructor, since both call Initialize.
        /// </summary>
        protected List<Point> pathPoints;
        /// <summary>
        /// This stays null until a GeneratePath call gets past its early checks.
        /// </summary>
        private Point finalDestinationTile;
        private Vector2 currentInitialPosition;
        private Vector2 currentTargetPosition;

        public enum PersonType
        {
            human,
            zombie,
            infantry,
            dead,
        }

        public enum PersonBehavior
        {
            normal,
            panic,
            evacuation,
        }

        /// <summary>
        /// roadtiles must be non-empty. The start is jittered within 0.4 of a tile, so people
        /// sharing a tile do not overlap exactly.
        /// </summary>
        public Person(Point[] roadtiles)
        {
            // A random phase per person keeps the glow pulses out of step with each other.
            this.glowOffset = Helpers.RandInt(0, 128);
            
            Point startTile = roadtiles[Helpers.random.Next(roadtiles.Length)];
            this.SetPosition(startTile.X, startTile.Y);
            // Initialize copies this jittered position into both lerp endpoints, so the person
            // does not slide from the tile origin.
            this.position = this.GetPositionOffset(this.TilePosition.X, this.TilePosition.Y);
            
            this.skincolor = Constants.HUMANCOLOR;
            this.Initialize(); 
        }

        /// <summary>
        /// usually used for spawning scientists whos we dont usually know whe
        /// re they will spawn till game runtime
        /// </summary>
        public Person(int x, int y)
        {
            // Skin colour and glow offset stay at their defaults here, and the position is the
            // exact tile origin without jitter.
            this.SetPosition(x, y);
            this.Initialize(); 
        }

        public PersonType persontype { get { return this.personType; } }

        public bool IsScientist { get { return this.isScientist; } }

        public bool IsDead { get { return this.persontype == PersonType.dead; } }

        public bool IsInfantry { get { return this.persontype == PersonType.infantry; } }

        public bool IsHuman { get { return this.persontype == PersonType.human; } }

        public bool IsZombie { get { return this.persontype == PersonType.zombie; } }

        public bool IsPanicking { get { return this.personBehavior == PersonBehavior.panic; } }

        public Color skinColor { get { return this.skincolor; } }

        public Vector2 Position { get { return this.position; } }

        // returns position as a tile number, ie. i would rather have this than world items referencing the pos, since its so small
        public Point TilePosition { get { return new Point
        (// this says were at 16x16, the first 8 pixels same tile number, when at 8-24 add 1 to tile pos
            (int)((position.X +(Constants.TILESIZE / 2))/ Constants.TILESIZE), 
            (int)((position.Y +(Constants.TILESIZE / 2))/ Constants.TILESIZE)); } } 

        /// <summary>
        /// This falls back to the current tile until a destination has been set.
        /// </summary>
        public int finalDestinationX { get { if (this.finalDestinationTile == null) return this.TilePosition.X; else return this.finalDestinationTile.X; } }
        public int finalDestinationY { get { if (this.finalDestinationTile == null) return this.TilePosition.Y; else return this.finalDestinationTile.Y; } }


        #region [ methods ]


        /// <summary>
        /// injects and sets this person instances stats based on the game flags 
        /// and the player data passed in
        /// </summary>
        public virtual void SetStats(Player player)
        {
            // Only scientists get the bonus. The level from UpgradeArray indexes SPEEDBOOTAMOUNTS
            // and must lie within it.
            if(this.isScientist)  // boots of speed, move faster to the evac point
                this.humanMovespeedModifier = Constants.SPEEDBOOTAMOUNTS[player.UpgradeArray(UpgradeType.speedBoots)];
        }


        public void MoveAwayFromMapBorders(World world)
        {
            // The first two and last two tiles on each axis count as border, so on a 32-wide map X
            // must be 2 to 29 to stay put.
            int checkSize = 2;

            // not next to an inner border, dont need to do anything
            if (this.TilePosition.X >= checkSize && this.TilePosition.X < world.Width - checkSize && this.TilePosition.Y >= checkSize && this.TilePosition.Y < world.Height - checkSize)
                return;

            // a hotfix for the factory map (it has walls along its borders 0-2)
            // not required for other maps
            Point pos = this.GetRandomRoadTile(world, checkSize);
            // If no inner road tile was found, the person stays where they are.
            if (pos != null)
                this.SetPosition(pos.X, pos.Y);
        }

        /// <summary>
        /// With only 32 random picks, this can return null even when a suitable tile exists.
        /// roadTiles must be non-empty.
        /// </summary>
        private Point GetRandomRoadTile(World world, int buffer)
        {
            // safety loop for searching for a valid roadtile within the given empty buffer zone
            for (int i = 0; i < 32; i++)
            {
                Point pos = world.roadTiles[Helpers.random.Next(world.roadTiles.Length)];
                if (pos.X >= buffer && pos.X < world.Width - buffer && pos.Y >= buffer && pos.Y < world.Height - buffer) 
                    return pos;
            }
            return null;
        }

        /// <summary>
        /// sets a person instances scientist flag and updates the colors
        /// </summary>
        public void SetScientist(bool value)
        {
            isScientist = value;
            skincolor = Constants.RESEARCHCOLOR;
        }

        public void SetZombieMovespeedModifier(float value)
        {
            this.zombieMovespeedModifier = value;
        }

        /// <summary>
        /// this instantly moves a person to their final destination,
        /// pretty much just used to take care of people who were on their way
        /// somewhere when the heliport moves, which for zombies is simply updating their
        /// current position which will always have a path generated
        /// </summary>
        public void WarpToValidSpot()
        {
            if (this.pathIndex > this.pathPoints.Count-1)
                return;

            // This snaps to the exact tile origin without jitter. Both endpoints collapse, so the
            // person holds this spot until the current step completes.
            this.position.X = this.pathPoints[this.pathIndex].X * Constants.TILESIZE;
            this.position.Y = this.pathPoints[this.pathIndex].Y * Constants.TILESIZE;

            this.currentInitialPosition = this.position;
            this.currentTargetPosition = this.position;
        }

        /// <summary>
        /// tries to move a character to a free neighbor
        /// useful if a character was forced onto an inaccessable tile
        /// returns true if successful
        /// </summary>
        public bool WarpToFreeNeighbor(World world)
        {
            List<Point> freePoints = new List<Point>();
            for (int i = 0; i < Helpers.Get3x3Cross.Length; i++)
            {
                // The bounds test must come before PositionIsFree.
                Point neighbor = this.TilePosition + Helpers.Get3x3Cross[i];
                if (neighbor.X < 0 || neighbor.Y < 0 || neighbor.X >= world.Width || neighbor.Y >= world.Height) // safety check
                    continue;
                if (!world.PositionIsFree(neighbor))
                    continue;
                freePoints.Add(neighbor);
            }

            // With no free neighbour the position is untouched, and the caller can fall back, as
            // GeneratePath does with WarpToRandomTile.
            if (freePoints.Count <= 0)
                return false;

            Point pos = freePoints[Helpers.RandInt(0, freePoints.Count)];
            // The lerp endpoints are left alone, so unless they are reset afterwards, as
            // GeneratePath does, the next Update lerps the position back.
            this.position.X = pos.X * Constants.TILESIZE;
            this.position.Y = pos.Y * Constants.TILESIZE;

            return true;
        }


        public void WarpToRandomTile(World world)
        {
            Point chosenTile = null;

            // After 1024 picks without a free road tile, the person is left where they are.
            int maxTries = 1024;

            for (int i = 0; i < maxTries; i++)
            {
                Point tile = world.roadTiles[Helpers.RandInt(0, world.roadTiles.Length - 1)];
                if (world.PositionIsFree(tile))
                {
                    chosenTile = tile;
                    break;
                }
            }

            if (chosenTile == null)
                return;

            this.position.X = chosenTile.X * Constants.TILESIZE;
            this.position.Y = chosenTile.Y * Constants.TILESIZE;
        }


        public void SetRandomOffset()
        {
            // A jitter of 0.4 of a tile stays under the half-tile rounding in TilePosition, so
            // jitter from a tile origin never changes the tile.
            float offset = Constants.TILESIZE * 0.4f;
            this.position.X += Helpers.RandFloat(-offset, offset);
            this.position.Y += Helpers.RandFloat(-offset, offset);

            this.currentInitialPosition = this.position;
            this.currentTargetPosition = this.position;
        }

        public void SetPosition(int tileX, int tileY)
        {
            // Both lerp endpoints are reset below, so the next Update starts from this exact tile
            // origin.
            this.position.X = tileX * Constants.TILESIZE;
            this.position.Y = tileY * Constants.TILESIZE;

            this.currentInitialPosition = this.position;
            this.currentTargetPosition = this.position;
        }

        protected void Initialize()
        {
            this.currentInitialPosition = this.position;
            this.currentTargetPosition = this.position;
            this.pathPoints = new List<Point>();
        }


        /// <summary>
        /// makes a person a zombie type and shows a zombie blood decal
        /// </summary>
        public void MakeZombie(World world)
        {
            // Only type, colour and decal change here. The current path is kept and is walked at
            // zombie speed from the next Update.
            this.skincolor = Constants.ZOMBIECOLOR;
            this.personType = PersonType.zombie;
            world.decalmanager.AddBlood(this.position.X, this.position.Y);
        }

        /// <summary>
        /// base hit, used to kill a character probably, but zombies will have this hit and do nothing
        /// </summary>
        public virtual void HitByBullet(World world)
        {
            this.Kill(world, true);
        }

        public void Kill(World world)
        {
            this.Kill(world, true);
        }

        /// <summary>
        /// sets the character to dead, lets other charaters and clients know to not interact with this instance
        /// </summary>
        public virtual void Kill(World world, bool showBlood)
        {
            // Killing twice does nothing, so the blood and OnDeath fire only once.
            if (this.IsDead)
                return;

            // show blood for human or zombie when killed
            if (showBlood)
            {
                // Every non-human type, infantry included, gets the zombie blood decal and colour.
                if (this.persontype == PersonType.human)
                {
                    world.decalmanager.AddBlood(this.position.X, this.position.Y);
                    world.animmanager.AddBloodAnim(this.position.X, this.position.Y, Constants.PERSONHEIGHT, Constants.HUMANBLOODSPURTCOLOR);
                }
                else
                {
                    world.decalmanager.AddZombieBlood(this.position.X, this.position.Y);
                    world.animmanager.AddBloodAnim(this.position.X, this.position.Y, Constants.PERSONHEIGHT, Constants.ZOMBIEBLOODSPURTCOLOR);
                }
            }

            // This is set before OnDeath, so overrides already see IsDead as true.
            this.personType = PersonType.dead;

            // A kill without blood also skips OnDeath.
            if(showBlood)
                this.OnDeath();
        }

        public virtual void OnDeath()
        {
            
        }

        /// <summary>
        /// move the person towards their current destination exptolating thier movement speed
        /// </summary>
        public virtual void Update(float elapsedTime, World world)
        {
            if (this.IsDead)
                return;

            // our elapsedTime is in MS
            // convert our lerps elapsed time into seconds
            this.currentTransition = Helpers.Clamp(this.currentTransition + Helpers.GetDelta(elapsedTime, this.GetMoveSpeed()), 0.0f, 1.0f);

            // Progress is clamped to 0..1, so the position never overshoots the target.
            this.position = Helpers.Lerp(this.currentInitialPosition, this.currentTargetPosition, this.currentTransition);

            // are we there yet
            if (this.currentTransition >= 1.0f)
            {
                // get the next pathfinder tile. this will be where we want to go next
                this.pathIndex++;

                // Progress past 1 is dropped, and each step restarts from 0 at the reached
                // position.
                this.currentTransition = 0.0f;

                // From here pathIndex names the next target. With 3 points, indices 0 to 2 are
                // walked and reaching 3 calls ReachedEndOfPath. With diagonals on, the last point
                // is targeted at its exact tile origin without jitter.
                this.currentInitialPosition = this.position;

                // more path work left to do
                if (this.pathIndex < this.pathPoints.Count)
                {
                    // do we need to add offsets. basically if its the last move on a path that moves diagonal we may need this
                    if (this.pathIndex >= this.pathPoints.Count - 1 && this.useDiagonals)
                        this.currentTargetPosition = new Vector2(this.pathPoints[this.pathIndex].X * Constants.TILESIZE, this.pathPoints[this.pathIndex].Y * Constants.TILESIZE);
                    else
                        this.currentTargetPosition = this.GetPositionOffset(this.pathPoints[this.pathIndex].X, this.pathPoints[this.pathIndex].Y);
                }
                else // we are at the end of a path, do something else
                    this.ReachedEndOfPath(world);
            }
        }


        /// <summary>
        /// This runs every time a step completes with no path left, including after a GeneratePath
        /// call that returned early, so the person keeps retrying.
        /// </summary>
        public virtual void ReachedEndOfPath(World world)
        {
            // Only zombies that pass this roll chase a human. Everyone else wanders to a random
            // border tile.
            if (this.IsZombie && Helpers.RandInt(0, 100) <= Constants.ZOMBIE_CHASECHANCE)
            {
                Point target = this.GetRandomHuman(world);
                if (target == null)
                    this.GeneratePath(world, this.GetRandomBorderDestination(world, world.borderTiles));
                else
                    this.GeneratePath(world, target);
            }
            else
                this.DoRandomWander(world);

             // This is set after the new path, so panic and evacuation end here. UpdateHuman can
             // start a new panic only once the behaviour is normal again.
             this.personBehavior = PersonBehavior.normal;
        }

        public void DoRandomWander(World world)
        {
            this.GeneratePath(world, this.GetRandomBorderDestination(world, world.borderTiles));
        }

        /// <summary>
        /// This returns the first living human in list order.
        /// </summary>
        private Point GetRandomHuman(World world)
        {
            for (int i = 0; i < world.persons.Count; i++)
                if (world.persons[i].IsHuman && !world.persons[i].IsDead)
                    return world.persons[i].TilePosition;
            return null;
        }


        /// <summary>
        /// used for collision detection
        /// </summary>
        public void UpdateTilePosition(World world, int characterIndex)
        {
            if (this.IsDead)
                return;

            world.SetPersonTile(this.TilePosition.X, this.TilePosition.Y, characterIndex);
        }


        /// <summary>
        /// gets a panic destination on the map border in the given direction
        /// </summary>
        private Point GetPanicDestination(World world, Cardinal direction)
        {
            // West and east match border tiles by row, with lockX set to -1. North and south match
            // by column, with lockY set to -1.
            if (direction == Cardinal.west)
                return this.FindPanicDestination(world, world.borderleft, -1, this.TilePosition.Y);
            else if (direction == Cardinal.east)
                return this.FindPanicDestination(world, world.borderright, -1, this.TilePosition.Y);
            else if (direction == Cardinal.north)
                return this.FindPanicDestination(world, world.bordertop, this.TilePosition.X, -1);
            else
                return this.FindPanicDestination(world, world.borderbottom, this.TilePosition.X, -1);
        }

        /// <summary>
        /// This returns the first tile in array order whose locked coordinate is within 10 and that
        /// is not this tile. Without a match, or with both locks negative, it falls back to a
        /// random tile from the same list.
        /// </summary>
        private Point FindPanicDestination(World world, Point[] searchTiles, int lockX, int lockY)
        {
            for (int i = 0; i < searchTiles.Length; i++)
            {
                if (lockX >= 0)
                {
                    // The 21 here must match the number of offsets that GetPanicRange yields.
                    for (int j = 0; j < 21; j++)
                    {
                        if (searchTiles[i].X == lockX + GetPanicRange(j))
                        {
                            if (searchTiles[i].X != this.TilePosition.X || searchTiles[i].Y != this.TilePosition.Y)
                                return searchTiles[i];
                        }
                    }
                }
                else if (lockY >= 0)
                {
                    for (int j = 0; j < 21; j++)
                    {
                        if (searchTiles[i].Y == lockY + GetPanicRange(j))
                        {
                            if (searchTiles[i].X != this.TilePosition.X || searchTiles[i].Y != this.TilePosition.Y)
                                return searchTiles[i];
                        }
                    }
                }
            }
            return this.GetRandomBorderDestination(world, searchTiles);
        }

        /// <summary>
        /// This maps 0 to 20 onto 0, 1, -1, 2, -2, and so on up to 10, -10. Any index of 20 or more
        /// gives -10.
        /// </summary>
        private int GetPanicRange(int i)
        {
            switch(i)
            {
                case 0: return 0;
                case 1: return 1;
                case 2: return -1;
                case 3: return 2;
                case 4: return -2;
                case 5: return 3;
                case 6: return -3;
                case 7: return 4;
                case 8: return -4;
                case 9: return 5;
                case 10: return -5;
                case 11: return 6;
                case 12: return -6;
                case 13: return 7;
                case 14: return -7;
                case 15: return 8;
                case 16: return -8;
                case 17: return 9;
                case 18: return -9;
                case 19: return 10;
                default: return -10;
            }
        }

        private Point GetRandomBorderDestination(World world, Point[] searchTiles)
        {
            if (searchTiles.Length <= 0)
                return null;

            bool foundCell = false;

            int maxTries = 8192; // we tried so long it deserves to be a power of 2, id expect this code to be hit anywhere close to a 16x16 map size

            int randomTries = 0;

            while (!foundCell)
            {
                // Only picking this person's own tile counts as a miss. Null therefore comes only
                // after 8193 misses in a row, for example when the list holds just that tile.
                Point point = searchTiles[Helpers.random.Next(searchTiles.Length)];
                // make sure we arent finding the cell we are standing on, but because we are inaccurate now we need to check a lot of this
                if (point.X != this.TilePosition.X || point.Y != this.TilePosition.Y)
                    return point;

                randomTries++;
                if (randomTries > maxTries) return null;
            }

            return null; // something bad happened!
        }


        public virtual void UpdateHuman(float elapsedTime, World world, bool[] gameModifiers)
        {
            // if there are infected zombies on our position, turn into a zombie
            if (world.zombietile[this.TilePosition.X, this.TilePosition.Y].maxIndex > 0)
            {
                // Any zombie entry on this tile infects the human at once. TilePosition must lie
                // inside the map to index zombietile.
                Assets.screenManager.audiomanager.PlaySound("zombie", Helpers.RandFloat(0.9f, 1.1f));
                world.animmanager.AddBloodAnim(this.position.X, this.position.Y, Constants.PERSONHEIGHT, Constants.HUMANBLOODSPURTCOLOR);
                this.MakeZombie(world);
                world.IncreaseInfectionCounter();

                // The difficulty bonuses add to the current modifier and apply only at the moment
                // of infection.
                if (Helpers.GameFlag(CampaignModifier.casual, gameModifiers))
                    this.zombieMovespeedModifier += Constants.ZOMBIESPEED_CASUAL_MODIFIER;
                if (Helpers.GameFlag(CampaignModifier.hardcore, gameModifiers))
                    this.zombieMovespeedModifier += Constants.ZOMBIESPEED_HARDCORE_MODIFIER;
            }
            else // do some panic logic
            {
                // An active panic run is not recomputed every frame. It ends in ReachedEndOfPath.
                if (this.personBehavior == PersonBehavior.panic)
                    return;

                // no panic if on border
                if (this.TilePosition.X <= 0 || this.TilePosition.X >= world.Width - 1 || this.TilePosition.Y <= 0 || this.TilePosition.Y >= world.Height - 1)
                    return;

                // The border check above also keeps IsZombieNear's reads of the surrounding tiles
                // inside zombietile.
                Cardinal zombieLocation;
                if (!this.IsZombieNear(world, out zombieLocation))
                    return;

                // The person runs away from the zombie. Only one branch can match, since the
                // direction is a single value.
                if (zombieLocation == Cardinal.north)
                    this.PanicRun(world, Cardinal.south);
                if (zombieLocation == Cardinal.south)
                    this.PanicRun(world, Cardinal.north);
                if (zombieLocation == Cardinal.west)
                    this.PanicRun(world, Cardinal.east);
                if (zombieLocation == Cardinal.east)
                    this.PanicRun(world, Cardinal.west);
            }
        }


        private void PanicRun(World world, Cardinal direction)
        {
            Point destination = this.GetPanicDestination(world, direction);
            if (destination == null)
                return;
            this.personBehavior = PersonBehavior.panic;
            this.GeneratePath(world, destination);
        }


        private bool IsZombieNear(World world, out Cardinal nearestZombieDirection)
        {
            bool found = false;
            // A value of -1 means no direction has been chosen yet.
            nearestZombieDirection = (Cardinal)(-1);
            // Only zombies with a squared pixel distance below 9999, about 100 pixels, can be
            // chosen. If none qualify, the method returns false even though a tile held zombies.
            int distance = 9999; // any distance will be smaller than this

            for (int i = 0; i < 5; i++)
            {
                // Entries 0 to 3 map straight to north, west, east and south. Entry 4 uses the
                // angle to the zombie.
                int checkX = this.TilePosition.X + Helpers.surroundingCross(i, true);
                int checkY = this.TilePosition.Y + Helpers.surroundingCross(i, false);
                if (world.zombietile[checkX, checkY].maxIndex <= 0)
                    continue;

                found = true;

                for (int ii = 0; ii < world.zombietile[checkX, checkY].maxIndex; ii++)
                {
                    int x = (int)world.zombietile[checkX, checkY].characterPosition[ii].X;
                    int y = (int)world.zombietile[checkX, checkY].characterPosition[ii].Y;

                    int dist = Helpers.GetDistanceSquared((int)this.position.X, (int)this.position.Y, x, y);

                    if (dist < distance)
                    {
                        distance = dist;
                        if (i == 0) nearestZombieDirection = Cardinal.north;
                        else if (i == 1) nearestZombieDirection = Cardinal.west;
                        else if (i == 2) nearestZombieDirection = Cardinal.east;
                        else if (i == 3) nearestZombieDirection = Cardinal.south;
                        else // get a direction based on the angle away from the zombie
                        {
                            float angle = Helpers.GetVectorAngle(this.position, world.zombietile[checkX, checkY].characterPosition[ii]);
                            // The values 0.785 and 2.35 are about pi/4 and 3pi/4, which split the
                            // circle into four 90-degree sectors.
                            if (angle > 0.785f && angle < 2.35f) // 90
                                nearestZombieDirection = Cardinal.north;
                            else if (angle < -0.785f && angle > -2.35f) // -90
                                nearestZombieDirection = Cardinal.south;
                            else if (angle > -0.785f && angle < 0.785f) // 0
                                nearestZombieDirection = Cardinal.east;
                            else // 180
                                nearestZombieDirection = Cardinal.west;
                        }
                    }
                }
            }
            if (nearestZombieDirection == (Cardinal)(-1))
                return false;

            return found;
        }

        protected virtual float GetMoveSpeed()
        {
            // Normal walking ignores the speed-boot modifier, which scales only panic and
            // evacuation.
            if (this.persontype == PersonType.human)
            {
                if (this.personBehavior == PersonBehavior.normal)
                    return Constants.HUMANSPEED;
                else if (this.personBehavior == PersonBehavior.panic)
                    return Constants.HUMANPANICSPEED * this.humanMovespeedModifier;
                else
                    return Constants.HUMANEVACUATIONSPEED * this.humanMovespeedModifier;
            }
            else if (this.persontype == PersonType.zombie)
                return Constants.ZOMBIESPEED * this.zombieMovespeedModifier;
            // Infantry and dead people fall through to this fixed speed unless a subclass
            // overrides it.
            return 0.5f;
        }

        public void UpdateZombieInfo(World world, int charIndex)
        {
            // Only living zombies are written to the zombie map that UpdateHuman and IsZombieNear
            // read.
            if (this.IsDead || this.personType != PersonType.zombie)
                return;

            // just add the character at the right position to the world character map
            world.SetZombieTile(this.TilePosition.X, this.TilePosition.Y, this.position, charIndex);
        }

        public void UpdateInfection(float elapsedTime, World world, int charIndex, bool[] gameModifiers)
        {
            if (this.IsDead)
                return;

            // Every living non-zombie type, infantry included, reaches UpdateHuman, which
            // subclasses can override.
            if (this.persontype == PersonType.zombie || this.IsDead)
            {
                return;
            }
            else
            {
                this.UpdateHuman(elapsedTime, world, gameModifiers);
            }
        }


        /// <summary>
        /// sets this persons path to their new destination, indicates that a person
        /// should be evacuated from the scene
        /// </summary>
        public void EvacuationRun(World world, Point destinationPoint)
        {
            Assets.screenManager.particlemanager.DoHeliGatherGlow(this.position.X, this.position.Y);
            // This lasts until the path ends, at HUMANEVACUATIONSPEED scaled by the boot modifier.
            this.personBehavior = PersonBehavior.evacuation;
            this.GeneratePath(world, destinationPoint);
        }

        /// <summary>
        /// updates the path of this instance with a more informed destination
        /// </summary>
        public void GeneratePath(World world, Point destinationPoint)
        {
            // early exit checks
            if (destinationPoint == null)
                return;
            // A destination that is null, is the current tile, or is not free leaves the current
            // path and pathIndex untouched.
            if (this.TilePosition.X == destinationPoint.X && this.TilePosition.Y == destinationPoint.Y)
                return; // nothing to do
            if (!world.PositionIsFree(destinationPoint.X, destinationPoint.Y))
                return;

            // this is usually from people dieing and updating on teh work. its almost always a safe hot fix
            if (!world.PositionIsFree(this.TilePosition.X, this.TilePosition.Y))
            {
                // The search's goal is this tile, and it only steps onto free tiles, so an unfree
                // tile here would make every search fail.
                if (!this.WarpToFreeNeighbor(world))
                    this.WarpToRandomTile(world);
            }

            // The old path is dropped first. A failed search leaves pathPoints empty with
            // pathIndex 0, so the next completed step calls ReachedEndOfPath.
            this.pathPoints.Clear();
            this.finalDestinationTile = destinationPoint;
            this.pathIndex = 0;
            BreadCrumb path = PathFinder.FindPath(world, this.TilePosition, destinationPoint, this.useDiagonals);

            if (path == null)
            {
                string s = "******** no person path found *****      origin: " + this.TilePosition.X + "," + this.TilePosition.Y + " isFree: " + world.PositionIsFree(this.TilePosition);
                s += "     destination: " + destinationPoint.X + "," + destinationPoint.Y + " isFree: " + world.PositionIsFree(destinationPoint);
                Assets.screenManager.console.AddMessage(s);
                return;
            }

            // climb the back to get a list of our point positions
            while (path.next != null)
            {
                // The returned crumb is the current tile, so it is skipped, and the list runs from
                // the first step to the destination.
                this.pathPoints.Add(new Point(path.next.posX, path.next.posY));
                path = path.next;
            }

            // set the first person path
            this.currentInitialPosition = this.position;
            // A non-null path always has next set, so pathPoints[0] exists. Restarting from the
            // current position lets a new path take over mid-step without a jump.
            this.currentTargetPosition = this.GetPositionOffset(this.pathPoints[0].X, this.pathPoints[0].Y);
            this.currentTransition = 0;
        }

        private Vector2 GetPositionOffset(int x, int y)
        {
            // Each axis gets up to 0.4 of a tile of jitter, which stays under the half-tile
            // rounding of TilePosition.
            return new Vector2(x * Constants.TILESIZE + Helpers.RandFloat(Constants.TILESIZE * -0.4f, Constants.TILESIZE * 0.4f),
                y * Constants.TILESIZE + Helpers.RandFloat(Constants.TILESIZE * -0.4f, Constants.TILESIZE * 0.4f));
        }


        public void DrawCivilianGlow(float amount)
        {
            if (this.IsDead)
                return;
            if (this.IsZombie)
                return;
            if (this.IsInfantry)
                return;

            Vector2 pos = Helpers.GetCoordsFromWorld(this.position.X, this.position.Y);

            // An amount of 0 gives alpha 32 and 1 gives 128. Scientists override this with full
            // opacity.
            float alpha = Helpers.Lerp(32f, 128f, amount);
            float pulse = 1.5f + Helpers.Pulse(0.4f, 8f, this.glowOffset);
            if (this.isScientist)
            {
                alpha = 255f;
                // In colorblind mode, scientists also get a rotating ring, so they are not told
                // apart by colour alone.
                if (Constants.optionsData.colorblind) Assets.screenManager.drawmanager.Draw(Sprites.menu.hoverCircle32, pos,
                    new Color(this.skinColor.R, this.skinColor.G, this.skinColor.B, (byte)alpha), // color change for color blind
                    Constants.worldTimer * -1f, 0.8f + Helpers.Pulse(0.1f, 8f), BlendMode.Add);
            }

            Assets.screenManager.drawmanager.Draw(Sprites.particles.glow16, pos, 
                new Color(this.skinColor.R, this.skinColor.G, this.skinColor.B, (byte)alpha), // color changes here for color blind
                0, pulse, BlendMode.Add);
        }

        public virtual void Draw3D(float elapsedTime)
        {
            if (this.IsDead)
                return;

            Assets.screenManager.drawmanager.DrawPerson(this);
        }

        #endregion []
    }
}
