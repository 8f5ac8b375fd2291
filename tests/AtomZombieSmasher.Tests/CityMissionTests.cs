using System;
using System.Collections;
using System.Linq;
using SFML.Graphics;
using SFML.Window;
using TalnoNo;
using Xunit;
using static AtomZombieSmasher.Tests.GameHarness;

namespace AtomZombieSmasher.Tests
{
    /// <summary>
    /// A city mission as the campaign map starts it (the Combat Zeppelin's briefing, OperationConfirm), played through
    /// the control bar with the mouse aimed at tiles through the city's projection: planning, the action phase, and
    /// the weapons.
    /// </summary>
    [Collection("Game")]
    public class CityMissionTests : IDisposable
    {
        // The city's timers and movers take any frame length; large frames at full game speed keep the tests short.
        const float STEP = 0.1f;

        readonly ScreenManager game;
        /// <summary>
        /// Captured when the test object is built, before the constructor replaces the shared
        /// generator, so Dispose can hand the same instance back.
        /// </summary>
        readonly Random oldRandom = Helpers.random;

        public CityMissionTests()
        {
            game = Start();
            Constants.InitializeVariables();
            // Seeding after start-up means only the draws made from here on follow the fixed
            // sequence.
            Helpers.random = new Random(1234); // the city, its people and its Zed, the same each run
        }

        public void Dispose()
        {
            // Tests in the "Game" collection share Helpers.random, so the generator saved at
            // construction is put back for the next test.
            Helpers.random = oldRandom;
        }

        [Fact]
        public void RescueMissionFromTheMapRunsFromPlanningThroughTheNightToTheVictoryCheck()
        {
            // StartMission runs this before the autosave, so the card reaches the city through the
            // continued campaign.
            CityScape city = StartMission(player => player.SetActiveCard(NewObject<Card>("EV_SlowZombies"))); // rain
            World world = city.gameworld;
            ControlMode heli = city.OwnerGeoscape.player1.controlmodes.Single();
            // With the default limit this allows at most 600 updates of 0.1 s.
            Play(() => city.cityState == CityScape.CityScapeState.planning);

            // the first mission's tutorial and help icons; an icon opens its Zedpedia page
            Assert.Equal("clickHeli", Field(Field(city, "tutorialSystem"), "tutorialState").ToString());
            IList icons = (IList)Field(Field(city, "helpSystem"), "helpIcons");
            Assert.Equal(new[] { "rescuemission", "controls" },
                icons.Cast<object>().Select(i => (string)Field(i, "entryName")));
            Run(1f);
            // At 1280x720 this clicks (1230, 324): 50 pixels in from the right edge and 45% of the
            // way down.
            ClickAt(Constants.optionsData.VideoWidth - 50, (int)(Constants.optionsData.VideoHeight * 0.45f));
            Assert.Equal("Zedpedia", game.GetTopscreenName());
            Press(KeyCode.Escape);
            // The half second lets the Zedpedia screen close before the city is checked as the top
            // screen again.
            Run(0.5f);
            Assert.Same(city, Top());

            // the heli's bar button, then its landing zone on a road in the middle of town
            ClickAt(heli.PositionX, heli.PositionY);
            Assert.Equal("placeHeli", Field(Field(city, "tutorialSystem"), "tutorialState").ToString());
            Point lz = Helpers.GetClosestValidSpot(world.Width / 2, world.Height / 2, world);
            ClickTile(lz);
            // One more frame lets the tutorial move on from the placement click.
            Run(FRAME);
            Assert.Equal("clickDone", Field(Field(city, "tutorialSystem"), "tutorialState").ToString());

            Press(KeyCode.Return);
            Assert.Equal("LET'S GO!", Field(Field(city, "headAnim"), "displayText"));
            Play(() => city.cityState == CityScape.CityScapeState.action);
            Run(1f); // the action bar rises
            object helicopter = Field(heli, "helicopter");
            // Four tiles right and four down from the first zone, snapped to a valid spot. A zone
            // at (20,15) asks for (24,19).
            Point moved = Helpers.GetClosestValidSpot(lz.X + 4, lz.Y + 4, world);
            Press(KeyCode.Num1); // the landing zone moved while the heli flies in (right-click)
            ClickTile(moved, MouseButton.Right);
            Assert.Equal("entering", Field(helicopter, "heliState").ToString());
            FullSpeed();
            WeatherManager weather = (WeatherManager)Field(city, "weatherManager");
            Assert.True(weather.IsActive);

            // the Zed come in at the gates, a big one among them
            SpawnManager spawner = (SpawnManager)Field(city, "spawnManager");
            // This is set before the waves are played, so the spawner can include the big one in
            // them.
            spawner.SetSuperzombieMax(1); // as the Superzombies milestone's roll may give
            Point[] gates = (Point[])Field(spawner, "spawnPositions");
            Assert.NotEmpty(gates);
            // Positions are compared by X and Y, not as Point values.
            Func<Person, bool> atGate = z => gates.Any(g => g.X == z.TilePosition.X && g.Y == z.TilePosition.Y);
            Play(() => world.persons.Any(p => p.IsZombie));
            // This is checked on the first frame any Zed exists, before they can walk off their
            // gate tiles.
            Assert.All(world.persons.Where(p => p.IsZombie), z => Assert.True(atGate(z)));
            Play(() => world.persons.OfType<SuperZombie>().Any());
            Assert.True(atGate(world.persons.OfType<SuperZombie>().Single()));
            Assert.Contains(((Array)Field(weather, "weatherPolys")).Cast<object>(), p => (bool)Field(p, "isActive"));

            // the heli lands at the new zone, gathers people and takes off with them (T): they count as rescued
            Play(() => Field(helicopter, "heliState").ToString() == "landed");
            Assert.Equal(moved.X, (int)Field(helicopter, "targetTileX"));
            Assert.Equal(moved.Y, (int)Field(helicopter, "targetTileY"));
            Play(() => (int)Field(helicopter, "passengersLoaded") >= 3);
            Assert.Contains(world.persons, p => p.IsHuman && Field(p, "personBehavior").ToString() == "evacuation");
            Press(KeyCode.T);
            Assert.Equal("raising", Field(helicopter, "heliState").ToString());
            // Taking off is what counts the passengers, so the two numbers match the moment T is
            // pressed.
            Assert.Equal((int)Field(helicopter, "passengersLoaded"), city.PeopleRescued);

            // the infection spreads and people run from the Zed toward the edge of town
            Play(() => world.InfectionCounter > 0 && world.persons.Any(p => p.IsHuman && p.IsPanicking));

            // at nightfall the Zed come in at every side
            Play(() => ((CityTimer)Field(city, "cityTimer")).IsNighttime);
            // Read again from the spawner, because the night gates are checked against what the
            // field holds now.
            gates = (Point[])Field(spawner, "spawnPositions");
            Assert.Contains(gates, g => g.Y == 0);
            Assert.Contains(gates, g => g.Y == world.Height - 1);
            Assert.Contains(gates, g => g.X == 0);
            Assert.Contains(gates, g => g.X == world.Width - 1);

            // once no one is left to save, the victory check ends the mission
            Play(() => city.cityState == CityScape.CityScapeState.victory, 120f);
            Assert.DoesNotContain(world.persons, p => p.IsHuman);
            // Either ending is accepted. Which one applies depends on whether the rescues reached
            // the threshold.
            Assert.Equal(city.PeopleRescued >= city.RescueThreshold ? "allCiviliansGone" : "insufficientRescued",
                Field(city, "victoryState").ToString());
        }

        [Fact]
        public void ArtillerySnipersAndInfantryArePlacedInPlanningAndFightTheZedInAction()
        {
            // The 2 passed below sets two scientists in the territory, which brings up the
            // "Scientist!" tutorial.
            CityScape city = StartMission(player =>
            {
                player.SetMilestone(MilestoneTypes.VM_Research, true);
                foreach (string merc in new[] { "GdBomb", "GdSnipers", "GdInfantry" })
                {
                    Goodie goodie = NewObject<Goodie>(merc);
                    goodie.OnPurchase(goodie.Name, player); // as a signed merc contract does
                }
            }, 2);
            World world = city.gameworld;
            ControlMode[] modes = city.OwnerGeoscape.player1.controlmodes;
            // Num2 and Num3 below select these same two modes.
            ControlMode bombMode = modes[1], sniperMode = modes[2];
            Play(() => city.cityState == CityScape.CityScapeState.planning);
            Run(0.5f);

            // a scientist is pointed out
            Assert.Equal("Scientist!", Field(Field(city, "tutorialSystem"), "textTitle"));

            Point gate = ((Point[])Field(Field(city, "spawnManager"), "spawnPositions"))[0];
            // The roofs are ordered by squared distance from the gate. CenterPoint is in world
            // units, so it is divided by TILESIZE to get a tile first.
            Building[] roofs = world.Buildings.Where(b => b.IsAlive && b.MaxX - b.MinX >= 2 && b.MaxY - b.MinY >= 2)
                .OrderBy(b => Distance(b.CenterPoint.X / Constants.TILESIZE, b.CenterPoint.Y / Constants.TILESIZE, gate))
                .ToArray();
            Point middle = Helpers.GetClosestValidSpot(world.Width / 2, world.Height / 2, world);

            Press(KeyCode.Num1);
            ClickTile(middle);
            Press(KeyCode.Num2); // the crew on the roof farthest from the gate
            ClickAt(roofs.Last());
            Press(KeyCode.Num3); // the snipers on the roof nearest to it, aiming at it
            ClickAt(roofs.First());
            ClickTile(gate);
            Press(KeyCode.Num4);
            // Tiles the other modes already hold are excluded, so the squad does not land on the
            // heli's zone.
            ClickTile(Helpers.GetClosestValidSpot(middle.X + 3, middle.Y + 3, world, city.controlbox.GetOccupiedTiles(null)));
            // A null answer means no unit is left to place.
            Assert.Null(city.controlbox.ReadyForAction());
            Assert.Equal(world.Buildings.IndexOf(roofs.Last()), bombMode.GetOccupiedBuilding());
            Assert.Equal(world.Buildings.IndexOf(roofs.First()), sniperMode.GetOccupiedBuilding());
            Infantry squad = world.persons.OfType<Infantry>().Single();

            Press(KeyCode.Return);
            Play(() => city.cityState == CityScape.CityScapeState.action);
            FullSpeed();
            Play(() => world.persons.Any(p => p.IsZombie));

            // shells called down on the gate (the last of the crew's shells starts their reload)
            Press(KeyCode.Num2);
            object guns = Field(bombMode, "bombManager");
            // Every shell is fired, because only the last one starts the reload.
            for (int i = 0; i < (int)Field(guns, "_maxBombs"); i++)
                ClickTile(gate, MouseButton.Right);
            Array shells = (Array)Field(guns, "_bombs");
            Assert.Equal("tickingDown", Field(shells.GetValue(0), "_bombState").ToString());
            Assert.Equal("reloading", Field(guns, "_bombManagerState").ToString());

            // while they fall, the snipers turn to a new aim spot and the infantry walk where they are sent
            Press(KeyCode.Num3);
            ClickTile(middle, MouseButton.Right);
            Assert.Equal("rotating", Field(sniperMode, "sniperModeState").ToString());
            Point order = Helpers.GetClosestValidSpot(middle.X - 3, middle.Y - 3, world, city.controlbox.GetOccupiedTiles(null));
            Press(KeyCode.Num4);
            ClickTile(order, MouseButton.Right);
            Play(() => (int)Field(sniperMode, "focusPosX") == middle.X && (int)Field(sniperMode, "focusPosY") == middle.Y);
            Play(() => squad.TilePosition.X == order.X && squad.TilePosition.Y == order.Y);

            // the shells kill the Zed coming in at the gate, the snipers have shot those at their first aim spot
            Play(() => shells.Cast<object>().All(b => Field(b, "_bombState").ToString() == "ready"));
            Assert.True(bombMode.MissionKills > 0);
            // The profile is new, so the artillery kill stat can only hold this mission's kills.
            Assert.Equal(bombMode.MissionKills, Constants.profileData.stat_kills[(int)MercTypes.Artillery]);
            Assert.True(sniperMode.MissionKills > 0);
            Array messages = (Array)Field(Field(city, "gameMessageManager"), "gameMessages");
            // The ?. lets a message slot with no text count as no match instead of throwing.
            Play(() => messages.Cast<object>().Any(m => ((string[])Field(m, "text"))?[0] == "RELOAD"));
        }

        /// <summary>
        /// A new campaign on the map with a level-1 outbreak (and its scientists) chosen for the zeppelin, continued
        /// from its autosave as the title screen does; the zeppelin reaches the territory and its briefing is confirmed.
        /// </summary>
        CityScape StartMission(Action<Player> prepare, int scientists = 0)
        {
            // Qualified because this class's own Play method hides the Play class.
            AtomZombieSmasher.Tests.Play.NewProfile("Commander");

            game.KillAllScreens();
            // An all-false array: no campaign modifiers.
            GeoScape map = new GeoScape(null, Constants.DEFAULTVICTORYPOINTS, new bool[Constants.MAXMODIFIERS]);
            game.AddScreen(map);
            prepare(map.player1);
            // FindIndex returns -1 if no territory fits, and the indexing below then throws.
            int target = Array.FindIndex(map.Territories, t => !t.IsHumanBase && t.ZombieLevel <= 0);
            map.Territories[target].IncreaseZombieLevel(1);
            map.Territories[target].SetPopulation(Constants.CITYPOPULATIONS[1]);
            map.Territories[target].SetScientists(scientists);
            map.currentAssaultTerritory = target;
            map.AutosaveGame(null, null);
            // The file name is built as SaveFilename + AUTOSAVEPREFIX + SAVESUFFIX, the same file
            // AutosaveGame wrote.
            StorageManager.ContinueCampaign(map.SaveFilename + StorageManager.AUTOSAVEPREFIX + StorageManager.SAVESUFFIX);

            RunUntil(() => game.GetTopscreenName() == "OperationConfirm");
            Press(KeyCode.Return);
            return Assert.IsType<CityScape>(Top());
        }

        static T NewObject<T>(string typeName)
        {
            // Passing true allows non-public constructors. An unknown type name gives a null type,
            // and CreateInstance then throws.
            return (T)Activator.CreateInstance(typeof(Screen).Assembly.GetType("TalnoNo." + typeName), true);
        }

        static int Distance(int x, int y, Point p)
        {
            // Squared distance keeps the same order without a square root.
            return Helpers.GetDistanceSquared(x, y, p.X, p.Y);
        }

        /// <summary>Steps the game in large frames until done.</summary>
        void Play(Func<bool> done, float limit = 60f)
        {
            // The float sum of 0.1 steps drifts, so the cut-off can fall one step either side of
            // limit / STEP.
            for (float t = 0; !done(); t += STEP)
            {
                Assert.True(t < limit, "timed out on " + game.GetTopscreenName());
                game.Update(STEP);
            }
        }

        /// <summary>Ctrl and + on the menu bar: the fastest game speed.</summary>
        void FullSpeed()
        {
            game.App.Input.SetKey(KeyCode.LControl, true);
            Press(KeyCode.Add);
            game.App.Input.SetKey(KeyCode.LControl, false);
            // If the city is not the top screen, 0 makes the assertion fail.
            Assert.Equal(Constants.TIMESCALE_MAX, Top() is CityScape city ? city.OwnerGeoscape.player1.TimeScale : 0f);
        }

        /// <summary>A click at a screen point, after the cursor has rested there.</summary>
        void ClickAt(float x, float y, MouseButton button = MouseButton.Left)
        {
            game.App.Input.SetMousePosition((int)x, (int)y);
            Run(0.2f);
            game.App.Input.SetMouseButton(button, true);
            // Down and up are sent on separate updates, so the game sees a press and then a
            // release.
            game.Update(FRAME);
            game.App.Input.SetMouseButton(button, false);
            game.Update(FRAME);
        }

        /// <summary>A click on a point of the ground, found on the screen through the city's projection.</summary>
        void ClickGround(float worldX, float worldY, MouseButton button = MouseButton.Left)
        {
            Vector2 screen = Helpers.GetCoordsFromWorld(worldX, worldY);
            ClickAt(screen.X, screen.Y, button);
        }

        void ClickTile(Point tile, MouseButton button = MouseButton.Left)
        {
            // This aims at the tile's corner in world units, not at its centre.
            ClickGround(tile.X * Constants.TILESIZE, tile.Y * Constants.TILESIZE, button);
        }

        void ClickAt(Building building)
        {
            ClickGround(building.CenterPoint.X, building.CenterPoint.Y);
        }
    }
}

