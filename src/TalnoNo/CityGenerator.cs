/*
 * Builds a seeded city grid by carving roads out of a fully built-up map and then filling what is
 * left with buildings. GenerateCity runs a fixed pipeline: mark every cell occupied, carve spaced
 * random roads, split over-long blocks, set road tile textures, pack buildings into the remaining
 * cells, then record road cells, turn some buildings into parks and sometimes make some explosive.
 * The steps share the World's free/occupied flags, so each one depends on what the earlier ones
 * left. GenerateSize separately maps a population to grid dimensions.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace TalnoNo
{
    public static class CityGenerator
    {
        /// <summary>
        /// Blocks are never split closer than this to their ends, and random carve points stay at
        /// least this far from the left and top edges.
        /// </summary>
        const int MINSIZE = 4;          //min preferred access road size
        const int MAXSIZE = 16;         //max access road size
        /// <summary>
        /// Number of carve attempts; also used as a step cap in the walking loops below.
        /// </summary>
        const int INITIALCARVES = 8192;   //generation iterations

        public static void GenerateSize(int population, out int width, out int height)
        {
            // Max with 1 keeps the divisor non-zero.
            int basePopulation = Math.Max(Constants.GAME_CITYPOPULATIONCLAMP, 1);
            int minWidth = Constants.GAME_CITYMINWIDTH;
            int maxWidth = Constants.GAME_CITYMAXWIDTH;
            int minHeight = Constants.GAME_CITYMINHEIGHT;
            int maxHeight = Constants.GAME_CITYMAXHEIGHT;

            // Example: population at half the clamp value gives modifier 0.5, so with a width
            // range of 40 to 80 the width would be 60.
            float modifier = (float)population / (float)basePopulation;
            width = (int)Helpers.Lerp(minWidth, maxWidth, modifier);
            height = (int)Helpers.Lerp(minHeight, maxHeight, modifier);
        }

        public static World GenerateCity(int sizeX, int sizeY, int randomSeed, Player player)
        {
            // Reseeds the shared Helpers.random, so generation starts from the same random state
            // for the same seed.
            Helpers.random = new Random(randomSeed);
            World world = new World(sizeX, sizeY);

            //Mark everywhere as occupied
            for (int a = 0; a < world.Height; a++)
            {
                for (int b = 0; b < world.Width; b++)
                {
                    // Every cell starts occupied; roads are created by freeing cells.
                    world.MarkPosition(b, a, true);
                }
            }

            //Carve random lines horizontally and vertically
            bool carveVertical = false;
            for (int a = 0; a < INITIALCARVES; a++)
            {
                int randX = Helpers.RandInt(MINSIZE, world.Width - MINSIZE);
                int randY = Helpers.RandInt(MINSIZE, world.Height - MINSIZE);

                //check that no road has been carved nearby
                if (!CheckSurrounding(randX, randY, world)) { continue; }

                if (carveVertical)
                {
                    CarveVerticalRoad(randX, randY, world);
                }
                else
                {
                    CarveHorizontalRoad(randX, randY, world);
                }

                // The direction toggles only after a successful carve, so accepted roads alternate
                // horizontal and vertical.
                carveVertical = !carveVertical;
            }

            //Make sure all blocks are no wider than MAXSIZE
            for (int y = 0; y < world.Height; y++)
            {
                for (int x = 0; x < world.Width; x++)
                {
                    // Only occupied cells begin a block run.
                    if (world.PositionIsFree(x, y)) { continue; }

                    //Split wide blocks
                    int numHoriz = CheckBlockSize(x, y, 1, 0, world);
                    if (numHoriz >= MAXSIZE)
                    {
                        // Example: a 20-cell run is cut by a perpendicular road MINSIZE or more
                        // cells in, at an offset drawn between 4 and 16.
                        int offsetCheck = Helpers.RandInt(MINSIZE, numHoriz - MINSIZE);
                        // The scan goes row by row, so cells visited later already see roads
                        // carved here and measure shorter runs.
                        CarveVerticalRoad(x + offsetCheck, y, world);
                    }

                    int numVert = CheckBlockSize(x, y, 0, 1, world);
                    if (numVert >= MAXSIZE)
                    {
                        int offsetCheck = Helpers.RandInt(MINSIZE, numVert - MINSIZE);
                        CarveHorizontalRoad(x, y + offsetCheck, world);
                    }
                }
            }

            //Do a pass to correct tile orientations
            AssignTextures(world);

            //Fill remaining gaps with generated buildings
            GenerateBuildings(world);

            //After road spawning is done, create roads list from free positions
            List<Point> roadPoints = new List<Point>();
            // Collected after building placement; these are the cells still free after carving.
            for (int y = 0; y < world.Height; y++)
            {
                for (int x = 0; x < world.Width; x++)
                {
                    if (world.PositionIsFree(x, y)) { roadPoints.Add(new Point(x, y)); }
                }
            }
            world.SetRoads(roadPoints.ToArray());

            // Runs after SetRoads, so the road list already built does not include park cells.
            MakeParks(world);

            if (player.MilestoneFlag(MilestoneTypes.VM_ExplosiveBuildings))
            {
                MakeExplosiveBuildings(world);
            }

            //Make collision tiledata array from world positions
            world.GenerateBuildingTilesData();

            return world;
        }

        /// <summary>
        /// Marks a random number of buildings, each at least 2 in span on both axes, as explosive;
        /// a count of zero or less marks nothing.
        /// </summary>
        static void MakeExplosiveBuildings(World world)
        {
            int numBuildings = Helpers.RandInt(Constants.GAME_EXPLOSIVEBUILDING_MIN, Constants.GAME_EXPLOSIVEBUILDING_MAX);
            if (numBuildings <= 0) { return; }

            int[] explosiveIndexes = GetRandomBuildings(world, numBuildings, 2);
            for (int a = 0; a < explosiveIndexes.Length; a++)
            {
                world.Buildings[explosiveIndexes[a]].SetExplosive(true);
            }
        }

        /// <summary>
        /// Returns up to amount distinct building indexes chosen from those whose Max-Min span is
        /// at least minSize on both axes.
        /// </summary>
        static int[] GetRandomBuildings(World world, int amount, int minSize)
        { 
            List<int> buildingIndexes = new List<int>();

            //Get available buildings (have to be bigger than minSize)
            for (int a = 0; a < world.Buildings.Count; a++)
            {
                if ((world.Buildings[a].MaxX - world.Buildings[a].MinX) < minSize ||
                    (world.Buildings[a].MaxY - world.Buildings[a].MinY) < minSize)
                {
                    continue;
                }

                buildingIndexes.Add(a);
            }
            //Select random ones until we have enough
            List<int> chosenBuildingIndexes = new List<int>();
            for (int a = 0; a < amount; a++)
            {
                try
                {
                    int randomIndex = Helpers.RandInt(0, buildingIndexes.Count);
                    int buildingIndex = buildingIndexes[randomIndex];
                    chosenBuildingIndexes.Add(buildingIndex);
                    // Removing the pick from the pool means no index is returned twice.
                    buildingIndexes.RemoveAt(randomIndex);
                }
                catch{}
            }
            
            return chosenBuildingIndexes.ToArray();
        }

        /// <summary>
        /// Picks random large buildings, retextures their cells as grass facing random directions,
        /// and then deletes those buildings.
        /// </summary>
        static void MakeParks(World world)
        {
            int numParks = Helpers.RandInt(Constants.GAME_CITYPARKS_MIN, Constants.GAME_CITYPARKS_MAX);
            int minParkSize = Constants.PARK_MINSIZE;
            List<int> parkIndexes = new List<int>();

            //Get available buildings (at least minParkSize)
            for (int a = 0; a < world.Buildings.Count; a++)
            {
                if ((world.Buildings[a].MaxX - world.Buildings[a].MinX) >= minParkSize &&
                    (world.Buildings[a].MaxY - world.Buildings[a].MinY) >= minParkSize)
                {
                    parkIndexes.Add(a);
                }
            }
            //Select random ones until we have enough
            List<Building> chosenBuildings = new List<Building>();
            for (int a = 0; a < numParks; a++)
            {
                // When candidates run out, the remaining park attempts are skipped.
                if(parkIndexes.Count <= 0) { continue; }

                int randomIndex = Helpers.RandInt(0, parkIndexes.Count);
                int parkIndex = parkIndexes[randomIndex];
                for (int b = 0; b < world.Buildings[parkIndex].Points.Length; b++)
                {
                    SpriteData parkTexture;
                    // RandInt(0, 2) <= 0 picks between the two grass sprites.
                    if (Helpers.RandInt(0, 2) <= 0) { parkTexture = Sprites.grass1; }
                    else { parkTexture = Sprites.grass2; }

                    world.SetDirection(world.Buildings[parkIndex].Points[b].X, world.Buildings[parkIndex].Points[b].Y, Helpers.GetRandomCardinal());

                    world.SetTexture(world.Buildings[parkIndex].Points[b].X, world.Buildings[parkIndex].Points[b].Y, parkTexture);
                }
                
                try
                {
                    chosenBuildings.Add(world.Buildings[parkIndex]);
                    // Removes by value rather than by position, so this building cannot be picked
                    // again.
                    parkIndexes.Remove(parkIndex);
                }
                catch{}
            }

            //Delete the buildings turned into parks
            for (int a = chosenBuildings.Count-1; a >= 0; a--)
            {
                try
                {
                    chosenBuildings[a].Delete(world);
                    world.Buildings.Remove(chosenBuildings[a]);
                }
                catch{}
            }
        }

        /// <summary>
        /// Despite the name, true in availableSpots means taken: a road cell or a cell already
        /// given to a building.
        /// </summary>
        static void GenerateBuildings(World world)
        {
            //Generate a bool 2d array of taken spots
            bool[,] availableSpots = new bool[world.Width, world.Height];

            for (int y = 0; y < world.Height; y++)
            {
                for (int x = 0; x < world.Width; x++)
                {
                    availableSpots[x, y] = false;
                    if (world.PositionIsFree(x, y)) { availableSpots[x, y] = true; }
                }
            }

            // Large buildings are placed first, then two passes with smaller sizes fill the gaps
            // they leave.
            SpawnBuildings(availableSpots, world, Constants.MINBUILDINGSIZE, Constants.MAXBUILDINGSIZE);
            SpawnBuildings(availableSpots, world, 1, 3);
            SpawnBuildings(availableSpots, world, 1, 2);
        }

        static void SpawnBuildings(bool[,] availableSpots, World world, int minSize, int maxSize)
        {
            for (int y = 0; y < availableSpots.GetLength(1); y++)
            {
                for (int x = 0; x < availableSpots.GetLength(0); x++)
                {
                    // Skips taken cells; free cells are the false ones.
                    if (availableSpots[x, y]) { continue; }

                    // Up to four random sizes are tried per cell before the cell is left for a
                    // later pass.
                    for (int a = 0; a < 4; a++)
                    {
                        Point size = GetRandomBuildingSize(minSize, maxSize);

                        if(CheckSpot(availableSpots, x, y, size))
                        {
                            List<Point> points = new List<Point>();

                            //EXPAND, MARK AS OCCUPIED, GENERATE HOUSE
                            for (int spotY = y; spotY < y + size.Y; spotY++)
                            {
                                for (int spotX = x; spotX < x + size.X; spotX++)
                                {
                                    availableSpots[spotX, spotY] = true;
                                    points.Add(new Point(spotX, spotY));
                                }
                            }

                            world.AddBuilding(points.ToArray());
                            // Setting a to 99 ends the retry loop once a building is placed.
                            a = 99;
                        }
                    }
                }
            }
        }

        static Point GetRandomBuildingSize(int minsize, int maxsize)
        {
            return new Point(Helpers.RandInt(minsize, maxsize), Helpers.RandInt(minsize, maxsize));
        }

        /// <summary>
        /// True only if every cell of the rectangle lies inside the grid and is not taken.
        /// </summary>
        static bool CheckSpot(bool[,] availableSpots, int spotX, int spotY, Point buildingSize)
        {
            for (int y = spotY; y < spotY + buildingSize.Y; y++)
            {
                for (int x = spotX; x < spotX + buildingSize.X; x++)
                {
                    if (x > availableSpots.GetLength(0) - 1 ||
                        y > availableSpots.GetLength(1) - 1) { return false;  }

                    if (availableSpots[x, y]) { return false;  }
                }
            }

            return true;
        }

        static void AssignTextures(World world)
        {
            // Free border cells get straight roads: top and bottom rows face north, left and right
            // columns face east.
            for (int x = 0; x < world.Width; x++)
            {
                if (world.PositionIsFree(x, 0))
                {
                    world.SetDirection(x, 0, Cardinal.north);
                    world.SetTexture(x, 0, Sprites.streetStraight);
                }

                if (world.PositionIsFree(x, world.Height - 1))
                {
                    world.SetDirection(x, world.Height-1, Cardinal.north);
                    world.SetTexture(x, world.Height-1, Sprites.streetStraight);
                }
            }

            for (int y = 0; y < world.Height; y++)
            {
                if (world.PositionIsFree(0, y))
                {
                    world.SetDirection(0, y, Cardinal.east);
                    world.SetTexture(0, y, Sprites.streetStraight);
                }

                if (world.PositionIsFree(world.Width - 1, y))
                {
                    world.SetDirection(world.Width-1, y, Cardinal.east);
                    world.SetTexture(world.Width-1, y, Sprites.streetStraight);
                }
            }

            //Check road pieces not on an edge
            for (int y = 1; y < world.Height-1; y++)
            {
                for (int x = 1; x < world.Width-1; x++)
                {
                    //Normal straight road
                    if (world.PositionIsFree(x - 1, y) && world.PositionIsFree(x + 1, y) &&
                        !world.PositionIsFree(x, y - 1) && !world.PositionIsFree(x, y + 1))
                    {
                        world.SetDirection(x, y, Cardinal.east);
                        world.SetTexture(x, y, Sprites.streetStraight);
                    }

                    //Normal straight road, other side
                    else if (!world.PositionIsFree(x - 1, y) && !world.PositionIsFree(x + 1, y) &&
                        world.PositionIsFree(x, y - 1) && world.PositionIsFree(x, y + 1))
                    {
                        world.SetDirection(x, y, Cardinal.north);
                        world.SetTexture(x, y, Sprites.streetStraight);
                    }

                    //intersection
                    else if (world.PositionIsFree(x - 1, y) && world.PositionIsFree(x + 1, y) &&
                        world.PositionIsFree(x, y - 1) && world.PositionIsFree(x, y + 1))
                    {
                        // A four-way crossing gets no SetDirection call.
                        world.SetTexture(x, y, Sprites.streetIntersection);
                    }

                    //t 1
                    else if (world.PositionIsFree(x - 1, y) && world.PositionIsFree(x + 1, y) &&
                        !world.PositionIsFree(x, y - 1) && world.PositionIsFree(x, y + 1))
                    {
                        world.SetTexture(x, y, Sprites.streetTIntersection);
                        world.SetDirection(x, y, Cardinal.north);
                    }

                    //t 2
                    else if (world.PositionIsFree(x - 1, y) && world.PositionIsFree(x + 1, y) &&
                        world.PositionIsFree(x, y - 1) && !world.PositionIsFree(x, y + 1))
                    {
                        world.SetTexture(x, y, Sprites.streetTIntersection);
                        world.SetDirection(x, y, Cardinal.south);
                    }

                    //t 3
                    else if (!world.PositionIsFree(x - 1, y) && world.PositionIsFree(x + 1, y) &&
                        world.PositionIsFree(x, y - 1) && world.PositionIsFree(x, y + 1))
                    {
                        world.SetTexture(x, y, Sprites.streetTIntersection);
                        world.SetDirection(x, y, Cardinal.east);
                    }

                    //t 4
                    else if (world.PositionIsFree(x - 1, y) && !world.PositionIsFree(x + 1, y) &&
                        world.PositionIsFree(x, y - 1) && world.PositionIsFree(x, y + 1))
                    {
                        world.SetTexture(x, y, Sprites.streetTIntersection);
                        world.SetDirection(x, y, Cardinal.west);
                    }
                }
            }
        }

        //Functions used for city carving-out algorithm

        //Carve horizontally centered at x,y
        static void CarveHorizontalRoad(int x, int y, World world)
        {
            // Carves left starting at x and right starting at x+1, so the road runs until it
            // reaches an edge or an existing road at each end.
            CarveRoad(x, y, -1, 0, world);
            CarveRoad(x+1, y, 1, 0, world);
        }
        //Carve vertically, centered at x,y
        static void CarveVerticalRoad(int x, int y, World world)
        {
            CarveRoad(x, y, 0, -1, world);
            CarveRoad(x, y+1, 0, 1, world);
        }

        /// <summary>
        /// Returns how many occupied cells lie in a line from the start position until the edge, a
        /// free cell or INITIALCARVES steps.
        /// </summary>
        static int CheckBlockSize(int checkPosX, int checkPosY, int checkDirX, int checkDirY, World world)
        {
            int rowSize = 0;

            //Count up to level bounds or until a free position
            Point checkPos = new Point(checkPosX, checkPosY);
            for (int a = 0; a < INITIALCARVES; a++)
            {
                //Out of bounds, stop ->
                if (checkPos.X < 0 || checkPos.X > world.Width - 1 ||
                    checkPos.Y < 0 || checkPos.Y > world.Height - 1)
                {
                    return rowSize;
                }

                //Hit carved road, stop ->
                if (world.PositionIsFree(checkPos))
                {
                    return rowSize;
                }

                rowSize += 1;

                //Move to next position
                checkPos.X += checkDirX;
                checkPos.Y += checkDirY;
            }
            return rowSize;
        }
        /// <summary>
        /// Frees cells along one direction, stopping at the grid edge or the first already-free
        /// cell, which makes new roads end as T-junctions.
        /// </summary>
        static void CarveRoad(int startX, int startY, int carveDirX, int carveDirY, World world)
        {
            //Carve up to level bounds or until a free position
            Point carvePos = new Point(startX, startY);
            for (int a = 0; a < INITIALCARVES; a++)
            {
                //Out of bounds, stop ->
                if (carvePos.X < 0 || carvePos.X > world.Width - 1 ||
                    carvePos.Y < 0 || carvePos.Y > world.Height - 1)
                {
                    break;
                }

                //Hit carved road, stop ->
                if (world.PositionIsFree(carvePos))
                {
                    break;
                }

                //Mark carved position
                world.MarkPosition(carvePos.X, carvePos.Y, false);

                //Move to next position
                carvePos.X += carveDirX;
                carvePos.Y += carveDirY;
            }
        }
        static bool CheckSurrounding(int randX, int randY, World world)
        {

            // Window runs from -3 to +2 around the point, 6x6 cells, with no bounds check.
            for (int y = randY - 3; y < randY + 3; y++)
            {
                for (int x = randX - 3; x < randX + 3; x++)
                {
                    //Already carved
                    if (world.PositionIsFree(x, y))
                    {
                        return false;
                    }
                }
            }
            return true;
        }
    }
}
