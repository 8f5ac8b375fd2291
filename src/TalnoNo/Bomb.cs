/*
 * Models one artillery shell through a ready, ticking and barraging cycle. PlaceBomb arms it at a
 * tile with a fuse and a list of impact points. Update runs the fuse on game time, then walks the
 * points one per barrage gap. Detonate applies each strike to the World and reports kills through
 * the event passed to the constructor. Bombs are pooled, so the ready state marks a Bomb as free
 * to reuse, and Draw renders only the fuse countdown.
 */
using System;

using SFML.Graphics;

namespace TalnoNo {
    class Bomb{
      public enum BombState{
        ready,
        tickingDown,
        barraging
      }

      // damage
      int _damage;

      // state
      BombState _bombState;

      private bool _isActive;

      int _tileX;
      int _tileY;

      /// <summary>
      /// Fuse length from PlaceBomb. It is the duration for _timeTransition while ticking, and the
      /// cannon reads it to work out the time left.
      /// </summary>
      float _timerAmount;

      // the transition for the final beacon
      float _timeTransition;
      /// <summary>
      /// Drives the arming animation of the ring and marker. It restarts only in PlaceBomb and runs
      /// on elapsedTime, not on game time.
      /// </summary>
      float _activateTransition;
      float _glowTransition; // first warning beacon glow transition
   

      // barrage
      int _barrageMax;
      /// <summary>
      /// Index of the impact point used by the next strike. Detonate increments it before checking
      /// it against _barrageMax.
      /// </summary>
      int _barrageIndex;
      Point[] _impactPoints;

      // delegates
      event EventHandler<GenericArgs> onZombiesKilled;

      
      public BombState bombstate{
        get{
          return _bombState;
        }
      }

      public bool IsActive{
        get{
          return _isActive;
        }
      }

      public bool isReady{
        get{
          return _bombState == BombState.ready;
        }
      }

      public float TimerAmount{
        get{
          return _timerAmount;
        }
      }

      public float TimeTransition{
        get{
          return _timeTransition;
        }
      }

      public int TileX{
        get{
          return _tileX;
        }
      }

      public int TileY{
        get{
          return _tileY;
        }
      }

      public Bomb(EventHandler<GenericArgs> killEvent){
        _damage = 15;
        onZombiesKilled = killEvent;
      }

      public void Reset(){
        _bombState = BombState.ready;
        _isActive = false;
      }

      public void PlaceBomb(int x, int y, float time, Point[] points){
        _bombState = BombState.tickingDown;
        _isActive = true;

        _tileX = x;
        _tileY = y;

        _timeTransition = 0f;
        _activateTransition = 0f;

        _timerAmount = time;

        // reset barrage stuff
        _barrageIndex = 0;
        _barrageMax = points.Length;
        _impactPoints = points;
      }

      /// <summary>
      /// Returns false only when inactive, and BombManager ignores the result. The glow and arming
      /// animations follow elapsedTime, while the fuse and barrage follow gameTime.
      /// </summary>
      public bool Update(float elapsedTime, float gameTime, World world, BombManager bombManager){
        if(!_isActive){return false;}

        // first glow
        _glowTransition = Helpers.Clamp(_glowTransition + Helpers.GetDelta(elapsedTime, 0.75f));
        // Wraps to 0 instead of holding at 1, so the warning glow loops.
        if(_glowTransition >= 1f){_glowTransition = 0f;}
        // do the inital activation anim
        if(_activateTransition < 1f){
          _activateTransition = Helpers.Clamp(_activateTransition + Helpers.GetDelta(elapsedTime, 0.4f), 0f, 1f);
        }

        if(_bombState == BombState.tickingDown){
          // Fuse progress runs from 0 to 1 over _timerAmount. At 1 the bomb starts barraging and
          // tells the manager, which flags the cannon to re-aim.
          _timeTransition = Helpers.Clamp(_timeTransition + Helpers.GetDelta(gameTime, _timerAmount), 0f, 1f);
          if(_timeTransition >= 1f){
            _bombState = BombState.barraging;
            bombManager.BombDetonated();
          }
        }
        else if(bombstate == BombState.barraging){
          // The fuse leaves _timeTransition at 1, so the first strike comes on the next Update.
          // After that it restarts from 0 and each strike waits Constants.GAME_BARRAGEGAP.
          _timeTransition = Helpers.Clamp(_timeTransition + Helpers.GetDelta(gameTime, Constants.GAME_BARRAGEGAP));
          if(_timeTransition >= 1f){
            _timeTransition = 0f;

            // The current point is read before Detonate advances the index. A false result returns
            // the bomb to the pool.
            if(!Detonate(world, _impactPoints[_barrageIndex].X, _impactPoints[_barrageIndex].Y)){
              _isActive = false;
              _bombState = BombState.ready;
            }
          }
        }

        return true;
      }

      // false to retire the bomb
      private bool Detonate(World world, int x, int y){
        // Trace with three points: the first two calls explode at points 0 and 1. The third reads
        // point 2, raises the index to 3 and returns false without exploding, so the last point
        // only adds one barrage gap before retirement.
        _barrageIndex += 1;
        if(_barrageIndex >= _barrageMax){
          return false;
        }

        // trigger the detonation stuff
        float height = 10;
        // Random deviation can push points off the map, so they are clamped to the grid before
        // indexing BuildingTiles.
        if(x < 0){x = 0;}
        if(x > world.Width - 1){x = world.Width - 1;}
        if(y < 0){y = 0;}
        if(y > world.Height - 1){y = world.Height - 1;}

        // A negative index means no building. Otherwise the effect starts 5 above the building's
        // height instead of at the default 10.
        int bldInd = world.BuildingTiles[x, y];
        if(bldInd >= 0){
          height = world.Buildings[bldInd].Height + 5;
        }

        Assets.screenManager.particlemanager.DoBombExplosion(x * Constants.TILESIZE, y * Constants.TILESIZE, height);
        Assets.screenManager.audiomanager.PlaySound("explosion");

        // Applies _damage (15) over the 5x5 footprint and returns the kill count reported below.
        int zombiesKilled = world.Detonate(x, y, Helpers.Get5x5Footprint, _damage);

        // add in the graphic
        world.decalmanager.AddCrater(x, y);

        if(onZombiesKilled != null){
            var args = new GenericArgs();
            args.int01 = zombiesKilled;
            // Sent with a null sender; int01 holds this strike's kills, which may be zero.
            onZombiesKilled(null, args);
        }
        

        return true;
      }

      public void Draw(){
        if(!_isActive){return;}

        // draw the current bomb
        if(_bombState == BombState.tickingDown){
          var posx = _tileX * Constants.TILESIZE;
          var posy = _tileY * Constants.TILESIZE;

          Vector2 pos = Helpers.GetCoordsFromWorld(posx, posy);

          // draw the glow
          float BombGlowScale = Helpers.Lerp(1.8f, 4f, _glowTransition);
          Color BombGlowColor = Helpers.Lerp(Constants.BOMBCOLOR, Helpers.fadeColor(Constants.BOMBCOLOR), _glowTransition);
          Assets.screenManager.drawmanager.Draw(Sprites.particles.lightdonut64, pos, BombGlowColor, 0f, BombGlowScale, BlendMode.Add);

          // draw the rings
          // ground ring
          float outerSize = Helpers.PopLerp(0, 1.5f, 1.3f, _activateTransition);
          Assets.screenManager.drawmanager.Draw(Sprites.particles.lightdonut64, pos, new Color(0, 0, 0, 128 ), 0f, outerSize + 0.6f);
          Assets.screenManager.drawmanager.Draw(Sprites.bomb.cursorCircle, pos, new Color(255, 170, 0), Constants.worldTimer * -1f, outerSize);

          var angleSpot = new Vector2();
          // Starts at -1.57 radians and sweeps one full 6.28-radian turn as the fuse runs. At half
          // fuse the angle is about 1.57.
          float startAngle = -1.57f + Helpers.Lerp(0f, 6.28f, _timeTransition);
          float dist = Helpers.PopLerp(1, 50, 40, _activateTransition);
          angleSpot = pos + Helpers.GetAngledVector(dist, startAngle);

          var chargeGlow = 3f + Helpers.Pulse(1.5f, 8f);
          Assets.screenManager.drawmanager.Draw(Sprites.particles.glow16, angleSpot, new Color(255, 170, 0), 0f, chargeGlow);
          Assets.screenManager.drawmanager.Draw(Sprites.line, angleSpot, Constants.BOMBCOLOR, -startAngle, 2f, BlendMode.Add);
        }
      }


    }
}
