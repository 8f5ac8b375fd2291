/*
 * Models one infantry soldier: a Person that keeps its own map of the tiles it can see, shoots at
 * the nearest visible zombie on a refire timer, and draws its visibility outline and animated
 * path. UpdateHuman refreshes visibleTiles using a square range and line of sight. HandleFiring,
 * called from Update, uses that map to pick a target index into world.persons, and FireGun rolls a
 * hit against the accuracy stat. Death and kill callbacks are single handlers set from outside.
 */
using System;
using System.Linq;
using SFML.Graphics;

namespace TalnoNo
{
    public class Infantry : Person
    {
        /// <summary>
        /// Rate passed to GetDelta for pathTransition, which wraps back to 0 when it reaches 1.
        /// </summary>
        const float PATHTRANSITIONTIME = 1.5f;
        /// <summary>
        /// Seconds between flips of blinkOn.
        /// </summary>
        const float BLINKTIMERMAX = 0.3f;

        /// <summary>
        /// Indexed [x, y] and sized to the world, filled by UpdateVisibilityData; both targeting
        /// and the overlay read it.
        /// </summary>
        bool[,] visibleTiles;
        float pathTransition;
        int visionDistance;

        /// <summary>
        /// Counts down from 1 to 0 between shots; refireTime sets the rate handed to GetDelta.
        /// </summary>
        float fireTimer;
        float refireTime = Constants.INFANTRY_REFIRE;

        float blinkTimer = 0;
        bool blinkOn;

        /// <summary>
        /// Set from outside; when true, Draw3D blinks the soldier instead of drawing it every
        /// frame.
        /// </summary>
        public bool infantryModeActive = false;
        /// <summary>
        /// Gun sound throttle: reset to 0 on each play, it must climb back to 1 before the guns
        /// sound can play again, however often shots are fired.
        /// </summary>
        float gunsoundTimer = 0;

        /// <summary>
        /// Holds a single handler set by SetDeathEvent, replacing any earlier one; onKillZombie
        /// works the same way.
        /// </summary>
        private event EventHandler<GenericArgs> onDeathEvent;

        private event EventHandler<GenericArgs> onKillZombie;

        /// <summary>
        /// Chance per shot of a hit, compared against Helpers.RandFloat(); the default is 0.7.
        /// </summary>
        float statFiringAccuracy = 0.7f;
        float statMoveSpeed = 1;

        public Infantry(int x, int y, World world)
            : base(x, y)
        {
            SetPosition(x, y);
            skincolor = new Color(Constants.INFANTRYCOLOR);
            useDiagonals = true;
            visibleTiles = new bool[world.Width, world.Height];
            visionDistance = 5;
            personType = PersonType.infantry;

            Initialize();
        }

        /// <summary>
        /// Returns the live array itself, so readers see later visibility updates.
        /// </summary>
        public bool[,] VisibleTiles
        {
            get
            {
                return visibleTiles;
            }

        }

        /// <summary>
        /// Index into world.persons of the zombie being shot; -1 means no target.
        /// </summary>
        int currentTarget = -1;

        public void SetKillZombieEvent(EventHandler<GenericArgs> onKill)
        {
            onKillZombie = onKill;
        }

        /// <summary>
        /// Movement speed is stored mirrored around 2: a movespeed of 0.8 gives 1.2 and 1.2 gives
        /// 0.8. GetMoveSpeed returns the stored value.
        /// </summary>
        public void SetStats(float accuracy, float movespeed)
        {
            statFiringAccuracy = accuracy;
            statMoveSpeed = 2 - movespeed;
        }

        public void SetDeathEvent(EventHandler<GenericArgs> onDeath)
        {
            onDeathEvent = onDeath;
        }

        /// <summary>
        /// Raises the death callback with this soldier as sender; does nothing when none is set.
        /// </summary>
        public override void OnDeath()
        {
            if (onDeathEvent == null)
                return;
            onDeathEvent.Invoke(this, new GenericArgs());
        }

        public override void Update(float elapsedTime, World world)
        {
            // Dead soldiers skip movement, firing and timers entirely.
            if (IsDead)
                return;
            base.Update(elapsedTime, world);
            HandleFiring(elapsedTime, world);

            gunsoundTimer = Helpers.Clamp(gunsoundTimer + Helpers.GetDelta(elapsedTime, 0.9f));

            blinkTimer -= elapsedTime;
            if (blinkTimer <= 0)
            {
                blinkTimer = BLINKTIMERMAX;
                blinkOn = !blinkOn;
            }
        }

        private void HandleFiring(float elapsedTime, World world)
        {
            // fireTimer is clamped to 0..1. Reaching 0 fires once and restarts it at 1, so the
            // interval depends only on refireTime and the elapsed time.
            fireTimer = Helpers.Clamp(fireTimer - Helpers.GetDelta(elapsedTime, refireTime),0,1);
            if (fireTimer <= 0)
            {
                fireTimer = 1;
                // A new target is picked only when none is held or the held one has died; a miss
                // keeps the same target for the next shot.
                if (currentTarget < 0 || world.persons[currentTarget].IsDead)
                    currentTarget = AcquireClosestZombie(world);
                FireGun(world);
            }
        }

        private void FireGun(World world)
        {
            if (currentTarget < 0)
                return;
            if (world.persons[currentTarget].IsDead)
                return;
            // The hit is decided before any effects, so misses still show the muzzle flash and the
            // tracer.
            bool hit = Helpers.RandFloat() <= statFiringAccuracy;
            float targetX = world.persons[currentTarget].Position.X;
            float targetY = world.persons[currentTarget].Position.Y;


            float angle = Helpers.GetVectorAngle(
                    new Vector2(this.Position.X, this.Position.Y),
                    new Vector2(targetX ,targetY ));
            
            Assets.screenManager.particlemanager.DoInfantryMuzzle(
                    this.Position.X, this.Position.Y, 1, angle);
            Assets.screenManager.particlemanager.DoTracerFire(this.Position.X, Position.Y, targetX, targetY);

            if (gunsoundTimer >= 1)
            {
                gunsoundTimer = 0;
                Assets.screenManager.audiomanager.PlaySound("guns");
            }

            // Misses stop here, after the visual effects, and keep the target.
            if (!hit) return;

            world.persons[currentTarget].HitByBullet(world);
            Assets.screenManager.audiomanager.PlaySound("splat", Helpers.RandFloat(0.7f,1.3f));
            // The kill callback fires on every hit, with null sender and args. The target is then
            // cleared, so the next shot acquires a new one.
            if (onKillZombie != null)
                onKillZombie.Invoke(null, null);
            currentTarget = -1;
        }

        /// <summary>
        /// Scans only tiles marked visible, and within each the zombie bucket entries up to
        /// maxIndex. It keeps the smallest squared pixel distance to this soldier's tile position
        /// times TILESIZE. Returns the matching world.persons index, or -1 when no visible zombie
        /// is found.
        /// </summary>
        private int AcquireClosestZombie(World world)
        {
            // Starting value 99999: a zombie at a squared distance of 99999 or more is never
            // chosen. For example, 30 px across and 40 px down gives 2500, which qualifies.
            int minlength = 99999;
            int minIndex = -1;
            for (int rowCount = 0; rowCount < visibleTiles.GetLength(1); rowCount++)
                for (int colCount = 0; colCount < visibleTiles.GetLength(0); colCount++)
                {
                    if (!visibleTiles[colCount, rowCount])
                        continue;
                    if (world.zombietile[colCount, rowCount].maxIndex <= 0)
                        continue;

                    for (int i = 0; i < world.zombietile[colCount, rowCount].maxIndex; i++)
                    {

                        int x = (int)world.zombietile[colCount, rowCount].characterPosition[i].X;
                        int y = (int)world.zombietile[colCount, rowCount].characterPosition[i].Y;
                        int length = Helpers.GetDistanceSquared(x, y,TilePosition.X*Constants.TILESIZE, TilePosition.Y*Constants.TILESIZE);
                        if (length < minlength)
                        {
                            minlength = length;
                            minIndex = world.zombietile[colCount, rowCount].characterIndex[i];
                        }
                    }
                }

            return minIndex;
        }

        protected override float GetMoveSpeed()
        {
            return statMoveSpeed;
        }


        /// <summary>
        /// Reaching the end of a path triggers nothing for infantry.
        /// </summary>
        public override void ReachedEndOfPath(World world)
        {
        }

        /// <summary>
        /// The per-frame human update only refreshes visibility; firing happens in Update.
        /// </summary>
        public override void UpdateHuman(float elapsedTime, World world, bool[] gameModifiers)
        {
            UpdateVisibilityData(world);
        }

        private void UpdateVisibilityData(World world)
        {
            // When the soldier's own tile is not free, the previous map is kept unchanged.
            if (!world.PositionIsFree(TilePosition))
                return;
            for (int rowCount = 0; rowCount < world.Height; rowCount++)
                for (int colCount = 0; colCount < world.Width; colCount++)
                {
                    // The range check is square, not circular. With visionDistance 5 at tile
                    // (10,10), columns 5 to 15 and rows 5 to 15 pass, so 121 tiles are candidates.
                    // Blocked tiles and those outside the square are set false; the rest get a
                    // line-of-sight test.
                    if (TilePosition.X > colCount + visionDistance || TilePosition.X < colCount - visionDistance
                        || !world.PositionIsFree(colCount, rowCount)
                        || TilePosition.Y > rowCount + visionDistance || TilePosition.Y < rowCount - visionDistance)
                    {
                        SetNotVisible(colCount, rowCount);
                        continue;
                    }
                    visibleTiles[colCount, rowCount] = Helpers.LineOfSight(colCount, rowCount, TilePosition.X, TilePosition.Y, world);

                }
        }

        private void SetNotVisible(int x, int y)
        {
            visibleTiles[x, y] = false;
        }


        public override void Draw3D(float elapsedTime)
        {
            if (IsDead)
                return;
            // pathTransition loops from 0 to 1 and snaps to 0 on reaching 1, driving both path
            // line animations.
            pathTransition = Helpers.Clamp(pathTransition + Helpers.GetDelta(elapsedTime, PATHTRANSITIONTIME), 0, 1);
            if (pathTransition >= 1)
                pathTransition = 0;
            // Uses an even/odd quarter-second test to blink while infantry mode is active;
            // otherwise the soldier is drawn every frame.
            if ((int)(Constants.worldTimer*4) % 2 == 0 || !infantryModeActive)
            {
                // The person is drawn four times, each offset by Helpers.surrounding(i) scaled by
                // 10 pixels.
                int shadowDist = 10;
                for (int i = 0; i < 4; i++)
                {
                    Point shadow = Helpers.surrounding(i);
                    shadow.X *= shadowDist;
                    shadow.Y *= shadowDist;
                    float x = (Position.X + shadow.X);
                    float y = (Position.Y + shadow.Y);
                    Assets.screenManager.drawmanager.DrawPerson(Constants.PERSONWIDTH, x, y, skinColor.R, skinColor.G, skinColor.B);
                }
            }
            if (pathPoints.Count > 0)
            {
                // Assumes the caller is inside a GL_QUADS glBegin block. It closes that block,
                // draws the path as 3-pixel lines, and reopens GL_QUADS so the caller's batch can
                // continue.
                Tao.OpenGl.Gl.glEnd();
                Tao.OpenGl.Gl.glLineWidth(3f);
                Tao.OpenGl.Gl.glBegin(Tao.OpenGl.Gl.GL_LINES);
                DrawPath();
                Tao.OpenGl.Gl.glEnd();
                Tao.OpenGl.Gl.glBegin(Tao.OpenGl.Gl.GL_QUADS);
            }
        }

        /// <summary>
        /// Outlines the visible region by drawing an edge sprite only on visible tiles that border
        /// non-visible ones. The tint pulses between full colour and 60 percent faded.
        /// </summary>
        public void DrawVisibilityTiles()
        {
            if (IsDead)
                return;
            for (int rowCount = 0; rowCount < visibleTiles.GetLength(1); rowCount++)
                for (int colCount = 0; colCount < visibleTiles.GetLength(0); colCount++)
                {
                    if (!visibleTiles[colCount, rowCount])
                        continue;

                    Cardinal c;
                    SpriteData s;
                    if (!GetVisTexture(colCount, rowCount,out s,out c))
                        continue;

                    Color col = Helpers.Lerp(
                        Constants.INFANTRYVISIBILITYCOLOR,
                        Helpers.fadeColor(Constants.INFANTRYVISIBILITYCOLOR, 0.6f),
                         0.5f + Helpers.Pulse(0.49f, 8)
                        );
                    Assets.screenManager.drawmanager.DrawTileOverlay(new Point(colCount,rowCount), s, c, col);
                }
        }

        /// <summary>
        /// Out-of-range coordinates read as not visible, so visible tiles on the map edge are
        /// treated as region borders.
        /// </summary>
        private bool GetVisibility(int x, int y)
        {
            if (x < 0 || x > visibleTiles.GetLength(0) - 1)
                return false;
            if (y < 0 || y > visibleTiles.GetLength(1) - 1)
                return false;

            return visibleTiles[x, y];
        }

        /// <summary>
        /// Chooses the edge sprite and facing from the four neighbours, with n at y+1 and s at y-1.
        /// One visible neighbour gives a cap, two opposite give a straight, three give a side, and
        /// two adjacent give a corner. Returns false when all four are visible (interior) or none
        /// are (isolated tile), and no overlay is drawn; the outputs then still hold east and
        /// visStraight.
        /// </summary>
        private bool GetVisTexture(int x,int y, out SpriteData texture, out Cardinal dir)
        {
            bool n = GetVisibility(x, y + 1);
            bool s = GetVisibility(x, y - 1);
            bool w = GetVisibility(x - 1, y);
            bool e = GetVisibility(x + 1, y);

            dir = Cardinal.east;
            texture = Sprites.infantry.visStraight;
            if (n && s && w && e)
                return false;
            if (!n && s && !w && !e)  // north corner
            {
                dir = Cardinal.north;
                texture = Sprites.infantry.visCap;
                return true;
            }
            if (n && !s && !w && !e)  // south corner
            {
                dir = Cardinal.south;
                texture = Sprites.infantry.visCap;
                return true;
            }
            if (!n && !s && !w && e)  // west corner
            {
                dir = Cardinal.west;
                texture = Sprites.infantry.visCap;
                return true;
            }
            if (!n && !s && w && !e)  // east corner
            {
                dir = Cardinal.east;
                texture = Sprites.infantry.visCap;
                return true;
            }

            if (n && s && !w && !e)  // northsouth
            {
                dir = Cardinal.north;
                texture = Sprites.infantry.visStraight;
                return true;
            }
            if (!n && !s && w && e)  // eastwest
            {
                dir = Cardinal.east;
                texture = Sprites.infantry.visStraight;
                return true;
            }

            if (!n && s && w && e)  // northwall
            {
                dir = Cardinal.north;
                texture = Sprites.infantry.visSide;
                return true;
            }
            if (n && !s && w && e)  // southwall
            {
                dir = Cardinal.south;
                texture = Sprites.infantry.visSide;
                return true;
            }
            if (n && s && !w && e)  // westwall
            {
                dir = Cardinal.west;
                texture = Sprites.infantry.visSide;
                return true;
            }
            if (n && s && w && !e)  // eastwall
            {
                dir = Cardinal.east;
                texture = Sprites.infantry.visSide;
                return true;
            }

            if (!n && s && !w && e)  // northeast
            {
                dir = Cardinal.north;
                texture = Sprites.infantry.visCorner;
                return true;
            }
            if (n && !s && w && !e)  // southwest
            {
                dir = Cardinal.south;
                texture = Sprites.infantry.visCorner;
                return true;
            }
            if (!n && s && w && !e)  // northwest
            {
                dir = Cardinal.east;
                texture = Sprites.infantry.visCorner;
                return true;
            }
            if (n && !s && !w && e)  // southeast
            {
                dir = Cardinal.west;
                texture = Sprites.infantry.visCorner;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Walks the path points from pathIndex. The first segment runs from the current position
        /// and is drawn as a plain line; later segments, from point to point, get the animated
        /// primary and secondary lines.
        /// </summary>
        private void DrawPath()
        {
            if (pathPoints == null)
                return;
            if (pathPoints.Count <= 0)
                return;

            float startX = Position.X;
            float startY = Position.Y;
            bool isSecond = false;
            for (int i = pathIndex; i < pathPoints.Count; i++)
            {
                float endX = pathPoints[i].X * Constants.TILESIZE;
                float endY = pathPoints[i].Y * Constants.TILESIZE;
                if (isSecond)
                {
                    DrawPrimaryLine(startX, startY, endX, endY);
                    DrawSecondaryLine(startX, startY, endX, endY);
                }
                else
                {
                    Assets.screenManager.drawmanager.DrawLine(startX, startY, endX, endY
                        , Constants.INFANTRYPATHCOLOR, Constants.INFANTRYPATHCOLOR);
                }
                isSecond = true;
                startX = pathPoints[i].X * Constants.TILESIZE;
                startY = pathPoints[i].Y * Constants.TILESIZE;
            }
        }

        private void DrawSecondaryLine(float startX, float startY, float targetX, float targetY)
        {
            if (pathTransition <= 0.5f)
                return;
            // Drawn only in the second half of the cycle, as a line from the segment start to the
            // point pathTransition - 0.5 along it. For example, 0.8 reaches 30 percent of the way.
            float percent = pathTransition - 0.5f;
            Vector2 lerp2 = Helpers.Lerp(new Vector2(startX, startY), new Vector2(targetX, targetY), percent);
            Assets.screenManager.drawmanager.DrawLine(startX, startY, lerp2.X, lerp2.Y,
                Constants.INFANTRYPATHCOLOR, Constants.INFANTRYPATHCOLOR);

        }

        /// <summary>
        /// The moving head sits pathTransition of the way along the segment. In the first half it
        /// draws a half-tile dash pointing along the segment; in the second half it stretches from
        /// the head to the segment end. For example, at 0.25 a half-tile dash starts a quarter of
        /// the way along.
        /// </summary>
        private void DrawPrimaryLine(float startX, float startY, float targetX, float targetY)
        {
            Vector2 lerp1 = Helpers.Lerp(new Vector2(startX, startY), new Vector2(targetX, targetY), pathTransition);
            float angle = Helpers.GetVectorAngle(new Vector2(startX, startY), new Vector2(targetX, targetY));
            float LENGTH = Constants.TILESIZE / 2;
            float endx, endy;
            if (pathTransition <= 0.5f)
            {
                float arrowx = (float)Math.Cos(angle) * LENGTH;
                float arrowy = (float)Math.Sin(angle) * LENGTH;
                endx = lerp1.X + arrowx;
                endy = lerp1.Y + arrowy;
            }
            else
            {
                endx = targetX;
                endy = targetY;
            }

            Assets.screenManager.drawmanager.DrawLine(lerp1.X, lerp1.Y, endx, endy, Constants.INFANTRYPATHCOLOR, Constants.INFANTRYPATHCOLOR);
        }

    }



}
