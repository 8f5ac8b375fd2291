/*
 * Holds one event's gameplay modifiers as read-only values. Subclasses change only the fields they
 * need in their constructors, so untouched modifiers keep their base values: 1 for the float
 * modifiers, -1 for mission count and outbreak amount, and false for the flags.
 */
using SFML.Audio;
using SFML.Graphics;
using SFML.Window;

namespace TalnoNo
{
    public class Card
    {
        protected string tickerName;
        protected string description;
        protected bool virulentExplosions;
        protected bool superArty;
        protected bool llamaBombActive;
        protected Weather weatherstate;
        protected int minimumMissionCount = -1;
        protected float heliSpeed = 1.0f;
        protected int outbreakAmount = -1;
        protected float daytimeModifier = 1f;
        protected float zombieWaveAmountModifier = 1f;
        protected float zombieMoveSpeedModifier = 1f;

        public string Name
        {
            get { return tickerName; }
        }

        public string Description
        {
            get { return description; }
        }

        public int MinimumMissionCount
        {
            get { return minimumMissionCount; }
        }

        public float HeliSpeed
        {
            get { return heliSpeed; }
        }

        public bool VirulentExplosions
        {
            get { return virulentExplosions; }
        }

        public bool SuperArty
        {
            get { return superArty; }
        }

        public int OutbreakAmount
        {
            get { return outbreakAmount; }
        }

        public float DaytimeModifier
        {
            get { return daytimeModifier; }
        }

        public float ZombieWaveAmountModifier
        {
            get { return zombieWaveAmountModifier; }
        }

        public float ZombieMoveSpeedModifier
        {
            get { return zombieMoveSpeedModifier; }
        }
        
        public bool LlamaBombActive
        {
            get { return llamaBombActive; }
        }

        public Weather WeatherState
        {
            get { return weatherstate; }
        }
        /// <summary>
        /// The only setter on the card; it lets the llama-bomb flag change after construction,
        /// whichever subclass set it.
        /// </summary>
        public void ForceLlama(bool value)
        {
            llamaBombActive = value;
        }

        public Card()
        {
        }
    }
}
