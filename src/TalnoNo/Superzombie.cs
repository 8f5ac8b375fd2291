/*
 * A superzombie is a zombie Person with 1 to 3 health, set from the player's kraken upgrade level.
 * Bullets do nothing to it; each Kill call removes one health point, and only the last one kills
 * it. While alive, every 7 to 10 seconds it growls and detonates the occupied tiles next to it,
 * and every 0.8 to 1 second it plays a footstep with a ground ring. Draw3D flashes it toward white
 * once it is damaged.
 */
using System.Collections.Generic;
using System.Linq;
using SFML.Graphics;

namespace TalnoNo
{
    public class SuperZombie : Person
    {
        int maxHealth;
        int health;

        float growlTimer;
        float footstepTimer;

        public SuperZombie(int x, int y) : base(x, y)
        {
            // The default of 3 applies until SetStats sets health from the player's upgrades.
            maxHealth = 3;

            health = maxHealth;
        }

        public override void SetStats(Player player)
        {
            int kraken = player.UpgradeArray(UpgradeType.krakenLevel);

            // A kraken level of 2 or more gives 1 health, level 1 gives 2, and anything lower
            // gives 3.
            if (kraken >= 2)
            {
                maxHealth = 1;
            }
            else if (kraken >= 1)
            {
                maxHealth = 2;
            }
            else
            {
                maxHealth = 3;
            }


            health = maxHealth;
        }

        public override void Update(float elapsedTime, World world)
        {
            if (!IsDead)
            {
                // growlTimer starts at 0, so the first living Update growls and damages buildings
                // at once.
                growlTimer -= elapsedTime;
                if (growlTimer <= 0f)
                {
                    growlTimer = Helpers.RandFloat(7f, 10f);
                    Assets.screenManager.audiomanager.PlaySound("superzombie");

                    DoBuildingDamage(world);
                }

                footstepTimer -= elapsedTime;
                if (footstepTimer <= 0f)
                {
                    footstepTimer = Helpers.RandFloat(0.8f, 1f);
                    Assets.screenManager.audiomanager.PlaySound("footstep", Helpers.RandFloat(0.9f, 1.1f));

                    Assets.screenManager.particlemanager.DoSuperzombieRing(Position.X, Position.Y, 5f);
                }
            }

            // The base update runs whether or not the superzombie is dead.
            base.Update(elapsedTime, world);
        }

        private void DoBuildingDamage(World world)
        {
            List<Point> checkList = new List<Point>();



            // Keeps only the cross offsets whose tile is inside the grid and not free.
            for (int i = 0; i < Helpers.Get3x3Cross.Length; i++)
            {
                Point testPoint = new Point(TilePosition.X, TilePosition.Y) + Helpers.Get3x3Cross[i];

                if (testPoint.X < 0 || testPoint.X > world.Width - 1 || testPoint.Y < 0 || testPoint.Y > world.Height - 1)
                {
                    continue;
                }

                if (world.PositionIsFree(testPoint))
                {
                    continue;
                }
                

                // Stores the offset relative to the superzombie's tile, which is the form passed
                // to Detonate along with the tile.
                checkList.Add(Helpers.Get3x3Cross[i]);
            }

            world.Detonate(TilePosition.X, TilePosition.Y, checkList.ToArray(), 500);
        }

        /// <summary>
        /// Left empty so bullets cannot harm it; damage only comes through Kill.
        /// </summary>
        public override void HitByBullet(World world)
        {
        }

        public override void Kill(World world, bool showBlood)
        {
            // Further kills on a dead superzombie are ignored, so it can only die once.
            if (IsDead)
            {
                return;
            }

            health--;

            // While health remains, the hit shows 8 blood spurts within 12 units of the body and a
            // growl, and the superzombie stays alive.
            if (health > 0)
            {
                for (int i = 0; i < 8; i++)
                {
                    float xc = Helpers.RandFloat(-12, 12);
                    float yc = Helpers.RandFloat(-12, 12);
                    world.animmanager.AddBloodAnim(Position.X + xc, Position.Y + yc, Constants.SUPERZOMBIEHEIGHT + 4, Constants.ZOMBIEBLOODSPURTCOLOR);
                }

                Assets.screenManager.audiomanager.PlaySound("superzombie", 2f);
                return;
            }

            Assets.screenManager.audiomanager.PlaySound("superzombie", 0.7f);
            Assets.screenManager.audiomanager.PlaySound("gore");

            // Setting the type to dead is what makes IsDead true, which stops the growl and
            // footstep timers and hides the model.
            this.personType = PersonType.dead;
            Assets.screenManager.particlemanager.DoSuperzombieDeath(Position.X, Position.Y);


            
        }

        public override void Draw3D(float elapsedTime)
        {
            if (IsDead)
            {
                return;
            }

            Color drawCol;
            // At full health it draws in the plain zombie colour.
            if (health >= maxHealth)
            {
                drawCol = Constants.ZOMBIECOLOR;
            }
            else
            {
                // h is the fraction of health left, for example 1 of 3 gives about 0.33, which
                // sets the flash timing passed to Pulse.
                float h = ((float)health) / ((float)maxHealth);
                float pulseTime = Helpers.Lerp(24, 2, h);
                drawCol = Helpers.Lerp(Constants.ZOMBIECOLOR, Color.White, 0.5f + Helpers.Pulse(0.49f, pulseTime));
            }

            Assets.screenManager.drawmanager.DrawPerson(Constants.SUPERZOMBIEWIDTH, Position.X, Position.Y, 1f, Constants.SUPERZOMBIEHEIGHT, drawCol.R, drawCol.G, drawCol.B);
        }
    }
}
