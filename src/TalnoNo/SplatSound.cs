/*
 * Plays a delayed splat sound. Activate arms it with a delay, Update advances its transition each
 * frame and, on reaching 1, plays "splat" with a random value between 0.7 and 1.3 and goes back to
 * dormant, and Reset cancels a pending sound.
 */
namespace TalnoNo
{
    class SplatSound
    {
        enum SplatSoundState
        {
            dormant = 0,
            active = 1
        }

        private SplatSoundState splatSoundState;
        float transition;
        float delayTime;

        public SplatSound()
        {

        }

        public bool isActive
        {
            get { return splatSoundState == SplatSoundState.active; }
        }

        public void Activate(float delay)
        {
            splatSoundState = SplatSoundState.active;
            delayTime = delay;
            // Restarting from 0 means re-activating a pending sound restarts its delay.
            transition = 0f;
        }


        public void Reset()
        {
            splatSoundState = SplatSoundState.dormant;
        }

        public void Update(float elapsedTime)
        {
            // Dormant instances do no work, so they are cheap to keep around.
            if (splatSoundState != SplatSoundState.active)
            {
                return;
            }

            transition = Helpers.Clamp(transition + Helpers.GetDelta(elapsedTime, delayTime));

            if (transition >= 1f)
            {
                Assets.screenManager.audiomanager.PlaySound("splat", Helpers.RandFloat(0.7f, 1.3f));
                // Going dormant right after playing ensures each activation produces one sound.
                splatSoundState = SplatSoundState.dormant;
            }
        }

        
    }
}
