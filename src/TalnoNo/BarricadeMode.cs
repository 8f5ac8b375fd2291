/*
 * Lets a player place a limited pool of barricades on the city grid during planning, and removes
 * them all once a lifetime runs out during action. Reset sizes the pool from the current upgrade
 * level and builds validSpots, a per-tile grid that first rules out corridor tiles walked in from
 * each border entry. It then rules out any free tile whose blocking would cut a border point off
 * from the map center, as judged by PathFinder. Planning input moves cursorSpot to a nearby
 * allowed tile and toggles a barricade there, and each placement repeats the path check against
 * the live world. Save and restore hooks record the active positions and replay them through the
 * same placement path.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SFML.Graphics;

namespace TalnoNo {
  class BarricadeMode : ControlMode {
    /// <summary>
    /// Tile picked from the mouse by GetClosestValidSpot; input handling and every planning draw
    /// read it.
    /// </summary>
    private Point cursorSpot;
    /// <summary>
    /// Pool size used by the slot loops. The constructor sets it from upgrade step 0, and Reset
    /// sets it from the current upgrade level, which overwrites anything AddMaxBarricade added.
    /// </summary>
    private int maxBarricade;
    /// <summary>
    /// Fixed pool of barricade slots, active or not. It stays null until Reset allocates it, so
    /// ClearMode, Draw3D, Update and input handling need Reset to have run first.
    /// </summary>
    private Barricade[] barricades;
    /// <summary>
    /// Indexed [x, y] over the world's Width and Height. False marks a tile where placement is
    /// never offered; true marks a candidate that must still pass PlacementCheck.
    /// </summary>
    private bool[,] validSpots;
    /// <summary>
    /// Active positions captured by OnSavePositions; null means there is nothing to restore.
    /// </summary>
    private Point[] save_Positions;
    /// <summary>
    /// decayTime is the 0-to-1 lifetime progress during action; havebeenDecayed makes the mass
    /// removal happen only once per Reset.
    /// </summary>
    private bool havebeenDecayed;
    private float decayTime;

    public BarricadeMode() {

      associatedGoodie = new GdBarricade();

      this.name = Resources.barricadeName;
      this.buttonColor = new SFML.Graphics.Color(255, 110, 0);
      this.modeType = ControlMode.ModeType.Fortification;

      this.hovertipDescription = "Fortified obstacle. Diverts foot traffic.";
      InitializeHovertip();

      this.upgradeables = new Upgradeable[] {
                             new Upgradeable("Max amount", // name of upgrade
                                             Constants.STAT_BARRICADE_AMOUNTS, // base stat type for progress unit costs
                                             new string[] { "Maximum amount of", "barricades you can place." }, // description
                                             null,          // medal-description (null for none)
                                             new string[] { "Left-click to increase", "max barricades." }, // control hint text override
                                             string.Empty)
      };
      // Step 0 gives the starting size, but the barricade array itself is only built in Reset.
      this.maxBarricade = (int)upgradeables[0].UpgradeSteps[0];
    }

    public int MaxBarricade {
      get { return maxBarricade; }
    }

    /// <summary>
    /// Plays the delete sound once and deactivates every slot, whether placed or not.
    /// </summary>
    public override void ClearMode() {
      Assets.screenManager.audiomanager.PlaySound("minedelete");
      for(int i = 0; i < barricades.Length; i++) {
        barricades[i].Deactivate(OwnerBox.OwnerCity.gameworld);
      }
    }

    /// <summary>
    /// Records only active barricades. An empty result clears any earlier save instead of storing
    /// an empty array, so OnRestorePositions then sees null.
    /// </summary>
    public override void OnSavePositions() {
      List<Point> points = new List<Point>();
      for(int i = 0; i < barricades.Length; i++) {
        if(barricades[i].isactive == false) {
          continue;
        }
        points.Add(new Point(barricades[i].PosX, barricades[i].PosY));
      }
      if(points.Count > 0) {
        this.save_Positions = points.ToArray();
      } else {
        OnClearSavePositions();
      }
    }

    /// <summary>
    /// Replays saved positions through PlaceBarricade without sound, so each one again needs a free
    /// slot and a passing path check; one that fails shows the same error popup a click would.
    /// </summary>
    public override void OnRestorePositions() {
      if(save_Positions == null) {
        return;
      }
      if(save_Positions.Length <= 0) {
        return;
      }
      for(int i = 0; i < save_Positions.Length; i++) {
        PlaceBarricade(save_Positions[i].X, save_Positions[i].Y, false);
      }
    }

    public override void OnClearSavePositions() {
      this.save_Positions = null;
    }

    /// <summary>
    /// Counts active slots, and returns 0 while the pool is still null before the first Reset.
    /// </summary>
    private int GetPlacedBarricades() {
      int count = 0;
      if(this.barricades != null) {
        for(int i = 0; i < this.barricades.Length; i++) {
          if(barricades[i].isactive) { count++; }
        }
      }
      return count;
    }

    public override string GetXPString() {
      return Resources.xpGeneric;
    }

    // gets the XP for getting diverted people
    public override int GetXP(GenericArgs e) {
      // Pays nothing when no barricade is placed or no event data arrives. Otherwise it pays a
      // third of e.int01 with integer division, so 10 gives 3 and 2 gives 0.
      if(GetPlacedBarricades() <= 0) {
        return 0;
      }
      if(e == null) {
        return 0;
      }
      return e.int01 / 3;
    }

    /// <summary>
    /// Raises the pool size in place without resizing the array; Reset later recomputes
    /// maxBarricade from the upgrade level.
    /// </summary>
    public void AddMaxBarricade(int amount) {
      this.maxBarricade += amount;
    }

    public override void Reset() {
      // Restarts the decay clock so the next action phase gets the full barricade lifetime.
      this.decayTime = 0f;
      this.havebeenDecayed = false;
      base.Reset();

      // Reads the stat for the upgrade's current level; for example, level 2 picks
      // UpgradeSteps[2].
      this.maxBarricade = (int)upgradeables[0].UpgradeSteps[upgradeables[0].CurrentLevel];

      // Allocates fresh slots, so every barricade starts inactive and earlier placements are
      // dropped.
      this.barricades = new Barricade[maxBarricade];
      for(int i = 0; i < barricades.Length; i++) {
        barricades[i] = new Barricade();
      }

      // validSpots must be assigned before GenerateSecondarySpots runs, because that method reads
      // and narrows it in place.
      this.validSpots = GenerateInitialSpots();
      GenerateSecondarySpots();
    }

    /// <summary>
    /// Returns null when the pool is missing or empty, but an empty array when slots exist and none
    /// is active, so callers may receive either.
    /// </summary>
    public override Point[] GetOccupiedTiles() {
      if(barricades == null) {
        return null;
      }
      if(barricades.Length <= 0) {
        return null;
      }
      List<Point> list = new List<Point>();
      for(int i = 0; i < barricades.Length; i++) {
        if(barricades[i].isactive == false) {
          continue;
        }
        list.Add(new Point(barricades[i].PosX, barricades[i].PosY));
      }
      return list.ToArray();
    }

    /// <summary>
    /// Starts with every tile allowed, then forbids the entry corridors walked from each border
    /// point via MarkPositions; each call receives and returns the same array.
    /// </summary>
    private bool[,] GenerateInitialSpots() {
      bool[,] spots = new bool[OwnerBox.OwnerCity.gameworld.Width, OwnerBox.OwnerCity.gameworld.Height];
      // initialize spots array: set all positions to true
      for(int x = 0; x < spots.GetLength(0); x++) {
        for(int y = 0; y < spots.GetLength(1); y++) {
          spots[x, y] = true; // these will be nulled for certain positions later
        }
      }

      // now null spots for borders to keep players from blocking in city entries completely
      for(int i = 0; i < OwnerBox.OwnerCity.gameworld.bordertop.Length; i++) {
        spots = MarkPositions(spots, OwnerBox.OwnerCity.gameworld.bordertop[i].X, OwnerBox.OwnerCity.gameworld.bordertop[i].Y, 0, -1);
      }
      for(int i = 0; i < OwnerBox.OwnerCity.gameworld.borderbottom.Length; i++) {
        spots = MarkPositions(spots, OwnerBox.OwnerCity.gameworld.borderbottom[i].X, OwnerBox.OwnerCity.gameworld.borderbottom[i].Y, 0, 1);
      }
      for(int i = 0; i < OwnerBox.OwnerCity.gameworld.borderleft.Length; i++) {
        spots = MarkPositions(spots, OwnerBox.OwnerCity.gameworld.borderleft[i].X, OwnerBox.OwnerCity.gameworld.borderleft[i].Y, 1, 0);
      }
      for(int i = 0; i < OwnerBox.OwnerCity.gameworld.borderright.Length; i++) {
        spots = MarkPositions(spots, OwnerBox.OwnerCity.gameworld.borderright[i].X, OwnerBox.OwnerCity.gameworld.borderright[i].Y, -1, 0);
      }

      return spots;
    }

    /// <summary>
    /// Walks from a border tile one step of (directionX, directionY) at a time, forbidding each
    /// in-bounds tile with at most two free neighbours. The first tile with more free neighbours is
    /// also forbidden and ends the walk, as does leaving the map. In a one-tile-wide street every
    /// tile has at most two free neighbours, so all are forbidden up to and including the first
    /// junction tile with three.
    /// </summary>
    private bool[,] MarkPositions(bool[,] spots, int startX, int startY, int directionX, int directionY) {
      bool keepMarking = true;
      int curX = startX;
      int curY = startY;
      while(keepMarking) {
        int freeCount = this.GetLiberties(curX, curY, OwnerBox.OwnerCity.gameworld);
        bool bypass = false;
        if(freeCount <= 2) {
          // The write is bounds-checked because only the stepped positions are tested against the
          // map edge below, not the starting point.
          if(curX >= 0 && curY >= 0 && curX <= OwnerBox.OwnerCity.gameworld.Width - 1 && curY <= OwnerBox.OwnerCity.gameworld.Height - 1) {
            spots[curX, curY] = false; // indicate placement for mines here...
          }
        } else {
          bypass = true;
        }
        if(bypass) {
          if(curX >= 0 && curY >= 0 && curX <= OwnerBox.OwnerCity.gameworld.Width - 1 && curY <= OwnerBox.OwnerCity.gameworld.Height - 1) {
            spots[curX, curY] = false; // indicate placement for mines here...
          }
          break;
        }

        curX += directionX;
        curY += directionY;
        // Stops before stepping off the map.
        if(curX < 0 || curY < 0 || curX > OwnerBox.OwnerCity.gameworld.Width - 1 || curY > OwnerBox.OwnerCity.gameworld.Height - 1) {
          break;
        }
      }

      return spots;
    }

    /// <summary>
    /// Counts the in-bounds positions among the four Helpers.surroundingCross offsets that
    /// world.PositionIsFree reports as free, giving 0 to 4.
    /// </summary>
    private int GetLiberties(int x, int y, World world) {
      int WIDTH = world.Width; int HEIGHT = world.Height;
      int freeNeighbors = 0;
      for(int i = 0; i < 4; i++) {
        Point gp = new Point(x, y) + Helpers.surroundingCross(i);
        if(gp.X < 0) { continue; }
        if(gp.X > WIDTH - 1) { continue; }
        if(gp.Y < 0) { continue; }
        if(gp.Y > HEIGHT - 1) { continue; }
        if(world.PositionIsFree(gp)) {
          freeNeighbors++;
        }
      }
      return freeNeighbors;
    }

    /// <summary>
    /// Narrows validSpots further. Each tile that is still allowed and free in the world is tested
    /// by PointIsPathable, and it is forbidden if blocking it would cut a border point off from the
    /// map center. This runs up to one pathfinding per border point for every candidate tile, so
    /// the cost grows with map area times border length.
    /// </summary>
    private void GenerateSecondarySpots() {
      // now spot out pretty much any and all remaining positions where we don't want someone to place a barricade
      List<Point> goodpositions = new List<Point>();
      for(int i = 0; i < OwnerBox.OwnerCity.gameworld.Width; i++) {
        for(int j = 0; j < OwnerBox.OwnerCity.gameworld.Height; j++) {
          if(validSpots[i, j] == false) {
            continue; // border stuff may be nulled already.
          }
          if(OwnerBox.OwnerCity.gameworld.PositionIsFree(i, j) == false) {
            continue; // we dont want them placing barricades on otherpeople
          }
          goodpositions.Add(new Point(i, j));
        }
      }

      // Border points and the target are computed once and reused for every candidate.
      Point[] borderPoints = GenerateBorderPoints();
      Point mapCenter = this.GetMapCenter(OwnerBox.OwnerCity.gameworld);

      for(int i = 0; i < goodpositions.Count; i++) {
        if(PointIsPathable(goodpositions[i].X, goodpositions[i].Y, borderPoints, mapCenter)) {
          continue;
        }
        validSpots[goodpositions[i].X, goodpositions[i].Y] = false;
      }
    }

    /// <summary>
    /// Takes the integer halves of the world size and snaps them with Helpers.GetClosestValidSpot;
    /// a 41 by 30 world starts the search at (20, 15).
    /// </summary>
    private Point GetMapCenter(World world) {
      int centerX = world.Width / 2;
      int centerY = world.Height / 2;
      return Helpers.GetClosestValidSpot(centerX, centerY, world);
    }

    /// <summary>
    /// Marks the tile in the world so the path search sees it as taken, then unmarks it. The unmark
    /// must happen before the next candidate is tested, or earlier candidates would stay marked.
    /// </summary>
    private bool PointIsPathable(int blockadeX, int blockadeY, Point[] borderPoints, Point centerPoint) {
      OwnerBox.OwnerCity.gameworld.MarkPosition(blockadeX, blockadeY, true); // previsualize that a dynamite object has been placed
      bool condition = CheckPath(borderPoints, centerPoint);
      OwnerBox.OwnerCity.gameworld.MarkPosition(blockadeX, blockadeY, false); // unmark the tile again
      return condition;
    }

    /// <summary>
    /// Pathfinds from the border points in order to the center and returns false at the first
    /// search that returns null.
    /// </summary>
    private bool CheckPath(Point[] borderPoints, Point centerPoint) {
      for(int i = 0; i < borderPoints.Length - 1; i++) {
        BreadCrumb path = PathFinder.FindPath(OwnerBox.OwnerCity.gameworld, borderPoints[i], centerPoint, false);
        if(path == null) {
          return false;
        }
      }
      return true;
    }

    /// <summary>
    /// Concatenates the top, bottom, left and right border points in that order, building a new
    /// array on each call.
    /// </summary>
    private Point[] GenerateBorderPoints() {
      List<Point> startPositions = new List<Point>();
      AddBorderPoints(startPositions, OwnerBox.OwnerCity.gameworld.bordertop);
      AddBorderPoints(startPositions, OwnerBox.OwnerCity.gameworld.borderbottom);
      AddBorderPoints(startPositions, OwnerBox.OwnerCity.gameworld.borderleft);
      AddBorderPoints(startPositions, OwnerBox.OwnerCity.gameworld.borderright);
      return startPositions.ToArray();
    }

    private void AddBorderPoints(List<Point> list, Point[] points) {
      for(int i = 0; i < points.Length; i++) {
        list.Add(points[i]);
      }
    }

    public override void Update(float elapsedTime, float gameTime, World world) {
      if(OwnerBox.OwnerCity.cityState == CityScape.CityScapeState.action) {
        // During action, decayTime advances through Helpers.Transition using gameTime and
        // BARRICADE_LIFETIME capped at 1000000. When it reaches 1, every slot plays smoke and is
        // deactivated, and havebeenDecayed blocks repeats until Reset. A lifetime of 0 or less
        // turns decay off.
        if(!this.havebeenDecayed) {
          if(Constants.BARRICADE_LIFETIME > 0f) {
            float time = Math.Min(Constants.BARRICADE_LIFETIME, 1000000f);
            this.decayTime = Helpers.Transition(gameTime, decayTime, time);
            if(decayTime >= 1f) {
              this.havebeenDecayed = true;
              for(int i = 0; i < barricades.Length; i++) {
                barricades[i].PlaySmoke();
                barricades[i].Deactivate(OwnerBox.OwnerCity.gameworld);
              }
            }
          }
        }
      }
      // Runs in every city state, after any decay step.
      base.Update(elapsedTime, gameTime, world);
    }

    protected override void UpdateInput(float elapsedTime, InputManager inputManager, int cursorX, int cursorY, World world) {
      UpdatePlanning(elapsedTime, inputManager, cursorX, cursorY, world);
    }

    /// <summary>
    /// Acts only in planning. cursorSpot is refreshed only while the mouse is off the control bar.
    /// A select press removes the active barricade at cursorSpot if there is one, and otherwise
    /// tries to place one there.
    /// </summary>
    private void UpdatePlanning(float elapsedTime, InputManager inputManager, int cursorX, int cursorY, World world) {
      if (OwnerBox.OwnerCity.cityState == CityScape.CityScapeState.planning) {
        if (!Helpers.MouseOnControlBar(PlayerIndex)) {
          this.cursorSpot = GetClosestValidSpot(cursorX, cursorY, world);
        }
        if (inputManager.OnSelectPress(PlayerIndex)) {
          // Clicks are ignored over the control bar or while the filter window is active.
          if (!Helpers.MouseOnControlBar(PlayerIndex) && !OwnerBox.OwnerCity.filterwindow.isActive) {
            int index = CheckBarricadePosition(cursorSpot.X, cursorSpot.Y);
            if(index >= 0) { // there is a barricade her
              DeactivateBarricade(index);
            } else {
              PlaceBarricade(cursorSpot.X, cursorSpot.Y, true);
            }
          }
        }
      }
    }

    /// <summary>
    /// Returns the cursor tile unchanged when an active barricade sits exactly there, so that
    /// barricade can be picked for removal. Otherwise it asks Helpers.GetClosestValidSpot for a
    /// nearby tile, using OwnerBox's grid built from this mode's occupied tiles.
    /// </summary>
    private Point GetClosestValidSpot(int cursorX, int cursorY, World world) {
      for(int i = 0; i < barricades.Length; i++) {
        if(barricades[i].isactive == false) {
          continue;
        }
        if(barricades[i].PosX == cursorX && barricades[i].PosY == cursorY) {
          return new Point(cursorX, cursorY);
        }
      }
      bool[,] occupied = OwnerBox.GetOccupiedTiles(GetOccupiedTiles());
      for(int i = 0; i < occupied.GetLength(0); i++) {
        for(int j = 0; j < occupied.GetLength(1); j++) {
          // Sets each cell that validSpots forbids to false before the search. The loops take
          // their bounds from occupied, so validSpots must be at least that large.
          if(validSpots[i, j] == false) { // these are never going to be valid positions
            occupied[i, j] = false;
          }
        }
      }

      return Helpers.GetClosestValidSpot(cursorX, cursorY, world, occupied);
    }

    /// <summary>
    /// Returns the slot index of the active barricade at (x, y), or -1 when there is none, scanning
    /// the first maxBarricade slots.
    /// </summary>
    private int CheckBarricadePosition(int x, int y) {
      for(int i = 0; i < maxBarricade; i++) {
        if(barricades[i].isactive == false) {
          continue;
        } else {
          if(barricades[i].PosX == x && barricades[i].PosY == y) {
            return i;
          }
        }
      }
      return -1;
    }

    private void DeactivateBarricade(int index) {
      barricades[index].Deactivate(OwnerBox.OwnerCity.gameworld);
      Assets.screenManager.audiomanager.PlaySound("minedelete");
    }

    /// <summary>
    /// Takes the first inactive slot. With none left, or when PlacementCheck fails, it plays the
    /// error sound, shows a popup and returns without placing. On success it places the barricade
    /// and emits a smoke ring at the tile's world position (x * TILESIZE, y * TILESIZE). The place
    /// sound plays only when playSound is set, which OnRestorePositions leaves off.
    /// </summary>
    private void PlaceBarricade(int x, int y, bool playSound) {
      int index = this.GetFreeBarricadeIndex;
      if(index < 0) {
        Assets.screenManager.audiomanager.PlaySound("clickerror");
        Assets.screenManager.AddScreen(new Popup("NO AVAILABLE BARRICADES", "All barricades have been placed. Click on a placed barricade to remove it."));
        return;
      }
      if(PlacementCheck(x, y) == false) {
        Assets.screenManager.audiomanager.PlaySound("clickerror");
        Assets.screenManager.AddScreen(new Popup("INVALID POSITION", "Barricades cannot completely block city entryways due to risk of Harmonic Zed Implosion. (See: Kimel, S.G. and others. Project Pathways. Monteragua D.C.: N.A. Government Printing Office, 1926.)\n\nFind a new position or remove an existing barricade."));
        return;
      }

      barricades[index].PlaceBarricade(x, y, OwnerBox.OwnerCity.gameworld);
      Assets.screenManager.particlemanager.DoSmokeRing(x * Constants.TILESIZE, y * Constants.TILESIZE, 1f);

      if(playSound) {
        Assets.screenManager.audiomanager.PlaySound("mineplace");
      }
    }

    private void DisplaceCivilians(int x, int y) {
      // get the full list of ok starting positions
      Point[] goodStarts = GenerateBorderPoints();
      if(OwnerBox.OwnerCity.gameworld.persontile[x, y].maxIndex > 0) {
        for(int i = 0; i < OwnerBox.OwnerCity.gameworld.persontile[x, y].characterIndex.Length; i++) {
          int index = OwnerBox.OwnerCity.gameworld.persontile[x, y].characterIndex[i];
          Point startPoint = goodStarts[Helpers.RandInt(0, goodStarts.Length)];
          OwnerBox.OwnerCity.gameworld.persons[index].SetPosition(startPoint.X, startPoint.Y);
          OwnerBox.OwnerCity.gameworld.persons[index].DoRandomWander(OwnerBox.OwnerCity.gameworld);
        }
      }
    }

    /// <summary>
    /// Returns the first pool point with the smallest squared distance to (x, y); squared distances
    /// keep the comparison in integers without a square root.
    /// </summary>
    private Point GetNearestPoint(Point[] pointPool, int x, int y) {
      int index = 0;
      int d = Int32.MaxValue;
      for(int i = 0; i < pointPool.Length; i++) {
        int thisD = Helpers.GetDistanceSquared(x, y, pointPool[i].X, pointPool[i].Y);
        if(thisD < d) {
          index = i;
          d = thisD;
        }
      }
      return pointPool[index];
    }

    /// <summary>
    /// Marks the tile in the world and runs CheckPath from the border points to the map center. On
    /// failure the mark is undone and false is returned; on success the mark stays for the
    /// barricade that PlaceBarricade puts there next.
    /// </summary>
    private bool PlacementCheck(int x, int y) {
      Point[] starts = GenerateBorderPoints();
      Point targ = GetMapCenter(OwnerBox.OwnerCity.gameworld);
      OwnerBox.OwnerCity.gameworld.MarkPosition(x, y, true); // previsualize that a mine has been placed
      if(this.CheckPath(starts, targ) == false) {
        OwnerBox.OwnerCity.gameworld.MarkPosition(x, y, false); // unmark the tile again
        return false;
      }
      return true;
    }

    /// <summary>
    /// Counts inactive slots among the first maxBarricade; this count drives the button counter and
    /// the selector tint.
    /// </summary>
    private int GetFreeBarricadeCount {
      get {
        int count = 0;
        for(int i = 0; i < maxBarricade; i++) {
          if(barricades[i].isactive) {
            continue;
          }
          count++;
        }
        return count;
      }
    }

    /// <summary>
    /// Returns the first inactive slot index, or -1 when all slots are placed.
    /// </summary>
    private int GetFreeBarricadeIndex {
      get {
        for(int i = 0; i < maxBarricade; i++) {
          if(barricades[i].isactive) {
            continue;
          }
          return i;
        }
        return -1;
      }
    }

    public override void DrawButtonIcon(float offset) {
      // don't bother with "is innactive" opacity setting
      if(GetFreeBarricadeCount <= 0) {
        DrawButtonPlacedIcon(PositionX, PositionY, offset);
      } else {
        DrawButtonUnplacedIcon();
      }
      SFML.Graphics.Color color = this.IsActive ? new SFML.Graphics.Color(255, 255, 255) : new SFML.Graphics.Color(0, 0, 0);
      Assets.screenManager.drawmanager.Draw(Sprites.Barricade.icon, new SFML.Graphics.Vector2(PositionX, PositionY + offset), color, 0f, 1f);
      this.DrawButtonAmmoCounter(PositionX, PositionY + offset, "" + GetFreeBarricadeCount);
    }

    private void DrawButtonAmmoCounter(float baseX, float baseY, string text) {
      // suppress if we're not in the preparation stage
      if(OwnerBox.OwnerCity.cityState != CityScape.CityScapeState.planning) {
        return;
      }

      SFML.Graphics.Color color1 = this.IsActive ? new SFML.Graphics.Color(255, 255, 255) : new SFML.Graphics.Color(0, 0, 0);
      SFML.Graphics.Color color2 = this.IsActive ? new SFML.Graphics.Color(0, 0, 0) : new SFML.Graphics.Color(255, 255, 255);

      // The badge sits 38 units right and 14 up from the button base.
      SFML.Graphics.Vector2 basePos = new Vector2(baseX + 38, baseY - 14f);
      Assets.screenManager.drawmanager.Draw(Sprites.menu.circle24, basePos, color2, 0f, 1.15f);
      Assets.screenManager.drawmanager.Draw(Sprites.menu.circle24, basePos, color1, 0f, 1f);
      Assets.screenManager.drawmanager.DrawString(Assets.Fonts.accid027, text, basePos + new SFML.Graphics.Vector2(0, -4f), color2, 0f, TextAlign.CenterCenter, 0.75f);
    }

    public override void DrawMouseCursor(float elapsedTime) {
      // no affect
    }

    /// <summary>
    /// Draws 2d graphics to the screen.
    /// </summary>
    public override void Draw(float elapsedTime) {
      // The selector draws first. In planning with this mode active, the help line offers removal
      // when a barricade is under the cursor and placement otherwise; with no free slot it returns
      // before either line is drawn.
      this.DrawSelector();
      if (OwnerBox.OwnerCity.cityState == CityScape.CityScapeState.planning) {
        if (this.IsActive) {
          int i = GetFreeBarricadeIndex;
          if(i < 0) {
            return;
          }
          if(cursorSpot != null) {
            int index = CheckBarricadePosition(cursorSpot.X, cursorSpot.Y);
            if(index >= 0) { // there is a barricade her
              Assets.screenManager.drawmanager.DrawHelpline("Left-click to remove barricade", ActivateTransition);
              return;
            }
          }
          Assets.screenManager.drawmanager.DrawHelpline("Left-click to place barricade", ActivateTransition);
        }
      }
    }

    private void DrawRadius() {
      if (OwnerBox.OwnerCity.cityState != CityScape.CityScapeState.planning) {
        return;
      }
      if(this.IsActive == false) {
        return;
      }
      if(cursorSpot == null) {
        return;
      }

      // Scale is the on-screen width of three tiles divided by 64, so the ring follows camera
      // zoom; if three tiles span 96 screen units the scale is 1.5. The ring spins with
      // Constants.worldTimer and draws additively.
      SFML.Graphics.Vector2 first = Helpers.GetCoordsFromWorld(cursorSpot.X * Constants.TILESIZE, cursorSpot.Y * Constants.TILESIZE);
      SFML.Graphics.Vector2 second = Helpers.GetCoordsFromWorld((cursorSpot.X + 3) * Constants.TILESIZE, cursorSpot.Y * Constants.TILESIZE);
      float first_to_second = Math.Abs(first.X - second.X);
      float scale = first_to_second / (float)64;

      Color possibleColor = new SFML.Graphics.Color(255, 110, 0);
      Assets.screenManager.drawmanager.Draw(Sprites.menu.damageCircle, first, possibleColor, Constants.worldTimer * -0.5f, scale, BlendMode.Add);
    }

    public override void Draw3D() {
      // Calls Draw on every slot, active or not, then draws the forbidden-tile overlay.
      for(int i = 0; i < barricades.Length; i++) {
        barricades[i].Draw();
      }
      this.DrawAvailableSpots();
    }

    private void DrawAvailableSpots() {
      if(this.IsActive == false) {
        return;
      }
      if(validSpots == null) {
        return;
      }
      if (OwnerBox.OwnerCity.cityState != CityScape.CityScapeState.planning) {
        return;
      }

      // In planning with this mode active, covers every tile where validSpots is false with a red,
      // tile-sized poly at height 3. Its alpha is blended between 128 and 224 by 0.5 plus
      // Helpers.Pulse(0.49f, 2f).
      for(int i = 0; i < validSpots.GetLength(0); i++) {
        for(int j = 0; j < validSpots.GetLength(1); j++) {
          if(validSpots[i, j]) { // no draw red boxes here
            continue;
          }
          Color level1 = new SFML.Graphics.Color(255, 0, 0, 128);
          Color level2 = new SFML.Graphics.Color(255, 0, 0, 224);
          SFML.Graphics.Color finalColor = Helpers.Lerp(level1, level2, 0.5f + Helpers.Pulse(0.49f, 2f));
          Assets.screenManager.drawmanager.DrawPoly(i * Constants.TILESIZE, j * Constants.TILESIZE, 3f, 0, 0, Constants.TILESIZE, Constants.TILESIZE, 0, Sprites.blank, Cardinal.north, finalColor);
        }
      }
    }

    private void DrawSelector() {
      if (this.IsActive == false) {
        return;
      }
      if (this.cursorSpot == null) {
        return;
      }

      if (OwnerBox.OwnerCity.cityState != CityScape.CityScapeState.planning) {
        return;
      }

      if (Helpers.MouseOnControlBar(PlayerIndex)) {
        return;
      }
      // Skipped when a barricade already sits under the cursor, where Draw shows the remove hint
      // instead.
      int index = CheckBarricadePosition(cursorSpot.X, cursorSpot.Y);
      if(index >= 0) { // there is a barricade her
        return;
      }
      Color c = Color.White;
      // Turns red when no slots are free.
      if(GetFreeBarricadeCount <= 0) {
        c = new SFML.Graphics.Color(255, 60, 60);
      }

      // Blinks: it draws only while (int)(worldTimer * 5) is even, so it alternates every 0.2 of
      // worldTimer, and DrawRadius is still called on hidden frames.
      if((int)(Constants.worldTimer * 5f) % 2 == 0) {
        float scale = 1f;
        SFML.Graphics.Vector2 pos = Helpers.GetCoordsFromWorld(cursorSpot.X * Constants.TILESIZE, cursorSpot.Y * Constants.TILESIZE);
        Assets.screenManager.drawmanager.Draw(Sprites.Barricade.selector, pos, c, 0f, scale, SFML.Graphics.BlendMode.Add);
      }
      DrawRadius();
    }
  }
}
