/*
 * Spawns zombie waves from the map borders. The constructor picks which borders to use (more at
 * higher outbreak levels), collects gate points on them up to a per-side cap, applies card and
 * campaign speed and wave modifiers, rolls a superzombie allowance and may switch to alternate
 * spawning. StartWaves then either drops one batch onto random free road tiles and goes dormant,
 * or enters initializing; Update waits out the initial delay and fires DoWave each time the wave
 * timer fills, until waveCountMax waves have run. Draw shows an arrow and skull marker at each
 * gate. spawnPositions, arrowDirections, glowTransition and superzombieGateArray are parallel
 * arrays of one length per gate.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SFML.Graphics;

namespace TalnoNo
{
    public class SpawnManager
    {
        private enum SpawnManagerState
        {
            preStart = 0,
            initializing = 1,
            spawning = 2,
            dormant = 3,
        }

        /// <summary>
        /// Incremented by each StartWaves call that takes the wave path; the alternate path leaves
        /// it unchanged.
        /// </summary>
        int waveIndex;
        /// <summary>
        /// Per-instance copies of the spawn constants; the constructor may scale waveCountMax by
        /// the active card.
        /// </summary>
        float INITIALDELAY = Constants.ZED_INITIALDELAY;
        float waveTimeMax = Constants.ZED_SPAWNTIME;
        int waveCountMax = Constants.ZED_SPAWNWAVES;
        int wavePersonMax = Constants.ZED_SPAWNAMOUNT;

        private SpawnManagerState spawnManagerState;
        float uiTransition;
        /// <summary>
        /// Counts down in game time only while spawning; DoWave can make a superzombie only once it
        /// is at or below 0, and then resets it to 1 to 3.
        /// </summary>
        float superzombieTimer = Constants.SUPERZOMBIE_TIMER;
        float stateTimer;
        float waveTimer;
        int waveCounter;

        /// <summary>
        /// Gate tiles with their matching arrow direction and glow phase, all indexed by gate.
        /// </summary>
        Point[] spawnPositions;
        int[] arrowDirections;
        float[] glowTransition;

        float zombieMoveSpeedModifier;
        int maxSuperZombies;
        /// <summary>
        /// Marks gates that have already produced a superzombie, so the wave path spawns at most
        /// one per gate.
        /// </summary>
        bool[] superzombieGateArray;

        /// <summary>
        /// When true, DrawArrow adds a "Zed" label under each skull.
        /// </summary>
        public bool showLabel;

        private Player ownerPlayer;

        private bool useAlternateSpawning;
        private float currentOutbreakLevel;

        public SpawnManager(float outbreakLevel, World world, Player player)
        {
            currentOutbreakLevel = outbreakLevel;
            ownerPlayer = player;
            Cardinal dirs = GenerateSpawnDirections(outbreakLevel);
            GenerateSpawnPositions(dirs, world, Constants.GAME_MAXSPAWNERS_PERSIDE);

            if (player.ActiveCard != null)
            {
                // The cast truncates, so 10 waves with a 0.75 modifier gives 7 and with 1.5 gives
                // 15.
                waveCountMax = (int)(((float)waveCountMax) * player.ActiveCard.ZombieWaveAmountModifier);
                // Without an active card the speed modifier stays 0 and the casual and hardcore
                // adjustments are not applied.
                zombieMoveSpeedModifier = player.ActiveCard.ZombieMoveSpeedModifier;

                if (Helpers.GameFlag(CampaignModifier.casual, player.GameModifiers))
                {
                    zombieMoveSpeedModifier += Constants.ZOMBIESPEED_CASUAL_MODIFIER;
                }

                if (Helpers.GameFlag(CampaignModifier.hardcore, player.GameModifiers))
                {
                    zombieMoveSpeedModifier += Constants.ZOMBIESPEED_HARDCORE_MODIFIER;
                }
            }

            // Superzombies need the milestone and are never rolled in casual campaigns; otherwise
            // maxSuperZombies stays 0 unless SetSuperzombieMax sets it.
            if (player.MilestoneFlag(MilestoneTypes.VM_Superzombies) && !Helpers.GameFlag(CampaignModifier.casual, player.GameModifiers))
            {
                // Math.Max keeps the upper bound of the roll from going negative.
                int max = Math.Max(0, Constants.SUPERZOMBIE_MAX);
                maxSuperZombies = Helpers.RandInt(0, max);
            }

            // Either the random check or the campaign flag switches the whole manager to the
            // one-off alternate mode used by StartWaves and Draw.
            if (AlternateSpawnCheck() || Helpers.GameFlag(CampaignModifier.altspawn, player.GameModifiers))
            {
                useAlternateSpawning = true;
                return;
            }
        }

        public int WaveIndex
        {
            get { return waveIndex; }
        }

        public bool IsDoneSpawning
        {
            get
            {
                return spawnManagerState == SpawnManagerState.dormant;
            }
        }

        private bool isDirectionValid(Cardinal dir, Cardinal compareDir)
        {
            // True only when every bit of compareDir is set in dir; for example, north|west tested
            // against west passes and against east fails.
            if ((dir & compareDir) == compareDir)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Overrides whatever allowance the constructor rolled.
        /// </summary>
        public void SetSuperzombieMax(int value)
        {
            maxSuperZombies = value;
        }

        private bool AlternateSpawnCheck()
        {
            // A chance of zero or less returns false without drawing a random number.
            if (Constants.ALTERNATE_SPAWN_CHANCE <= 0f)
            {
                return false;
            }

            // True when the roll is at or below ALTERNATE_SPAWN_CHANCE.
            float f = Helpers.RandFloat();
            if (f > Constants.ALTERNATE_SPAWN_CHANCE)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Forcing dormant stops further waves, makes IsDoneSpawning true and starts the marker
        /// fade-out.
        /// </summary>
        public void Kill()
        {
            spawnManagerState = SpawnManagerState.dormant;
        }

        /// <summary>
        /// Up to level 1 a single random side, up to 2 one of a fixed list of pairs, up to 3 one of
        /// a fixed list of triples, and above 3 all four sides.
        /// </summary>
        private Cardinal GenerateSpawnDirections(float outbreakLevel)
        {
            if (outbreakLevel <= 1f)
            {
                return Helpers.GetRandomCardinal();
            }

            if (outbreakLevel <= 2f)
            {
                int rand = Helpers.RandInt(0, 5);

                switch (rand)
                {
                    case 0:
                        return Cardinal.north | Cardinal.west;
                    case 1:
                        return Cardinal.north | Cardinal.east;
                    case 2:
                        return Cardinal.east | Cardinal.south;
                    case 3:
                        return Cardinal.east | Cardinal.west;
                    default:
                        return Cardinal.west | Cardinal.south;
                }
            }

            if (outbreakLevel <= 3f)
            {
                int rand = Helpers.RandInt(0, 4);

                switch (rand)
                {
                    case 0:
                        return Cardinal.north | Cardinal.west | Cardinal.south;
                    case 1:
                        return Cardinal.north | Cardinal.east | Cardinal.west;
                    case 2:
                        return Cardinal.north | Cardinal.west | Cardinal.south;
                    default:
                        return Cardinal.east | Cardinal.west | Cardinal.south;
                }
            }

            return Cardinal.north | Cardinal.east | Cardinal.west | Cardinal.south;
        }

        /// <summary>
        /// Sides are visited north, east, west, south; each side included in spawnDirections is
        /// scanned in border-array order and its first gatesPerSide valid points are kept.
        /// </summary>
        public void GenerateSpawnPositions(Cardinal spawnDirections, World world, int gatesPerSide)
        {
            List<Point> points = new List<Point>();
            List<int> arrowDirs = new List<int>();

            // The loop counter maps 0, 1 and 2 to north, east and west, and any other index to
            // south.
            int sideCount = Enum.GetValues(typeof(Cardinal)).Length;

            for (int i = 0; i < sideCount; i++)
            {
                int dir;
                switch (i)
                {
                    case 0:
                        dir = (int)Cardinal.north;
                        break;
                    case 1:
                        dir = (int)Cardinal.east;
                        break;
                    case 2:
                        dir = (int)Cardinal.west;
                        break;
                    default:
                        dir = (int)Cardinal.south;
                        break;
                }


                if (!isDirectionValid(spawnDirections, ((Cardinal)dir)))
                {
                    continue;
                }

                Point[] street;

                switch ((Cardinal)dir)
                {
                    case Cardinal.north:
                        street = world.bordertop;
                        break;
                    case Cardinal.south:
                        street = world.borderbottom;
                        break;
                    case Cardinal.west:
                        street = world.borderleft;
                        break;
                    default:
                        street = world.borderright;
                        break;
                }

                // Counts gates kept on this side so the scan stops at the cap.
                int numWorking = 0;

                for (int p = 0; p < street.Length; p++)
                {
                    if (numWorking >= gatesPerSide)
                    {
                        break;
                    }

                    int arrowDir;
                    if (isValidSpawnPoint(world, street[p], out arrowDir))
                    {
                        numWorking++;
                        points.Add(street[p]);
                        arrowDirs.Add(arrowDir);
                    }
                }

            }

            spawnPositions = points.ToArray();
            arrowDirections = arrowDirs.ToArray();

            // Staggers the glow phases by 0.3 with wraparound: gates get 0, 0.3, 0.6, 0.9, then
            // 1.2 wraps to 0 and the pattern repeats.
            float offset = 0f;
            glowTransition = new float[spawnPositions.Length];

            for (int i = 0; i < glowTransition.Length; i++)
            {
                glowTransition[i] = offset;
                offset += 0.3f;
                if (offset >= 1f)
                {
                    offset = 0f;
                }
            }

            // Sized to the gate count so DoWave can index it by gate.
            superzombieGateArray = new bool[spawnPositions.Length];
        }

        /// <summary>
        /// Accepts only points on the outer ring of the grid and reports an arrow direction: top
        /// row gives north, bottom row south, left column east, right column west, tested in that
        /// order, so corner (0,0) gets north.
        /// </summary>
        private bool isValidSpawnPoint(World world, Point spawnPoint, out int arrowDir)
        {
            arrowDir = 0;

            if (spawnPoint.Y <= 0 ||
                spawnPoint.Y >= world.Height - 1 ||
                spawnPoint.X <= 0 ||
                spawnPoint.X >= world.Width - 1)
            {
                if (spawnPoint.Y <= 0)
                {
                    arrowDir = (int)Cardinal.north;
                }
                else if (spawnPoint.Y >= world.Height - 1)
                {
                    arrowDir = (int)Cardinal.south;
                }
                else if (spawnPoint.X <= 0)
                {
                    arrowDir = (int)Cardinal.east;
                }
                else if (spawnPoint.X >= world.Width - 1)
                {
                    arrowDir = (int)Cardinal.west;
                }

                return true;
            }

            return false;
        }

        public void StartWaves(World world)
        {
            // The alternate path spawns everything at once and skips the initializing state and
            // the waveIndex increment.
            if (useAlternateSpawning)
            {
                AlternateSpawn(world);
                return;
            }

            spawnManagerState = SpawnManagerState.initializing;
            waveCounter = 0;
            waveIndex++;
        }

        private bool AlternateSpawn(World world)
        {
            int min = Constants.ALTERNATE_SPAWN_AMOUNT_MIN;
            int max = Constants.ALTERNATE_SPAWN_AMOUNT_MAX;

            // Guarantees at least one zombie and keeps max from falling below min.
            min = Math.Max(min, 1);
            max = Math.Max(min, max);

            // At or above the maximum outbreak level the amount becomes exactly
            // ALTERNATE_SPAWN_EPIDEMIC, replacing the guarded range.
            if (currentOutbreakLevel >= Constants.GAME_MAXZOMBIELEVEL)
            {
                min = Constants.ALTERNATE_SPAWN_EPIDEMIC;
                max = Constants.ALTERNATE_SPAWN_EPIDEMIC;
            }

            int amount = Helpers.RandInt(min, max + 1);

            for (int i = 0; i < amount; i++)
            {
                Point spawnPoint = GetRandomStreet(world);

                Person zombie;
                // Here superzombies take the first spawns until the allowance is spent, with no
                // timer or per-gate limit.
                if (maxSuperZombies > 0)
                {
                    zombie = new SuperZombie(spawnPoint.X, spawnPoint.Y);
                    maxSuperZombies--;

                    zombie.SetStats(ownerPlayer);
                }
                else
                {
                    zombie = new Person(spawnPoint.X, spawnPoint.Y);
                }
                zombie.SetRandomOffset();
                zombie.MakeZombie(world);
                zombie.SetZombieMovespeedModifier(zombieMoveSpeedModifier);
                world.persons.Add(zombie);
            }

            // Going dormant straight away marks spawning as done for this manager.
            spawnManagerState = SpawnManagerState.dormant;

            return true;
        }

        private Point GetRandomStreet(World world)
        {
            List<Point> points = new List<Point>();

            // Collects road tiles the world reports as free; an exception from PositionIsFree just
            // skips that tile.
            for (int i = 0; i < world.roadTiles.Length; i++)
            {
                try
                {
                    if (world.PositionIsFree(world.roadTiles[i]))
                    {
                        points.Add(world.roadTiles[i]);
                    }
                }
                catch
                {
                }
            }

            int index = Helpers.RandInt(0, points.Count);
            // When no tile was free, the fallback reads roadTiles directly at the drawn index.
            if (points.Count > 0)
            {
                return points[index];
            }
            return world.roadTiles[index];
        }

        /// <summary>
        /// Fades the gate markers in (duration 0.8) while spawning is pending or active and out
        /// (duration 0.5) once dormant.
        /// </summary>
        private void UpdateUITransition(float elapsedTime)
        {
            if (spawnManagerState != SpawnManagerState.dormant)
            {
                uiTransition = Helpers.Clamp(uiTransition + Helpers.GetDelta(elapsedTime, 0.8f));
            }
            else
            {
                uiTransition = Helpers.Clamp(uiTransition - Helpers.GetDelta(elapsedTime, 0.5f));
            }
        }

        /// <summary>
        /// elapsedTime drives the marker animation, while gameTime drives the initial delay, wave
        /// timer and superzombie timer.
        /// </summary>
        public void Update(float elapsedTime, float gameTime, World world)
        {
            UpdateUITransition(elapsedTime);

            for (int i = 0; i < glowTransition.Length; i++)
            {
                glowTransition[i] = Helpers.Clamp(glowTransition[i] + Helpers.GetDelta(elapsedTime, 1f));
                if (glowTransition[i] >= 1f)
                {
                    // Wrapping to 0 on reaching 1 makes each gate's glow loop.
                    glowTransition[i] = 0f;
                }
            }

            if (spawnManagerState == SpawnManagerState.initializing)
            {
                // Initializing lasts about INITIALDELAY, measured by GetDelta in game time.
                stateTimer = Helpers.Clamp(stateTimer + Helpers.GetDelta(gameTime, INITIALDELAY));

                if (stateTimer >= 1f)
                {
                    spawnManagerState = SpawnManagerState.spawning;
                    stateTimer = 0f;
                }
            }
            else if (spawnManagerState == SpawnManagerState.spawning)
            {
                waveTimer = Helpers.Clamp(waveTimer + Helpers.GetDelta(gameTime, waveTimeMax));
                
                // Unlike the fractional timers, this counts down raw game time.
                superzombieTimer -= gameTime;

                if (waveTimer >= 1f)
                {
                    waveTimer = 0f;
                    DoWave(world);
                    // The counter is checked after the wave fires, so with waveCountMax 3 the
                    // state goes dormant right after the third wave, and a cap of 0 or less still
                    // lets one wave through.
                    waveCounter++;
                    if (waveCounter >= waveCountMax)
                    {
                        spawnManagerState = SpawnManagerState.dormant;
                    }
                }
            }
        }

        /// <summary>
        /// Each gate gets wavePersonMax zombies per wave. Once a superzombie spawns, the timer is
        /// reset to 1 to 3, so a wave yields at most one superzombie, at the first eligible gate.
        /// </summary>
        private void DoWave(World world)
        {
           
            for (int i = 0; i < spawnPositions.Length; i++)
            {
                for (int p = 0; p < wavePersonMax; p++)
                {
                    Person zombie;
                    if (maxSuperZombies > 0 && superzombieTimer <= 0f && !superzombieGateArray[i])
                    {
                        zombie = new SuperZombie(spawnPositions[i].X, spawnPositions[i].Y);
                        maxSuperZombies--;
                        superzombieTimer = Helpers.RandFloat(1f, 3f);
                        superzombieGateArray[i] = true;
                        zombie.SetStats(ownerPlayer);
                    }
                    else
                    {
                        zombie = new Person(spawnPositions[i].X, spawnPositions[i].Y);
                    }
                    zombie.SetRandomOffset();
                    zombie.MakeZombie(world);
                    zombie.SetZombieMovespeedModifier(zombieMoveSpeedModifier);
                    world.persons.Add(zombie);
                }
            }
        }

        public void Draw(World world)
        {
            // Alternate spawning has no gates, so no markers are drawn.
            if (useAlternateSpawning)
            {
                return;
            }

            for (int i = 0; i < spawnPositions.Length; i++)
            {
                DrawArrow(spawnPositions[i], arrowDirections[i], glowTransition[i]);
            }
        }

        private void DrawArrow(Point position, int arrowDir, float glowTrans)
        {
            // Nothing is drawn once the fade-out has fully finished.
            if (uiTransition <= 0f)
            {
                return;
            }

            float angle;
            // Radian angles per arrow direction: north about pi/2, south about -pi/2, west 0, and
            // anything else about pi.
            switch (arrowDir)
            {
                case (int)Cardinal.north:
                    angle = 1.57f;
                    break;
                case (int)Cardinal.south:
                    angle = -1.57f;
                    break;
                case (int)Cardinal.west:
                    angle = 0;
                    break;
                default:
                    angle = 3.14156f;
                    break;
            }

            // Converts the gate tile to world pixels, then to draw coordinates.
            Vector2 drawCenter = Helpers.GetCoordsFromWorld(position.X * Constants.TILESIZE, position.Y * Constants.TILESIZE);

            // Nudging the centre along the arrow direction makes the marker bob.
            drawCenter += Helpers.GetAngledVector(Helpers.Pulse(2f, 4f), angle);

            // The arrow sits 20 units from the centre and the skull a further 20 along the same
            // direction.
            Vector2 step = Helpers.GetAngledVector(20, angle);

            float arrowX = drawCenter.X + step.X;
            float arrowY = drawCenter.Y + step.Y;


            step = Helpers.GetAngledVector(20, angle);

            float skullX = arrowX + step.X;
            float skullY = arrowY + step.Y;


            // The skull only throbs while waves are actively spawning; otherwise it stays at 0.8
            // scale.
            float pulse = spawnManagerState == SpawnManagerState.spawning ? 0.8f + Helpers.Pulse(0.1f, 16) : 0.8f;

            // Colour and size both follow the gate's glow phase; for example, a phase of 0.5
            // scales the additive ring to 1.25.
            Color offColor = Helpers.Lerp(Helpers.fadeColor(Constants.ZOMBIECOLOR, 0.75f), Helpers.fadeColor(Constants.ZOMBIECOLOR), glowTrans);
            offColor = Helpers.fadeColor(offColor, uiTransition);
            float scaleSize = Helpers.Lerp(0.5f, 2f, glowTrans);

            Assets.screenManager.drawmanager.Draw(
                Sprites.particles.lightdonut64,
                new Vector2(skullX, skullY),
                offColor,
                0f, scaleSize, SFML.Graphics.BlendMode.Add);

            Color drawColor = Helpers.fadeColor(Constants.ZOMBIECOLOR, uiTransition);
            Color skullColor = Helpers.fadeColor(Color.White, uiTransition);

            Assets.screenManager.drawmanager.Draw(
                Sprites.menu.arrow,
                new Vector2(arrowX, arrowY),
                drawColor,
                -angle,
                1.0f);

            Assets.screenManager.drawmanager.Draw(
                Sprites.menu.circle24,
                new Vector2(skullX, skullY),
                drawColor,
                0f, 1.1f);

            Assets.screenManager.drawmanager.Draw(
                Sprites.menu.skull,
                new Vector2(skullX, skullY),
                skullColor,
                0f, pulse);

            // The label is drawn twice: a black copy offset by (2, 2) as a shadow, then the
            // outlined text on top.
            if (showLabel)
            {

                Assets.screenManager.drawmanager.DrawString(Assets.Fonts.accid027,
                    "Zed",
                    new Vector2(skullX, skullY + 20) + new Vector2(2, 2),
                    Color.Black,
                    0f, TextAlign.CenterCenter,
                    0.9f);

                Assets.screenManager.drawmanager.DrawStringOutline(Assets.Fonts.accid027,
                    "Zed",
                    new Vector2(skullX, skullY + 20),
                    Helpers.Lerp(Constants.ZOMBIECOLOR, Color.White, 0.2f),
                    Color.Black, 0f,
                    TextAlign.CenterCenter,
                    0.9f);
            }
        }
    }
}
