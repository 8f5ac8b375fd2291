/*
 * Runs the player's artillery: a fixed pool of Bomb objects, a shot limit per reload, a reload
 * timer, and the BombCannon that animates each shot. PlayerBombRequest spends one shot and claims
 * free pooled bombs. It gives each bomb random impact points, queues falling display shells for
 * them, and switches to reloading once the limit is reached. Update runs the reload countdown and
 * then every pooled bomb, and each bomb calls BombDetonated back so the cannon re-aims. BombCannon
 * has its own Update, fed the bomb array and the reload flag, and turns toward the bomb closest to
 * exploding.
 */
using System;

using SFML.Graphics;

namespace TalnoNo {
    class BombManager{
      /// <summary>
      /// Pool size. More bombs armed or barraging at once than this leaves SpawnBomb with no free
      /// slot.
      /// </summary>
      private const int TOTALMAXBOMBS = 64;

      private DisplayBombManager _displayBombManager;

      // Stats
      float _statFuseTime = 5f;
      float _statReloadTime = 6f;
      int _statBarrageAmount = 1;
      /// <summary>
      /// Largest tile offset of each impact point from the cursor on each axis.
      /// </summary>
      int _deviation = 2;

      enum BombManagerState{
        placing,
        reloading // which is just a blank timer for now
      }

      BombManagerState _bombManagerState;

      private Bomb[] _bombs;

      /// <summary>
      /// Shots allowed per reload cycle, separate from the pool size. One request with an amount
      /// above one still counts as one shot.
      /// </summary>
      int _maxBombs = 1;

      public bool isReloading{
        get{
          return _bombManagerState == BombManagerState.reloading;
        }
      }

      public int MaxBombs{
        get{
          return _maxBombs;
        }
      }

      public Bomb[] allbombs{
        get{
          return _bombs;
        }
      }

      // reload timer
      float _reloadTimer = 0f;

      public float ReloadTimer{
        get{
          return _reloadTimer;
        }
      }

      /// <summary>
      /// Shots taken in this cycle. Reset and the end of reloading set it back to 0.
      /// </summary>
      int _bombIndex = 0;

      // cannon
      BombCannon _bombCannon;

      public BombManager(EventHandler<GenericArgs> killEvent, BombCannon cannon){
        _displayBombManager = new DisplayBombManager();

        _bombCannon = cannon;

        // create an arry of bombs
        _bombs = new Bomb[TOTALMAXBOMBS];
        for(var i = 0; i < _bombs.Length; i++){
          _bombs[i] = new Bomb(killEvent);
        }

        SetMaxBombs(_maxBombs);
      }

      /// <summary>
      /// Returns every pooled bomb to ready and re-enables placing. _reloadTimer is left as it is,
      /// and placing mode never reads it before ActivateReloadMode sets it to 1.
      /// </summary>
      public void Reset(){
        for(var i = 0; i < _bombs.Length; i++){
          _bombs[i].Reset();
        }

        _bombIndex = 0;
        _bombManagerState = BombManagerState.placing;
        _displayBombManager.Reset();
      }

      public void SetStats(float reload, float fuse, int barrageLevel, int Deviation){
        _statFuseTime = fuse;
        _statReloadTime = reload;

        // Out-of-range levels are clamped to the table. A level past the end uses the last
        // BARRAGEAMOUNTS entry, and a negative one uses the first.
        int barlevel = Helpers.Clamp(barrageLevel, 0f, Constants.BARRAGEAMOUNTS.Length - 1);
        _statBarrageAmount = Constants.BARRAGEAMOUNTS[barlevel];
        _deviation = Deviation;
      }

      public void SetMaxBombs(int amount){
        _maxBombs = amount;
      }

      /// <summary>
      /// Called each frame. The reload check runs before the bombs update. bldCenter is divided by
      /// TILESIZE to place the message on a tile.
      /// </summary>
      public void Update(float elapsedTime, float gameTime, World world, GameMessageManager gameMessageManager, Point bldCenter){
        _displayBombManager.Update(gameTime);

        if(_bombManagerState == BombManagerState.reloading){
          // Counts down from 1 to 0 over _statReloadTime of game time. At 0 the shot counter
          // refills by resetting _bombIndex.
          _reloadTimer = Helpers.Clamp(_reloadTimer - Helpers.GetDelta(gameTime, _statReloadTime), 0f, 1f);
          if(_reloadTimer <= 0f){
            Assets.screenManager.audiomanager.PlaySound("reloaddone", Helpers.RandFloat(0.95f, 1.05f));
            _bombIndex = 0;
            ActivatePlacingMode();

            if(bldCenter != null){
              gameMessageManager.AddMessage(new string[]{"RELOAD", "COMPLETE"}, bldCenter.X / Constants.TILESIZE, bldCenter.Y / Constants.TILESIZE, Color.White);
            }
            
          }
        }

        // update all bombs
        for(var i = 0; i < _bombs.Length; i++){
          // Every one of the 64 bombs is updated; inactive ones return at once.
          _bombs[i].Update(elapsedTime, gameTime, world, this);
        }
      }

      // for any systems that need to know a bomb detonated
      public void BombDetonated(){
        // A manager built with a null cannon skips cannon updates here and in SpawnBomb.
        if(_bombCannon == null){return;}

        _bombCannon.ShouldUpdateAimData();
      }

      private int GetActiveBombs{
        get{
          return _bombIndex;
        }
      }

      public int GetAvailableBombs{
        get{
          return _maxBombs - _bombIndex;
        }
      }

      // mouse position comes from outside
      // returns false if couldn't process the bomb
      public bool PlayerBombRequest(int cursorX, int cursorY){
        return PlayerBombRequest(cursorX, cursorY, 1);
      }

      // creates multiple bombs
      public bool PlayerBombRequest(int cursorX, int cursorY, int amount){
        // before everything, check the bomb mode
        if(_bombManagerState != BombManagerState.placing || GetActiveBombs >= _maxBombs){return false;}

        // The guard checks only the state and the shot count. If the pool runs out, SpawnBomb's
        // false result is ignored and the shot is still counted.
        for(int i = 0; i < amount; i++){
          SpawnBomb(cursorX, cursorY);
        }

        _bombIndex++;

        // if that was the last bomb, activate reload mode
        if(GetActiveBombs >= _maxBombs){
          // With _maxBombs at 3, the third request reaches the limit here and starts reloading at
          // once.
          ActivateReloadMode();
        }

        return true;
      }

      public void ActivateReloadMode(){
        Assets.screenManager.audiomanager.PlaySound("artyreload");

        _bombManagerState = BombManagerState.reloading;
        // Update counts reload progress down from 1 to 0.
        _reloadTimer = 1f;
      }

      // places the bombs
      private void ActivatePlacingMode(){
        _bombManagerState = BombManagerState.placing;
      }

      /// <summary>
      /// Claims the lowest-index ready bomb. It returns false with nothing placed when all 64 are
      /// armed or barraging.
      /// </summary>
      private bool SpawnBomb(int cursorX, int cursorY){
        var index = findAvailableBomb();
        if(index < 0){return false;}

        // generate a points array of barrage points
        var impactPoints = GenerateImpactPoints(_statBarrageAmount, cursorX, cursorY);

        // place the bomb
        _bombs[index].PlaceBomb(cursorX, cursorY, _statFuseTime, impactPoints);

        // add in display bombs for the ground targets (the barrage amount -1)
        for(var i = 0; i < impactPoints.Length - 1; i++){
          // Impact i lands about i barrage gaps after the fuse ends, so the shell's time is that
          // moment minus Constants.GAME_DISPLAYBOMB_FALLTIME. With a fuse of 5 and i = 2, that is
          // 5 + 2 × GAME_BARRAGEGAP minus the fall time. The last point gets no shell because Bomb
          // never explodes it.
          float fallTime = _statFuseTime + (i * Constants.GAME_BARRAGEGAP) - Constants.GAME_DISPLAYBOMB_FALLTIME;
          _displayBombManager.AddDisplayBomb(impactPoints[i].X, impactPoints[i].Y, fallTime );
        }

        // tell the cannon to update its think time
        if(_bombCannon != null){
          _bombCannon.ShouldUpdateAimData();
        }

        return true;
      }

      // calculate spots for the bombardment to bounce across
      private Point[] GenerateImpactPoints(int amount, int cursorX, int cursorY){
        // Each point lies within _deviation tiles of the cursor on both axes. The extra slot is
        // the one Bomb.Detonate uses only to retire the bomb.
        var points = new Point[amount + 1]; // 1 extra for the final strike
        for(var i = 0; i < points.Length; i++){
          points[i] = new Point(
            cursorX + Helpers.RandInt(-_deviation, _deviation), 
            cursorY + Helpers.RandInt(-_deviation, _deviation)
          );
        }

        return points;
      }

      // next available bomb
      private int findAvailableBomb(){
        for(var i = 0; i < _bombs.Length; i++){
          if(_bombs[i].isReady){
            return i;
          }
        }

        // no bomb
        return -1;
      }

      public void Draw(){
        for(var i = 0; i < _bombs.Length; i++){
          _bombs[i].Draw();
        }
      }

      public void Draw3D(){
        _displayBombManager.Draw3D();
      }
    }

    /// <summary>
    /// A visual cannon that turns toward the armed bomb closest to detonating and fires FIREDELAY
    /// before its fuse ends. Beacons at the building corners shift from green to red while
    /// reloading.
    /// </summary>
    class BombCannon{
      enum CannonState{
        ready,
        aiming,
        spent
      }

      /// <summary>
      /// Lead time of the shot before detonation, and also how long the beacons take to fade back
      /// after reloading.
      /// </summary>
      private const float FIREDELAY = 0.3f;

      CannonState _cannonState;

      /// <summary>
      /// Seconds until the targeted fuse ends. _thinkTransition runs from 0 to 1 over this time,
      /// and reaching 1 ends the aim.
      /// </summary>
      float _thinkTime = 0f;
      float _thinkTransition = 1f;

      /// <summary>
      /// _thinkTime minus FIREDELAY, at least 0.1. The turn runs over this time and the shot fires
      /// when it completes.
      /// </summary>
      float _adjustedThinkTime = 0f;
      float _adjustedThinkTransition = 1f;

      float _startAngle;
      float _targetAngle;
      float _currentAngle;

      float _feetAngleOffset;

      float _positionX;
      float _positionY;
      float _positionZ;

      /// <summary>
      /// Consumed by the next Update, so several requests in one frame cause one re-aim.
      /// </summary>
      bool _shouldUpdateAim = false;

      Point[] _beaconPositions;

      // flashing anim stuff
      float _reloadTransition;

      bool _hasFired = false;

      public BombCannon(){
      }

      // called when the cannon goes into battle
      public void SetPosition(float x, float y, float z){
        _positionX = x;
        _positionY = y;
        _positionZ = z;
      }

      /// <summary>
      /// Reads _positionX and _positionY, so SetPosition must be called first.
      /// </summary>
      public void SetBuilding(int width, int height){
        _beaconPositions = Helpers.GetBuildingCorners(width, height, (int)_positionX, (int)_positionY, 24);
      }

      public void DoVictoryCleanup(){
        _cannonState = CannonState.spent;
      }

      public void SetAngleOffset(){
        _feetAngleOffset = Helpers.RandFloat(-6, 6);
        float startAngle = Helpers.RandFloat(-0.5f, 0.5f);
        _currentAngle = startAngle;
        _targetAngle = startAngle;
        _startAngle = startAngle;
      }
      

      public void ShouldUpdateAimData(){
        _shouldUpdateAim = true;
      }

      /// <summary>
      /// Update clears _shouldUpdateAim before calling this. A request that arrives mid-aim is
      /// therefore dropped, not retried.
      /// </summary>
      private void UpdateAimData(Bomb[] bombs){
        // can't reset think unless the think is done
        if(_thinkTransition < 1f){return;}

        // get the bomb with the nearest timer
        float highestTransition = -1;
        int chosenBombIndex = -1;
        for(var i = 0; i < bombs.Length; i++){
          // if bomb isn't active, continue
          if(!bombs[i].IsActive){continue;}
          // skip bombs whose fuse has already run out
          if(bombs[i].bombstate != Bomb.BombState.tickingDown){continue;}
          // The highest TimeTransition is the largest share of fuse used. That equals the least
          // time left only when fuses match.
          if(bombs[i].TimeTransition > highestTransition){
            highestTransition = bombs[i].TimeTransition;
            chosenBombIndex = i;
          }
        }

        // reset cannon display when there's no shells in the point
        if(chosenBombIndex < 0){
          _cannonState = CannonState.ready;
          return;
        }

        _thinkTransition = 0f;
        // Time left is TimerAmount × (1 − TimeTransition). A fuse of 5 at 0.4 gives 3, and the
        // turn below then lasts 2.7.
        _thinkTime = bombs[chosenBombIndex].TimerAmount - Helpers.Lerp(0f, bombs[chosenBombIndex].TimerAmount, bombs[chosenBombIndex].TimeTransition);


        _adjustedThinkTransition = 0f;
        _adjustedThinkTime = Math.Max(_thinkTime - FIREDELAY, 0.1f);

        _targetAngle = Helpers.GetVectorAngle(new Vector2(_positionX, _positionY), new Vector2(bombs[chosenBombIndex].TileX * Constants.TILESIZE, bombs[chosenBombIndex].TileY * Constants.TILESIZE)); 
        // The new turn starts from wherever the barrel points now.
        _startAngle = _currentAngle;

        _hasFired = false;

        _cannonState = CannonState.aiming;
      }

      /// <summary>
      /// Transitions advance and CannonThink runs before the aim refresh, so a new target's first
      /// turn step comes on the next call.
      /// </summary>
      public void Update(float gameTime, Bomb[] bombs, bool isReloading){
        _adjustedThinkTransition = Helpers.Clamp(_adjustedThinkTransition + Helpers.GetDelta(gameTime, _adjustedThinkTime));
        _thinkTransition = Helpers.Clamp(_thinkTransition + Helpers.GetDelta(gameTime, _thinkTime));

        CannonThink();

        if(_shouldUpdateAim){
          _shouldUpdateAim = false;
          UpdateAimData(bombs);
        }

        // main beacon intensity
        if(isReloading){
          _reloadTransition = Helpers.Clamp(_reloadTransition + Helpers.GetDelta(gameTime, 0.5f));
        }
        else{
          // fadeout time
          _reloadTransition = Helpers.Clamp(_reloadTransition - Helpers.GetDelta(gameTime, BombCannon.FIREDELAY));
        }
      }



      private void CannonThink(){
        if(_cannonState != CannonState.aiming){return;}

        float transition = Helpers.smoothstep(_adjustedThinkTransition);
        // smoothstep eases the turn in and out.
        _currentAngle = Helpers.TurnToFaceTransition(_startAngle, _targetAngle, transition);

        if(_adjustedThinkTransition >= 1f){
          // _hasFired keeps this to one shot per aim while _adjustedThinkTransition stays at 1.
          FireCannon();
        }

        if(_thinkTransition >= 1f){
            // Spent leaves the barrel at its last angle until the next aim or SetAngleOffset.
            _cannonState = CannonState.spent;
          }
      }

      private void FireCannon(){
        if(_hasFired){return;}

        _hasFired = true;
        Assets.screenManager.audiomanager.PlaySound("artyfire");
        // activate effects
        Assets.screenManager.particlemanager.DoArtilleryRing(_positionX, _positionY, _positionZ + 2);
        Assets.screenManager.particlemanager.DoArtilleryCannon(_positionX, _positionY, _positionZ + 2, _currentAngle);

       
      }

      

      public void Draw(bool isPlaced){
        // if it's placed, stop it from wobbling
        float wobbleAmount = 0f;
        float wobbleAngle = 0f;
        if(!isPlaced){
          wobbleAmount += Helpers.Pulse(8, 4);
          wobbleAngle += Helpers.Pulse(0.1f, 2);
        }
        

        // the cannon body
        Assets.screenManager.drawmanager.DrawPoly(
          _positionX,
          _positionY + wobbleAmount,
          _positionZ + 1,
          0, 0, 
          96, 96, 
          wobbleAngle + _feetAngleOffset,
          Sprites.bomb.feet,
          Cardinal.north,
          Color.White
        );

        Assets.screenManager.drawmanager.DrawPoly(
          _positionX,
          _positionY + wobbleAmount,
          _positionZ + 4,
          -32, 0, 
          128, 64, 
          wobbleAngle + _currentAngle,
          Sprites.bomb.cannon,
          Cardinal.north,
          Color.White
        );

        // the cannon beacons
        DrawBeacons();
      }

      private void DrawBeacons(){
        if(_beaconPositions == null){return;}

        // _reloadTransition blends green toward red. It rises over 0.5 while reloading and falls
        // over FIREDELAY afterwards.
        var cannonlightColor = Helpers.Lerp(Color.Green, new Color(255, 60, 60), _reloadTransition);

        var glowcolor = cannonlightColor;
        glowcolor.A = 96;

        int glowmin = (int)Helpers.Lerp(48f, 96f, 0.5f + Helpers.Pulse(0.49f, 8));
        // Glow size grows from the pulsing minimum toward 224 as reloading goes on.
        int glowamount = (int)Helpers.Lerp(glowmin, 224f, _reloadTransition);

        // inital backing glow
        for(var i = 0; i < _beaconPositions.Length; i++){
          // Each beacon is layered by depth: grey base at +1, glow at +2, colored light at +3.
          Assets.screenManager.drawmanager.DrawPoly(
            _beaconPositions[i].X,
            _beaconPositions[i].Y,
            _positionZ + 1,
            0, 0,
            20, 20,
            0f,
            Sprites.bomb.beacon,
            Cardinal.north,
            new Color(128, 128, 128)
          );

          Assets.screenManager.drawmanager.DrawPoly(
            _beaconPositions[i].X,
            _beaconPositions[i].Y,
            _positionZ + 3,
            0, 0,
            20, 20,
            0f,
            Sprites.bomb.beaconlight,
            Cardinal.north,
            cannonlightColor
          );

          Assets.screenManager.drawmanager.DrawPoly(
            _beaconPositions[i].X,
            _beaconPositions[i].Y,
            _positionZ + 2,
            0, 0,
            glowamount, 
            glowamount,
            0f,
            Sprites.particles.glow16,
            Cardinal.north,
            glowcolor
          );
        }
      }

      
    }
}
