/*
 * Runs one rescue helicopter as a state machine driven by Update. It spawns at a map edge opposite
 * its landing beacon and flies in. It then lowers, stays landed while it loads people from the
 * pad, rises and flies back to its spawn point. After that it exits, and the next Update picks a
 * new beacon. Each phase moves stateTransition from 0 to 1 over that phase's duration, and a
 * smoothstepped copy of it interpolates position, altitude and facing. Handlers given to the
 * Set...Event methods fire when lowering starts, at liftoff and when a scientist is loaded. A
 * looping sound follows the phases, and HeliMessage shows the passenger counter: Activate on
 * landing, Done on takeoff, updated and drawn through the helicopter each frame.
 */
using System;
using SFML.Audio;
using SFML.Graphics;

namespace TalnoNo
{
    /// <summary>
    /// Update, Reset and Draw are virtual and the state fields are protected, so subclasses can
    /// change the flight while reusing this state.
    /// </summary>
    class Helicopter
    {
        /// <summary>
        /// Update walks these states in declaration order and wraps from leaving back to exited.
        /// The default value, exited, is also the state of a new instance.
        /// </summary>
        protected enum HeliState
        {
            exited,
            entering,
            lowering,
            landed,
            raising,
            leaving,
        };

        /// <summary>
        /// The hull is drawn HELILENGTH by HELIWIDTH and the rotor as a ROTORSIZE square.
        /// FLIGHTALTITUDE and LANDALTITUDE are the Z endpoints of lowering and raising.
        /// </summary>
        protected const int HELILENGTH = 96;
        protected const int HELIWIDTH = 48;
        protected const int ROTORSIZE = 128;
        protected const int FLIGHTALTITUDE = 1400;
        protected const int LANDALTITUDE = 15;

        #region statistics
        /// <summary>
        /// Duration passed to GetDelta when LoadThink counts down loadTimer between load checks;
        /// SetStats replaces it.
        /// </summary>
        private float statLoadInterval = 0.15f;

        /// <summary>
        /// Base flight-in duration; SetLandingBeacon copies it into enterTime, so a value changed
        /// by SetStats applies from the next flight.
        /// </summary>
        private float statEnterTime = 5f;
        private float lowerTime = Constants.HELI_LOWERTIME;
        private float loadTime  = Constants.HELI_LANDEDTIME;
        private float raiseTime = Constants.HELI_RAISETIME;
        private float leaveTime = 4f;

        /// <summary>
        /// Capacity; reaching it forces takeoff, and it scales the pitch of the load sound.
        /// </summary>
        private int statMaxPassengers = 30;
        #endregion

        // Sound
        private Sound heliSound = null;
        /// <summary>
        /// Fade-in factor for the loop, reset to 0 by PlayHeliLoop and raised toward 1 while
        /// entering.
        /// </summary>
        private float heliVolumeModifier = 0f;

        protected float angle;
        /// <summary>
        /// Each phase interpolates angle from originAngle to targetAngle, so both are reset
        /// whenever a phase starts a turn.
        /// </summary>
        private float targetAngle;
        private float originAngle;

        /// <summary>
        /// Duration of the current entering phase; SetNewBeacon can shorten it below statEnterTime.
        /// </summary>
        private float enterTime;
        protected HeliState heliState;
        protected float rotorAngle;

        protected float positionX;
        protected float positionY;
        protected float positionZ;

        /// <summary>
        /// Entry point, kept so the leaving phase can fly back to it.
        /// </summary>
        private float spawnX;
        private float spawnY;

        /// <summary>
        /// Start of the current horizontal interpolation; it is moved to the current position on a
        /// redirect and when leaving begins.
        /// </summary>
        private float originX;
        private float originY;

        /// <summary>
        /// Pixel position of the landing tile while entering; replaced by the spawn point when
        /// leaving starts.
        /// </summary>
        private float targetX;
        private float targetY;

        /// <summary>
        /// Progress of the current phase, clamped and reset to 0 at each state change, except
        /// GotoRaising(trans), which can start raising part way.
        /// </summary>
        private float stateTransition;

        /// <summary>
        /// Tile indices of the landing beacon, used for gathering, the hot-LZ check, pad loading
        /// and the counter position.
        /// </summary>
        private int targetTileX = 0;
        private int targetTileY = 0;

        /// <summary>
        /// Counts down from 1; each time it reaches 0, LoadThink runs one load check and refills
        /// it.
        /// </summary>
        private float loadTimer;
        private int passengersLoaded;

        private HeliMessage heliMessage;

        /// <summary>
        /// Builds a new Vector3 on each read.
        /// </summary>
        public Vector3 displayPosition { get { return new Vector3(positionX, positionY, positionZ); } }
        public int TargetTileX { get { return targetTileX; } }
        public int TargetTileY { get { return targetTileY; } }

        public bool IsInMap { get { return heliState != HeliState.exited; } }
        /// <summary>
        /// Also true while exited, because only the landed state counts as grounded.
        /// </summary>
        public bool IsAirborne { get { return heliState != HeliState.landed; } }
        public bool IsEntering { get { return heliState == HeliState.entering; } }
        public int PassengersLoaded { get { return passengersLoaded; } }

        /// <summary>
        /// Fields are set before the sound, and heliState starts as exited, so the first Update
        /// calls SetLandingBeacon.
        /// </summary>
        public Helicopter()
        {
            InitialSetup();
            SoundSetup();
        }

        private void InitialSetup()
        {
            heliMessage = new HeliMessage();
            enterTime = statEnterTime;
        }

        /// <summary>
        /// If the sound asset is missing, heliSound stays null and every sound step in this class
        /// is skipped by its null check. 100 * (soundVolume / 100) equals soundVolume; exceptions
        /// from setting volume or looping are swallowed.
        /// </summary>
        private void SoundSetup()
        {
            heliSound = Assets.screenManager.audiomanager.GetSound("heliloop");
            
            if (heliSound == null)
            {
                return;
            }

            try
            {
                heliSound.Volume = 100f * (Constants.optionsData.soundVolume / 100f);
                heliSound.Loop = true;
            }
            catch
            { 
                // do nothing
            }
        }

        /// <summary>
        /// Only mutes; the volume comes back when Update sets it again during entering, lowering or
        /// raising, or when PlayHeliLoop runs.
        /// </summary>
        public void OnLostFocus()
        {
            if (heliSound == null)
            {
                return;
            }

            heliSound.Volume = 0f;
        }

        public void VictoryCleanup()
        {
            PauseHeliLoop();
        }

        /// <summary>
        /// The enter time is scaled by the active card, so EnterTime 5 with HeliSpeed 0.8 gives 4
        /// seconds. Capacity is read from HELICARRYCAPACITIES at the index of the player's carry
        /// upgrade level.
        /// </summary>
        public void SetStats(float loadTime, float EnterTime, Player player)
        {
            statLoadInterval = loadTime;
            statEnterTime = EnterTime * player.ActiveCard.HeliSpeed;
            statMaxPassengers = Constants.HELICARRYCAPACITIES[player.UpgradeArray(UpgradeType.heliCarryLevel)];
        }

        /// <summary>
        /// Puts the helicopter back in exited, so the next Update picks a new beacon unless the
        /// city is in victory; the sound loop is not stopped here.
        /// </summary>
        public virtual void Reset()
        {
            passengersLoaded = 0;
            heliState = HeliState.exited;
            heliMessage.Reset();
            stateTransition = 0f;
        }

        /// <summary>
        /// Each event holds one handler: the setters below assign and replace, they do not add.
        /// onLiftoff is raised with this as sender and the passenger count; the others get null
        /// sender and args.
        /// </summary>
        private event EventHandler<GenericArgs> onStartLowering;
        private event EventHandler<GenericArgs> onStartLeaving;
        private event EventHandler<GenericArgs> onLiftoff;
        private event EventHandler<GenericArgs> onRescueScientist;

        public void SetStartLeavingEvent(EventHandler<GenericArgs> leaveEvent)
        {
            onStartLeaving = leaveEvent;
        }

        public void SetStartLoweringEvent(EventHandler<GenericArgs> lowerEvent)
        {
            onStartLowering = lowerEvent;
        }

        public void SetLiftoffEvent(EventHandler<GenericArgs> liftoffEvent)
        {
            onLiftoff = liftoffEvent;
        }

        public void SetScientistRescueEvent(EventHandler<GenericArgs> rescueEvent)
        {
            onRescueScientist = rescueEvent;
        }

        /// <summary>
        /// Ignored unless exited, so a beacon can't be replaced mid-flight this way; SetNewBeacon
        /// handles redirects while entering.
        /// </summary>
        public void SetLandingBeacon(int destTileX, int destTileY, int worldWidth, int worldHeight)
        {
            if (heliState != HeliState.exited)
            {
                return;
            }
            
            targetTileX = destTileX;
            targetTileY = destTileY;
            targetX = destTileX * Constants.TILESIZE;
            targetY = destTileY * Constants.TILESIZE;

            // spawn on the opposite side of map
            if (destTileX < worldWidth / 2)
            {
                originX = (worldWidth) * Constants.TILESIZE;
            }
            else 
            {
                originX = 0f;
            }

            // The vertical choice is the same idea with a random row: with worldHeight 64 and
            // destTileY 10, originY is row 32 plus Next(32), so it lies in the bottom half.
            if (destTileY < worldHeight / 2)
            {
                originY = ((worldHeight / 2) + Helpers.random.Next(worldHeight / 2)) * Constants.TILESIZE;
            }
            else
            {
                originY = (Helpers.random.Next(worldHeight / 2)) * Constants.TILESIZE;
            }

            spawnX = originX;
            spawnY = originY;
            positionX = spawnX;
            positionY = spawnY;
            positionZ = FLIGHTALTITUDE;

            // heli facing
            angle = Helpers.GetVectorAngle(new Vector2(spawnX, spawnY), new Vector2(targetX, targetY));
            originAngle = angle;
            targetAngle = angle;

            heliState = HeliState.entering;

            passengersLoaded = 0;
            enterTime = statEnterTime;
            rotorAngle = 0f;

            // Started silent; the entering branch of Update fades the volume in.
            PlayHeliLoop();
        }

        /// <summary>
        /// Resets pitch and fade-in and starts at zero volume. Play is called only when the loop
        /// isn't already playing, so a paused loop resumes.
        /// </summary>
        private void PlayHeliLoop()
        {
            if (heliSound == null)
            {
                return;
            }

            heliVolumeModifier = 0f;
            heliSound.Pitch = 1f;
            heliSound.Volume = 100f * (Constants.optionsData.soundVolume / 100f) * heliVolumeModifier;
            if (heliSound.Status != SoundStatus.Playing)
                heliSound.Play();
        }

        public void PauseHeliLoop()
        {
            if (heliSound == null)
            {
                return;
            }

            if (heliSound.Status == SoundStatus.Playing)
            {
                heliSound.Pause();
            }
        }

        /// <summary>
        /// Only a helicopter still flying in can be redirected. It turns and flies from where it is
        /// now, starting a new interpolation with stateTransition back at 0.
        /// </summary>
        public void SetNewBeacon(int destTileX, int destTileY)
        {
            if (heliState != HeliState.entering)
            {
                return;
            }

            targetX = destTileX * Constants.TILESIZE;
            targetY = destTileY * Constants.TILESIZE;

            originAngle = angle;
            targetAngle = Helpers.GetVectorAngle(new Vector2(positionX, positionY), new Vector2(targetX, targetY));

            originX = positionX;
            originY = positionY;

            targetTileX = destTileX;
            targetTileY = destTileY;

            // visit the tile sooner
            float temp = Helpers.Lerp(0f, enterTime, stateTransition);
            temp = statEnterTime - temp;
            enterTime = Math.Max(temp, statEnterTime / 2f);

            stateTransition = 0f;
        }

        /// <summary>
        /// Handles one state per call, so a state change made here takes effect on the next call.
        /// Rotor and message use elapsedTime; flight phases and loading use gameTime. destinationX
        /// and destinationY are read only while exited.
        /// </summary>
        public virtual void Update(float elapsedTime, float gameTime, World world, int destinationX, int destinationY, CityScape.CityScapeState cityState, GameMessageManager gameMessageManager, float timescale)
        {
            // The rotor angle comes from the world timer, not an accumulated value; timescale
            // speeds it up to at most the factor 8.
            rotorAngle = Constants.worldTimer * Math.Min(timescale * 8f, 8f);

            heliMessage.Update(elapsedTime);

            if (heliState == HeliState.exited)
            {
                // During victory an exited helicopter stays off the map.
                if (cityState == CityScape.CityScapeState.victory)
                {
                    return;
                }

                SetLandingBeacon(destinationX, destinationY, world.Width, world.Height);
            }
            else if (heliState == HeliState.entering)
            {
                if (heliVolumeModifier < 1f)
                {
                    heliVolumeModifier = Helpers.Transition(elapsedTime, heliVolumeModifier, 0.7f);
                }

                if (heliSound != null)
                {
                    // Same scale as in PlayHeliLoop: soundVolume times the fade-in factor.
                    heliSound.Volume = Constants.optionsData.soundVolume * heliVolumeModifier;
                }
                
                // Positions use the progress from before this frame's increment, so the last
                // entering frame doesn't draw exactly on the target.
                float trans = Helpers.smoothstep(stateTransition);

                positionX = Helpers.Lerp(originX, targetX, trans);
                positionY = Helpers.Lerp(originY, targetY, trans);
                angle = Helpers.Lerp(originAngle, targetAngle, trans);

                stateTransition = Helpers.Clamp(stateTransition + Helpers.GetDelta(gameTime, enterTime));
                
                // Arrival fires onStartLowering, picks the final landing turn, sends people toward
                // the pad and sounds the horn.
                if (stateTransition >= 1f)
                {
                    if (onStartLowering != null)
                    {
                        onStartLowering(null, null);
                    }

                    heliState = HeliState.lowering;
                    stateTransition = 0f;
                    originAngle = angle;

                    // target final angle 
                    if (Helpers.random.Next(2) <= 0)
                    {
                        targetAngle = angle + 1.5f + Helpers.RandFloat(0f, 1.5f);
                    }
                    else
                    {
                        targetAngle = angle - 1.5f + Helpers.RandFloat(0f, -1.5f);
                    }

                    // Called as lowering begins, so people start running while the helicopter is
                    // still descending.
                    GatherPeople(world);

                    Assets.screenManager.audiomanager.PlaySound("foghorn");
                }
            }
            else if (heliState == HeliState.lowering)
            {
                // Altitude goes from 1400 to 15 while it finishes the landing turn. Pitch and
                // volume use the raw progress: pitch 1 to 0.9, volume 100 to 50 percent of
                // soundVolume.
                float trans = Helpers.smoothstep(stateTransition);
                
                // orient
                angle = Helpers.Lerp(originAngle, targetAngle, trans);

                // lower
                positionZ = Helpers.Lerp(FLIGHTALTITUDE, LANDALTITUDE, trans);

                // update
                stateTransition = Helpers.Clamp(stateTransition + Helpers.GetDelta(gameTime, lowerTime));

                if (heliSound != null)
                {
                    heliSound.Pitch  = Helpers.Lerp(1f, 0.9f, stateTransition);
                    heliSound.Volume = Helpers.Lerp(100f, 50f, stateTransition) * (Constants.optionsData.soundVolume / 100f);
                }

                if (stateTransition >= 1f)
                {
                    heliState = HeliState.landed;
                    stateTransition = 0f;
                    // Shows the passenger counter only once the helicopter is on the ground.
                    heliMessage.Activate();
                }
            }
            else if (heliState == HeliState.landed)
            {
                // LoadThink can already switch to raising in this call, for a hot LZ or a full
                // load. The landing time still counts down afterward.
                LoadThink(gameTime, world, gameMessageManager);

                stateTransition = Helpers.Clamp(stateTransition + Helpers.GetDelta(gameTime, loadTime));

                // Victory sets progress to 1, so a landed helicopter takes off on this frame.
                if (cityState == CityScape.CityScapeState.victory)
                {
                    stateTransition = 1f;
                }

                if (stateTransition >= 1f)
                {
                    GotoRaising();
                }
            }
            else if (heliState == HeliState.raising)
            {
                // Climbs back from 15 to 1400 while turning toward the spawn point chosen in
                // GotoRaising, fading the volume from 50 to 0 percent.
                float trans = Helpers.smoothstep(stateTransition);

                // orient
                angle = Helpers.Lerp(originAngle, targetAngle, trans);

                // raise
                positionZ = Helpers.Lerp(LANDALTITUDE, FLIGHTALTITUDE, trans);

                // update
                stateTransition = Helpers.Clamp(stateTransition + Helpers.GetDelta(gameTime, raiseTime));

                if (heliSound != null)
                {
                    heliSound.Volume = Helpers.Lerp(50f, 0f, stateTransition) * (Constants.optionsData.soundVolume / 100f);
                }

                // At full height the path is reset from the current point back to the spawn point
                // for the leaving phase.
                if (stateTransition >= 1f)
                {
                    heliState = HeliState.leaving;
                    stateTransition = 0f;
                    originX = positionX;
                    originY = positionY;
                    targetX = spawnX;
                    targetY = spawnY;
                }
            }
            else if (heliState == HeliState.leaving)
            {
                // No turning here; it holds the heading chosen while raising and reaches exited
                // after leaveTime.
                float trans = Helpers.smoothstep(stateTransition);

                // leave
                positionX = Helpers.Lerp(originX, targetX, trans);
                positionY = Helpers.Lerp(originY, targetY, trans);

                // update
                stateTransition = Helpers.Clamp(stateTransition + Helpers.GetDelta(gameTime, leaveTime));

                if (stateTransition >= 1f)
                {
                    heliState = HeliState.exited;
                    stateTransition = 0f;
                }
            }
        }

        /// <summary>
        /// Takes a circle of tiles of GAME_HELI_GATHERRADIUS around the landing tile. It skips
        /// points off the map and the landing tile itself. Each living person there who is neither
        /// zombie nor infantry, and isn't standing on the landing tile, gets EvacuationRun toward
        /// the pad.
        /// </summary>
        private void GatherPeople(World world)
        {
            Point[] surrounding = Helpers.GetCirclePoints(world, targetTileX, targetTileY, Constants.GAME_HELI_GATHERRADIUS);
            for (int i = 0; i < surrounding.Length; i++)
            {
                int x = surrounding[i].X;
                int y = surrounding[i].Y;

                if (x < 0 || x > world.Width - 1 || y < 0 || y > world.Height - 1)
                {
                    continue;
                }

                if (x == targetTileX && y == targetTileY)
                {
                    continue;
                }

                // maxIndex is used as the count of entries in characterIndex for the tile.
                if (world.persontile[x, y].maxIndex > 0)
                {
                    for (int j = 0; j < world.persontile[x, y].maxIndex; j++)
                    {
                        int index = world.persontile[x, y].characterIndex[j];

                        if (world.persons[index].IsDead)
                        {
                            continue;
                        }

                        if (world.persons[index].IsZombie)
                        {
                            continue;
                        }

                        if (world.persons[index].IsInfantry)
                        {
                            continue;
                        }

                        if (world.persons[index].TilePosition.X == targetTileX && world.persons[index].TilePosition.Y == targetTileY)
                        {
                            continue;
                        }

                        world.persons[index].EvacuationRun(world, new Point(targetTileX, targetTileY));
                    }
                }
            }
        }

        /// <summary>
        /// Runs one check each time loadTimer runs out, and loads at most one person per check.
        /// Update passes gameTime as elapsedTime here.
        /// </summary>
        private void LoadThink(float elapsedTime, World world, GameMessageManager gameMessageManager)
        {
            loadTimer = Helpers.Clamp(loadTimer - Helpers.GetDelta(elapsedTime, statLoadInterval));
            if (loadTimer > 0f)
            {
                return;
            }
            loadTimer = 1f;

            // zombies on the landing zone?
            if (world.zombietile[targetTileX, targetTileY].maxIndex > 0)
            {
                gameMessageManager.AddMessage(new string[] { "LZ is", "hot!" }, targetTileX, targetTileY, new Color(255, 80, 80), 0);
                Assets.screenManager.audiomanager.PlaySound("helioverrun");
                GotoRaising();
                return;
            }

            // get someone on the helipad, starting from the center-most tile
            for (int i = 0; i < 5; i++)
            {
                int x = targetTileX + Helpers.surroundingCross(i, true);
                int y = targetTileY + Helpers.surroundingCross(i, false);
                if (x < 0 || x > world.Width - 1 || y < 0 || y > world.Height - 1)
                {
                    continue;
                }

                if (world.persontile[x, y].maxIndex > 0)
                {
                    for (int j = 0; j < world.persontile[x, y].maxIndex; j++)
                    {
                        int index = world.persontile[x, y].characterIndex[j];

                        if (world.persons[index].IsDead)
                        {
                            continue;
                        }

                        if (world.persons[index].IsHuman)
                        {
                            // The rescue message and event need a handler; without one the
                            // scientist is loaded like anyone else.
                            if (world.persons[index].IsScientist && onRescueScientist != null)
                            {
                                gameMessageManager.AddMessage(new string[] { "Scientist", "rescued" }, targetTileX, targetTileY, Helpers.Lerp(Constants.RESEARCHCOLOR, Color.White, 0.3f), 0);
                                onRescueScientist(null, null);
                            }

                            // Loading removes the person from the map through Kill with false as
                            // its second argument.
                            world.persons[index].Kill(world, false);

                            passengersLoaded += 1;
                            // Pitch rises with the load: 15 of 30 passengers gives 0.5, so pitch
                            // 2; a full load reaches 3.
                            float loadTrans = Helpers.Clamp((float)passengersLoaded / (float)statMaxPassengers);
                            float loadPitch = Helpers.Lerp(1f, 3f, loadTrans);
                            Assets.screenManager.audiomanager.PlaySound("heliload", loadPitch);

                            if (passengersLoaded >= statMaxPassengers)
                            {
                                gameMessageManager.AddMessage(new string[] { "Full", "Load!" }, targetTileX, targetTileY, Color.White, 0);
                                GotoRaising();
                            }
                            // Returns after one person even when the load isn't full, which
                            // spreads loading over several checks.
                            return;
                        }
                    }
                }
            }


        }

        /// <summary>
        /// Silently ignored unless landed.
        /// </summary>
        public void ForceTakeoff()
        {
            if (heliState != HeliState.landed)
            {
                return;
            }

            GotoRaising();
        }

        /// <summary>
        /// Allowed while lowering or landed; any other state only plays an error click.
        /// </summary>
        public void ManualTakeoff()
        {
            if (heliState != HeliState.lowering && heliState != HeliState.landed)
            {
                Assets.screenManager.audiomanager.PlaySound("clickerror");
                return;
            }

            Assets.screenManager.audiomanager.PlaySound("transport", Helpers.RandFloat(0.9f, 1.1f));
            Assets.screenManager.particlemanager.DoSmokeRing(positionX, positionY, positionZ + 5f);

            // not done lowering
            if (heliState == HeliState.lowering)
            {
                // Mirrors the progress, so raising starts at the height already reached: 0.3 of
                // the way down becomes 0.7 of the way up.
                GotoRaising(1f - stateTransition);
                return;
            }

            // landed
            GotoRaising();
        }

        private void GotoRaising()
        {
            GotoRaising(0f);
        }

        /// <summary>
        /// Every takeoff path goes through here. Events fire first, and onLiftoff carries
        /// passengersLoaded in int01. A partial load plays heliding1, a full one heliding2 and an
        /// empty one neither. It then sets the raising state, turns toward the spawn point and
        /// starts the counter fanfare.
        /// </summary>
        private void GotoRaising(float trans)
        {
            if (onStartLeaving != null)
            {
                onStartLeaving(null, null);
            }

            if (onLiftoff != null)
            {
                GenericArgs args = new GenericArgs();
                args.int01 = passengersLoaded;

                onLiftoff(this, args);
            }

            if (passengersLoaded < statMaxPassengers && passengersLoaded > 0)
            {
                Assets.screenManager.audiomanager.PlaySound("heliding1");
            }
            else if (passengersLoaded >= statMaxPassengers)
            {
                Assets.screenManager.audiomanager.PlaySound("heliding2");
            }

            Assets.screenManager.audiomanager.PlaySound("helileave");
            heliState = HeliState.raising;
            stateTransition = trans;
            originAngle = angle;
            targetAngle = Helpers.GetVectorAngle(new Vector2(positionX, positionY), new Vector2(spawnX, spawnY));
            heliMessage.Done();
        }

        private float NormalizeRotation(float baseAngle)
        {
            if (baseAngle > 3.14f)
            {
                return baseAngle - 3.14f;
            }
            else if (originAngle < -3.14f)
            {
                return baseAngle + 3.14f;
            }

            return baseAngle;
        }

        #region Draw
        /// <summary>
        /// The rotor is drawn one unit above the hull at the same X and Y, with its own angle.
        /// </summary>
        public virtual void Draw()
        {
            if (heliState == HeliState.exited)
            {
                return;
            }

            Assets.screenManager.drawmanager.DrawPoly(  positionX, positionY, positionZ, 20f * 1.008f, 0f, HELILENGTH, HELIWIDTH, angle, Sprites.helicopter.hull, Cardinal.north, Color.White  );
            Assets.screenManager.drawmanager.DrawPoly(  positionX, positionY, positionZ + 1f, 0f, 0f, ROTORSIZE, ROTORSIZE, rotorAngle, Sprites.helicopter.rotor, Cardinal.north, Color.White  );
        }

        /// <summary>
        /// The ground line is drawn only in flight, not while exited or landed.
        /// </summary>
        public void DrawLines()
        {
            if (heliState == HeliState.exited || heliState == HeliState.landed)
            {
                return;
            }

            // draw the line down to the ground
            Assets.screenManager.drawmanager.DrawLine(positionX, positionY, positionZ, positionX, positionY, 0f, Constants.HELICOLOR, Constants.HELICOLOR);
        }

        /// <summary>
        /// Outside the landed state landTimer stays 1, which hides the countdown ring in
        /// HeliMessage.Draw.
        /// </summary>
        public void DrawUI()
        {
            float landTimer = 1f;
            if (heliState == HeliState.landed)
            {
                landTimer = stateTransition;
            }

            heliMessage.Draw(targetTileX, targetTileY, passengersLoaded, landTimer);
        }

        #endregion

    }

    /// <summary>
    /// Counter shown above the landing tile. Activate shows it; Update has no branch for
    /// activating, so it holds still until Done. Done starts a size fanfare over FANFARETIME, then
    /// a FANFAREIDLETIME wait, then a MOVETIME slide to the top right, then dormant.
    /// </summary>
    class HeliMessage
    {
        enum HeliMessageState
        {
            dormant, 
            activating,
            idle,
            fanfare,
            fanfareIdle,
            exiting
        }

        private HeliMessageState heliMessageState;

        private const int   XOFFSET = 220;
        private const int   YOFFSET = 18;
        private const float MINSIZE = 0.8f;
        private const float MAXSIZE = 1.2f;
        private const float POPSIZE = 1.9f;
        private const float FANFARETIME = 0.3f;

        private const float MOVETIME = 1f;
        private const float FANFAREIDLETIME = 1.5f;

        /// <summary>
        /// All three progress values are reset by Activate and only increase afterward, each in its
        /// own state.
        /// </summary>
        private float sizeTransition;
        private float moveTransition;
        private float fanfareIdleTransition;
        
        public void Reset()
        {
            heliMessageState = HeliMessageState.dormant;
        }

        public void Activate()
        {
            heliMessageState = HeliMessageState.activating;
            sizeTransition = 0f;
            moveTransition = 0f;
            fanfareIdleTransition = 0f;
        }

        public void Done()
        {
            heliMessageState = HeliMessageState.fanfare;
        }

        public void Update(float elapsedTime)
        {
            if (heliMessageState == HeliMessageState.fanfare)
            {
                sizeTransition      = Helpers.Clamp(sizeTransition           + Helpers.GetDelta(elapsedTime, FANFARETIME));
                if (sizeTransition >= 1f)
                {
                    heliMessageState = HeliMessageState.fanfareIdle;
                }
            }
            else if (heliMessageState == HeliMessageState.fanfareIdle)
            {
                fanfareIdleTransition = Helpers.Clamp(fanfareIdleTransition   + Helpers.GetDelta(elapsedTime, FANFAREIDLETIME));
                if (fanfareIdleTransition >= 1f)
                {
                    heliMessageState = HeliMessageState.exiting;
                }
            }
            else if (heliMessageState == HeliMessageState.exiting)
            {
                moveTransition      = Helpers.Clamp(moveTransition           + Helpers.GetDelta(elapsedTime, MOVETIME));
                if (moveTransition >= 1f)
                {
                    heliMessageState = HeliMessageState.dormant;
                }
            }
        }

        /// <summary>
        /// Places the counter in screen space above the landing tile. sizeTransition drives PopLerp
        /// over MINSIZE, POPSIZE and MAXSIZE, and stays 0 until the fanfare.
        /// </summary>
        public void Draw(int tileX, int tileY, int displayNumber, float landTimer)
        {
            if (heliMessageState == HeliMessageState.dormant)
            {
                return;
            }

            float size = Helpers.PopLerp(MINSIZE, POPSIZE, MAXSIZE, sizeTransition);
            Vector2 position  =  Helpers.GetCoordsFromWorld(tileX * Constants.TILESIZE, tileY * Constants.TILESIZE);
                    position.Y -=  Sprites.menu.rectangle.rectangle.Height / 2 + 30;
            
            // While exiting, the counter slides with smoothstep toward a fixed spot XOFFSET from
            // the right edge, 28 pixels down.
            if (moveTransition > 0f)
            {
                float trans = Helpers.smoothstep(moveTransition);
                int x = Constants.optionsData.VideoWidth - XOFFSET;
                int y = 28;

                position = Helpers.Lerp(position, new Vector2(x, y), trans);
            }

            if (landTimer < 1f)
            {
                Assets.screenManager.drawmanager.Draw(Sprites.menu.hollowCircle32, position + new Vector2(0, 5), new Color(255, 200, 0, 96), 0f, 1f, BlendMode.Add);
                
                // The marker starts a quarter turn back from angle 0 and makes one full turn
                // around the ring as landTimer goes from 0 to 1; at landTimer 0.5 the rotation is
                // 1.57. It sits YOFFSET from the ring center.
                float rotation = -1.57f + Helpers.Lerp(0f, 6.28f, landTimer);
                Vector2 p2 = position + new Vector2(0, 5) + Helpers.GetAngledVector(YOFFSET, rotation);

                Assets.screenManager.drawmanager.Draw(Sprites.line, p2, Color.White, -rotation, 1.3f + Helpers.Pulse(0.2f, 12f) ,  BlendMode.Add);
            }

            Assets.screenManager.drawmanager.DrawStringOutline(Assets.Fonts.accid036, string.Empty + displayNumber, position, Constants.HELICOLOR, Color.Black, 0f, TextAlign.CenterCenter, size);
        }
    }
}
