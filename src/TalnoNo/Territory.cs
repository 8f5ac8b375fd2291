/*
 * Models one map territory: its name, capital tile, population, owner faction, zombie level and
 * optional goodie, research-lab and artillery markers. The first constructor rolls random values
 * and sets the unclaimed colour; Initialize then finds the territory's centre in the shared region
 * grid. ISerializable saves a subset of the state, and the second constructor restores it. Each
 * frame, Update advances the hover, glow and zombify timers, and the Draw methods read those
 * timers to animate markers and labels. A zombify transition ends by handing ownership to the
 * zombies or by clearing the territory, which is how Update links back to SetOwner and
 * ClearZombieLevel.
 */
namespace TalnoNo {
    using System;
    using System.Runtime.Serialization;
    using Color = SFML.Graphics.Color;
    using Vector2 = SFML.Graphics.Vector2;

    [Serializable]
    public class Territory : ISerializable {
        /// <summary>
        /// Passed to Helpers.GetDelta as the pace at which stateTransition advances while
        /// zombifying.
        /// </summary>
        private const float ZOMBIFYTIME = 1.50f;

        /// <summary>
        /// In zombifying, Update interpolates colour and zombie level from the start values to the
        /// target values; in normal, neither changes over time.
        /// </summary>
        private enum TerritoryState {
            normal,
            zombifying
        }

        /// <summary>
        /// Start and target levels for the zombify transition, captured by Zombify or Zombify_Clear
        /// and read only by Update.
        /// </summary>
        private int startZombielevel;
        private int targetZombielevel;
        /// <summary>
        /// Start and target land colours for the same transition.
        /// </summary>
        private Color startColor;
        private Color targetColor;
        private TerritoryState territoryState;
        /// <summary>
        /// Progress through the zombify transition, advanced in Update and reset to 0 when it
        /// completes, so the next Zombify starts from the beginning.
        /// </summary>
        private float stateTransition;
        private Goodie goodie;
        private string name;
        private Point[] artyLocations;
        private Point[] labLocations;
        private float researchFactor;
        private int zombieLevel;
        private int territorySeed;
        private Color landColor;
        private Point capitalPosition;
        private Faction owner;
        /// <summary>
        /// Moves up while the territory is hovered and down otherwise; the draw methods use it to
        /// pop markers out and fade the info box and labels in.
        /// </summary>
        private float hoverTransition;
        /// <summary>
        /// Midpoint of the territory's bounding box, set only by Initialize; SetArtyLocation()
        /// reads it.
        /// </summary>
        private Point centerPoint;
        private int population;
        private int scientistCount;
        /// <summary>
        /// Looping phase for the outbreak ring in Draw3D; Update wraps it back to 0 each time it
        /// reaches 1.
        /// </summary>
        private float glowTransition;
        private bool isHumanBase;
        private bool isZombieBase;

        #region PROPERTIES
        public Goodie goodie1 {
            get { return goodie; }
        }

        public string Name {
            get { return name; }
        }

        public Point[] ArtyLocations {
            get { return artyLocations; }
        }

        public Point[] LabLocations {
            get { return labLocations; }
        }

        public float ResearchFactor {
            get { return researchFactor; }
        }

        public int ZombieLevel {
            get { return zombieLevel; }
        }

        public int TerritorySeed {
            get { return territorySeed; }
        }

        public Color LandColor {
            get { return landColor; }
        }

        public Point CapitalPosition {
            get { return capitalPosition; }
        }

        public Faction Owner {
            get { return owner; }
        }

        public float HoverTransition {
            get { return hoverTransition; }
        }

        public int Population {
            get { return population; }
        }

        public int ScientistCount {
            get { return scientistCount; }
        }

        public bool IsHumanBase {
            get { return isHumanBase; }
        }

        public bool IsZombieBase {
            get { return isZombieBase; }
        }

        public int[] Neighbors {
            get { return neighbors; }
        }

        public int TerritoryIndex {
            get { return territoryIndex; }
        }

        private int GetLongestX(int[,] regions, int y, out int startX, out int endX) {
            int size = 0;
            startX = 0;
            endX = 0;

            for (int i = 0; i < regions.GetLength(0); i++) {
                int cStart = 0;
                int cEnd = 0;
                int cLength = GetLongestX(regions, i, y, out cStart, out cEnd);

                if (cLength > size) {
                    size = cLength;
                    startX = cStart;
                    endX = cEnd;
                }
            }

            return size;
        }

        private int GetLongestX(int[,] regions, int startX, int y, out int segmentStartX, out int segmentEndX) {
            int length = 0;
            segmentStartX = 0;
            segmentEndX = 0;

            for (int i = startX; i < regions.GetLength(0); i++) {
                if (regions[i, y] == this.territoryIndex) {
                    if (length <= 0) {
                        segmentStartX = i;
                    }

                    length++;
                }
                else {
                    if (length > 0) {
                        segmentEndX = i;
                        break;
                    }
                }
            }

            return length;
        }

        private int GetLongestY(int[,] regions, int x, out int startY, out int endY) {
            int size = 0;
            startY = 0;
            endY = 0;

            for (int i = 0; i < regions.GetLength(1); i++) {
                int cStart = 0;
                int cEnd = 0;
                int cLength = GetLongestY(regions, i, x, out cStart, out cEnd);

                if (cLength > size) {
                    size = cLength;
                    startY = cStart;
                    endY = cEnd;
                }
            }

            return size;
        }

        private int GetLongestY(int[,] regions, int startY, int x, out int segmentStartY, out int segmentEndY) {
            int length = 0;
            segmentStartY = 0;
            segmentEndY = 0;

            for (int i = startY; i < regions.GetLength(1); i++) {
                if (regions[x, i] == this.territoryIndex) {
                    if (length <= 0) {
                        segmentStartY = i;
                    }

                    length++;
                }
                else {
                    if (length > 0) {
                        segmentEndY = i;
                        break;
                    }
                }
            }

            return length;
        }

        #endregion PROPERTIES

        /// <summary>
        /// Builds a fresh territory at capital tile capPos with a generated city name, a random
        /// population and a random seed, then shades it in the unclaimed colour by that population.
        /// </summary>
        public Territory(Point capPos, int thisIndex) {
            territoryIndex = thisIndex;
            name = Assets.screenManager.namegenerator.GenerateCityName();
            this.capitalPosition = capPos;
            population = Helpers.RandInt(Constants.GAME_POPULATIONMIN, Constants.GAME_POPULATIONMAX);

            // Rounds the population down to a multiple of ten, e.g. 347 leaves remainder 7 and
            // becomes 340.
            int remainder = population % 10;
            population -= remainder;

            territorySeed = Helpers.RandInt(Int32.MinValue, Int32.MaxValue);
            // Runs after population is set because GenerateColor shades by population.
            GenerateColor(Constants.GEOUNCLAIMEDCOLOR, 0.2f);

            // Each territory starts its glow cycle at its own value from Helpers.RandFloat.
            glowTransition = Helpers.RandFloat();
        }

        /// <summary>
        /// Restores the fields written by GetObjectData. Fields not read here, such as landColor,
        /// researchFactor, goodie, centerPoint and territoryIndex, keep their defaults until other
        /// calls set them.
        /// </summary>
        public Territory(SerializationInfo info, StreamingContext ctxt) {
            zombieLevel = (int) info.GetValue("zombieLevel", typeof(int));
            name = (string) info.GetValue("name", typeof(string));

            int capX = (int) info.GetValue("capitalX", typeof(int));
            int capY = (int) info.GetValue("capitalY", typeof(int));
            this.capitalPosition = new Point(capX, capY);

            this.population = (int) info.GetValue("population", typeof(int));
            this.owner = (Faction) (int) info.GetValue("owner", typeof(int));
            this.isHumanBase = (bool) info.GetValue("isHumanBase", typeof(bool));
            this.scientistCount = (int) info.GetValue("scientistCount", typeof(int));
            this.neighbors = (int[]) info.GetValue("neighbors", typeof(int[]));
            this.territorySeed = (int) info.GetValue("territorySeed", typeof(int));
            // These three entries may be missing from the stream. If isZombieBase is absent, the
            // SerializationException skips all three reads and the fields keep their defaults. If
            // only a later entry is absent, the entries read before it are kept.
            try {
                this.isZombieBase = (bool) info.GetValue("isZombieBase", typeof(bool));
                this.artyLocations = (Point[]) info.GetValue("artyLocations", typeof(Point[]));
                this.labLocations = (Point[]) info.GetValue("labLocations", typeof(Point[]));
            }
            catch (SerializationException) { }
        }

        /// <summary>
        /// Writes the capital as separate X and Y integers and the owner enum under "owner"; the
        /// keys must match the ones the deserializing constructor reads.
        /// </summary>
        public void GetObjectData(SerializationInfo info, StreamingContext ctxt) {
            info.AddValue("zombieLevel", this.zombieLevel);
            info.AddValue("name", this.name);
            info.AddValue("capitalX", this.capitalPosition.X);
            info.AddValue("capitalY", this.capitalPosition.Y);
            info.AddValue("population", this.population);
            info.AddValue("owner", this.owner);
            info.AddValue("isHumanBase", this.isHumanBase);
            info.AddValue("scientistCount", this.scientistCount);
            info.AddValue("neighbors", this.neighbors);
            info.AddValue("territorySeed", this.territorySeed);
            info.AddValue("isZombieBase", this.isZombieBase);
            info.AddValue("artyLocations", this.artyLocations);
            info.AddValue("labLocations", this.labLocations);
        }

        public void SetResearchFactor(float amount) {
            researchFactor = amount;
        }

        /// <summary>
        /// Replaces any existing labs with this single location.
        /// </summary>
        public void SetResearchLab(int x, int y) {
            labLocations = new Point[1];
            labLocations[0] = new Point(x, y);
        }

        public void SetNeighbors(int[] neighb) {
            neighbors = neighb;
        }

        /// <summary>
        /// Starts an animated takeover: Update moves the colour from the current land colour to
        /// ZOMBIECOLOR and the level up to the maximum, then calls SetOwner(zombie).
        /// stateTransition is not reset here, so a call made mid-transition continues from the
        /// current progress.
        /// </summary>
        public void Zombify() {
            territoryState = TerritoryState.zombifying;
            startColor = landColor;
            targetColor = Constants.ZOMBIECOLOR;
            startZombielevel = this.zombieLevel;
            targetZombielevel = Constants.GAME_MAXZOMBIELEVEL;
        }


        /// <summary>
        /// Reverse transition from full zombie level down to 0. When it finishes, Update calls
        /// ClearZombieLevel, which recomputes landColor from population; that replaces the colour
        /// this animation ends on.
        /// </summary>
        public void Zombify_Clear() {
            territoryState = TerritoryState.zombifying;

            startColor = Constants.ZOMBIECOLOR;
            // Captures landColor as it is at call time, which may already be the zombie colour.
            targetColor = landColor;
            startZombielevel = Constants.GAME_MAXZOMBIELEVEL;
            targetZombielevel = 0;
        }

        /// <summary>
        /// Population drops to 0 even when isBase is false. The land colour is not recomputed here.
        /// </summary>
        public void SetZombieBase(bool isBase) {
            this.isZombieBase = isBase;
            this.population = 0;
        }

        /// <summary>
        /// Population is set to GAME_HOMEPOPULATION whatever isBase is. The land colour is not
        /// recomputed here.
        /// </summary>
        public void SetHumanBase(bool isBase) {
            this.isHumanBase = isBase;
            this.population = Constants.GAME_HOMEPOPULATION;
        }

        /// <summary>
        /// Depends on centerPoint, so Initialize must run first. Replaces any existing artillery
        /// with this single location.
        /// </summary>
        public void SetArtyLocation() {
            artyLocations = new Point[1];
            artyLocations[0] = new Point(centerPoint.X, centerPoint.Y);
        }

        public void SetArtyLocation(int x, int y) {
            artyLocations = new Point[1];
            artyLocations[0] = new Point(x, y);
        }

        public void ClearGoodie() {
            goodie = null;
        }

        /// <summary>
        /// Shades baseColor by population: darkerColor sits between black and baseColor at
        /// darkModifier, and the result sits between darkerColor and baseColor at population/700.
        /// For example, population 350 gives a fraction of 0.5. A population above 700 passes a
        /// fraction above 1, because the fraction is not limited here.
        /// </summary>
        private void GenerateColor(Color baseColor, float darkModifier) {
            // An empty or negative population turns the land black, whatever baseColor is.
            if (population <= 0) {
                landColor = Color.Black;
                return;
            }
            int max = 700;
            float populationFraction = (float) population / (float) max;

            Color darkerColor = Helpers.Lerp(Color.Black, baseColor, darkModifier);
            landColor = Helpers.Lerp(darkerColor, baseColor, populationFraction);
        }

        /// <summary>
        /// Call once per frame with the frame's elapsed time and whether the cursor is over this
        /// territory; every animated value read by the draw methods is advanced only here.
        /// </summary>
        public void Update(float elapsedTime, bool isHover) {
            if (!isHover) {
                hoverTransition = Helpers.Clamp(hoverTransition - Helpers.GetDelta(elapsedTime, 0.3f));
            }
            else {
                hoverTransition = Helpers.Clamp(hoverTransition + Helpers.GetDelta(elapsedTime, 0.3f));
            }


            // The glow cycle restarts from 0 after each full pass instead of stopping at 1.
            glowTransition = Helpers.Clamp(glowTransition + Helpers.GetDelta(elapsedTime, 0.6f));
            if (glowTransition >= 1.0f) {
                glowTransition = 0.0f;
            }

            // landColor and zombieLevel are overwritten every frame while zombifying, so other
            // writes to them are lost until the transition ends. The int cast drops the fractional
            // part of the interpolated level.
            if (territoryState == TerritoryState.zombifying) {
                stateTransition = Helpers.Clamp(stateTransition + Helpers.GetDelta(elapsedTime, ZOMBIFYTIME));
                landColor = Helpers.Lerp(startColor, targetColor, stateTransition);
                zombieLevel = (int) Helpers.Lerp((float) startZombielevel, (float) targetZombielevel, stateTransition);

                // On completion the state returns to normal before the owner changes. A positive
                // target means a takeover, which SetOwner finishes by setting the zombie colour
                // and maximum level; a target of 0 means clearing.
                if (stateTransition >= 1.0f) {
                    stateTransition = 0.0f;
                    territoryState = TerritoryState.normal;
                    if (targetZombielevel > 0) {
                        SetOwner(Faction.zombie);
                    }
                    else {
                        ClearZombieLevel();
                    }
                }
            }
        }

        /// <summary>
        /// Scans the whole region grid for cells holding territoryIndex and keeps their bounding
        /// box. The grid is indexed [x, y], with dimension 0 as width and dimension 1 as height. It
        /// also stores the index used by later comparisons.
        /// </summary>
        public void Initialize(int[,] regions, int territoryIndex) {
            this.territoryIndex = territoryIndex;
            int smallX = Int32.MaxValue;
            int smallY = Int32.MaxValue;
            int bigX = 0;
            int bigY = 0;
            for (int y = 0; y < regions.GetLength(1); y++) {
                for (int x = 0; x < regions.GetLength(0); x++) {
                    if (regions[x, y] != territoryIndex) {
                        continue;
                    }

                    if (x < smallX) {
                        smallX = x;
                    }

                    if (x > bigX) {
                        bigX = x;
                    }

                    if (y < smallY) {
                        smallY = y;
                    }

                    if (y > bigY) {
                        bigY = y;
                    }
                }
            }

            // Integer midpoint of the box. Cells spanning x 3..8 and y 10..13 give (3 + 5/2, 10 +
            // 3/2) = (5, 11).
            centerPoint = new Point((smallX + (bigX - smallX) / 2), (smallY + (bigY - smallY) / 2));
        }

        /// <summary>
        /// Claims the territory for the player and plays the "capture" sound; the ownership and
        /// colour change come from SetOwner.
        /// </summary>
        public void HumanCapture() {
            SetOwner(Faction.human);
            Assets.screenManager.audiomanager.PlaySound("capture");
        }

        public void SetGoodie(Goodie item) {
            goodie = item;
        }

        /// <summary>
        /// Human ownership only recolours. Zombie ownership recolours and also sets the maximum
        /// zombie level. Any other faction changes neither colour nor level.
        /// </summary>
        public void SetOwner(Faction faction) {
            owner = faction;
            if (owner == Faction.human) {
                landColor = Constants.GEOHUMANCOLOR;
            }

            if (owner == Faction.zombie) {
                landColor = Constants.ZOMBIECOLOR;
                zombieLevel = Constants.GAME_MAXZOMBIELEVEL;
            }
        }

        public void SetZombieLevel(int value) {
            zombieLevel = value;
        }

        /// <summary>
        /// Makes the territory unowned and free of zombies, then shades it from its current
        /// population with darkModifier 0.3.
        /// </summary>
        public void ClearZombieLevel() {
            owner = Faction.none;
            zombieLevel = 0;
            GenerateColor(Constants.GEOUNCLAIMEDCOLOR, 0.3f);
        }

        /// <summary>
        /// Adds a fractional amount but stores an int, so the clamped sum is truncated: level 3
        /// plus 0.6 stays 3. Negative amounts lower the level, stopping at 0.
        /// </summary>
        public void IncreaseZombieLevel(float amount) {
            zombieLevel = (int) Helpers.Clamp(zombieLevel + amount, 0, Constants.GAME_MAXZOMBIELEVEL);

            // Reaching the maximum converts the territory at once, without the zombify animation,
            // and wipes its population.
            if (zombieLevel >= Constants.GAME_MAXZOMBIELEVEL) {
                SetOwner(Faction.zombie);
                population = 0;
            }
        }

        /// <summary>
        /// Indices of adjacent territories, as set by SetNeighbors or restored from save data.
        /// </summary>
        private int[] neighbors;
        /// <summary>
        /// The value this territory's cells hold in the region grid; Initialize and the constructor
        /// set it.
        /// </summary>
        private int territoryIndex;


        /// <summary>
        /// Draws world-space sprites at the capital tile, with the capital tile scaled by TILESIZE.
        /// An expanding outbreak ring is drawn first, and only while 0 &lt; zombieLevel &lt; max on
        /// a populated territory that zombies do not own. The city or base icon is drawn after it.
        /// </summary>
        public void Draw3D() {
            if (zombieLevel < Constants.GAME_MAXZOMBIELEVEL && zombieLevel > 0 && this.owner != Faction.zombie && population > 0) {
                Color outbreakCol = Helpers.Lerp(Constants.ZOMBIECOLOR, Helpers.fadeColor(Constants.ZOMBIECOLOR), glowTransition);
                // The ring size is interpolated between 16 and 1024 by glowTransition, so it
                // restarts small each time the glow wraps.
                int outbreakScale = (int) Helpers.Lerp(16f, 1024f, glowTransition);

                Assets.screenManager.drawmanager.DrawPoly(
                    this.capitalPosition.X * Constants.TILESIZE, this.capitalPosition.Y * Constants.TILESIZE, 1,
                    0, 0,
                    outbreakScale, outbreakScale, 0,
                    Sprites.particles.lightdonut64, Cardinal.north, outbreakCol
                    );
            }

            float rot = 0.0f;
            SpriteData sprite;
            // A human base uses a star that spins with the negated world timer; every other
            // territory uses a still city icon.
            if (this.isHumanBase) {
                sprite = Sprites.geoscape.star;
                rot = Constants.worldTimer * -1.0f;
            }
            else {
                sprite = Sprites.geoscape.city;
            }

            // Yellow marks a human base, white a populated city, and grey a city whose population
            // is zero or below.
            Color drawCol;
            if (this.isHumanBase) {
                drawCol = Color.Yellow;
            }
            else {
                if (this.population > 0) {
                    drawCol = Color.White;
                }
                else {
                    drawCol = new Color(96, 96, 96);
                }
            }

            Assets.screenManager.drawmanager.DrawPoly(
                this.capitalPosition.X * Constants.TILESIZE, this.capitalPosition.Y * Constants.TILESIZE, 2,
                0, 0,
                72, 72, rot,
                sprite, Cardinal.north, drawCol
                );
        }

        /// <summary>
        /// Screen-space overlay pass: the outbreak badge first, then the lab markers on top.
        /// </summary>
        public void Draw() {
            DrawOutbreakLevel();
            DrawLabs();
        }

        /// <summary>
        /// Draws one marker per lab location. Each marker is a drop shadow, a white disc, a
        /// research-coloured disc and the scientist icon, drawn back to front.
        /// </summary>
        private void DrawLabs() {
            if (labLocations == null || labLocations.Length <= 0) {
                return;
            }

            for (int i = 0; i < labLocations.Length; i++) {
                Vector2 pos =
                    Helpers.GetCoordsFromWorld(
                        (float) (labLocations[i].X * Constants.TILESIZE),
                        (float) (labLocations[i].Y * Constants.TILESIZE));

                // The marker pops toward the upper left as hoverTransition rises.
                pos.X += Helpers.PopLerp(0.0f, -5.0f, -3.0f, hoverTransition);
                pos.Y += Helpers.PopLerp(0.0f, -5.0f, -3.0f, hoverTransition);


                // The shadow fades with hoverTransition and sits 3 pixels down and right of the
                // marker.
                Color shadowColor = Helpers.fadeColor(new Color(0, 0, 0, 128), hoverTransition);
                Assets.screenManager.drawmanager.Draw(Sprites.menu.circle24, pos + new Vector2(3.0f, 3.0f), shadowColor, 0.0f, 0.95f);

                Assets.screenManager.drawmanager.Draw(Sprites.menu.circle24, pos, Color.White, 0.0f, 0.95f);
                Assets.screenManager.drawmanager.Draw(Sprites.menu.circle24, pos, Constants.RESEARCHCOLOR, 0.0f, 0.9f);
                Assets.screenManager.drawmanager.Draw(Sprites.scientistIcon, pos, Color.White, 0.0f, 0.8f);
            }
        }

        /// <summary>
        /// Shows the zombie level number over the capital whenever it is above 0.
        /// </summary>
        private void DrawOutbreakLevel() {
            if (zombieLevel <= 0) {
                return;
            }

            Vector2 pos = Helpers.GetCoordsFromWorld(capitalPosition.X * Constants.TILESIZE, capitalPosition.Y * Constants.TILESIZE);


            // The empty icon appears only when nobody is left to infect and the level is still
            // below the maximum.
            SpriteData sprite = (population > 0 || zombieLevel >= Constants.GAME_MAXZOMBIELEVEL)
                ? Sprites.geoscape.outbreakIcon
                : Sprites.geoscape.outbreakIconEmpty;

            Assets.screenManager.drawmanager.Draw(sprite, pos, Color.White, 0.0f, 1.0f);
            Assets.screenManager.drawmanager.DrawString(Assets.Fonts.accid018, "" + zombieLevel, pos + new Vector2(0, -3), Color.White, 0.0f, TextAlign.CenterCenter, 0.7f);
        }

        /// <summary>
        /// Draws the population in a 34x18 box centred 22 pixels above the capital. As hover rises,
        /// the colours swap: the colour named textColor draws the border and text, and borderColor
        /// fills the box.
        /// </summary>
        public void DrawPopulationTag() {
            Color textColor = Helpers.Lerp(new Color(255, 210, 0), Color.Black, hoverTransition);
            Color borderColor = Helpers.Lerp(Color.Black, new Color(255, 210, 0), hoverTransition);

            Vector2 pos = Helpers.GetCoordsFromWorld(capitalPosition.X * Constants.TILESIZE, capitalPosition.Y * Constants.TILESIZE);
            pos.X = (int) pos.X;
            pos.Y = (int) pos.Y - 22;

            string populationText = string.Format("{0}", population);

            Assets.screenManager.drawmanager.DrawBorder((int) pos.X - 17, (int) pos.Y - 9, 34, 18, textColor);
            Assets.screenManager.drawmanager.Draw(Sprites.blank, new Vector2(pos.X - 17, pos.Y - 9), borderColor, 0.0f, new Vector2(0.0f, 0.0f), new Vector2(34, 18));

            Assets.screenManager.drawmanager.DrawString(Assets.Fonts.share018, populationText, pos + new Vector2(0.0f, -3.0f), textColor, 0.0f, TextAlign.CenterCenter, 0.6f);
        }

        /// <summary>
        /// Same tag layout as the population tag, but 22 pixels below the capital and in research
        /// colours.
        /// </summary>
        public void DrawResearchFactor() {
            Color nameCol = Helpers.Lerp(Constants.RESEARCHCOLOR, Color.Black, 0.3f);

            Color textColor = Helpers.Lerp(Color.White, nameCol, hoverTransition);
            Color borderColor = Helpers.Lerp(nameCol, Color.White, hoverTransition);

            Vector2 pos = Helpers.GetCoordsFromWorld(capitalPosition.X * Constants.TILESIZE, capitalPosition.Y * Constants.TILESIZE);
            pos.X = (int) pos.X;
            pos.Y = (int) pos.Y + 22;

            // Displays the factor plus one, so a researchFactor of 0.5 shows as "1.5x".
            string factorText = string.Format("{0}x", researchFactor + 1.0f);

            Assets.screenManager.drawmanager.DrawBorder((int) pos.X - 17, (int) pos.Y - 9, 34, 18, textColor);
            Assets.screenManager.drawmanager.Draw(Sprites.blank, new Vector2(pos.X - 17, pos.Y - 9), borderColor, 0.0f, new Vector2(0.0f, 0.0f), new Vector2(34, 18));

            Assets.screenManager.drawmanager.DrawString(Assets.Fonts.share018, factorText, pos + new Vector2(0.0f, -3.0f), textColor, 0.0f, TextAlign.CenterCenter, 0.6f);
        }

        private void DrawTurrets() {
            if (artyLocations == null) {
                return;
            }

            int size = 96 + (int) Helpers.Pulse(16, 8);

            for (int i = 0; i < artyLocations.Length; i++) {

                Assets.screenManager.drawmanager.DrawPoly(
                    this.artyLocations[i].X * Constants.TILESIZE, this.artyLocations[i].Y * Constants.TILESIZE, 3,
                    0, 0,
                    size, size, 0,
                    Sprites.particles.glow16, Cardinal.north, Color.Red
                    );

                Assets.screenManager.drawmanager.DrawPoly(
                    this.artyLocations[i].X * Constants.TILESIZE, this.artyLocations[i].Y * Constants.TILESIZE, 4,
                    0, 0,
                    70, 70, 0,
                    Sprites.menu.iconcircle, Cardinal.north, Color.White
                    );

                Assets.screenManager.drawmanager.DrawPoly(
                    this.artyLocations[i].X * Constants.TILESIZE, this.artyLocations[i].Y * Constants.TILESIZE, 5,
                    0, 0,
                    96, 96, 0,
                    Sprites.geoscape.artillery, Cardinal.north, Color.Red
                    );
            }
        }

        /// <summary>
        /// Only an unowned territory is shaded by population; human or zombie owners get their flat
        /// colour whatever the value.
        /// </summary>
        public void SetPopulation(int value) {
            population = value;

            if (owner == Faction.human) {
                landColor = Constants.GEOHUMANCOLOR;
                return;
            }

            if (owner == Faction.zombie) {
                landColor = Constants.ZOMBIECOLOR;
                return;
            }

            // Uses darkModifier 0.2, like the constructor, while ClearZombieLevel uses 0.3.
            if (owner == Faction.none) {
                GenerateColor(Constants.GEOUNCLAIMEDCOLOR, 0.2f);
            }
        }

        public void SetScientists(int value) {
            scientistCount = value;
        }

        /// <summary>
        /// Tooltip near the mouse cursor listing the name, population, research multiplier and,
        /// when present, the goodie. Every colour fades with hoverTransition, so the box appears
        /// and disappears smoothly.
        /// </summary>
        public void DrawInfoBox() {
            Color borderColor = Helpers.fadeColor(Color.White, hoverTransition);
            Color backdropColor = Helpers.fadeColor(new Color(0, 0, 0), hoverTransition);
            Color backdropColor2 = Helpers.fadeColor(new Color(0, 0, 0, 192), hoverTransition);

            Color name1Col = Helpers.fadeColor(new Color(255, 200, 0), hoverTransition);
            Color resCol = Helpers.fadeColor(Constants.RESEARCHCOLOR, hoverTransition);

            Vector2 pos = new Vector2(Assets.screenManager.inputmanager.MousePos.X, Assets.screenManager.inputmanager.MousePos.Y);
            pos.X += 20;
            pos.Y += 40;

            // The goodie name's width gets 19 extra pixels to leave room for its icon.
            float nameLength = Assets.screenManager.drawmanager.GetStringWidth(this.name, Assets.Fonts.accid018, 0.6f);
            float packLength = 0.0f;

            if (this.goodie != null) {
                packLength = Assets.screenManager.drawmanager.GetStringWidth(this.goodie.Name, Assets.Fonts.share018, 0.6f);
                packLength += 19;
            }

            // Width is the widest text, at least 50, plus 10 padding: a 40-pixel name with no
            // goodie gives max(40, 0) = 40, then 50, then 60.
            int longestLength = (int) Math.Max(nameLength, packLength);
            longestLength = Math.Max(longestLength, 50); // min of 50
            longestLength += 10;

            int height;
            if (goodie != null) {
                height = 88;
            }
            else {
                height = 70;
            }

            // Moves the box up or left so it stays inside the video resolution; it is not pushed
            // back from the top or left edge.
            if (pos.Y + height > Constants.optionsData.VideoHeight) {
                pos.Y = Constants.optionsData.VideoHeight - height;
            }

            if (pos.X + longestLength > Constants.optionsData.VideoWidth) {
                pos.X = Constants.optionsData.VideoWidth - longestLength;
            }

            Assets.screenManager.drawmanager.Draw(Sprites.menu.glowBox, pos + new Vector2(-16, -16), backdropColor2, 0.0f, new Vector2(0.0f, 0.0f), new Vector2(longestLength + 32, height + 32));
            Assets.screenManager.drawmanager.Draw(Sprites.blank, pos, backdropColor, 0.0f, new Vector2(0.0f, 0.0f), new Vector2(longestLength, height));
            Assets.screenManager.drawmanager.DrawBorder((int) pos.X, (int) pos.Y, longestLength, height, borderColor);

            Assets.screenManager.drawmanager.DrawString(Assets.Fonts.accid018, name, pos + new Vector2(5, 0), name1Col, 0.0f, TextAlign.leftTop, 0.6f);

            // Fixed row offsets inside the box: population at 35, research at 55 and goodie at 75;
            // the height of 70 or 88 leaves room for the last row.
            int popY = 35;
            Assets.screenManager.drawmanager.Draw(Sprites.civilianIcon, pos + new Vector2(12, popY), name1Col, 0.0f, 0.6f);
            Assets.screenManager.drawmanager.DrawString(Assets.Fonts.share018, population.ToString(System.Globalization.CultureInfo.InvariantCulture), pos + new Vector2(24, popY - 3), borderColor, 0.0f, TextAlign.leftCenter, 0.6f);

            int resY = 55;
            Assets.screenManager.drawmanager.Draw(Sprites.menu.circle24, pos + new Vector2(12, resY), resCol, 0.0f, 0.75f);
            Assets.screenManager.drawmanager.Draw(Sprites.scientistIcon, pos + new Vector2(12, resY), borderColor, 0.0f, 0.7f);
            Assets.screenManager.drawmanager.DrawString(Assets.Fonts.share018, "" + (this.researchFactor + 1) + "x", pos + new Vector2(24, resY - 3), borderColor, 0.0f, TextAlign.leftCenter, 0.6f);

            if (this.goodie != null) {
                Color packCol = Helpers.fadeColor(Constants.MERCSCOLOR, hoverTransition);

                int packY = 75;

                Assets.screenManager.drawmanager.Draw(Sprites.menu.circle24, pos + new Vector2(12, packY), packCol, 0.0f, 0.75f);
                Assets.screenManager.drawmanager.Draw(this.goodie.iconimage, pos + new Vector2(12, packY), borderColor, 0.0f, 0.5f);
                Assets.screenManager.drawmanager.DrawString(Assets.Fonts.share018, this.goodie.Name, pos + new Vector2(24, packY - 3), borderColor, 0.0f, TextAlign.leftCenter, 0.6f);
            }
        }

        /// <summary>
        /// Floating label with the name and population over the capital, sized to the name with a
        /// minimum width of 54.
        /// </summary>
        public void DrawNameTag(bool force) {
            #region WIDTH CALCULATING
            float scale = 0.75f;

            // force shows the tag fully popped and opaque regardless of hover.
            float tHover = force ? 1.0f : this.hoverTransition;

            float longestLength = Assets.screenManager.drawmanager.GetStringWidth(this.name, Assets.Fonts.accid027, scale);
            longestLength = Math.Max(longestLength, 54);
            #endregion

            Vector2 pos = Helpers.GetCoordsFromWorld(this.capitalPosition.X * Constants.TILESIZE, this.capitalPosition.Y * Constants.TILESIZE);
            // Rises above the capital as tHover grows, which also fades the label in.
            pos.Y += Helpers.PopLerp(0.0f, -64.0f, -40.0f, tHover);

            Color shadowColor = Helpers.fadeColor(new Color(0, 0, 0, 128), tHover);

            Assets.screenManager.drawmanager.DrawRoundRectangle(pos, (int) longestLength, shadowColor, 40);
            Assets.screenManager.drawmanager.Draw(Sprites.menu.roundArrow, pos + new Vector2(0, 20), shadowColor, 0.0f, 1.0f, TextAlign.CenterTop, new Vector2(0, 0));

            Color backdropColor = Helpers.fadeColor(Color.White, tHover);
            Color backdropColor2 = Helpers.fadeColor(new Color(255, 200, 0), tHover);

            Assets.screenManager.drawmanager.DrawString(Assets.Fonts.accid027, this.name, pos + new Vector2(0, -13), backdropColor, 0.0f, TextAlign.CenterCenter, scale);
            Assets.screenManager.drawmanager.DrawString(Assets.Fonts.din027, this.population.ToString(System.Globalization.CultureInfo.InvariantCulture), pos + new Vector2(-14, 6), backdropColor2, 0.0f, TextAlign.leftCenter, 0.55f);
            Assets.screenManager.drawmanager.Draw(Sprites.civilianIcon, pos + new Vector2(-20, 8), backdropColor2, 0.0f, 0.5f);
        }

        /// <summary>
        /// Draws the goodie icon only while the territory has a goodie and humans do not own it.
        /// </summary>
        public void DrawGoodie() {
            if (goodie == null) {
                return;
            }
            if (owner == Faction.human) {
                return;
            }

            goodie.DrawTerritoryIcon(capitalPosition.X, capitalPosition.Y, hoverTransition, owner == Faction.human, zombieLevel);
        }

        /// <summary>
        /// Shows goodie details only while the territory is at least partly hovered, has a goodie
        /// and is not human-owned.
        /// </summary>
        public void DrawGoodieInfo() {
            if (hoverTransition <= 0.0f) {
                return;
            }
            if (goodie == null) {
                return;
            }
            if (owner == Faction.human) {
                return;
            }

            goodie.DrawInfoBox(capitalPosition.X, capitalPosition.Y);
        }
    }
}
