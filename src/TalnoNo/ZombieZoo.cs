/*
 * An arcade survival mode built on CityScape: a player-steered Sleigh fights zombie waves over a
 * city while bomb pickups appear at intervals, and play ends when every human is dead or zombies
 * remain at nightfall. ZombieZoo's UpdateInput runs the intro countdown, the sleigh and the pickup
 * cycle each frame, while VictoryCheck, on a throttled interval, either starts the next, harder
 * wave through WaveDone or ends the run through OnFail. A failed run returns to ZombieZoo_Splash,
 * which builds a fresh throwaway campaign to start another game. ControlSetup edits the shared
 * player count in the options data and rebuilds one ControlPanel per player, with MousePanel
 * drawing the first player's mouse bindings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SFML.Window;
using SFML.Graphics;

using Tao.OpenGl;

namespace TalnoNo
{
    public class ZombieZoo : CityScape
    {
        /// <summary>
        /// Waves whose index reaches this value raise the superzombie cap by one per wave and
        /// switch on the hardcore modifier; wave 8 gives a cap of 1, wave 10 a cap of 3.
        /// </summary>
        const int SUPERZOMBIE_THRESHOLD = 8;
        /// <summary>
        /// Bounds handed to RandInt to pick the next pickup delay; the minimum's value is also
        /// reused as the zedlevel for waves past 4 in WaveDone.
        /// </summary>
        const int PICKUPTIMERMIN = 10;
        const int PICKUPTIMERMAX = 15;
        /// <summary>
        /// Makes sure OnDonePlanning runs only once, when the intro timer first runs out.
        /// </summary>
        bool hasStarted = false;
        Sleigh sleigh;
        /// <summary>
        /// Total kills shown in the HUD and the game-over message, with separate tallies for the
        /// autocannon and the bomb; they are public so that code outside this class can add to
        /// them.
        /// </summary>
        public int killcount = 0;
        public int killcount_MG = 0;
        public int killcount_Bomb = 0;
        /// <summary>
        /// Progress from 0 toward 1 until the next pickup spawns; it advances only while no pickup
        /// is active and resets to 0 when one spawns.
        /// </summary>
        float pickupTimer = 0;
        /// <summary>
        /// Duration argument for GetDelta while waiting for a pickup; it starts at 1, so the first
        /// pickup arrives far sooner than later ones, which use a value drawn from 10..15.
        /// </summary>
        float pickupTimerMax = 1f;
        BombPickup pickup;
        /// <summary>
        /// Starts at one bomb; BombPickup.Update adds one each time a pickup is collected.
        /// </summary>
        public int bombCount = 1;

        /// <summary>
        /// Counted down with unscaled elapsed time; when it reaches zero the mode skips the
        /// planning phase by calling OnDonePlanning itself.
        /// </summary>
        float introtimer = 1.0f;

        /// <summary>
        /// How long the centred "WAVE n" banner stays up; Draw2D counts it down and WaveDone resets
        /// it to 3.
        /// </summary>
        float wavetextTimer = 3.0f;

        /// <summary>
        /// The first wave is 1; WaveDone increments this before it sets up spawns, so the setup
        /// branches see the number of the wave about to start.
        /// </summary>
        int waveIndex = 1;

        /// <summary>
        /// The KRINGLEPOCALYPSE banner is drawn while this is positive; UpdateInput lowers it every
        /// frame.
        /// </summary>
        float steamAchTimer = 0f;

        /// <summary>
        /// Only builds the sleigh and pickup objects; the sleigh gets its position in Initialize,
        /// after base.Initialize has created gameworld.
        /// </summary>
        public ZombieZoo(GeoScape geoscape, int territoryindex, MissionType missiontype, int seed, int rescuethreshold)
            : base(geoscape, territoryindex, missiontype, seed, rescuethreshold)
        {
            sleigh = new Sleigh();
            pickup = new BombPickup();
        }
        /// <summary>
        /// base.Initialize must run first because the following lines use camera and gameworld;
        /// mouse-drag camera panning is disabled, presumably so the mouse stays free for aiming.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();
            camera.MouseleftDrag(false);
            sleigh.SetPosition(gameworld.Width / 2, gameworld.Height / 2);
        }
        /// <summary>
        /// Replaces the campaign restart with a new standalone game: all screens are removed and a
        /// minimal campaign is built, with eight territories of population 1000 at the origin, a
        /// scorched-earth mission, a random seed and a rescue threshold of 60. StartGame in
        /// ZombieZoo_Splash builds the same setup, so both must change together.
        /// </summary>
        public override void OnClickRestart(object sender, EventArgs e)
        {
            Constants.optionsData.zedtips = false;
            ScreenManager.KillAllScreens();
            CampaignData campaignData = new CampaignData();
            campaignData.player = new Player(new bool[16]);
            campaignData.player.SetActiveCard(new Card());// this one doesn't matter
            campaignData.regions = new int[16, 16];
            campaignData.territories = new Territory[8];
            for (int i = 0; i < campaignData.territories.Length; i++)
            {
                campaignData.territories[i] = new Territory(new Point(0, 0), i);
                campaignData.territories[i].SetPopulation(1000);
            }
            // The seed is drawn from the whole signed range except int.MinValue, so every restart
            // plays a different city.
            ScreenManager.AddScreen(new ZombieZoo(new GeoScape(campaignData, Constants.DEFAULTVICTORYPOINTS, new bool[Constants.MAXMODIFIERS]),
                                              0, MissionType.scorchedEarth, Helpers.RandInt(-int.MaxValue, int.MaxValue), 60));
        }
        public override void Update(float elapsedTime)
        {
            base.Update(elapsedTime);
        }
        /// <summary>
        /// The order is: the banner timer, then the base input, then the intro check, the sleigh
        /// and the pickup. trueGameTime applies player.TimeScale, so slow-down or pause affects the
        /// sleigh and the pickups, while the intro and banner timers run on real elapsed time.
        /// </summary>
        public override void UpdateInput(float elapsedTime, InputManager inputManager)
        {
            steamAchTimer -= elapsedTime;

            base.UpdateInput(elapsedTime, inputManager);

            float trueGameTime = elapsedTime * player.TimeScale;

            introtimer -= elapsedTime;
            // hasStarted is set before the call so that the planning hand-off cannot fire again on
            // later frames.
            if (introtimer <= 0 && !hasStarted)
            {
                hasStarted = true;
                OnDonePlanning(null, null);
            }

            // cx and cy come from the base class and are handed through unchanged together with
            // this screen, so the sleigh can reach the city.
            sleigh.Update(elapsedTime, trueGameTime, inputManager, cx, cy, this);

            // The pickup cycle has two states: while none is active the timer fills toward 1 and
            // then spawns one; while one is active the pickup runs its own lifetime and collection
            // check.
            if (!pickup.active)
            {
                pickupTimer += Helpers.GetDelta(trueGameTime, pickupTimerMax);
                if (pickupTimer >= 1)
                {
                    pickupTimer = 0;
                    // The new duration is drawn here, at spawn time, so it controls the wait after
                    // this pickup is gone, not this pickup.
                    pickupTimerMax = Helpers.RandInt(PICKUPTIMERMIN, PICKUPTIMERMAX);
                    pickup.active = true;
                    // w and h are half the map size in pixels, which is the map centre. The random
                    // offset of up to half that keeps the pickup in the middle half of the map.
                    // For a map 64 tiles wide, w is 32 tiles in pixels and x lands between 16 and
                    // 48 tiles in.
                    int w = (gameworld.Width / 2 * Constants.TILESIZE);
                    int h = (gameworld.Height / 2 * Constants.TILESIZE);
                    int x = w + Helpers.RandInt(-w / 2, w / 2);
                    int y = h + Helpers.RandInt(-h / 2, h / 2);
                    pickup.Spawn(x, y);
                    Assets.screenManager.audiomanager.PlaySound("llama");
                    // The superzombie death particle effect is reused with a translucent green
                    // colour to mark where the pickup appears.
                    Assets.screenManager.particlemanager.DoSuperzombieDeath((float)x, (float)y, new SFML.Graphics.Color(0, 255, 0, 128));
                }

            }
            else
            {
                // The sleigh position is passed both as separate coordinates and through the
                // sleigh object; the pickup deactivates itself on timeout or on collection, which
                // restarts the spawn cycle above.
                pickup.Update(trueGameTime, sleigh.positionX, sleigh.positionY, sleigh, this);
            }
        }
        /// <summary>
        /// Once the state is victory, preVictory or zoomOut, nothing here runs. Otherwise
        /// currentPopulation is refreshed on every call, while the costlier win and fail decisions
        /// run only each time victoryCheckTimer has counted down through VICTORYCHECKINTERVAL.
        /// </summary>
        public override void VictoryCheck(float gameTime)
        {
            if (cityScapeState == CityScapeState.victory
                || cityScapeState == CityScapeState.preVictory
                || cityScapeState == CityScapeState.zoomOut)
            {
                return;
            }

            // count the living population
            int residents, zombies;
            GetPersonsTally(out residents, out zombies);

            currentPopulation = residents;

            victoryCheckTimer -= gameTime;
            if (victoryCheckTimer > 0)
                return;

            victoryCheckTimer = VICTORYCHECKINTERVAL;

            // glow red if low
            if (residents < CIVGLOW_THRESHOLD)
            {
                // Only turns the glow on; nothing in this method turns it off again when residents
                // recover.
                shouldDrawCivGlow = true;
            }

            // Clearing a wave does not end the game. The victory state is recorded, but WaveDone
            // refills the timer and starts new spawns, so play goes on. The win test comes before
            // the fail test, so a wave cleared on the same check as nightfall counts as cleared.
            if ((zombies <= 0) && spawnManager.IsDoneSpawning)
            {
                victoryState = VictoryState.scorchedEarthVictory;
                WaveDone();
                return;
            }
            // The run fails if zombies are still alive at nightfall or if no residents are left.
            // When both are true, the message about all humans being destroyed is the one shown.
            if ((zombies > 0 && cityTimer.IsNighttime) || residents <= 0)
            {
                victoryState = VictoryState.scorchedEarthFail;

                string text = string.Empty;

                if (residents <= 0)
                {
                    text = "Alas, all humans have been destroyed!";
                }
                else
                {
                    text = "Alas, you have run out of time!";
                }

                OnFail(text);
                return;
            }
        }
        /// <summary>
        /// Moves to the next wave. It raises the superzombie cap from wave 8 on, refills the city
        /// timer to 60 and picks the directions the zombies come from: wave 2 uses two adjacent
        /// sides, wave 3 three sides, and wave 4 and later all four. Cardinal values are combined
        /// as flags, so wave 3 with dirRand 1 yields north|east|south.
        /// </summary>
        private void WaveDone()
        {
            Assets.screenManager.audiomanager.PlaySound("cheering");
            waveIndex++;
            if (waveIndex >= SUPERZOMBIE_THRESHOLD)
            {
                spawnManager.SetSuperzombieMax(waveIndex + 1 - SUPERZOMBIE_THRESHOLD);
                ownerGeoscape.player1.SetGameModifiers(CampaignModifier.hardcore, true);
            }
            wavetextTimer = 3f;
            cityTimer.SetTime(60);
            // The default branches also take any value outside 0..2, so each direction case is
            // always assigned whether or not the upper bound of RandInt is included.
            int dirRand = Helpers.RandInt(0, 4);
            Cardinal dir = Cardinal.north;
            // The zedlevel is passed straight to GenerateSpawnPositions; the wave 1 setup is not
            // done here, because WaveDone only runs after a wave is cleared.
            int zedlevel = 3;
            if (waveIndex == 2)
            {
                zedlevel = 3;
                switch (dirRand)
                {
                    case 0:
                        dir = Cardinal.north | Cardinal.west;
                        break;
                    case 1:
                        dir = Cardinal.north | Cardinal.east;
                        break;
                    case 2:
                        dir = Cardinal.west | Cardinal.south;
                        break;
                    default:
                        dir = Cardinal.east | Cardinal.south;
                        break;
                }
            }
            else if (waveIndex == 3)
            {
                zedlevel = 2;
                switch (dirRand)
                {
                    case 0:
                        dir = Cardinal.north | Cardinal.east | Cardinal.west;
                        break;
                    case 1:
                        dir = Cardinal.north | Cardinal.east | Cardinal.south;
                        break;
                    case 2:
                        dir = Cardinal.east | Cardinal.west | Cardinal.south;
                        break;
                    default:
                        dir = Cardinal.north | Cardinal.west | Cardinal.south;
                        break;
                }
            }
            else if (waveIndex == 4)
            {
                zedlevel = 2;
                dir = Cardinal.north | Cardinal.east | Cardinal.west | Cardinal.south;
            }
            else
            {
                // From wave 5 on, the zedlevel is 10, because it takes PICKUPTIMERMIN's value.
                zedlevel = PICKUPTIMERMIN;
                dir = Cardinal.north | Cardinal.east | Cardinal.west | Cardinal.south;
            }

            // Spawn positions must be generated before StartWaves, which begins spawning from
            // them.
            spawnManager.GenerateSpawnPositions(dir, gameworld, zedlevel);

            spawnManager.StartWaves(gameworld);
        }
        /// <summary>
        /// Plays the defeat music and shows a GAME OVER popup with the cause, the wave reached and
        /// the kill tallies; closing the popup runs OnDoneFail.
        /// </summary>
        private void OnFail(string text)
        {
            Assets.screenManager.audiomanager.PlayMusic(MusicTypes.defeat);
            Assets.screenManager.audiomanager.PlaySound("llama");
            string message = string.Format("{0}\n\nWave reached: {1}\nZombies killed: {2}\n-  Autocannon kills: {3}\n-  KringleBomb kills: {4}",
                text, waveIndex, killcount, killcount_MG, killcount_Bomb);
            Popup popup = new Popup("GAME OVER", message);
            popup.doneEvent += OnDoneFail;
            Assets.screenManager.AddScreen(popup);
        }
        /// <summary>
        /// Removes every screen, including this game, and goes back to the splash menu, so the
        /// finished world is not kept.
        /// </summary>
        private void OnDoneFail(object sender, EventArgs e)
        {
            Assets.screenManager.KillAllScreens();
            Assets.screenManager.AddScreen(new ZombieZoo_Splash());
        }

        /// <summary>
        /// The head animation from the base planning phase is removed once planning ends, which
        /// here happens straight after the intro timer.
        /// </summary>
        protected override void OnDonePlanning(object sender, EventArgs e)
        {
            base.OnDonePlanning(sender, e);
            headAnim.Kill();
        }
        /// <summary>
        /// The body is empty, so whatever CityScape does to reuse its popup is not done in this
        /// mode.
        /// </summary>
        public override void ReusePopup()
        {
        }

        /// <summary>
        /// This method closes a block right after sleigh.DrawLine and ends by opening GL_LINES
        /// again. It therefore expects to be entered inside an open GL_LINES block and leaves one
        /// open for the caller to close; tracers get their own GL_LINES block in between.
        /// </summary>
        public override void DrawLines(float elapsedTime)
        {
            Gl.glLineWidth(1f);
            sleigh.DrawLine();
            Gl.glEnd();
            Gl.glLineWidth(1f);
            Gl.glBegin(Gl.GL_LINES);
            sleigh.DrawTracers();
            Gl.glEnd();
            Gl.glBegin(Gl.GL_LINES);
        }

        public override void Draw3D(float elapsedTime)
        {
            sleigh.Draw3D();
        }

        /// <summary>
        /// Each HUD string is drawn twice: first in translucent black, one pixel down and right, as
        /// a shadow, then in its own colour. The kill count sits top-left, the bomb count 250
        /// pixels from the right edge and the wave number top-centre.
        /// </summary>
        public override void Draw2D(float elapsedTime)
        {
            sleigh.Draw2D();

            pickup.Draw2D();

            string message = String.Format("Kringle killcount: {0}",
                killcount);
            Assets.screenManager.drawmanager.DrawString(Assets.Fonts.accid036, message,
                new Vector2(51, 51),
                new Color(0, 0, 0, 128), 0f, TextAlign.leftTop, 1.2f);
            Assets.screenManager.drawmanager.DrawString(Assets.Fonts.accid036, message,
                new Vector2(50, 50),
                Color.Red, 0f, TextAlign.leftTop, 1.2f);

            message = String.Format("KringleBombs: {0}",
                bombCount);
            Assets.screenManager.drawmanager.DrawString(Assets.Fonts.accid036,message,
                new Vector2(Constants.optionsData.VideoWidth - 250+1, 51),
                new Color(0, 0, 0, 128), 0f, TextAlign.leftTop, 1.2f);
            Assets.screenManager.drawmanager.DrawString(Assets.Fonts.accid036, message,
                new Vector2(Constants.optionsData.VideoWidth - 250, 50),
                Color.Green, 0f, TextAlign.leftTop, 1.2f); 
            
            string text = String.Format("Wave {0}",
                waveIndex);
            Assets.screenManager.drawmanager.DrawString(Assets.Fonts.accid036, text,
                new Vector2(Constants.optionsData.VideoWidth / 2 + 1, 51),
                new Color(0, 0, 0, 128), 0f, TextAlign.CenterTop, 1.2f);
            Assets.screenManager.drawmanager.DrawString(Assets.Fonts.accid036, text,
                new Vector2(Constants.optionsData.VideoWidth / 2, 50),
                new Color(255, 96, 255), 0f, TextAlign.CenterTop, 1.2f); 

            if (steamAchTimer > 0)
            {
                Assets.screenManager.drawmanager.DrawString(Assets.Fonts.accid027, "KRINGLEPOCALYPSE",
                    new Vector2(Constants.optionsData.VideoWidth / 2, Constants.optionsData.VideoHeight / 2 - 20),
                    new Color(255, 128, 255), 0f, TextAlign.CenterTop, 0.9f);
            }

            // In the last 16 seconds of the timer, a large countdown appears near the screen
            // centre. Its colour swings between translucent white and red because the blend factor
            // pulses around 0.5.
            if (cityTimer.GetTimeFloat() < 16.0f)
            {
                string timerstring = cityTimer.GetTime();
                Color timerstringcolor = Helpers.Lerp(new Color(255, 255, 255, 160), new Color(255, 80, 80, 224), 0.5f + Helpers.Pulse(0.49f, 12.0f));
                Assets.screenManager.drawmanager.DrawString(Assets.Fonts.din036, timerstring,
                    new Vector2(Constants.optionsData.VideoWidth / 2 - 110, Constants.optionsData.VideoHeight / 2 - 30),
                    timerstringcolor, 0f, TextAlign.leftCenter, 3.0f);
            }

            // The banner timer is lowered here with render elapsed time instead of in UpdateInput,
            // so the banner lasts about 3 seconds of real time whatever the time scale.
            if (wavetextTimer > 0)
            {
                wavetextTimer -= elapsedTime;
                string wavestring = String.Format("WAVE {0}", waveIndex);
                Assets.screenManager.drawmanager.DrawString(Assets.Fonts.din036, wavestring,
                    new Vector2(Constants.optionsData.VideoWidth / 2+2, Constants.optionsData.VideoHeight / 2 - 50+2),
                    new Color(0,0,0, 128), 0f, TextAlign.CenterCenter, 1.7f);
                Assets.screenManager.drawmanager.DrawString(Assets.Fonts.din036, wavestring,
                    new Vector2(Constants.optionsData.VideoWidth / 2, Constants.optionsData.VideoHeight / 2 - 50),
                    new Color(255, 128, 255), 0f, TextAlign.CenterCenter, 1.7f);
            }
        }
    }
    
    /// <summary>
    /// A bomb pickup with a position and a lifetime. ZombieZoo turns it on and places it with
    /// Spawn, and it turns itself off when its lifetime runs out or when the sleigh collects it.
    /// </summary>
    class BombPickup
    {
        float posX;
        float posY;
        /// <summary>
        /// Lifetime progress from 0 to 1; Spawn resets it and Draw2D starts flashing once it is
        /// past 0.5.
        /// </summary>
        float timer;

        public bool active = false;

        public BombPickup()
        {
        }
        /// <summary>
        /// Only resets position and lifetime; the caller sets active, which Update and Draw2D
        /// check.
        /// </summary>
        public void Spawn(int x, int y)
        {
            posX = x;
            posY = y;
            timer = 0;
        }
        /// <summary>
        /// Lifetime moves toward 1 with a duration argument of 5; at 1 the pickup disappears
        /// uncollected. Otherwise it moves 30 units per unit of gameTime along the angle computed
        /// between the sleigh and the pickup. When it comes within 2.5 tiles (integer-truncated
        /// coordinates) it is collected: a "+1 Kringle Bomb" message appears at its tile and
        /// bombCount rises. The cast means world must actually be a ZombieZoo.
        /// </summary>
        public void Update(float gameTime, float sleighX, float sleighY, Sleigh sleigh, CityScape world)
        {
            timer += Helpers.GetDelta(gameTime,5f);
            if (timer >= 1.0f)
            {
                active = false;
                return;
            }
            float ang = Helpers.GetVectorAngle(new Vector2(sleighX,sleighY), new Vector2(posX,posY));
            Vector2 vmove = Helpers.GetAngledVector(30, ang);
            posX += vmove.X * gameTime;
            posY += vmove.Y * gameTime;

            // The position is tested after the move, so the collection check uses this frame's new
            // position.
            if (Helpers.GetDistanceCheap((int)posX, (int)posY, (int)sleighX, (int)sleighY, (int)(Constants.TILESIZE * 2.5f)))
            {
                active = false;
                world.gamemessagemanager.AddMessage(new string[] { "+1", "Kringle", "Bomb" }
                , (int)(posX / Constants.TILESIZE)
                , (int)(posY / Constants.TILESIZE)
                , new Color(0, 255, 0), 0);
                Assets.screenManager.audiomanager.PlaySound("sniperplace");
                ((ZombieZoo)world).bombCount++;
            }
        }
        /// <summary>
        /// While past half its lifetime, the pickup is hidden whenever worldTimer×7 truncates to an
        /// even number, which makes it blink about 3.5 times a second. It is drawn as a black
        /// circle under a slightly smaller green circle, with the bomb icon on top, all scaled by a
        /// slow pulse.
        /// </summary>
        public void Draw2D()
        {
            if (!active)
                return;
            // flash when about to despawn
            if (timer > 0.5f && (int)(Constants.worldTimer * 7f) % 2 == 0)
                return;
            Vector2 coords = Helpers.GetCoordsFromWorld(posX, posY, true);
            float tileSize = Helpers.GetScreenDistance(Constants.TILESIZE * 2);
            float pulse = 0.2f + Helpers.Pulse(0.1f, 8f);
            Assets.screenManager.drawmanager.Draw(Sprites.menu.circle40, coords, new Color(0, 0, 0), 0f, 1.0f + pulse);
            Assets.screenManager.drawmanager.Draw(Sprites.menu.circle40, coords, new Color(0, 255, 0), 0f, 0.9f + pulse);
            Assets.screenManager.drawmanager.Draw(Sprites.menu.bombIcon, coords, new Color(0, 0, 0,192), 0f, 1.0f + pulse);
        }
    }
    
    /// <summary>
    /// The title screen for this mode. It shows the story and control text on a sliding paper
    /// panel, with buttons for the main menu, a developer-notes text screen and starting a game.
    /// </summary>
    public class ZombieZoo_Splash : Screen
    {
        const int WIDTH = 512;
        const int HEIGHT = 450;
        MenuButton[] buttons;

        /// <summary>
        /// The two top buttons share one row 120 pixels below the screen centre; the start button
        /// sits 60 pixels lower. The array order sets the order in which buttons are updated and
        /// drawn.
        /// </summary>
        public ZombieZoo_Splash()
        {
            int buttonY = Constants.optionsData.VideoHeight / 2 + 120;
            MenuButton menuButton = new MenuButton(Constants.optionsData.VideoWidth / 2 - 145, buttonY, 190, 50, OnCancel);
            menuButton.name = "Main menu";
            MenuButton devButton = new MenuButton(
                Constants.optionsData.VideoWidth / 2 + 100
                , buttonY, 275, 50, OnDev);
            devButton.name = "Atom Dev Kringle";
            buttonY += 60;
            MenuButton startButton = new MenuButton(Constants.optionsData.VideoWidth / 2, buttonY,
                495, 50, OnStart);
            startButton.name = "EMBARK ON ROAD OF RAMPAGE";
            buttons = new MenuButton[3];
            buttons[0] = menuButton;
            buttons[1] = devButton;
            buttons[2] = startButton;
        }
        private void OnDev(object sender, EventArgs e)
        {
            Assets.screenManager.audiomanager.PlaySound("chime");
            Assets.screenManager.AddScreen(new TextScreen(
                "ATOM DEV KRINGLE",
                new string[] { "KringleJammer is a mini-game made in a couple of days. I'd been wanting to make a quick 'n dirty arcade mode in Atom Zombie Smasher for a while, and figured this would be a little Christmas gift to Atom Zombie fans.\n\nIt also gave me a chance to plug in the 'carpet bomb' weapon from an earlier iteration of Atom Zombie Smasher. Collateral damage is one of the things that AZS plays with, and the carpet bomb is an extreme example of that.\n\nITERATION ONE\nThis iteration had the player holding down the left mouse button and dragging it in the desired facing of the helicopter. The helicopter then moved to that spot while rotating to a new facing, while automatically firing within a set radius in front of itself. I love mechanics that emphasize vehicle facing, rear armor, front armor, things like that. But for a gamemode like this, these controls were too cumbersome for the rapid pace.\n\nITERATION TWO\nThis version had the firing reticle attached to the mouse cursor. When the cursor was too far from the helicopter, the helicopter would be 'dragged' toward the cursor, as if there was an invisible tether attached between the cursor and helicopter. This was nice in that it freed up the left mouse button. But it also made the helicopter movement too unpredictable and unwieldy.",
                "ITERATION THREE\nI added a firing radius around the helicopter. The player could fire within the radius, but was unable to fire outside of it. It made sense, but when playing, the 'painting' aspect was ruined. There's something satisfying about drawing with the mouse cursor, and it felt clunky to have your line suddenly turn off when it crossed an arbitrary radius line. So I tweaked it to just reduce the autocannon performance when it's outside the helicopter radius.\n\nITERATION FOUR\nI'm still not fully happy with the control scheme for the carpet bomb ('KringleBomb'), in right-clicking the mouse twice. My first attempt was having the player hold down the right button and activating it upon release, but that's extremely unintuitive in the worst way: if they just right-click like any normal person does, the player would probably never even know out they're doing the wrong thing. I'd love to hear suggestions on how to improve this.\n\nI mostly make slower-paced stuff, so the arcadey nature of KringleJammer was a fun change of pace. If you have any comments or suggestions, send me a message at dev@studio.example\n\nMerry Christmas!\nSam Porter\nDecember 2011"}));
        }
        private void OnCancel(object sender, EventArgs e)
        {
            Assets.screenManager.audiomanager.PlaySound("minedelete");
            Assets.screenManager.KillAllScreens();
            Assets.screenManager.AddScreen(new TitleScreen());
        }
        /// <summary>
        /// In the demo build, a yes/no popup is shown instead of a game; only the yes answer has a
        /// handler, which goes to the purchase flow.
        /// </summary>
        private void OnStart(object sender, EventArgs e)
        {
            if (Helpers.isDemo)
            {
                Assets.screenManager.audiomanager.PlaySound("chime");
                YesNoPopup popup = new YesNoPopup("LOCKED IN DEMO", "Unlock the full game to access KringleJammer.\n\nDo you want to unlock the full game?",
                    null, OnBuyGame);
                Assets.screenManager.AddScreen(popup);
            }
            else
                StartGame();
        }
        private void OnBuyGame(object sender, EventArgs e)
        {
            Helpers.OnBuyGame();
        }
        /// <summary>
        /// Builds the same throwaway campaign as ZombieZoo.OnClickRestart (eight territories of
        /// 1000, a random seed, a threshold of 60) after removing every screen, so any change to
        /// the setup must be made in both places.
        /// </summary>
        void StartGame()
        {
            Constants.optionsData.zedtips = false;
            ScreenManager.KillAllScreens();
            CampaignData campaignData = new CampaignData();
            campaignData.player = new Player(new bool[16]);
            campaignData.player.SetActiveCard(new Card());// this one doesn't matter
            campaignData.regions = new int[16, 16];
            campaignData.territories = new Territory[8];
            for (int i = 0; i < campaignData.territories.Length; i++)
            {
                campaignData.territories[i] = new Territory(new Point(0, 0), i);
                campaignData.territories[i].SetPopulation(1000);
            }
            ZombieZoo world = new ZombieZoo(new GeoScape(campaignData, Constants.DEFAULTVICTORYPOINTS, new bool[Constants.MAXMODIFIERS]),
                                              0, MissionType.scorchedEarth, Helpers.RandInt(-int.MaxValue, int.MaxValue), 60);
            ScreenManager.AddScreen(world);
        }
        /// <summary>
        /// Esc goes back to the title screen and F9 calls StartGame directly; the buttons then get
        /// input in array order.
        /// </summary>
        public override void UpdateInput(float elapsedTime, InputManager inputManager)
        {
            base.UpdateInput(elapsedTime, inputManager);

            if (inputManager.PressEsc)
                OnCancel(null, null);
            if (inputManager.PressF9)
                StartGame();

            for (int i = 0; i < buttons.Length; i++)
            {
                buttons[i].UpdateInput(elapsedTime, inputManager);
            }
        }
        /// <summary>
        /// While Transition is below 1, the paper panel slides in from the right with PopLerp; the
        /// same offset goes to the buttons, so they move with the panel.
        /// </summary>
        public override void Draw(float elapsedTime)
        {
            Assets.screenManager.drawmanager.DrawFade(Helpers.fadeColor(new Color(0, 0, 0, 192), this.Transition));
            Vector2 screenCenter = Helpers.GetScreenCenter();
            Vector2 paperoffset = new Vector2(0, 0);
            if (this.Transition < 1)
            {
                paperoffset.X += Helpers.PopLerp(Constants.optionsData.VideoWidth - (screenCenter.X - 256), -40, 0, Transition);
            }
            screenCenter += paperoffset;
            // The centre is truncated to whole pixels before half the panel size is subtracted,
            // which keeps the paper on pixel boundaries.
            Assets.screenManager.drawmanager.DrawPaper((float)((int)screenCenter.X - (WIDTH / 2)), (float)((int)screenCenter.Y - (HEIGHT / 2)), WIDTH, HEIGHT, Constants.PAPERCOLOR);
            //draw title
            int texty = -190;
            Assets.screenManager.drawmanager.DrawString(Assets.Fonts.fette036, "KRINGLEJAMMER",
                screenCenter + new Vector2(0, texty),
                new Color(128,0,0,192), 0f, TextAlign.CenterCenter, 1.2f);
            texty += 30;
            Assets.screenManager.drawmanager.DrawString(Assets.Fonts.veteran018, "On December 23, 1962, Kris Kringle was overwhelmed by\nZed. Three days later, Kringle and his two remaining\nreindeer hijacked an assault helicopter and embarked\non a rip-roaring Zed-ripping road of rampage.",
                screenCenter + new Vector2(-WIDTH / 2+20, texty),
                new Color(0, 0, 0, 160), 0f, TextAlign.leftTop, 0.6f);
            texty += 100;
            Assets.screenManager.drawmanager.DrawString(Assets.Fonts.veteran018, "M320 ANTI-PERSONNEL AUTOCANNON:\nTo fire, hover mouse cursor over Zed. Fire within the \nhelicopter radius for maximum effectiveness.",
                screenCenter + new Vector2(-WIDTH / 2 + 20, texty),
                Color.Black, 0f, TextAlign.leftTop, 0.6f);
            texty += 80;
            Assets.screenManager.drawmanager.DrawString(Assets.Fonts.veteran018, "AGM-77 KRINGLE BOMB:\nRight-click to initiate, and right-click again to\nconfirm bombing run direction.",
                screenCenter + new Vector2(-WIDTH / 2 + 20, texty),
                Color.Black, 0f, TextAlign.leftTop, 0.6f);
            for (int i = 0; i < buttons.Length; i++)
                buttons[i].Draw(paperoffset, this.Transition);
            base.Draw(elapsedTime);
        }
    }
    /// <summary>
    /// A modal screen for adding or removing local players. It changes
    /// Constants.optionsData.playerCount directly, rebuilds the per-player panels after each change
    /// and saves the options on exit.
    /// </summary>
    class ControlSetup : Screen
    {
        const int WIDTH = 900;
        const int HEIGHT = 500;
        const int PANELWIDTH = 290;
        MenuButton[] menuButtons;
        ControlPanel[] controlPanels;
        /// <summary>
        /// The buttons must exist before UpdateButtonVisibility runs, because it indexes
        /// menuButtons[0] as remove and [1] as add; the order in the array literal matters for that
        /// reason.
        /// </summary>
        public ControlSetup()
        {
            Assets.screenManager.audiomanager.PlaySound("whoosh");
            Point spos = new Point((int)Helpers.GetScreenCenter().X, (int)Helpers.GetScreenCenter().Y);
            MenuButton buttonDone = new MenuButton(spos.X + WIDTH / 2 - 95, spos.Y + HEIGHT / 2 - 50, 130, 50, OnClickExit);
            buttonDone.name = "DONE";
            MenuButton buttonRemovePlayer = new MenuButton(spos.X - 140, spos.Y + HEIGHT / 2 - 50, 280, 50, OnRemovePlayer);
            buttonRemovePlayer.name = "REMOVE PLAYER";
            MenuButton buttonAddPlayer = new MenuButton(spos.X + 140, spos.Y + HEIGHT / 2 - 50, 260, 50, OnAddPlayer);
            buttonAddPlayer.name = "ADD PLAYER";
            menuButtons = new MenuButton[] { buttonRemovePlayer, buttonAddPlayer, buttonDone };
            UpdateButtonVisibility();
            controlPanels = GeneratePanels();
        }
        /// <summary>
        /// Player 0 always gets a mouse panel; players 1 and 2 get joystick panels when the count
        /// is high enough, so at most three panels are made. Panels are PANELWIDTH apart and
        /// centred on the screen: with a 1280-wide screen and two panels the first x is 640 − 290 +
        /// 145 = 495 and the second is 785.
        /// </summary>
        ControlPanel[] GeneratePanels()
        {
            List<ControlPanel> panels = new List<ControlPanel>();
            ControlPanel cpanel = new MousePanel();
            cpanel.SetData(0);
            panels.Add(cpanel);
            if (Constants.optionsData.playerCount > 1)
            {
                ControlPanel cpanel2 = new JoystickPanel();
                cpanel2.SetData(1);
                panels.Add(cpanel2);
            }
            if (Constants.optionsData.playerCount > 2)
            {
                ControlPanel cpanel2 = new JoystickPanel();
                cpanel2.SetData(2);
                panels.Add(cpanel2);
            }
            Vector2 panelPosition = new Vector2(0, 0);
            // count/2f is float division, so an odd number of panels still centres; one panel
            // gives x = width/2.
            panelPosition.X = Constants.optionsData.VideoWidth/2 - panels.Count/2f*PANELWIDTH + PANELWIDTH/2;
            panelPosition.Y = Constants.optionsData.VideoHeight / 2 - HEIGHT/2+80;
            for (int i = 0; i < panels.Count; i++)
            {
                panels[i].SetPosition((int)panelPosition.X, (int)panelPosition.Y);
                panelPosition.X += PANELWIDTH;
            }

            return panels.ToArray();
        }
        /// <summary>
        /// Disables remove at one player and add at MAXPLAYERS, using the fixed button positions
        /// set in the constructor.
        /// </summary>
        private void UpdateButtonVisibility()
        {
            if (Constants.optionsData.playerCount <= 1)
                menuButtons[0].active = false;
            else
                menuButtons[0].active = true;

            if (Constants.optionsData.playerCount >= Constants.MAXPLAYERS)
                menuButtons[1].active = false;
            else
                menuButtons[1].active = true;
        }
        /// <summary>
        /// Lowers the count unless it is already 1, then refreshes the buttons and rebuilds the
        /// panels, so the joystick panel for the removed player disappears.
        /// </summary>
        void OnRemovePlayer(object sender, EventArgs e)
        {
            if (Constants.optionsData.playerCount <= 1)
                return;
            Constants.optionsData.playerCount--;
            Assets.screenManager.audiomanager.PlaySound("minedelete");
            UpdateButtonVisibility();
            controlPanels = GeneratePanels();
            Assets.screenManager.DeselectAllUnits();
        }
        /// <summary>
        /// Raises the count up to MAXPLAYERS; GeneratePanels only makes panels for the first three
        /// players.
        /// </summary>
        void OnAddPlayer(object sender, EventArgs e)
        {
            if (Constants.optionsData.playerCount >= Constants.MAXPLAYERS)
                return;
            Constants.optionsData.playerCount++;
            Assets.screenManager.audiomanager.PlaySound("cashbeep", 1.1f);
            UpdateButtonVisibility();
            controlPanels = GeneratePanels();
        }
        /// <summary>
        /// The screen exits before the options are saved, so the new player count is written out
        /// when the screen closes by button, Esc or F5.
        /// </summary>
        void OnClickExit(object sender, EventArgs e)
        {
            Assets.screenManager.audiomanager.PlaySound("whoosh");
            ExitScreen();

            StorageManager.SaveOptions(Constants.optionsData);
        }
        public override void UpdateInput(float elapsedTime, InputManager inputManager)
        {
                if (inputManager.PressF5 || inputManager.PressEsc)
                    OnClickExit(null, null);
            for (int i = 0; i < menuButtons.Length; i++)
            {
                menuButtons[i].UpdateInput(elapsedTime,inputManager);
            }
            for (int i = 0; i < controlPanels.Length; i++)
            {
                controlPanels[i].UpdateInput(elapsedTime, inputManager);
            }
        }
        /// <summary>
        /// The paper slides up from below the screen as Transition rises. Buttons get the offset
        /// with a fixed transition of 1, and the panels get the same offset, so everything moves
        /// together.
        /// </summary>
        public override void Draw(float elapsedTime)
        {
            Assets.screenManager.drawmanager.DrawFade(Helpers.fadeColor(new Color(0, 0, 0, 192), this.Transition));
            Vector2 screenCenter = Helpers.GetScreenCenter();
            Vector2 paperoffset = new Vector2(0, 0);
            {
                paperoffset.Y = Helpers.PopLerp(Constants.optionsData.VideoHeight - (screenCenter.Y-HEIGHT/2), -40, 0, Transition);
            }
            Assets.screenManager.drawmanager.DrawPaper(screenCenter.X - WIDTH / 2, screenCenter.Y - HEIGHT / 2 + paperoffset.Y, WIDTH, HEIGHT, Constants.PAPERCOLOR);
            Assets.screenManager.drawmanager.DrawString(Assets.Fonts.fette036, "ADD/REMOVE PLAYERS",
                new Vector2(screenCenter.X, screenCenter.Y - HEIGHT / 2 + paperoffset.Y - 30f),
                new Color(212, 212, 212), 0f, TextAlign.CenterCenter, 1.2f);
            for (int i = 0; i < menuButtons.Length; i++)
            {
                menuButtons[i].Draw(paperoffset, 1f);
            }
            for (int i = 0; i < controlPanels.Length; i++)
            {
                controlPanels[i].Draw(paperoffset);
            }
        }
    }
    /// <summary>
    /// The base for one player's controls column. Draw writes "PLAYER n" at the panel position and
    /// then calls DrawIcon, which subclasses override to add their device picture and bindings.
    /// SetData must be called first, or the index stays 0.
    /// </summary>
    class ControlPanel
    {
        protected const int LINEWIDTH = 240;
        protected const int LINEHEIGHT = 28;
        protected const int ENTRYOFFSET = 110;
        protected int playerIndex;
        protected int posX;
        protected int posY;
        public ControlPanel()
        {
        }
        public void SetData(int index)
        {
            playerIndex = index;
        }
        public virtual void SetPosition(int PosX, int PosY)
        {
            posX = PosX;
            posY = PosY;
        }
        public virtual void UpdateInput(float elapsedTime,InputManager inputManager)
        {
        }
        public virtual void Draw(Vector2 offset)
        {
            // playerIndex is zero-based, so it is shown plus one.
            string name = String.Format("PLAYER {0}",playerIndex+1);
            Assets.screenManager.drawmanager.DrawString(Assets.Fonts.din018,name,
                new Vector2(posX,posY)+offset, new Color(0,0,0,160),
                0f, TextAlign.CenterCenter, 0.6f);
            DrawIcon(offset);
        }
        public virtual void DrawIcon(Vector2 offset)
        {
        }
        /// <summary>
        /// Draws the label right-aligned so it ends at the position, with a colon after it. The
        /// text starts 10 pixels further right in lighter ink. If text is null, only the label is
        /// drawn.
        /// </summary>
        protected void DrawLineEntry(Vector2 position, string label, string text)
        {
            Assets.screenManager.drawmanager.DrawString(Assets.Fonts.accid027, label + ":",
                position+new Vector2(0,-5), new Color(0,0,0,192),
                0f, TextAlign.RightCenter, 0.9f);
            if (text == null)
                return;
            Assets.screenManager.drawmanager.DrawString(Assets.Fonts.accid027, text,
                position + new Vector2(10, -5), new Color(0,0,0,96), 
                0f, TextAlign.leftCenter, 0.9f);
        }
    }
    /// <summary>
    /// The first player's panel: a translucent mouse picture 48 pixels below the name, then the
    /// bindings for select, action and deselect, starting ENTRYOFFSET below and spaced LINEHEIGHT
    /// apart.
    /// </summary>
    class MousePanel : ControlPanel
    {
        public MousePanel()
        {
        }
        public override void DrawIcon(Vector2 offset)
        {
            Assets.screenManager.drawmanager.Draw(Sprites.Controllers.mouse,
                new Vector2(posX, posY+48)+offset, new Color(255,255,255,128),
                0f, 1.0f);

            Vector2 drawpoint = new Vector2(posX, posY + ENTRYOFFSET);
            DrawLineEntry(drawpoint+offset, "Select", "left click");
            drawpoint.Y += LINEHEIGHT;
            DrawLineEntry(drawpoint + offset, "Action", "right click");
            drawpoint.Y += LINEHEIGHT;
            DrawLineEntry(drawpoint + offset, "Deselect", "middle click");
        }
    }

}
