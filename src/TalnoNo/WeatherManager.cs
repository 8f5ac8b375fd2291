/*
 * Runs weather effects over the world: a fixed pool of falling polygons for rain or snow, a
 * looping ambient sound and, for rain, a lightning cycle of flash, thunder and camera shake.
 * Activate picks a preset that fills the stat_ fields, which HandlePolySpawning and
 * HandleLightning read on every Update. Draw3D renders the polys and the lightning bolt in world
 * space, and Draw2D adds the full-screen flash. Polys are recycled through IsActive rather than
 * allocated, so the pool size caps how many can fall at once. Netbook mode skips poly and
 * lightning updates and 3D drawing, but still adjusts the sound volume.
 */
using SFML.Window;
using SFML.Graphics;

namespace TalnoNo
{
    public class WeatherManager
    {
        /// <summary>
        /// Pool size; a spawn that finds no free slot is dropped.
        /// </summary>
        const int MAXPOLYS = 4096;

        float stat_spawnRate;
        float stat_spawnAmount;
        float stat_polySpeed1;
        float stat_polySpeed2;
        SpriteData stat_polysprite;
        Color stat_polyColor1;
        Color stat_polyColor2;
        int stat_width1;
        int stat_width2;
        int stat_height1;
        int stat_height2;
        /// <summary>
        /// Range for the pause between strikes. It stays zero until DoRain sets it, and
        /// HandleLightning does nothing while the minimum is 0 or less.
        /// </summary>
        float stat_lightningGapMin;
        float stat_lightningGapMax;

        enum LightningState
        {
            gap,
            flashing
        }
        LightningState lightningState;
        float lightningTimer;
        float lightningFlashTransition;
        float lightningTextureTransition;
        int lightningPosX;
        int lightningPosY;
        float lightningAngle;

        SFML.Audio.Sound soundCue;

        float spawnTimer;
        bool isActive;
        WeatherPoly[] weatherPolys;
        int worldWidth;
        int worldHeight;

        public WeatherManager(int width, int height)
        {
            this.worldWidth = width;
            this.worldHeight = height;
            this.weatherPolys = new WeatherPoly[MAXPOLYS];
            for (int i = 0; i < weatherPolys.Length; i++)
                weatherPolys[i] = new WeatherPoly();
        }
        public bool IsActive
        {
            get { return this.isActive; }
        }

        public void Activate(Weather weather)
        {
            // Weather.none only clears the flag; the sound loop and the falling polys are left as
            // they are.
            if (weather == Weather.none)
            {
                this.isActive = false;
                return;
            }

            this.isActive = true;

            if (weather == Weather.rain)
                DoRain();
            else if (weather == Weather.snow)
                DoSnow();
        }

        public void VictoryCleanup()
        {
            if (soundCue == null)
                return;
            if (soundCue.Status == SFML.Audio.SoundStatus.Playing)
                soundCue.Stop();
        }

        public void DoRain()
        {
            stat_spawnRate = 0.1f;
            // Rain spawns 128 polys every 0.1 time units, at speeds of 1024 to 2048 from z 2000.
            // They live roughly 1 to 2 units, so about 1250 to 2500 are active at once, inside the
            // 4096 pool.
            stat_spawnAmount = 128;
            stat_polySpeed1 = 1024f;
            stat_polySpeed2 = 2048f;
            stat_polyColor1 = Color.White;
            stat_polyColor2 = new Color(110, 200, 255);
            stat_polysprite = Sprites.Weather.rain;
            stat_width1 = 4;
            stat_width2 = 12;
            stat_height1 = 64;
            stat_height2 = 128;
            stat_lightningGapMin = 10f;
            stat_lightningGapMax = 20f;
            // The first strike comes sooner than later ones: after 5 to 10 instead of 10 to 20.
            lightningTimer = Helpers.RandFloat(5f, 10f);

            StartSoundLoop("rain");
        }

        public void DoSnow()
        {
            stat_spawnRate = 0.1f;
            // Snow falls slower than rain: a flake at speed 256 takes 2000/256, about 7.8 time
            // units, to land, and one at 1024 takes about 2.
            stat_spawnAmount = 48;
            stat_polySpeed1 = 256f;
            stat_polySpeed2 = 1024f;
            stat_polyColor1 = Color.White;
            stat_polyColor2 = new Color(192, 192, 192);
            stat_polysprite = Sprites.ringBar;
            stat_width1 = 5;
            stat_width2 = 8;
            stat_height1 = 5;
            stat_height2 = 8;

            StartSoundLoop("wind");
        }
        /// <summary>
        /// Skipped when sound is disabled. Any exception from fetching or starting the cue is
        /// swallowed, so the weather still runs without audio.
        /// </summary>
        void StartSoundLoop(string cueName)
        {
            if (Constants.soundEnabled == false)
                return;
            try
            {
                soundCue = Assets.screenManager.audiomanager.GetSound(cueName);
                soundCue.Loop = true;
                soundCue.Volume = Constants.optionsData.soundVolume * Constants.systemVolumeModifier;
                soundCue.Play();
            }
            catch { }
        }

        public void OnLostFocus()
        {
            // On focus loss the volume is set to systemVolumeModifier alone. Update sets it back
            // to soundVolume times that modifier on its next call.
            if (soundCue != null)
                if (soundCue.Status == SFML.Audio.SoundStatus.Playing)
                    soundCue.Volume = Constants.systemVolumeModifier;
        }

        public void Update(float elapsedTime, Camera camera)
        {
            if (soundCue != null)
                if (soundCue.Status == SFML.Audio.SoundStatus.Playing)
                    soundCue.Volume = Constants.optionsData.soundVolume * Constants.systemVolumeModifier;

            if (Constants.optionsData.isNetbookMode)
                return;

            // Existing polys advance before new ones spawn, so a fresh poly is not moved until the
            // next frame.
            for (int i = 0; i < this.weatherPolys.Length; i++)
                this.weatherPolys[i].Update(elapsedTime);

            HandlePolySpawning(elapsedTime);
            HandleLightning(elapsedTime, camera);
        }

        void HandleLightning(float elapsedTime, Camera camera)
        {
            if (stat_lightningGapMin <= 0)
                return;

            // Both transitions decay independently of the state machine: the texture at rate -0.6
            // and the screen flash at -0.25.
            if (lightningFlashTransition > 0f)
                lightningFlashTransition = Helpers.Transition(elapsedTime, lightningFlashTransition, -0.25f);

            if (lightningTextureTransition > 0f)
                lightningTextureTransition = Helpers.Transition(elapsedTime, lightningTextureTransition, -0.6f);

            // gap counts down to a strike; flashing counts a short 0 to 0.3 delay between the
            // flash and the thunder.
            if (lightningState == LightningState.gap)
            {
                lightningTimer -= elapsedTime;
                if (lightningTimer <= 0f)
                {
                    lightningTimer = Helpers.RandFloat(0f, 0.3f);
                    lightningFlashTransition = 1f;
                    lightningState = LightningState.flashing;

                    lightningTextureTransition = 1f;
                    int offset = 10;
                    // The bolt lands within 10 tiles of the world centre; DrawLightning multiplies
                    // by TILESIZE.
                    lightningPosX = (worldWidth / 2) + Helpers.RandInt(-offset, offset);
                    lightningPosY = (worldHeight / 2) + Helpers.RandInt(-offset, offset);
                    lightningAngle = Helpers.RandFloat(-6f, 6f);
                }
            }
            else if (lightningState == LightningState.flashing)
            {
                lightningTimer -= elapsedTime;
                if (lightningTimer <= 0f)
                {
                    camera.Shake();
                    Assets.screenManager.audiomanager.PlaySound("thunder");
                    lightningState = LightningState.gap;

                    // When RandInt returns 0, a quick follow-up strike comes after at most 0.4;
                    // otherwise the normal gap is used.
                    if (Helpers.RandInt(0, 4) == 0)
                        lightningTimer = Helpers.RandFloat(0f, 0.4f);
                    else
                        lightningTimer = Helpers.RandFloat(stat_lightningGapMin, stat_lightningGapMax);
                }
            }
        }

        void HandlePolySpawning(float elapsedTime)
        {
            if (stat_spawnRate <= 0)
                return;

            this.spawnTimer -= elapsedTime;
            // The timer is reset to the rate, not added to it, so a long frame still spawns only
            // one batch.
            if (spawnTimer <= 0f)
            {
                spawnTimer = stat_spawnRate;
                for (int i = 0; i < stat_spawnAmount; i++)
                    SpawnPoly();
            }
        }

        void SpawnPoly()
        {
            int freeIndex = GetFreeIndex();
            if (freeIndex < 0)
                return;

            // Picks a random position anywhere in the world, in pixels. Every poly starts at
            // height 2000 and falls toward 0.
            float x = Helpers.RandInt(0, worldWidth * Constants.TILESIZE);
            float y = Helpers.RandInt(0, worldHeight * Constants.TILESIZE);
            float z = 2000;
            float speed = Helpers.RandFloat(stat_polySpeed1, stat_polySpeed2);
            Color clr = Helpers.Lerp(stat_polyColor1, stat_polyColor2, Helpers.RandFloat());

            int width = Helpers.RandInt(stat_width1, stat_width2);
            int height = Helpers.RandInt(stat_height1, stat_height2);

            this.weatherPolys[freeIndex].Activate(x, y, z, speed, stat_polysprite, clr, width, height);
        }

        int GetFreeIndex()
        {
            // Linear scan for the first idle slot; returns -1 when all 4096 are in use.
            for (int i = 0; i < this.weatherPolys.Length; i++)
                if (this.weatherPolys[i].IsActive == false)
                    return i;
            return -1;
        }

        public void Draw3D()
        {
            if (Constants.optionsData.isNetbookMode)
                return;

            for (int i = 0; i < this.weatherPolys.Length; i++)
                this.weatherPolys[i].Draw3D();

            DrawLightning();
        }

        void DrawLightning()
        {
            if (lightningTextureTransition <= 0f)
                return;

            Color lightningColor = Helpers.Lerp(new Color(255, 255, 255, 0), new Color(210, 230, 255), lightningTextureTransition);
            // Two copies of the bolt texture cross at the strike point; the second is rotated by
            // 1.57, about a quarter turn, and faces south.
            Assets.screenManager.drawmanager.DrawSidePoly(lightningPosX * Constants.TILESIZE, lightningPosY * Constants.TILESIZE, 1024, 0, 0, 256, 2048, lightningAngle, Sprites.Weather.lightning, Cardinal.north, lightningColor);
            Assets.screenManager.drawmanager.DrawSidePoly(lightningPosX * Constants.TILESIZE, lightningPosY * Constants.TILESIZE, 1024, 0, 0, 768, 2048, lightningAngle + 1.57f, Sprites.Weather.lightning, Cardinal.south, lightningColor);
        }

        public void Draw2D()
        {
            if (this.lightningFlashTransition <= 0f)
                return;
            
            // Additive white over the whole screen, up to alpha 128 at full flash strength.
            Color lightningColor = Helpers.Lerp(new Color(255, 255, 255, 0), new Color(255, 255, 255, 128), lightningFlashTransition);
            Assets.screenManager.drawmanager.Draw(Sprites.blank, new Vector2(0, 0), lightningColor, 0f, new Vector2(0, 0), new Vector2(Constants.optionsData.VideoWidth, Constants.optionsData.VideoHeight), BlendMode.Add);
        }
    }

    /// <summary>
    /// One pooled weather particle. It stays active until its height reaches 0, which frees its
    /// slot for GetFreeIndex.
    /// </summary>
    class WeatherPoly
    {
        float positionX;
        float positionY;
        float positionZ;
        float speed;
        SpriteData sprite;
        Color color;
        int width;
        int height;

        float angle;

        bool isActive;
        public WeatherPoly()
        {
        }
        public bool IsActive
        {
            get { return this.isActive; }
        }
        public void Activate(float posX, float posY, float posZ, float Speed, SpriteData spr, Color clr, int Width, int Height)
        {
            this.isActive = true;
            this.positionX = posX;
            this.positionY = posY;
            this.positionZ = posZ;
            this.speed = Speed;
            this.sprite = spr;
            this.color = clr;
            this.width = Width;
            this.height = Height;
            // Each activation also gets a random angle between 0 and 6 for its side polygon.
            this.angle = Helpers.RandFloat(0f, 6f);
        }

        public void Update(float elapsedTime)
        {
            if (isActive == false)
                return;

            positionZ -= speed * elapsedTime;
            if (positionZ <= 0f)
                isActive = false;
        }
        public void Draw3D()
        {
            if (isActive == false)
                return;
            Assets.screenManager.drawmanager.DrawSidePoly(positionX, positionY, positionZ, 0f, 0f, width, height, angle, sprite, Cardinal.east, color);
        }
    }
}
