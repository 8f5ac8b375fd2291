using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using TalnoNo;
using Xunit;

namespace AtomZombieSmasher.Tests
{
    // The city world as CityScape builds and uses it: CityGenerator makes it, persons, blasts and the pathfinder use it.
    [Collection("Game")]
    public class WorldTests
    {
        const int SEED = 1234;
        const int POPULATION = 120;

        // The game's start-up (Program.Go) as far as a city needs it: tunables, options, the screen manager.
        static void StartGame()
        {
            GameHarness.Start();
        }

        // The generator only reads the player's milestones; a full Player needs the fonts loaded.
        static Player NewPlayer()
        {
            // The constructor is skipped, so no fields are set. Only milestoneArray is filled,
            // because it is all the generator reads.
            Player player = (Player)FormatterServices.GetUninitializedObject(typeof(Player));
            player.milestoneArray = new bool[Constants.MAXMILESTONES];
            return player;
        }

        // As the CityScape constructor does it.
        static World NewCity(int seed)
        {
            StartGame();
            int width, height;
            // The size depends only on the population, so both cities built from SEED come out the
            // same size.
            CityGenerator.GenerateSize(POPULATION, out width, out height);
            World world = CityGenerator.GenerateCity(width, height, seed, NewPlayer());
            // Detonate and the tile refresh go through persons, so it has to exist before anyone
            // is added.
            world.persons = new List<Person>();
            return world;
        }

        static bool OnEdge(World world, Point p)
        {
            return p.X == 0 || p.Y == 0 || p.X == world.Width - 1 || p.Y == world.Height - 1;
        }

        [Fact]
        public void SameSeedGivesTheSameCityWithRoadsBuildingsAndGates()
        {
            World a = NewCity(SEED);
            World b = NewCity(SEED);

            Assert.NotEmpty(a.roadTiles);
            Assert.NotEmpty(a.Buildings);
            Assert.NotEmpty(a.borderTiles);

            Assert.Equal(a.Width, b.Width);
            Assert.Equal(a.Height, b.Height);
            Assert.Equal(a.roadTiles.Length, b.roadTiles.Length);
            for (int i = 0; i < a.roadTiles.Length; i++)
            {
                Assert.Equal(a.roadTiles[i].X, b.roadTiles[i].X);
                Assert.Equal(a.roadTiles[i].Y, b.roadTiles[i].Y);
            }
            Assert.Equal(a.Buildings.Count, b.Buildings.Count);
            for (int y = 0; y < a.Height; y++)
            {
                for (int x = 0; x < a.Width; x++)
                {
                    Assert.Equal(a.BuildingTiles[x, y], b.BuildingTiles[x, y]);

                    // every tile is either walkable or under a building, and the building index survives the parks
                    Assert.Equal(a.PositionIsFree(x, y), a.BuildingTiles[x, y] < 0);
                }
            }
            for (int i = 0; i < a.Buildings.Count; i++)
            {
                foreach (Point p in a.Buildings[i].Points)
                    Assert.Equal(i, a.BuildingTiles[p.X, p.Y]);
            }

            // the gates are walkable edge tiles, each side in its own list, all of them in the union
            Point[][] sides = { a.bordertop, a.borderbottom, a.borderleft, a.borderright };
            foreach (Point[] side in sides)
            {
                foreach (Point p in side)
                {
                    Assert.True(OnEdge(a, p));
                    Assert.True(a.PositionIsFree(p));
                    Assert.Contains(p, a.borderTiles);
                }
            }
            foreach (Point p in a.borderTiles)
                Assert.True(OnEdge(a, p));
            Assert.All(a.bordertop, p => Assert.Equal(a.Height - 1, p.Y));   // north is up the map (+y), as BarricadeMode walks in from it
            Assert.All(a.borderright, p => Assert.Equal(a.Width - 1, p.X));
        }

        [Fact]
        public void BlastKillsEverybodyOnItsTilesCountsTheZombiesAndDestroysTheBuilding()
        {
            World world = NewCity(SEED);

            // a road tile with a building next to it
            Point road = null;
            Point side = null;
            // These are the four orthogonal neighbours of a road tile.
            Point[] cross = { new Point(0, -1), new Point(-1, 0), new Point(1, 0), new Point(0, 1) };
            foreach (Point r in world.roadTiles)
            {
                foreach (Point c in cross)
                {
                    int x = r.X + c.X, y = r.Y + c.Y;
                    if (x < 0 || y < 0 || x >= world.Width || y >= world.Height)
                        continue;
                    // Only a standing building counts, because one already down should neither be
                    // counted nor raise the event.
                    if (world.BuildingTiles[x, y] >= 0 && world.Buildings[world.BuildingTiles[x, y]].IsAlive)
                    {
                        road = r;
                        side = c;
                        break;
                    }
                }
                if (road != null)
                    break;
            }
            Assert.NotNull(road);
            int buildingIndex = world.BuildingTiles[road.X + side.X, road.Y + side.Y];

            Person human = new Person(road.X, road.Y);
            Person zombie = new Person(road.X, road.Y);
            zombie.MakeZombie(world);
            Person farZombie = new Person(road.X, road.Y);
            farZombie.MakeZombie(world);
            // far is a road tile other than road: the first road tile, or the last one if the
            // first is road itself.
            Point far = world.roadTiles[0].X == road.X && world.roadTiles[0].Y == road.Y ? world.roadTiles[world.roadTiles.Length - 1] : world.roadTiles[0];
            farZombie.SetPosition(far.X, far.Y);
            world.persons.Add(human);
            world.persons.Add(zombie);
            world.persons.Add(farZombie);

            // CityScape's frame: refresh who stands where
            world.ClearPersonTile();
            for (int i = 0; i < world.persons.Count; i++)
                world.persons[i].UpdateTilePosition(world, i);

            List<int> destroyed = new List<int>();
            world.SetBuildingDestroyedEvent((sender, e) => destroyed.Add(e.int01));

            // The blast covers the road tile itself (offset 0,0) and the building tile beside it.
            int killed = world.Detonate(road.X, road.Y, new[] { new Point(0, 0), side }, Constants.DYNAMITE_DMG);

            // Both persons on the tile die, but only the zombie is counted, so the result is 1.
            // farZombie is outside the blast.
            Assert.Equal(1, killed);
            Assert.True(human.IsDead);
            Assert.True(zombie.IsDead);
            Assert.False(farZombie.IsDead);
            Assert.Equal(new[] { buildingIndex }, destroyed.ToArray());
            Assert.False(world.Buildings[buildingIndex].IsAlive);
            foreach (Point p in world.Buildings[buildingIndex].Points)
                Assert.True(world.PositionIsFree(p));

            // the building is down: a second blast neither counts it again nor raises the event
            Assert.Equal(0, world.Detonate(road.X, road.Y, new[] { new Point(0, 0), side }, Constants.DYNAMITE_DMG));
            Assert.Single(destroyed);
        }

        [Fact]
        public void PersonWalksToACityGateAroundABarricade()
        {
            World world = NewCity(SEED);

            // from the road tile farthest from a gate, to the gate on the edge (the pathfinder probes past it)
            Point gate = world.borderTiles[0];
            // start begins at the gate and moves to the road tile with the largest Manhattan
            // distance from it.
            Point start = gate;
            foreach (Point r in world.roadTiles)
            {
                if (Math.Abs(r.X - gate.X) + Math.Abs(r.Y - gate.Y) > Math.Abs(start.X - gate.X) + Math.Abs(start.Y - gate.Y))
                    start = r;
            }

            // block a tile of the shortest route, as a barricade does, where a detour exists
            List<Point> route = new List<Point>();
            for (BreadCrumb crumb = PathFinder.FindPath(world, start, gate, false); crumb != null; crumb = crumb.next)
                route.Add(new Point(crumb.posX, crumb.posY));
            Assert.NotEmpty(route);
            Point barricade = null;
            // The first and last route points are skipped so start and gate stay open. A tile
            // stays blocked only if a path still exists around it.
            for (int i = 1; i < route.Count - 1 && barricade == null; i++)
            {
                world.MarkPosition(route[i].X, route[i].Y, true);
                if (PathFinder.FindPath(world, start, gate, false) != null)
                    barricade = route[i];
                else
                    world.MarkPosition(route[i].X, route[i].Y, false);
            }
            Assert.NotNull(barricade);

            Person person = new Person(start.X, start.Y);
            world.persons.Add(person);
            person.GeneratePath(world, gate);

            bool arrived = false;
            // The walk is capped at 100000 steps of 0.25. Every step must land on a free tile, so
            // crossing the barricade fails the test.
            for (int step = 0; step < 100000 && !arrived; step++)
            {
                person.Update(0.25f, world);
                Point tile = person.TilePosition;
                Assert.True(world.PositionIsFree(tile), string.Format("stepped on blocked tile {0},{1}", tile.X, tile.Y));
                arrived = tile.X == gate.X && tile.Y == gate.Y;
            }
            Assert.True(arrived);
        }
    }
}
