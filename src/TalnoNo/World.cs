using System;
using System.Collections.Generic;
using SFML.Graphics;
using Tao.OpenGl;

namespace TalnoNo
{
    /// <summary>
    /// The city map of a mission: its tiles, roads, buildings and everybody walking on them
    /// </summary>
    public class World
    {
        private int width;                          //in tiles
        private int height;                         //in tiles
        private bool[,] occupied;                   //true = blocked (building, barricade), false = walkable
        private SpriteData[,] textures;             //ground sprite of each tile
        private Cardinal[,] directions;             //ground sprite orientation of each tile
        private int[,] buildingTiles;               //index into buildings of the building on each tile, -1 for none
        private List<Building> buildings;
        private int infectionCounter;               //humans turned into zombies this mission
        private EventHandler<GenericArgs> buildingDestroyed;

        public List<Person> persons;                //every unit; its index is its id in persontile and zombietile
        public ZombieTile[,] zombietile;            //zombies on each tile, refreshed by the infection update
        public PeopleTile[,] persontile;            //living persons on each tile, refreshed every frame
        public Point[] roadTiles;                   //every walkable tile once the streets are carved
        public Point[] bordertop;                   //road tiles on the north edge (y = height - 1, up on screen)
        public Point[] borderbottom;                //road tiles on the south edge (y = 0)
        public Point[] borderleft;                  //road tiles on the west edge (x = 0)
        public Point[] borderright;                 //road tiles on the east edge (x = width - 1)
        public Point[] borderTiles;                 //all of the above, the city's entries
        public DecalManager decalmanager;
        public AnimManager animmanager;

        public World(int width, int height)
        {
            this.width = width;
            this.height = height;

            occupied = new bool[width, height];
            textures = new SpriteData[width, height];
            directions = new Cardinal[width, height];
            buildingTiles = new int[width, height];
            zombietile = new ZombieTile[width, height];
            persontile = new PeopleTile[width, height];

            for (int y = 0; y < height; y++)
            {
                for (int x = 0; x < width; x++)
                {
                    textures[x, y] = Sprites.streetIntersection;    //plain pavement where no street piece fits
                    directions[x, y] = Cardinal.north;
                    buildingTiles[x, y] = -1;
                    zombietile[x, y] = new ZombieTile();
                    persontile[x, y] = new PeopleTile();
                }
            }

            buildings = new List<Building>();
            persons = new List<Person>();

            roadTiles = new Point[0];
            bordertop = new Point[0];
            borderbottom = new Point[0];
            borderleft = new Point[0];
            borderright = new Point[0];
            borderTiles = new Point[0];

            decalmanager = new DecalManager();
            animmanager = new AnimManager();
        }

        public int Width => width;
        public int Height => height;
        public List<Building> Buildings => buildings;
        public int[,] BuildingTiles => buildingTiles;
        public int InfectionCounter => infectionCounter;

        #region map building

        public void MarkPosition(int x, int y, bool isOccupied)
        {
            occupied[x, y] = isOccupied;
        }

        public bool PositionIsFree(int x, int y)
        {
            //off the map is never free, the pathfinder probes past the edges
            if (x < 0 || x > width - 1 || y < 0 || y > height - 1)
                return false;

            return !occupied[x, y];
        }

        public bool PositionIsFree(Point position)
        {
            return PositionIsFree(position.X, position.Y);
        }

        public void SetTexture(int x, int y, SpriteData texture)
        {
            textures[x, y] = texture;
        }

        public void SetDirection(int x, int y, Cardinal direction)
        {
            directions[x, y] = direction;
        }

        public void AddBuilding(Point[] points)
        {
            buildings.Add(new Building(points));
        }

        /// <summary>
        /// Stores the road tiles and picks out the ones on the map edges, where zombies enter and people flee to
        /// </summary>
        public void SetRoads(Point[] roads)
        {
            roadTiles = roads;

            List<Point> top = new List<Point>();
            List<Point> bottom = new List<Point>();
            List<Point> left = new List<Point>();
            List<Point> right = new List<Point>();
            List<Point> all = new List<Point>();

            for (int i = 0; i < roads.Length; i++)
            {
                bool onBorder = false;

                if (roads[i].Y >= height - 1) { top.Add(roads[i]); onBorder = true; }
                if (roads[i].Y <= 0) { bottom.Add(roads[i]); onBorder = true; }
                if (roads[i].X <= 0) { left.Add(roads[i]); onBorder = true; }
                if (roads[i].X >= width - 1) { right.Add(roads[i]); onBorder = true; }

                if (onBorder) { all.Add(roads[i]); }
            }

            bordertop = top.ToArray();
            borderbottom = bottom.ToArray();
            borderleft = left.ToArray();
            borderright = right.ToArray();
            borderTiles = all.ToArray();
        }

        /// <summary>
        /// Fills the building index of every tile from the final building list
        /// </summary>
        public void GenerateBuildingTilesData()
        {
            for (int y = 0; y < height; y++)
            {
                for (int x = 0; x < width; x++)
                {
                    buildingTiles[x, y] = -1;
                }
            }

            for (int i = 0; i < buildings.Count; i++)
            {
                for (int p = 0; p < buildings[i].Points.Length; p++)
                {
                    buildingTiles[buildings[i].Points[p].X, buildings[i].Points[p].Y] = i;
                }
            }
        }

        #endregion

        #region persons

        public void ClearPersonTile()
        {
            for (int y = 0; y < height; y++)
            {
                for (int x = 0; x < width; x++)
                {
                    persontile[x, y].maxIndex = 0;
                }
            }
        }

        public void SetPersonTile(int x, int y, int personIndex)
        {
            PeopleTile tile = persontile[x, y];
            if (tile.maxIndex >= tile.characterIndex.Length)
                return;

            tile.characterIndex[tile.maxIndex] = personIndex;
            tile.maxIndex++;
        }

        public void ClearZombieTile()
        {
            for (int y = 0; y < height; y++)
            {
                for (int x = 0; x < width; x++)
                {
                    zombietile[x, y].maxIndex = 0;
                }
            }
        }

        public void SetZombieTile(int x, int y, Vector2 position, int personIndex)
        {
            ZombieTile tile = zombietile[x, y];
            if (tile.maxIndex >= tile.characterIndex.Length)
                return;

            tile.characterIndex[tile.maxIndex] = personIndex;
            tile.characterPosition[tile.maxIndex] = position;
            tile.maxIndex++;
        }

        public void IncreaseInfectionCounter()
        {
            infectionCounter++;
        }

        #endregion

        #region explosions

        public void SetBuildingDestroyedEvent(EventHandler<GenericArgs> handler)
        {
            buildingDestroyed = handler;
        }

        /// <summary>
        /// Blast around tile x,y: offsets are relative to it
        /// </summary>
        /// <returns>Number of zombies killed</returns>
        public int Detonate(int x, int y, Point[] offsets, int damage)
        {
            Point[] tiles = new Point[offsets.Length];
            for (int i = 0; i < offsets.Length; i++)
            {
                tiles[i] = new Point(x + offsets[i].X, y + offsets[i].Y);
            }

            return Detonate(tiles, damage);
        }

        /// <summary>
        /// Blast on the given map tiles: damages each building hit once and kills everybody standing there
        /// </summary>
        /// <returns>Number of zombies killed</returns>
        public int Detonate(Point[] tiles, int damage)
        {
            List<int> hitBuildings = new List<int>();
            int zombiesKilled = 0;

            for (int i = 0; i < tiles.Length; i++)
            {
                int x = tiles[i].X;
                int y = tiles[i].Y;
                if (x < 0 || x > width - 1 || y < 0 || y > height - 1)
                    continue;

                //buildings
                int buildingIndex = buildingTiles[x, y];
                if (buildingIndex >= 0 && !hitBuildings.Contains(buildingIndex))
                {
                    hitBuildings.Add(buildingIndex);

                    if (buildings[buildingIndex].IsAlive && buildings[buildingIndex].Damage(this, damage))
                    {
                        if (buildingDestroyed != null)
                        {
                            GenericArgs args = new GenericArgs();
                            args.int01 = buildingIndex;
                            buildingDestroyed(this, args);
                        }
                    }
                }

                //people and zombies
                for (int p = 0; p < persontile[x, y].maxIndex; p++)
                {
                    Person person = persons[persontile[x, y].characterIndex[p]];
                    if (person.IsDead)
                        continue;

                    bool wasZombie = person.IsZombie;
                    person.Kill(this);

                    if (wasZombie && person.IsDead)
                        zombiesKilled++;
                }
            }

            return zombiesKilled;
        }

        #endregion

        #region update and draw

        public void Update(float elapsedTime)
        {
            animmanager.Update(elapsedTime);
        }

        /// <summary>
        /// The city's 3-D pass: camera is already set up, 2-D drawing follows
        /// </summary>
        public void Draw(float elapsedTime, ControlBox controlBox, CityScape.CityScapeState state, Color skyColor, float skyTransition,
            BirdManager birdManager, WeatherManager weatherManager, CityScape city)
        {
            DrawManager drawmanager = Assets.screenManager.drawmanager;

            //ground
            Gl.glDisable(Gl.GL_BLEND);
            Gl.glBegin(Gl.GL_QUADS);

            drawmanager.DrawFloor(skyColor, skyTransition);

            for (int y = 0; y < height; y++)
            {
                for (int x = 0; x < width; x++)
                {
                    drawmanager.DrawTile(new Point(x, y), textures[x, y], directions[x, y]);
                }
            }

            Gl.glEnd();

            //everything standing on it
            Gl.glEnable(Gl.GL_BLEND);
            Gl.glBegin(Gl.GL_QUADS);

            decalmanager.Draw();

            for (int i = 0; i < buildings.Count; i++)
            {
                buildings[i].Draw(elapsedTime);
                buildings[i].DrawDamage();
            }

            for (int i = 0; i < persons.Count; i++)
            {
                persons[i].Draw3D(elapsedTime);
            }

            controlBox.Draw3D(state);
            city.Draw3D(elapsedTime);

            animmanager.Draw();
            Assets.screenManager.particlemanager.Draw();
            birdManager.Draw3D();
            weatherManager.Draw3D();

            Gl.glEnd();

            //lines
            Gl.glLineWidth(2f);
            Gl.glBegin(Gl.GL_LINES);

            controlBox.DrawLines();
            city.DrawLines(elapsedTime);

            Gl.glEnd();
        }

        #endregion
    }
}
