/*
 * Defines the points thresholds shown along the victory track and what happens when the player's
 * score reaches each one. VictoryMilestone holds the threshold and tooltip, draws a city marker at
 * the matching spot on the bar with a hover tooltip, and offers DoFanfare to play a sound and open
 * a popup. Each subclass sets its threshold and tooltip in its constructor and overrides
 * OnReachMilestone. The override checks a per-player milestone flag so the unlock runs once, then
 * sets the flag and grants the reward. The _Z and _H variants inherit that behaviour and change
 * only the threshold, so each variant shares one flag with its base. The two victory classes take
 * their threshold from the caller and end the game.
 */
namespace TalnoNo
{
    using SFML.Graphics;
    using System;

    /// <summary>
    /// Milestones reached on the victory point track.
    /// </summary>
    internal class VictoryMilestone
    {
        #region Fields

        /// <summary>
        /// Score at which the milestone triggers; Hide sets it to -1.
        /// </summary>
        protected int pointMilestone;
        /// <summary>
        /// Tooltip lines; the first line carries the milestone name and its threshold in brackets.
        /// </summary>
        protected string[] tooltip;

        #endregion Fields

        #region Constructors

        public VictoryMilestone()
        {
        }

        #endregion Constructors

        #region Properties

        public int PointMilestone
        {
            get { return pointMilestone; }
        }

        #endregion Properties

        #region Methods

        /// <summary>
        /// The base version does nothing; each unlock subclass overrides it.
        /// </summary>
        public virtual void OnReachMilestone(Player player)
        {
        }

        public void Hide()
        {
            pointMilestone = -1;
        }

        protected void DoFanfare(string title, string text)
        {
            DoFanfare(title, text, null);
        }

        /// <summary>
        /// The "upgrade" sound is always played here, so a subclass that plays its own sound before
        /// or after the fanfare produces both sounds. An optional comicEvent is attached to the
        /// popup's doneEvent before the popup is shown.
        /// </summary>
        protected void DoFanfare(string title, string text, EventHandler<EventArgs> comicEvent)
        {
            Assets.screenManager.audiomanager.PlaySound("upgrade");

            Popup popup = new Popup(title, text);

            if (comicEvent != null)
            {
                popup.doneEvent += comicEvent;
            }

            Assets.screenManager.AddScreen(popup);
        }

        /// <summary>
        /// Places the marker in proportion along the bar: xDistPerPoint = barWidth / maxPoints.
        /// Example: a 600-pixel bar with 300 maximum points gives 2 pixels per point, so a
        /// 100-point milestone sits 200 pixels right of startPos. Thresholds above maxPoints are
        /// not drawn.
        /// </summary>
        public void Draw(Vector2 startPos, int barWidth, int maxPoints, bool drawTooltip)
        {
            if (pointMilestone > maxPoints) return;

            // The hover test uses strict bounds of 15 pixels on each side, a 30 by 30 square
            // centred on the marker.
            int hoverHalfSize = 15;
            Vector2 drawPos = startPos;

            float xDistPerPoint = (float)barWidth / (float)maxPoints;
            float offsetDist = xDistPerPoint * pointMilestone;

            drawPos.X += offsetDist;

            int mousex = Assets.screenManager.inputmanager.MousePos.X;
            int mousey = Assets.screenManager.inputmanager.MousePos.Y;

            bool isHovering = false;
            if (drawTooltip)
            {
                if (mousex > (drawPos.X - hoverHalfSize) && mousex < (drawPos.X + hoverHalfSize) && mousey > (drawPos.Y - hoverHalfSize) && mousey < (drawPos.Y + hoverHalfSize))
                {
                    // The tooltip follows the mouse horizontally but sits at a fixed 220 pixels
                    // above the bottom of the video height.
                    Assets.screenManager.drawmanager.DrawTooltip(Assets.screenManager.inputmanager.MousePos.X, Constants.optionsData.VideoHeight - 220, tooltip, null, Constants.TOOLTIPCOLOR, 1.0f);                    
                    isHovering = true;
                }
            }

            // Markers are drawn at 0.85 scale and grow to 1.1 while hovered; hover is only tested
            // when drawTooltip is true.
            float size = 0.85f;
            if (isHovering)
            {
                size = 1.1f;
            }

            Assets.screenManager.drawmanager.Draw(Sprites.geoscape.city, drawPos, Color.White, 0, size);
        }
        #endregion Methods
    }

    /// <summary>
    /// Research Labs Zed upgrade.
    /// </summary>
    class MS_Research_Z : MS_Research
    {
        #region Constructors

        /// <summary>
        /// The base constructor runs first and builds the tooltip from MS_RESEARCH; this
        /// constructor then only replaces pointMilestone, so the tooltip keeps the base number.
        /// Both classes check VM_Research, so whichever is reached first unlocks the labs and the
        /// other then returns early.
        /// </summary>
        public MS_Research_Z()
        {
            pointMilestone = Constants.MS_RESEARCH_Z;
        }

        #endregion Constructors
    }

    /// <summary>
    /// Research Labs Human upgrade.
    /// </summary>
    class MS_Research : VictoryMilestone
    {
        #region Constructors

        public MS_Research()
        {
            pointMilestone = Constants.MS_RESEARCH;
            tooltip = new string[] { string.Format("RESEARCH LABS [{0}]", pointMilestone), "Develop advanced technology", "with super scientists." };
        }

        #endregion Constructors

        #region Methods

        public override void OnReachMilestone(Player player)
        {
            // The flag check makes the unlock run at most once per player, however many times this
            // is called.
            if (player.MilestoneFlag(MilestoneTypes.VM_Research))
            {
                return;
            }

            // Plays "lab", and DoFanfare adds its own "upgrade" sound.
            Assets.screenManager.audiomanager.PlaySound("lab");
            player.SetMilestone(MilestoneTypes.VM_Research, true);
            DoFanfare("RESEARCH LABS UNLOCKED", "Super scientists have been spotted. Rescue them to unlock exotic and dangerous technologies.");
        }

        #endregion Methods
    }

    /// <summary>
    /// Cat Bird Zed upgrade.
    /// </summary>
    class MS_Catbird_Z: MS_Catbird
    {
        #region Constructors

        /// <summary>
        /// Shares VM_Catbird with MS_Catbird and keeps the base tooltip, including the base
        /// threshold in brackets.
        /// </summary>
        public MS_Catbird_Z()
        {
            pointMilestone = Constants.MS_CATBIRD_Z;
        }

        #endregion Constructors
    }

    /// <summary>
    /// Cat Bird Weapon Human upgrade.
    /// </summary>
    class MS_Catbird : VictoryMilestone
    {
        #region Constructors

        public MS_Catbird()
        {
            pointMilestone = Constants.MS_CATBIRD;
            tooltip = new string[] { string.Format("CATBIRD CANNON [{0}]", pointMilestone), "Space hammer." };
        }

        #endregion Constructors

        #region Methods

        public override void OnReachMilestone(Player player)
        {
            if (player.MilestoneFlag(MilestoneTypes.VM_Catbird))
            {
                return;
            }

            Assets.screenManager.audiomanager.PlaySound("elephantready");
            player.SetMilestone(MilestoneTypes.VM_Catbird, true);
            
            DoFanfare("CATBIRD CANNON UNLOCKED", "God fights on the side with the best artillery. Zed doesn't have the CATBIRD Cannon. We do.\n\nRescue civilians and kill Zed to power this superweapon.");
            // The upgrade alert is queued after the popup has been added.
            player.newUpgradeAlert.Add(UpgradeType.catbirdLevel);
        }

        #endregion Methods
    }

    /// <summary>
    /// Elephant Bird Cannon Zed upgrade
    /// </summary>
    class MS_ElephantBird_Z : MS_ElephantBird
    {
        #region Constructors

        /// <summary>
        /// Shares VM_Elephantbird with MS_ElephantBird; only the threshold differs.
        /// </summary>
        public MS_ElephantBird_Z()
        {
            pointMilestone = Constants.MS_ELEPHANTBIRD_Z;
        }

        #endregion Constructors
    }

    /// <summary>
    /// Elephant Bird Cannon Human upgrade.
    /// </summary>
    class MS_ElephantBird : VictoryMilestone
    {
        #region Constructors

        public MS_ElephantBird()
        {
            pointMilestone = Constants.MS_ELEPHANTBIRD;
            tooltip = new string[] { string.Format("ELEPHANTBIRD CANNON [{0}]", pointMilestone), "Orbital doomsday weapon." };
        }

        #endregion Constructors

        #region Methods

        public override void OnReachMilestone(Player player)
        {
            if (player.MilestoneFlag(MilestoneTypes.VM_Elephantbird))
            {
                return;
            }

            // Here the flag is set and the popup opened before the sound plays. The unlock also
            // adds an EV_SuperArty card to the player's deck and queues an upgrade alert.
            player.SetMilestone(MilestoneTypes.VM_Elephantbird, true);
            DoFanfare("ELEPHANTBIRD UNLOCKED", "Gained satellite uplink to orbital ELEPHANTBIRD supercannon.\n\nApproximately once a year, you will be given control of this doomsday weapon.");
            Assets.screenManager.audiomanager.PlaySound("elephantready");
            player.AddCardToDeck(new EV_SuperArty());
            player.newUpgradeAlert.Add(UpgradeType.elephantbirdLevel);
        }

        #endregion Methods
    }

    /// <summary>
    /// Extra Cabin Zed upgrade.
    /// </summary>
    class MS_ExtraCabin_Z : MS_ExtraCabin
    {
        #region Constructors

        /// <summary>
        /// Shares VM_Cabin with MS_ExtraCabin; only the threshold differs.
        /// </summary>
        public MS_ExtraCabin_Z()
        {
            pointMilestone = Constants.MS_CABIN_Z;
        }

        #endregion Constructors
    }

    /// <summary>
    /// Extra Cabin Human upgrade.
    /// </summary>
    class MS_ExtraCabin : VictoryMilestone
    {
        #region Constructors

        public MS_ExtraCabin()
        {
            pointMilestone = Constants.MS_CABIN;
            tooltip = new string[] { string.Format("BIG BAD ZEPPELIN [{0}]", pointMilestone), "Zeppelin can now carry", "an additional mercenary." };
        }

        #endregion Constructors

        #region Methods

        public override void OnReachMilestone(Player player)
        {
            if (player.MilestoneFlag(MilestoneTypes.VM_Cabin))
            {
                return;
            }

            // This unlock only sets VM_Cabin and shows the popup; unlike the weapon milestones, it
            // adds no card and no upgrade alert.
            player.SetMilestone(MilestoneTypes.VM_Cabin, true);
            DoFanfare("ZEPPELIN UPGRADE", "Your zeppelin can now carry an additional mercenary unit into missions.");            
        }

        #endregion Methods
    }

    /// <summary>
    /// Llama Bomb Unlock Zed upgrade.
    /// </summary>
    class MS_LlamaBombUnlock_Z : MS_LlamaBombUnlock
    {
        #region Constructors

        /// <summary>
        /// Shares VM_LlamaBomb with MS_LlamaBombUnlock; only the threshold differs.
        /// </summary>
        public MS_LlamaBombUnlock_Z()
        {
            pointMilestone = Constants.MS_LLAMABOMB_Z;
        }

        #endregion Constructors
    }

    /// <summary>
    /// Llama Bomb Unlock Human upgrade.
    /// </summary>
    class MS_LlamaBombUnlock : VictoryMilestone
    {
        #region Constructors

        public MS_LlamaBombUnlock()
        {
            pointMilestone = Constants.MS_LLAMABOMB;
            tooltip = new string[] { string.Format("LLAMA BOMB [{0}]", pointMilestone), "Instantly eradicate multiple", "Zed territories." };
        }

        #endregion Constructors

        #region Methods

        public override void OnReachMilestone(Player player)
        {
            if (player.MilestoneFlag(MilestoneTypes.VM_LlamaBomb))
            {
                return;
            }

            Assets.screenManager.audiomanager.PlaySound("llama");
            player.SetMilestone(MilestoneTypes.VM_LlamaBomb, true);
            DoFanfare("LLAMA BOMBS UNLOCKED", "Llama Bombs destroy multiple Zed territories in one fell swoop.\n\nApproximately once a year, orbital command will grant you access to this extinction-level bioweapon.");
            // Adds an EV_LlamaBomb card to the player's deck, then queues the llama bomb upgrade
            // alert.
            player.AddCardToDeck(new EV_LlamaBomb());
            player.newUpgradeAlert.Add(UpgradeType.llamabombLevel);
        }

        #endregion Methods
    }

    /// <summary>
    /// Explosive Buildings Human upgrade.
    /// </summary>
    class MS_ExplosiveBuildings_H : MS_ExplosiveBuildings
    {
        #region Constructors

        /// <summary>
        /// The direction is reversed here: the base class is the Zed-side milestone, and this
        /// variant only moves the threshold to MS_EXPLOSIVEBUILDINGS_H while sharing
        /// VM_ExplosiveBuildings.
        /// </summary>
        public MS_ExplosiveBuildings_H()
        {
            pointMilestone = Constants.MS_EXPLOSIVEBUILDINGS_H;
        }

        #endregion Constructors
    }

    /// <summary>
    /// Explosive Buildings Zed upgrade.
    /// </summary>
    class MS_ExplosiveBuildings : VictoryMilestone
    {
        #region Constructors

        public MS_ExplosiveBuildings()
        {
            pointMilestone = Constants.MS_EXPLOSIVEBUILDINGS;
            tooltip = new string[] { string.Format("GAS RUPTURE [{0}]", pointMilestone), "Gas lines ruptured;", "disaster ensues." };
        }

        #endregion Constructors

        #region Methods

        public override void OnReachMilestone(Player player)
        {
            if (player.MilestoneFlag(MilestoneTypes.VM_ExplosiveBuildings))
            {
                return;
            }

            Assets.screenManager.audiomanager.PlaySound("explosion");
            player.SetMilestone(MilestoneTypes.VM_ExplosiveBuildings, true);
            DoFanfare("GAS LINES RUPTURED", "Buildings with explosive gas lines have been reported. Beware of their blast radius.");
        }

        #endregion Methods
    }

    /// <summary>
    /// Big Outbreaks Human upgrade.
    /// </summary>
    class MS_BigOutbreaks_H : MS_BigOutbreaks
    {
        #region Constructors

        /// <summary>
        /// Zed-side base again; this variant moves only the threshold and shares VM_BigOutbreaks.
        /// </summary>
        public MS_BigOutbreaks_H()
        {
            pointMilestone = Constants.MS_BIGOUTBREAKS_H;
        }

        #endregion Constructors
    }

    /// <summary>
    /// Big Outbreaks Zed upgrade.
    /// </summary>
    class MS_BigOutbreaks : VictoryMilestone
    {
        #region Constructors

        public MS_BigOutbreaks()
        {
            pointMilestone = Constants.MS_BIGOUTBREAKS;
            tooltip = new string[] { string.Format("HEAVY INFESTATION [{0}]", pointMilestone), "Large-scale Zed outbreaks." };
        }

        #endregion Constructors

        #region Methods

        public override void OnReachMilestone(Player player)
        {
            if (player.MilestoneFlag(MilestoneTypes.VM_BigOutbreaks))
            {
                return;
            }

            Assets.screenManager.audiomanager.PlaySound("zombie");
            player.SetMilestone(MilestoneTypes.VM_BigOutbreaks, true);
            DoFanfare("HEAVY INFESTATION", "Nuevos Aires survives the drizzle. Here comes the storm.\n\nZed containment protocols have suffered catastrophic failure. Expect larger Zed outbreaks.");
        }

        #endregion Methods
    }

    /// <summary>
    /// Llama Purchaseable Zed upgrade.
    /// </summary>
    class MS_LlamaPurchaseable_Z : MS_LlamaPurchaseable
    {
        #region Constructors

        /// <summary>
        /// Shares VM_LlamaPurchaseable with MS_LlamaPurchaseable; only the threshold differs.
        /// </summary>
        public MS_LlamaPurchaseable_Z()
        {
            pointMilestone = Constants.MS_LLAMAPURCHASEABLE_Z;
        }

        #endregion Constructors
    }

    /// <summary>
    /// Llama Purchaseable Human upgrade.
    /// </summary>
    class MS_LlamaPurchaseable : VictoryMilestone
    {
        #region Constructors

        public MS_LlamaPurchaseable()
        {
            pointMilestone = Constants.MS_LLAMAPURCHASEABLE;
            tooltip = new string[] { string.Format("LLAMAS ON DEMAND [{0}]", pointMilestone), "Llama Bombs can be purchased", "on demand." };
        }

        #endregion Constructors

        #region Methods

        public override void OnReachMilestone(Player player)
        {
            if (player.MilestoneFlag(MilestoneTypes.VM_LlamaPurchaseable))
            {
                return;
            }

            Assets.screenManager.audiomanager.PlaySound("llama");
            player.SetMilestone(MilestoneTypes.VM_LlamaPurchaseable, true);
            DoFanfare("LLAMAS ON DEMAND", "The scientific-industrial complex has perfected mass production of Llama Bombs.\n\nLlama Bombs can now be purchased on demand.");
        }

        #endregion Methods
    }

    /// <summary>
    /// Super Zombies Human upgrade.
    /// </summary>
    class MS_SuperZombies_H : MS_SuperZombies
    {
        #region Constructors

        /// <summary>
        /// Zed-side base; this variant moves only the threshold and shares VM_Superzombies.
        /// </summary>
        public MS_SuperZombies_H()
        {
            pointMilestone = Constants.MS_SUPERZOMBIES_H;
        }

        #endregion Constructors
    }

    /// <summary>
    /// Super Zombies Zed upgrade.
    /// </summary>
    class MS_SuperZombies : VictoryMilestone
    {
        #region Constructors

        public MS_SuperZombies()
        {
            pointMilestone = Constants.MS_SUPERZOMBIES;
            tooltip = new string[] { string.Format("ZED MUTATES [{0}]", pointMilestone), "A whole new ball", "of wax." };
        }

        #endregion Constructors

        #region Methods

        public override void OnReachMilestone(Player player)
        {
            if (player.MilestoneFlag(MilestoneTypes.VM_Superzombies))
            {
                return;
            }

            Assets.screenManager.audiomanager.PlaySound("superzombie");
            player.SetMilestone(MilestoneTypes.VM_Superzombies, true);
            // Passing ComicEvent means the "superzombie" comic screen opens when the popup raises
            // its doneEvent, not at the same time as the fanfare.
            DoFanfare("ZED MUTATATIONS", "TTY Newswire: Mass reports of monolithic monstrosities sighted. Beware of new Zed species.", new EventHandler<EventArgs>(ComicEvent));
            player.newUpgradeAlert.Add(UpgradeType.krakenLevel);
        }

        private void ComicEvent(object sender, EventArgs e)
        {
            Assets.screenManager.AddScreen(new ComicScreen("superzombie", null));
        }

        #endregion Methods
    }

    /// <summary>
    /// Human ending.
    /// </summary>
    class MS_HumanVictory : VictoryMilestone
    {
        #region Constructors

        /// <summary>
        /// The threshold is whatever maxAmount the caller passes; the tooltip has a single line.
        /// </summary>
        public MS_HumanVictory(int maxAmount)
        {
            pointMilestone = maxAmount;
            tooltip = new string[] { string.Format("NUEVOS AIRES VICTORY [{0}]", pointMilestone) };
        }

        #endregion Constructors

        #region Methods

        public override void OnReachMilestone(Player player)
        {
            // There is no flag check here, so VictoryEndGame is called every time this is
            // triggered.
            player.VictoryEndGame();
        }

        #endregion Methods
    }

    /// <summary>
    /// Zed ending
    /// </summary>
    class MS_ZombieVictory: VictoryMilestone
    {
        #region Constructors

        public MS_ZombieVictory(int maxAmount)
        {
            pointMilestone = maxAmount;
            tooltip = new string[] { string.Format("ZED VICTORY [{0}]", pointMilestone) };
        }

        #endregion Constructors

        #region Methods

        public override void OnReachMilestone(Player player)
        {
            // Both endings call the same Player.VictoryEndGame; only the threshold and tooltip
            // tell them apart.
            player.VictoryEndGame();
        }

        #endregion Methods
    }

}
