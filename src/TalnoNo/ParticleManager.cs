/*
 * Keeps a fixed pool of particle objects, all allocated once up front, and hands inactive slots to
 * effect requests so that playing effects allocates no particles. Each effect method computes
 * positions, sizes, colours and lifetimes and passes them to AddGenericParticle. That method
 * claims the lowest-indexed inactive slot and activates it with start and end values for colour,
 * size and 3D position. Update, Draw and Reset visit every slot of the pool, whether active or
 * not, and leave the per-slot behaviour to Particle. When the options netbook flag is set, new
 * particles are dropped and drawing is skipped, but Update still runs.
 */
namespace TalnoNo
{
    using System;
    using SFML.Graphics;

    public class ParticleManager
    {
        // particles
        private const int MAXPARTICLES = 16384;
        /// <summary>
        /// Sized once to MAXPARTICLES and filled in the constructor, so every element is non-null
        /// and the loops below need no null checks.
        /// </summary>
        private Particle[] particles;

        public ParticleManager()
        {
            particles = new Particle[MAXPARTICLES];

            // Every slot gets its own Particle so that each slot can be activated and reset
            // independently.
            for (int a = 0; a < MAXPARTICLES; ++a)
            {
                particles[a] = new Particle();
            }
        }

        //Update All Of The Particles
        public void Update(float elapsedTime)
        {
            // The whole pool is walked every frame, so the cost grows with MAXPARTICLES rather
            // than with the number of live particles.
            for (int loop = 0; loop < ParticleManager.MAXPARTICLES; loop++)
            {
                particles[loop].Update(elapsedTime);
            }
        }

        /// <summary>
        /// The arguments are forwarded unchanged, in the same order, to Particle.Activate: start
        /// and end colour, start and end size, rotation and rotation speed, then start and end X, Y
        /// and Z.
        /// </summary>
        public void AddGenericParticle(SpriteData img, float lifetime, Color startcolor, Color endcolor,
            int startsize, int endsize, float rot, float rotatespeed,
            float startX, float startY, float startZ, float endX, float endY, float endZ)
        {
            // Returning before a slot is claimed means netbook mode costs nothing per effect and
            // never triggers the pool-full warning.
            if (Constants.optionsData.isNetbookMode)
                return;

            // Create A New Particle.
            int pnum = GetAvailableParticle();

            // A full pool drops the particle and logs a console line; a burst of rejected
            // particles adds one message per rejected call.
            if (pnum < 0)
            {
                Assets.screenManager.console.AddMessage("Warning: maximum particle count exceeded.");
                return;
            }

            particles[pnum].Activate(img, lifetime, startcolor, endcolor, startsize, endsize, rot, rotatespeed, startX, startY, startZ, endX, endY, endZ);


        }

        // get the first available particle object 
        public int GetAvailableParticle()
        {
            // First-fit linear scan that returns the lowest inactive index, or -1 when all
            // MAXPARTICLES slots are active.
            for (int loop = 0; loop < ParticleManager.MAXPARTICLES; loop++)
            {
                if (!particles[loop].isactive)
                {
                    return loop;
                }
            }
            return -1;
        }

        /// <summary>
        /// Calls Reset on every slot, active or not.
        /// </summary>
        public void Reset()
        {
            for (int loop = 0; loop < ParticleManager.MAXPARTICLES; loop++)
            {
                particles[loop].Reset();
            }
        }

        public void Draw()
        {
            // In netbook mode, particles activated before the flag was set keep updating but are
            // never drawn.
            if (Constants.optionsData.isNetbookMode)
                return;

            for (int loop = 0; loop < ParticleManager.MAXPARTICLES; loop++)
            {
                particles[loop].Draw();
            }
        }

        /// <summary>
        /// Adds the vector Helpers.GetAngledVector returns for this distance and a random angle to
        /// basePosition; the ring effects then use the angle from the centre to this point as their
        /// direction of travel.
        /// </summary>
        Vector2 OffsetRing(Vector2 basePosition, float distance)
        {
            return basePosition + Helpers.GetAngledVector(distance, Helpers.RandFloat(-6, 6));
        }

        /// <summary>
        /// Each read draws a new random value, so two reads in the same call differ.
        /// </summary>
        float randomAngle
        {
            get { return Helpers.RandFloat(-6, 6); }
        }

        /// <summary>
        /// Each read blends between the two fixed colours by a fresh random factor, so repeated
        /// reads give different colours.
        /// </summary>
        Color getDustColor
        {
            get
            {
                return Helpers.Lerp(new Color(170, 130, 20), new Color(210, 195, 165), Helpers.RandFloat());
            }
        }

        // Infantry Fire
        public void DoTracerFire(float x, float y, float targetX, float targetY)
        {
            // This 2D overload places both the shooter and the target at height 10.
            DoTracerFire(x, y, 10, targetX, targetY, 10);
        }

        // Infantry Fire
        public void DoTracerFire(float x, float y, float z, float targetX, float targetY, float targetZ)
        {
            // Infantry tracers are 64 long and live 0.2 seconds.
            DoTracerFire(x, y, z, targetX, targetY, targetZ, 64, 0.2f);
        }


        // Sniper
        public void DoSniperFire(float x, float y, float z, float targetX, float targetY, float targetZ)
        {
            // Sniper tracers are three times the infantry length (192) and live slightly longer
            // (0.25 seconds).
            DoTracerFire(x, y, z, targetX, targetY, targetZ, 192, 0.25f);
        }

        /// <summary>
        /// length is used as the start size and 32 as the end size; with a rotation speed of 0 the
        /// tracer keeps the heading it starts with.
        /// </summary>
        public void DoTracerFire(float x, float y, float z, float targetX, float targetY, float targetZ, int length, float lifeTime)
        {
            // The heading comes from X and Y only, so a height difference between shooter and
            // target does not change the sprite's rotation.
            float angle = Helpers.GetVectorAngle(new Vector2(x, y), new Vector2(targetX, targetY));
            AddGenericParticle(Sprites.infantry.tracer, lifeTime, Color.White, Color.White, length, 32, angle, 0, x, y, z, targetX, targetY, targetZ);
        }

        // Courier nectar gather glow
        public void DoNectarZombieglow(float posX, float posY)
        {
            // The alpha comes from its own constant rather than from the colour constant; the glow
            // grows from size 0 to 224 in place at height 4.
            Color color = Constants.NECTAR_GATHERCOLOR;
            color.A = (byte)Constants.NECTAR_GATHERCOLOR_A;
            AddGenericParticle(Sprites.particles.lightdonut64, 1.0f, color,
                Helpers.fadeColor(color),
                0, 224,
                0, 0,
                posX, posY, 4, posX, posY, 4);
        }

        // Helicopter gather glow
        public void DoHeliGatherGlow(float posX, float posY)
        {
            // Same as DoNectarZombieglow, but with the helicopter colour and alpha constants.
            Color color = Constants.HELI_GATHERCOLOR;
            color.A = (byte)Constants.HELI_GATHERCOLOR_A;
            AddGenericParticle(Sprites.particles.lightdonut64, 1.0f, color,
                Helpers.fadeColor(color),
                0, 224,
                0, 0,
                posX, posY, 4, posX, posY, 4);
        }

        // Courier Trail
        public void DoNectarSmoke(Point[] points, float targetX, float targetY)
        {
            // Each call emits three puffs; points and the target are in tile units and are scaled
            // by TILESIZE here, so callers must not pre-scale them.
            for (int i = 0; i < 3; i++)
            {
                // The index is chosen by Helpers.RandInt between 0 and points.Length; the end
                // colour keeps the nectar RGB with alpha 0.
                Point smokePoint = points[Helpers.RandInt(0, points.Length)];
                AddGenericParticle(Sprites.particles.smoke1, Helpers.RandFloat(1.0f, 4.0f),
                        Constants.NECTARCOLOR,
                        new Color(Constants.NECTARCOLOR.R, Constants.NECTARCOLOR.G, Constants.NECTARCOLOR.B, 0),
                        Helpers.RandInt(64, 128), Helpers.RandInt(256, 512),
                        Helpers.RandFloat(-6, 6), Helpers.RandFloat(-0.5f, 0.5f),
                        smokePoint.X * Constants.TILESIZE, smokePoint.Y * Constants.TILESIZE, 3,
                        targetX * Constants.TILESIZE, targetY * Constants.TILESIZE, 3
                        );
            }
        }

        #region Unit Specific

        // Infantry muzzleflash
        public void DoInfantryMuzzle(float x, float y, float z, float moveAngle)
        {
            // The flash starts 16 units ahead of (x, y) along moveAngle and moves a further 48
            // along the same heading, so it streaks forward from the gun.
            Vector2 muzzleStart = Helpers.GetAngledVector(16, moveAngle);
            // Only the start is converted to an absolute position; muzzleEnd stays a relative
            // offset and is added to the start in the call below.
            muzzleStart.X = x + muzzleStart.X; muzzleStart.Y = y + muzzleStart.Y;
            Vector2 muzzleEnd = Helpers.GetAngledVector(48, moveAngle);

            AddGenericParticle(Sprites.particles.muzzleflash, 0.1f, Color.White, Color.White, 32, Helpers.RandInt(64, 96), moveAngle, 0,
                muzzleStart.X, muzzleStart.Y, z,
                muzzleStart.X + muzzleEnd.X, muzzleStart.Y + muzzleEnd.Y, z);
        }

        // Sniper muzzleflash
        public void DoSniperMuzzle(float x, float y, float z, float moveAngle)
        {
            // Identical geometry to the infantry flash, but with a fixed 48 to 96 size and a
            // height of z + 3.
            Vector2 muzzleStart = Helpers.GetAngledVector(16, moveAngle);
            muzzleStart.X = x + muzzleStart.X; muzzleStart.Y = y + muzzleStart.Y;
            Vector2 muzzleEnd = Helpers.GetAngledVector(48, moveAngle);

            AddGenericParticle(Sprites.particles.muzzleflash, 0.1f, Color.White, Color.White, 48, 48 * 2, moveAngle, 0,
                muzzleStart.X, muzzleStart.Y, z + 3,
                muzzleStart.X + muzzleEnd.X, muzzleStart.Y + muzzleEnd.Y, z + 3);
        }

        // Santa muzzleflash
        public void DoSantaMuzzle(float x, float y, float z, float moveAngle)
        {
            // Same as the sniper flash, but larger: 48 + 24 = 72 grows to 48 * 2 + 32 = 128.
            Vector2 muzzleStart = Helpers.GetAngledVector(16, moveAngle);
            muzzleStart.X = x + muzzleStart.X; muzzleStart.Y = y + muzzleStart.Y;
            Vector2 muzzleEnd = Helpers.GetAngledVector(48, moveAngle);

            AddGenericParticle(Sprites.particles.muzzleflash, 0.1f, Color.White, Color.White, 48 + 24, 48 * 2 + 32, moveAngle, 0,
                muzzleStart.X, muzzleStart.Y, z + 3,
                muzzleStart.X + muzzleEnd.X, muzzleStart.Y + muzzleEnd.Y, z + 3);
        }

        /// <summary>
        /// Builds three layers around a blast point 100 ahead of the gun: a glow, a muzzle flash
        /// and 16 dust puffs fanning out along the firing direction.
        /// </summary>
        public void DoArtilleryCannon(float x, float y, float z, float moveAngle)
        {
            Vector2 cannonBang = Helpers.GetAngledVector(100, moveAngle);

            float bx = x + cannonBang.X;
            float by = y + cannonBang.Y;

            // Cannon blast
            AddGenericParticle(Sprites.particles.glow16, 0.2f, Color.White,
                Helpers.fadeColor(Color.White),
                256, 256 + 32 * 16,
                moveAngle, 0,
                bx, by, z + 2,
                bx, by, z + 2);

            // This flash is measured from the blast point (bx, by), not from the gun; it travels
            // 48 * 8 = 384 and grows from 128 to 384.
            Vector2 muzzleStart = Helpers.GetAngledVector(16, moveAngle);
            muzzleStart.X = bx + muzzleStart.X; muzzleStart.Y = by + muzzleStart.Y;
            Vector2 muzzleEnd = Helpers.GetAngledVector(48 * 8, moveAngle);

            AddGenericParticle(Sprites.particles.muzzleflash, 0.1f, Color.White, Color.White, 48 * 2 + 32, 48 * 8, moveAngle, 0,
                muzzleStart.X, muzzleStart.Y, z + 3,
                muzzleStart.X + muzzleEnd.X, muzzleStart.Y + muzzleEnd.Y, z + 3);

            // Each of the 16 puffs travels from the blast point to a spot 180 to 224 away, at
            // moveAngle ± 0.6, giving a cone of dust.
            for (int i = 0; i < 16; i++)
            {
                int dist = Helpers.RandInt(180, 224);
                float angle = moveAngle + Helpers.RandFloat(-0.6f, 0.6f);
                Vector2 temp2 = Helpers.GetAngledVector(dist, angle);
                float fx = bx + temp2.X;
                float fy = by + temp2.Y;


                x += cannonBang.X;
                y += cannonBang.Y;

                // The dust colour is darkened toward black by up to half, so the puffs vary in
                // shade.
                Color newColor = getDustColor;
                newColor = Helpers.Lerp(newColor, Color.Black, Helpers.RandFloat(0.0f, 0.5f));
                AddGenericParticle(Sprites.particles.smoke1, Helpers.RandFloat(3f, 4f),
                    newColor,
                    Helpers.fadeColor(newColor),
                    64, 48 * 8,
                    randomAngle, Helpers.RandFloat(-1, 1),
                    bx, by, z + 3,
                    fx, fy, z + 3);
            }
        }


        /// <summary>
        /// One dust colour is sampled per call and shared by all three puffs; starts are jittered
        /// by ±16 on each axis, ends by ±80 in X and Y, and z drops by 32 to 128.
        /// </summary>
        public void DoMissileSmoke(float x, float y, float z)
        {
            Color color = getDustColor;
            // smoke trails
            for (int i = 0; i < 3; i++)
                AddGenericParticle(Sprites.particles.smoke1, Helpers.RandFloat(2.0f, 5.0f),
                        color,
                        Helpers.fadeColor(color),
                        48,
                        Helpers.RandInt(64, 128),
                        randomAngle, Helpers.RandFloat(-1.0f, 1.0f),
                        x + Helpers.RandFloat(-16, 16), y + Helpers.RandFloat(-16, 16), z + Helpers.RandFloat(-16, 16),
                        x + Helpers.RandFloat(-80, 80), y + Helpers.RandFloat(-80, 80), z - Helpers.RandFloat(32, 128)
                        );
        }

        /// <summary>
        /// Uses an undarkened, fully opaque dust colour, 48 puffs and a random travel distance of
        /// 64 to 128.
        /// </summary>
        public void DoSuperzombieRing(float x, float y, float z)
        {
            DoArtilleryRing(x, y, z, getDustColor, Helpers.RandFloat(64, 128), 48);
        }

        public void DoArtilleryRing(float x, float y, float z)
        {
            // The dust is darkened 30 to 70 percent toward black and given alpha 128, then 48
            // puffs each travel 192.
            Color color = getDustColor;
            color = Helpers.Lerp(color, Color.Black, Helpers.RandFloat(0.3f, 0.7f));
            color.A = 128;
            DoArtilleryRing(x, y, z, color, 192, 48);
        }

        /// <summary>
        /// Each puff starts on a radius-16 ring around (x, y) and moves moveDistance straight away
        /// from the centre at constant z; a smokeAmount of zero or less emits nothing.
        /// </summary>
        public void DoArtilleryRing(float x, float y, float z, Color dustColor, float moveDistance, int smokeAmount)
        {
            for (int i = 0; i < smokeAmount; i++)
            {
                Vector2 center = new Vector2(x, y);
                Vector2 start = OffsetRing(center, 16);
                float angle = Helpers.GetVectorAngle(center, start);
                // Example: with an angle of 0 and a moveDistance of 192, the puff ends at (start.X
                // + 192, start.Y).
                float fx = start.X + (float)(Math.Cos(angle) * moveDistance);
                float fy = start.Y + (float)(Math.Sin(angle) * moveDistance);

                float lifetime = Helpers.RandFloat(0.8f, 1.3f);
                int startsize = Helpers.RandInt(16, 24);
                int endsize = Helpers.RandInt(48 * 2, 48 * 8);
                float rotspeed = Helpers.RandFloat(-4.0f, 4.0f);
                AddGenericParticle(Sprites.particles.smoke1, lifetime,
                       dustColor,
                        Helpers.fadeColor(dustColor),
                       startsize, endsize,
                       randomAngle, rotspeed,
                       start.X, start.Y, z,
                       fx, fy, z);
            }
        }

        /// <summary>
        /// Defaults the trail and explosion colour to green.
        /// </summary>
        public void DoSuperzombieDeath(float x, float y)
        {
            DoSuperzombieDeath(x, y, Color.Green);
        }

        /// <summary>
        /// The ring is always green with 192 puffs travelling 384; the color argument tints only
        /// the eight long trails (8 to 14 seconds) and the explosion.
        /// </summary>
        public void DoSuperzombieDeath(float x, float y, Color color)
        {
            // superzombie blood
            DoArtilleryRing(x, y, 5, Color.Green, 48 * 8, 192);

            // smoke trails
            for (int i = 0; i < 8; i++)
                AddGenericParticle(Sprites.particles.smoke1, Helpers.RandFloat(8.0f, 14.0f),
                        color,
                        Helpers.fadeColor(color),
                        Helpers.RandInt(128, 256),
                        Helpers.RandInt(420, 512),
                        randomAngle,
                        Helpers.RandFloat(-0.5f, 0.5f),
                        x, y, 10,
                        x + Helpers.RandFloat(-160, 160), y + Helpers.RandFloat(-160, 160), Helpers.RandFloat(32, 384)
                        );

            // The explosion shrinks from 420 to 16 while spinning at -2.
            AddGenericParticle(Sprites.particles.explosion, 0.3f, color, color, 420, 16, randomAngle, -2, x, y, 10, x, y, 10);
            // The sound plays even when some or all of the particles above were dropped.
            Assets.screenManager.audiomanager.PlaySound("gore");
        }
        #endregion



        /// <summary>
        /// Emits dust along the rectangle's four edges: top, left, bottom, then right. The integer
        /// centre is passed through so every puff blows away from it.
        /// </summary>
        public void DoBuildingCrumble(float minX, float minY, float maxX, float maxY, int centerX, int centerY)
        {
            DoCrumbleSide(minX, minY, maxX, minY, centerX, centerY);
            DoCrumbleSide(minX, minY, minX, maxY, centerX, centerY);
            DoCrumbleSide(minX, maxY, maxX, maxY, centerX, centerY);
            DoCrumbleSide(maxX, minY, maxX, maxY, centerX, centerY);
        }

        /// <summary>
        /// A side counts as vertical when minX == maxX; otherwise it runs along minY. Puffs are
        /// placed every 16 units from min up to but excluding max, so a side 40 long gets puffs at
        /// offsets 0, 16 and 32. As a result, the (minX, minY) corner gets two puffs and (maxX,
        /// maxY) gets none.
        /// </summary>
        private void DoCrumbleSide(float minX, float minY, float maxX, float maxY, int centerX, int centerY)
        {
            if (minX == maxX)
            {
                for (float y = minY; y < maxY; y += 16)
                {
                    DoCrumblePuff(minX, y, centerX, centerY);
                }
            }
            else
            {
                for (float x = minX; x < maxX; x += 16)
                {
                    DoCrumblePuff(x, minY, centerX, centerY);
                }
            }
        }

        /// <summary>
        /// The puff moves 80 to 112 along the direction from the building centre to its spot,
        /// rising from height 1 to 8.
        /// </summary>
        private void DoCrumblePuff(float posX, float posY, int centerX, int centerY)
        {
            float angle = Helpers.GetVectorAngle(new Vector2(centerX, centerY), new Vector2(posX, posY));
            float moveDistance = Helpers.RandFloat(80, 112);
            float fx = posX + (float)(Math.Cos(angle) * moveDistance);
            float fy = posY + (float)(Math.Sin(angle) * moveDistance);

            Color newColor = getDustColor;
            AddGenericParticle(Sprites.particles.smoke1, Helpers.RandFloat(1f, 5f),
                 newColor,
                 Helpers.fadeColor(newColor),
                 64, Helpers.RandInt(128, 160),
                 randomAngle, Helpers.RandFloat(-2, 2),
                 posX, posY, 1,
                 fx, fy, 8);
        }

        // Courier Destroyed
        public void DoGaslineExplosion(float x, float y, float z)
        {
            // Big ring
            AddGenericParticle(Sprites.particles.smokeRing, 1.2f,
                       new Color(255, 255, 255),
                       new Color(255, 255, 255, 0),
                        64, 2048,
                       randomAngle, Helpers.RandFloat(-1, 1),
                       x,
                       y, z + 4,
                       x,
                       y, z + 4);
            
                    // Explosion
                    AddGenericParticle(Sprites.particles.explosion, 0.25f, Color.White,
                        new Color(255, 255, 255, 128),
                        48 * 32, 16,
                        randomAngle, -2,
                        x, y, z, x, y, z);

            // Integer arithmetic gives 48 * 16 / 3 = 256 puffs, each starting on a radius-48 ring
            // and travelling 480 to 512 outward.
            for (int i = 0; i < 48 * 16 / 3; i++)
            {
                Vector2 center = new Vector2(x, y);
                Vector2 start = OffsetRing(center, 48);
                float angle = Helpers.GetVectorAngle(center, start);

                float moveDistance = Helpers.RandFloat(48 * 10, 48 * 10 + 32);
                float fx = start.X + (float)(Math.Cos(angle) * moveDistance);
                float fy = start.Y + (float)(Math.Sin(angle) * moveDistance);

                float lifetime = Helpers.RandFloat(1.2f, 1.5f);
                // The grey level stays between 182 and at most 252, inside the byte range, so the
                // cast does not wrap.
                int col = 212 + Helpers.RandInt(-30, 40);
                Color dustColor = new Color((byte)col, (byte)col, (byte)col);
                int startsize = Helpers.RandInt(64, 96);
                int endsize = Helpers.RandInt(128, 256);
                float rotspeed = Helpers.RandFloat(-2.0f, 2.0f);
                AddGenericParticle(Sprites.particles.smoke1, lifetime,
                       dustColor,
                        Helpers.fadeColor(dustColor),
                       startsize, endsize,
                       randomAngle, rotspeed,
                       start.X, start.Y, z,
                       fx, fy, z);
            }
        }

        // Tank Firing Death Cannon
        public void DoSmokeRing(float x, float y, float z)
        {
            // The Ring
            AddGenericParticle(Sprites.particles.smokeRing, 0.6f,
                       new Color(255, 255, 255),
                       new Color(255, 255, 255, 0),
                        32, 48 * 8,
                       randomAngle, Helpers.RandFloat(-3.0f, 3.0f),
                       x,
                       y, z + 4,
                       x,
                       y, z + 4);

            // After the ring sprite, 128 short-lived puffs (0.4 to 0.8 seconds) start on a
            // radius-16 ring and move 80 to 112 outward.
            for (int i = 0; i < 128; i++)
            {
                Vector2 center = new Vector2(x, y);
                Vector2 start = OffsetRing(center, 16);
                float angle = Helpers.GetVectorAngle(center, start);

                float moveDistance = Helpers.RandFloat(80, 112);
                float fx = start.X + (float)(Math.Cos(angle) * moveDistance);
                float fy = start.Y + (float)(Math.Sin(angle) * moveDistance);

                float lifetime = Helpers.RandFloat(0.4f, 0.8f);
                // The grey level spans 132 up to at most 252, still within the byte range.
                int col = 192 + Helpers.RandInt(-60, 60);
                Color dustColor = new Color((byte)col, (byte)col, (byte)col);
                int startsize = Helpers.RandInt(16, 24);
                int endsize = Helpers.RandInt(64, 72);
                float rotspeed = Helpers.RandFloat(-4.0f, 4.0f);
                AddGenericParticle(Sprites.particles.smoke1, lifetime,
                       dustColor,
                        Helpers.fadeColor(dustColor),
                       startsize, endsize,
                       randomAngle, rotspeed,
                       start.X, start.Y, z,
                       fx, fy, z);
            }
        }

        // Plane Dropping The Death Bomb
        public void DoBombExplosion(float x, float y)
        {
            // Defaults the explosion height to 10.
            DoBombExplosion(x, y, 10);
        }

        /// <summary>
        /// Layers a dust ring rising from z to z + 32, a shrinking explosion, 32 outward dust puffs
        /// and four long trailing puffs. getDustColor is read separately for each start and end
        /// colour, so an end colour fades a different sample than its start.
        /// </summary>
        public void DoBombExplosion(float x, float y, float z)
        {
            // The Ring
            AddGenericParticle(Sprites.particles.smokeRing, 0.7f,
                       getDustColor,
                        Helpers.fadeColor(getDustColor),
                        128, 700,
                       randomAngle, Helpers.RandFloat(-3.0f, 3.0f),
                       x,
                       y, z,
                       x,
                       y, z + 32);
            
            // Explosion
            AddGenericParticle(Sprites.particles.explosion, 0.3f, Color.White, Color.White, 420, 16, randomAngle, -2, x, y, z, x, y, z);

            // outside ring of smoky dust
            for (int i = 0; i < 32; i++)
            {
                // The outer dust starts on a radius-48 ring and travels 192 to 256 outward.
                Vector2 center = new Vector2(x, y);
                Vector2 start = OffsetRing(center, 48);
                float angle = Helpers.GetVectorAngle(center, start);

                float moveDistance = Helpers.RandFloat(192, 256);
                float fx = start.X + (float)(Math.Cos(angle) * moveDistance);
                float fy = start.Y + (float)(Math.Sin(angle) * moveDistance);

                // Each puff gets its own dust colour and a lifetime of 0.8 to 2 seconds.
                float lifetime = Helpers.RandFloat(0.8f, 2);
                Color dustColor = getDustColor;
                int startsize = Helpers.RandInt(48, 80);
                int endsize = Helpers.RandInt(48*2, 48 * 4);
                float rotspeed = Helpers.RandFloat(-4.0f, 4.0f);
                AddGenericParticle(Sprites.particles.smoke1, lifetime,
                       dustColor,
                        Helpers.fadeColor(dustColor),
                       startsize, endsize,
                       randomAngle, rotspeed,
                       start.X, start.Y, z,
                       fx, fy, z);
            }


            // trailing smoke
            for(int i = 0; i < 4; i++)
                AddGenericParticle(Sprites.particles.smoke1, Helpers.RandFloat(10, 14),
                       Helpers.fadeColor(getDustColor, 0.7f),
                        Helpers.fadeColor(getDustColor),
                        Helpers.RandInt(256, 384), Helpers.RandInt(512, 600),
                       randomAngle, Helpers.RandFloat(-0.5f, 0.5f),
                       x,
                       y, z + 10,
                       x + Helpers.RandFloat(-384, 384), y + Helpers.RandFloat(-384, 384), z + 10);
        }
    }
}
