/*
 * Runs ambient bird flocks across the map. BirdManager owns a fixed pool of 128 Bird objects;
 * while active, it counts down a random 4-to-9 timer in Update and then spawns a V-shaped squad
 * into free slots. Kill only stops further spawning, so birds already in flight finish. Each Bird
 * moves in a straight line from startPos to targetPos as moveTransition climbs to 1, adds
 * Helpers.Pulse sway, cycles five sprite frames and fades in and out near the ends, then frees its
 * slot. Netbook mode suppresses both spawning and drawing.
 */
using System;
using SFML.Graphics;
using SFML.Window;

namespace TalnoNo {
  class Bird {
    /// <summary>
    /// Fixed draw height passed to DrawPoly for every bird.
    /// </summary>
    private const int POSITIONZ = 900;
    /// <summary>
    /// Bounds for each bird's random frame duration, which is chosen once per Bird.
    /// </summary>
    private const float MINFRAMETIME = 0.07f;
    private const float MAXFRAMETIME = 0.1f;

    public bool active;
    public int size;
    private float frameTime;
    public float moveSpeed;
    public SFML.Graphics.Color color;
    public float rotation;
    public float swayXdistance;
    public float swayYdistance;
    public float swayXspeed;
    public float swayYspeed;
    public float moveTransition;
    public Vector2 startPos;
    public Vector2 targetPos;

    private float frameTimer;
    private SpriteData[] frames;
    private int curFrame;

    public Bird() {
      this.frames = new SpriteData[] { Sprites.Bird.bird1, Sprites.Bird.bird2, Sprites.Bird.bird3,
        Sprites.Bird.bird4, Sprites.Bird.bird5 };
      // A random start frame and frame duration keep birds of one squad from flapping in step.
      curFrame = Helpers.RandInt(0, frames.Length);
      frameTime = Helpers.RandFloat(MINFRAMETIME, MAXFRAMETIME);
    }

    public void Update(float elapsedTime) {
      if (!active) {
        return;
      }
      // moveTransition runs from 0 to 1 over moveSpeed through Helpers.Transition; reaching 1
      // frees the slot for GetFreeIndex.
      this.moveTransition = Helpers.Transition(elapsedTime, moveTransition, moveSpeed);
      if (moveTransition >= 1f) {
        this.active = false;
      }

      // frameTimer works the same way over frameTime, and curFrame wraps to 0 after the last
      // frame.
      frameTimer = Helpers.Transition(elapsedTime, frameTimer, frameTime);
      if (frameTimer >= 1f) {
        frameTimer = 0f;
        curFrame += 1;
        if (curFrame > frames.Length - 1) {
          curFrame = 0;
        }
      }
    }

    public void Draw() {
      if (!this.active) {
        return;
      }
      // Position is the straight-line blend of start and target plus independent X and Y sway.
      Vector2 pos = Helpers.Lerp(startPos, targetPos, moveTransition);
      pos.X += Helpers.Pulse(swayXdistance, swayXspeed);
      pos.Y += Helpers.Pulse(swayYdistance, swayYspeed);

      int curFrame = this.curFrame;
      curFrame = Helpers.Clamp(curFrame, 0f, frames.Length - 1);
      Assets.screenManager.drawmanager.DrawPoly(pos.X, pos.Y, POSITIONZ, 0, 0, size, size, rotation, frames[curFrame], Cardinal.north, this.GetColor());
    }

    /// <summary>
    /// Alpha fades in over the first 15% of the flight and out over the last 15%. For example,
    /// moveTransition 0.075 gives pos 0.5 and half opacity, and so does 0.925; in between, the
    /// stored colour is returned unchanged.
    /// </summary>
    private Color GetColor() {
      float lerp = 1f;

      float pos = moveTransition;
      float fadeIn = 0.15f;
      if (moveTransition < fadeIn) {
        float multiply = 1f / fadeIn;
        pos = moveTransition * multiply;
        lerp = Helpers.Lerp(0f, 1f, pos);
      }

      float fadeOut = 0.85f;
      if (moveTransition > fadeOut) {
        pos = moveTransition - fadeOut;
        float multiply = 1f / (1f - fadeOut);
        pos *= multiply;
        lerp = Helpers.Lerp(1f, 0f, pos);
      }

      if (lerp >= 1f) {
        return this.color;
      }
      // Blends from a copy of the colour with alpha 0.
      return Helpers.Lerp(new SFML.Graphics.Color(color.R, color.G, color.B, 0), this.color, lerp);
    }
  }

  public class BirdManager {
    private const int MAXBIRDS = 128;
    private const float MINWAVETIME = 4f;
    private const float MAXWAVETIME = 9f;
    private Bird[] birdArray;

    private int centerX;
    private int centerY;
    private float waveTimer;
    /// <summary>
    /// Cleared by Kill. It only stops new squads; Update still moves existing birds.
    /// </summary>
    private bool active = true;

    /// <summary>
    /// Creates a flock of birds that fly around
    /// </summary>
    /// <param name="centerx">the center location of the map</param>
    /// <param name="centery">the center location of the map</param>
    public BirdManager(int centerx, int centery) {
      this.centerX = centerx;
      this.centerY = centery;
      birdArray = new Bird[MAXBIRDS];
      for (int i = 0; i < birdArray.Length; i++) {
        birdArray[i] = new Bird();
      }
    }

    public void Kill() {
      this.active = false;
    }

    public void Update(float elapsedTime) {
      for (int i = 0; i < birdArray.Length; i++) {
        birdArray[i].Update(elapsedTime);
      }
      if (active) {
        // waveTimer starts at 0, so the first squad spawns on the first active Update.
        this.waveTimer -= elapsedTime;
        if (waveTimer <= 0f) {
          waveTimer = Helpers.RandFloat(MINWAVETIME, MAXWAVETIME);
          this.SpawnSquad();
        }
      }
    }

    private void SpawnSquad() {
      if(Constants.optionsData.isNetbookMode) {
        return; 
      }
      Vector2 startPos = new Vector2(centerX, centerY);
      // The start point is the center offset by centerX along an angle between -1.57 and -0.1
      // radians.
      startPos += Helpers.GetAngledVector(centerX, Helpers.RandFloat(-0.1f, -1.57f));
      int birdCount = Helpers.RandInt(7, 16);
      
      // Each bird travels 2.1 times centerX along a heading of 2.355 radians, about 3π/4, varied
      // by up to 0.4 either way.
      int targDistance = (int)((float)centerX * 2.1f); // how far the flock flies across the map
      float radians = 2.355f + Helpers.RandFloat(-0.4f, 0.4f);
      float speed = Helpers.RandFloat(20f, 40f);
      float arrowRot = Helpers.RandFloat(0.5f, 1f);
      // get group-level alterations
      float xfillRand = Helpers.RandFloat(0f, 1f);
      int size = (int)Helpers.Lerp(32f, 64f, xfillRand);
      float spacing = Helpers.Lerp(20f, 40f, xfillRand);
      for(int i = 0; i < birdCount; i++) {
        int index = GetFreeIndex();
        // Ends the squad early when the pool is full; birds already set up still fly.
        if (index < 0) {
          return;
        }
        Vector2 pos = startPos;
        // The first birdCount/2 birds step out along one arm of the V, angled with +arrowRot, and
        // the rest along the other arm with -arrowRot. With 9 birds, i 0 to 3 sit 0 to 3 spacings
        // out.
        if (i < birdCount/2) {
          pos.Y += (float)Math.Sin(radians + arrowRot + 1.57f) * (i * spacing);
          pos.X += (float)Math.Cos(radians + arrowRot - 1.57f) * (i * spacing);
        }
        else {
          // The second arm counts from 1, so with 9 birds, i 4 to 8 sit 1 to 5 spacings out rather
          // than on the leader.
          int j = 1 + i - (birdCount / 2);
          pos.Y += (float)Math.Sin(radians - arrowRot + 1.57f) * (j * spacing);
          pos.X += (float)Math.Cos(radians - arrowRot - 1.57f) * (j * spacing);
        }   
        // All birds in the squad share speed, size and heading. Start and target get independent
        // jitter of up to 20 each way, and each bird gets its own colour and sway.
        birdArray[index].active = true;
        birdArray[index].size = size;
        birdArray[index].moveSpeed = speed;
        birdArray[index].moveTransition = 0f;
        birdArray[index].startPos = pos;
        birdArray[index].startPos.X += Helpers.RandFloat(-20f, 20f);
        birdArray[index].startPos.Y += Helpers.RandFloat(-20f, 20f);
        birdArray[index].targetPos = pos + Helpers.GetAngledVector(targDistance, radians);
        birdArray[index].targetPos.X += Helpers.RandFloat(-20f, 20f);
        birdArray[index].targetPos.Y += Helpers.RandFloat(-20f, 20f);
        birdArray[index].color = this.GetWingColor();
        birdArray[index].rotation = radians;
        birdArray[index].swayXdistance = Helpers.RandFloat(-20f, 20f);
        birdArray[index].swayXspeed = Helpers.RandFloat(1f, 4f);
        birdArray[index].swayYdistance = Helpers.RandFloat(-20f, 20f);
        birdArray[index].swayYspeed = Helpers.RandFloat(1f, 4f);
      }
    }

    private int GetFreeIndex() {
      for (int i = 0; i < birdArray.Length; i++) {
        if (birdArray[i].active) {
          continue;
        }
        return i;
      }
      return -1;
    }

    private Color GetWingColor() {
      // Maps a draw from RandInt(0, 4) to a colour; any value other than 0, 1 or 2 gives
      // grey-green.
      int x = Helpers.RandInt(0, 4);
      if (x == 0) {
        return new Color(0, 0, 0); // black
      }
      if (x == 1) {
        return new Color(80, 50, 0); // brown
      }
      if (x == 2) {
        return new Color(120, 110, 90); // seagull white
      }
      return new Color(60, 80, 60); // grey-green
    }

    public void Draw3D() {
      if(Constants.optionsData.isNetbookMode) {
        return;
      }
      for (int i = 0; i < birdArray.Length; i++) {
        birdArray[i].Draw();
      }
    }
  }
}
