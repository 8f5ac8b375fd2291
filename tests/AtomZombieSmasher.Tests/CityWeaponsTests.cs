using System;
using System.Collections.Generic;
using System.Linq;
using SFML.Graphics;
using SFML.Window;
using TalnoNo;
using Xunit;
using static AtomZombieSmasher.Tests.GameHarness;

namespace AtomZombieSmasher.Tests
{
    /// <summary>
    /// The weapons of a city mission, chosen on the control bar and aimed with the mouse at tiles of the city, and the
    /// DONE button, restart and concede.
    /// </summary>
    [Collection("Game")]
    public class CityWeaponsTests : IDisposable
    {
        /// <summary>
        /// Begin and End pair up around every test: the frame limit and constants are changed on
        /// entry and restored on exit.
        /// </summary>
        public CityWeaponsTests() { CityPlay.Begin(); }

        public void Dispose() { CityPlay.End(); }

        /// <summary>
        /// Tiles become "x,y" strings so sequences of them compare by value and read plainly in
        /// failures.
        /// </summary>
        static string At(Point p) { return p.X + "," + p.Y; }

        [Fact]
        public void MinesAndBarricadesArePlacedOnTheTilesClickedAndHoldTheStreets()
        {
            CityScape city = CityPlay.Start(1, p => { p.AddLandmines("Mines", 0); p.AddMaxBarricades(0, "Barricades"); });
            World world = city.gameworld;
            Point gate = CityPlay.Gates(city)[0];

            // a left-click on the gate lays a mine there, a second one takes it back up
            ControlMode mines = CityPlay.Select(city, "LandmineMode");
            CityPlay.ClickTile(gate.X, gate.Y);
            // One click lays exactly one mine, on the clicked tile.
            Assert.Equal(new[] { At(gate) }, mines.GetOccupiedTiles().Select(At));
            CityPlay.ClickTile(gate.X, gate.Y);
            Assert.Empty(mines.GetOccupiedTiles());
            // A third click lays the mine again, this time for the assault.
            CityPlay.ClickTile(gate.X, gate.Y);

            // a barricade on the way from the gate to the middle of the city turns the walkers' way aside
            Point middle = Helpers.GetClosestValidSpot(world.Width / 2, world.Height / 2, world);
            ControlMode barricades = CityPlay.Select(city, "BarricadeMode");
            // The grid is indexed [x, y].
            bool[,] allowed = (bool[,])Field(barricades, "validSpots");
            // The first three tiles of the way are skipped so the barricade stands in the street,
            // not on the gate. First throws if no later tile allows one.
            Point street = CityPlay.Path(world, gate, middle).Skip(3).First(t => allowed[t.X, t.Y]);
            CityPlay.ClickTile(street.X, street.Y);
            Assert.Equal(new[] { At(street) }, barricades.GetOccupiedTiles().Select(At));
            // The barricade diverts the way but must not cut it off.
            Assert.NotEmpty(CityPlay.Path(world, gate, middle));
            Assert.DoesNotContain(At(street), CityPlay.Path(world, gate, middle).Select(At));

            // the first Zed through the gate step on the mine
            CityPlay.StartAssault(city);
            RunUntil(() => mines.MissionKills > 0);
            // A mine that has killed is used up and leaves its tile.
            Assert.Empty(mines.GetOccupiedTiles());
            // The profile is new, so the landmine kill stat holds only this mission's kills.
            Assert.Equal(mines.MissionKills, Constants.profileData.stat_kills[(int)MercTypes.Landmine]);
        }

        [Fact]
        public void ZedBaitCallsTheZedAndDynamiteBlowsOnTheSquadsButton()
        {
            // a second Zed Bait contract adds no second squad
            CityScape city = CityPlay.Start(1, p => { p.AddMaxDynamite(0, "Dynamite"); p.AddNectarBomb("Bait"); p.AddNectarBomb("Bait 2"); });
            // Single with a predicate fails if the second contract added a second bait mode.
            Assert.Single((List<ControlMode>)Field(city.OwnerGeoscape.player1, "controlModes"), m => m.GetType().Name == "NectarMode");
            World world = city.gameworld;
            Point gate = CityPlay.Gates(city)[0];

            // charges are laid at the gate in planning, the bait a little way in
            ControlMode dynamite = CityPlay.Select(city, "DynamiteMode");
            CityPlay.ClickTile(gate.X, gate.Y);
            Assert.Equal(new[] { At(gate) }, dynamite.GetOccupiedTiles().Select(At));
            // Index 4 of the path list, a few tiles in from the gate toward the middle.
            Point bait = CityPlay.Path(world, gate, Helpers.GetClosestValidSpot(world.Width / 2, world.Height / 2, world))[4];
            ControlMode nectar = CityPlay.Select(city, "NectarMode");
            CityPlay.ClickTile(bait.X, bait.Y);
            Assert.Equal(new[] { At(bait) }, nectar.GetOccupiedTiles().Select(At));
            CityPlay.StartAssault(city);

            RunUntil(() => nectar.MissionKills > 0);
            Assert.Contains(world.persons, p => p.IsZombie && p.finalDestinationX == bait.X && p.finalDestinationY == bait.Y);

            RunUntil(() => CityPlay.ZedAt(world, gate).Any());
            // A click on the dynamite's bar button sets off every charge laid.
            CityPlay.ClickAt(dynamite.PositionX, dynamite.PositionY);
            Run(1f);
            Assert.True(dynamite.MissionKills > 0);
            Assert.Empty(dynamite.GetOccupiedTiles());
        }

        [Fact]
        public void CatbirdOnceChargedFiresOnTheSpotRightClicked()
        {
            CityScape city = CityPlay.Start(1, p => p.SetMilestone(MilestoneTypes.VM_Catbird, true));
            World world = city.gameworld;
            Point gate = CityPlay.Gates(city)[0];
            CityPlay.StartAssault(city);
            // This mode opens a popup as the action phase begins. It must be closed before the bar
            // takes clicks.
            RunUntil(() => Top() != city);
            Assert.Equal("CATBIRD CANNON", Field(Top(), "displayTitle"));
            Press(KeyCode.Return);

            // a charge, as 100 rescues give it
            ControlMode catbird = CityPlay.Mode(city, "CatbirdMode");
            // 100 points is one full charge.
            city.controlbox.AddCatbirdPoints(100);
            RunUntil(() => CityPlay.ZedAt(world, gate).Any());
            // The Zed on the gate are captured before firing, since the dead are checked on this
            // same list afterwards.
            List<Person> targets = CityPlay.ZedAt(world, gate);
            CityPlay.Select(city, "CatbirdMode");
            CityPlay.ClickTile(gate.X, gate.Y, MouseButton.Right);
            // Firing spends the whole charge.
            Assert.Equal(0, Field(catbird, "catbirdPoints"));
            Run(3f);
            Assert.Contains(targets, p => p.IsDead);
        }

        [Fact]
        public void ElephantbirdCrewTakesTheRoofClickedAndBombardsTheSpotRightClicked()
        {
            CityScape city = CityPlay.Start(1, p => p.SetActiveCard((Card)Activator.CreateInstance(typeof(Card).Assembly.GetType("TalnoNo.EV_SuperArty"))));
            World world = city.gameworld;
            Point gate = CityPlay.Gates(city)[0];
            // With this card the bar holds only these three buttons, in this order.
            Assert.Equal(new[] { "HeliMode", "SuperBombMode", "DoneButton" }, CityPlay.Modes(city).Select(m => m.GetType().Name));

            Building roof = world.Buildings.Where(b => b.IsAlive && b.MaxX - b.MinX >= 2 && b.MaxY - b.MinY >= 2)
                .OrderBy(b => Helpers.GetDistanceSquared(b.MinX, b.MinY, gate.X, gate.Y)).Last();
            ControlMode elephantbird = CityPlay.Select(city, "SuperBombMode");
            CityPlay.ClickTile(roof.Points[0].X, roof.Points[0].Y);
            Assert.Equal(world.Buildings.IndexOf(roof), elephantbird.GetOccupiedBuilding());
            CityPlay.StartAssault(city);

            RunUntil(() => CityPlay.ZedAt(world, gate).Any());
            CityPlay.Select(city, "SuperBombMode");
            CityPlay.ClickTile(gate.X, gate.Y, MouseButton.Right);
            Run(4f);
            Assert.True(elephantbird.MissionKills > 0);
        }

        [Fact]
        public void DoneWantsEveryUnitPlacedF9RestartsTheCityAndConcedeGivesItUp()
        {
            CityScape city = CityPlay.Start(1, p => p.AddLandmines("Mines", 0));
            GeoScape map = city.OwnerGeoscape;
            Point gate = CityPlay.Gates(city)[0];

            // Enter is the DONE button: not before the helicopter and the mines are placed
            Press(KeyCode.Return);
            // The popup lists each unit that still needs a place.
            Assert.Equal("UNITS NEED PLACEMENT", Field(Top(), "displayTitle"));
            Assert.Contains("Evac Helicopter", (string)Field(Top(), "displayString"));
            Assert.Contains("Landmines need placement.", (string)Field(Top(), "displayString"));
            // Enter closes the popup and leaves the city in planning.
            Press(KeyCode.Return);
            CityPlay.Select(city, "LandmineMode");
            CityPlay.ClickTile(gate.X, gate.Y);
            CityPlay.StartAssault(city);

            // F9: under Permadeath only the reason why, else the same city anew, its last positions offered again
            map.player1.SetGameModifiers(CampaignModifier.permadeath, true);
            Press(KeyCode.F9);
            Assert.Equal(Resources.permatitle, Field(Top(), "displayTitle"));
            Press(KeyCode.Return);
            map.player1.SetGameModifiers(CampaignModifier.permadeath, false);
            RunUntil(() => Top() == city);
            Press(KeyCode.F9);
            // Single checks that the old city was replaced, not stacked under the new one.
            CityScape again = Screens().OfType<CityScape>().Single();
            Assert.NotSame(city, again);
            // The same road tiles show that the same city was built again.
            Assert.Equal(city.gameworld.roadTiles.Select(At), again.gameworld.roadTiles.Select(At));
            RunUntil(() => Top().GetType().Name == "YesNoPopup");
            Assert.Equal("RE-USE LAST POSITIONS?", Field(Top(), "displayTitle"));
            Press(KeyCode.Y);
            Assert.Equal(new[] { At(gate) }, CityPlay.Mode(again, "LandmineMode").GetOccupiedTiles().Select(At));

            // Concede, from the menu bar's drop-down: the mission is logged as abandoned and the map comes back
            RunUntil(() => again.filterwindow.filterbarActive && Top() == again);
            CityPlay.MenuItem(again, "Concede");
            Assert.Equal("ABANDON MISSION", Field(Top(), "displayTitle"));
            Press(KeyCode.Y);
            RunUntil(() => !Screens().OfType<CityScape>().Any());
            Assert.Same(map, Top());
            Assert.Contains("MISSION CONCEDED.", map.player1.CampaignLog);
            Assert.Equal(1, map.player1.MissionCount);
            // Conceding leaves the outbreak at level 1.
            Assert.Equal(1, map.Territories[again.TerritoryIndex].ZombieLevel);
        }
    }

    /// <summary>
    /// A city mission as the campaign map starts it: an outbreak in a territory, the Combat Zeppelin's briefing
    /// confirmed with Enter, and the city run until its planning phase takes orders.
    /// </summary>
    static class CityPlay
    {
        static uint framerateLimit;

        /// <summary>The game unthrottled (its frames still 1/30 s each) and the mod's constants as loaded.</summary>
        public static void Begin()
        {
            ScreenManager game = GameHarness.Start();
            framerateLimit = game.App.FramerateLimit;
            // In SFML a limit of 0 turns the frame limit off.
            game.App.SetFramerateLimit(0);
            Constants.InitializeVariables();
        }

        public static void End()
        {
            ScreenManager game = GameHarness.Start();
            // Screens are cleared before the limit is restored, so nothing from this test stays on
            // the stack.
            game.KillAllScreens();
            game.App.SetFramerateLimit(framerateLimit);
            // Constants changed during the test are reset for the next one.
            Constants.InitializeVariables();
        }

        /// <summary>A new campaign, its player armed as given, and a mission on an outbreak of the given level.</summary>
        public static CityScape Start(int zombieLevel, Action<Player> arm)
        {
            ScreenManager game = GameHarness.Start();
            Play.NewProfile("Commander");

            game.KillAllScreens();
            GeoScape map = new GeoScape(null, Constants.DEFAULTVICTORYPOINTS, new bool[Constants.MAXMODIFIERS]);
            game.AddScreen(map);
            int index = Array.FindIndex(map.Territories, t => !t.IsHumanBase && t.ZombieLevel <= 0);
            map.Territories[index].IncreaseZombieLevel(zombieLevel);
            arm(map.player1);
            map.currentAssaultTerritory = index;
            map.AutosaveGame(null, null);
            StorageManager.ContinueCampaign(map.SaveFilename + StorageManager.AUTOSAVEPREFIX + StorageManager.SAVESUFFIX);

            // Any confirm screen ends the wait.
            RunUntil(() => game.GetTopscreenName().EndsWith("Confirm"));
            Press(KeyCode.Return);
            CityScape city = Screens().OfType<CityScape>().Single();
            // Reaching planning is not enough; the control bar must also be idle before this
            // returns.
            RunUntil(() => city.cityState == CityScape.CityScapeState.planning && Field(city.controlbox, "controlboxState").ToString() == "idle");
            return city;
        }

        public static ControlMode[] Modes(CityScape city)
        {
            return (ControlMode[])Field(city.controlbox, "displayModes");
        }

        public static ControlMode Mode(CityScape city, string type)
        {
            // Single throws if the bar has no mode of that type or more than one.
            return Modes(city).Single(m => m.GetType().Name == type);
        }

        /// <summary>The living Zed on a tile.</summary>
        public static List<Person> ZedAt(World world, Point tile)
        {
            return world.persons.Where(p => p.IsZombie && !p.IsDead && p.TilePosition.X == tile.X && p.TilePosition.Y == tile.Y).ToList();
        }

        /// <summary>The zombies' gates of the city.</summary>
        public static Point[] Gates(CityScape city)
        {
            return (Point[])Field(Field(city, "spawnManager"), "spawnPositions");
        }

        /// <summary>The tiles of the walkers' way from one tile to another.</summary>
        public static List<Point> Path(World world, Point from, Point to)
        {
            List<Point> tiles = new List<Point>();
            // FindPath returns null when there is no way, which leaves the list empty.
            for (BreadCrumb crumb = PathFinder.FindPath(world, from, to, false); crumb != null; crumb = crumb.next)
                tiles.Add(new Point(crumb.posX, crumb.posY));
            return tiles;
        }

        /// <summary>The helicopter's landing zone set in the middle of the city and the DONE button pressed.</summary>
        public static void StartAssault(CityScape city)
        {
            Select(city, "HeliMode");
            // The middle tile is used as it is, not snapped to a valid spot.
            ClickTile(city.gameworld.Width / 2, city.gameworld.Height / 2);
            ControlMode done = Mode(city, "DoneButton");
            ClickAt(done.PositionX, done.PositionY);
            RunUntil(() => city.cityState == CityScape.CityScapeState.action);
        }

        /// <summary>Once the last wave is in, a blast on every Zed (the weapons' work, done at once).</summary>
        public static void BlastAllZed(CityScape city)
        {
            World world = city.gameworld;
            object spawner = Field(city, "spawnManager");
            RunUntil(() => (bool)spawner.GetType().GetProperty("IsDoneSpawning").GetValue(spawner, null));
            // Blasting repeats until a blast hits nothing and no Zed remain, which also covers any
            // that turn during the loop.
            RunUntil(() => world.Detonate(world.persons.Where(p => p.IsZombie).Select(p => p.TilePosition).ToArray(), 0) == 0
                && !world.persons.Any(p => p.IsZombie));
        }

        /// <summary>Ctrl and +: the game at its fastest.</summary>
        public static void FullSpeed()
        {
            ScreenManager game = GameHarness.Start();
            game.App.Input.SetKey(KeyCode.LControl, true);
            Press(KeyCode.Add);
            game.App.Input.SetKey(KeyCode.LControl, false);
        }

        /// <summary>The title of the after-action report.</summary>
        public static string Report(CityScape city)
        {
            return (string)Field(Field(city, "cityVictoryScreen"), "mainText");
        }

        /// <summary>A click on a button of the after-action report, once it shows.</summary>
        public static void ReportButton(CityScape city, string name)
        {
            object report = Field(city, "cityVictoryScreen");
            // The buttons only respond once the delay reaches 1.
            RunUntil(() => (float)Field(report, "continueButtonDelay") >= 1f);
            MenuButton button = ((MenuButton[])Field(report, "menuButtons")).Single(b => b.name == name);
            ClickAt(button.PositionX, button.PositionY);
        }

        public static void PressUntil(KeyCode key, Func<bool> done)
        {
            RunUntil(() =>
            {
                // A key is pressed only while the condition is unmet, so there is no extra press
                // once it holds.
                if (!done())
                    Press(key);
                return done();
            });
        }

        /// <summary>An item of the menu bar's drop-down, opened by the mouse at the top-left corner.</summary>
        public static void MenuItem(CityScape city, string name)
        {
            ScreenManager game = GameHarness.Start();
            // Resting the mouse in the top-left corner opens the drop-down, which is given half a
            // second to show.
            game.App.Input.SetMousePosition(5, 5);
            Run(0.5f);
            MenuButton item = ((MenuButton[])Field(city.filterwindow, "dropdownButtons")).Single(b => b.name == name);
            ClickAt(item.PositionX, item.PositionY);
        }

        /// <summary>A mode chosen by a click on its button of the control bar.</summary>
        public static ControlMode Select(CityScape city, string type)
        {
            ControlMode mode = Mode(city, type);
            // A popup over the city would take the click, so this waits until the city is on top.
            RunUntil(() => Top() == city);
            ClickAt(mode.PositionX, mode.PositionY);
            Run(0.2f);
            return mode;
        }

        /// <summary>The stand-in mouse moved to a screen point and clicked there.</summary>
        public static void ClickAt(float x, float y, MouseButton button = MouseButton.Left)
        {
            ScreenManager game = GameHarness.Start();
            game.App.Input.SetMousePosition((int)x, (int)y);
            // One update to move, one to press and one to release. Unlike the other ClickAt, the
            // cursor does not rest first.
            game.Update(FRAME);
            game.App.Input.SetMouseButton(button, true);
            game.Update(FRAME);
            game.App.Input.SetMouseButton(button, false);
            game.Update(FRAME);
        }

        /// <summary>A click on a tile of the city, aimed through the projection of the last drawn frame.</summary>
        public static void ClickTile(int x, int y, MouseButton button = MouseButton.Left)
        {
            // This aims at the tile's corner in world units, through the projection of the last
            // drawn frame.
            Vector2 v = Helpers.GetCoordsFromWorld(x * Constants.TILESIZE, y * Constants.TILESIZE);
            ClickAt(v.X, v.Y, button);
        }
    }
}
