/*
 * Shows a panel near the bottom of the screen with two score bars, human and zombie, each marked
 * with milestones, and can animate newly earned point numbers flying from world positions into
 * those bars. VictoryTrack runs a state machine from UpdateInput: spawning, then waitPoints, then
 * movePoints, then moveWait, then orders. Each VictoryIcon reports its landing through
 * OnIconArrive, which adds the points to the player's score and restarts that bar's interpolation.
 * Milestones are checked every frame against the shown, interpolated amount. Once the track is in
 * orders, player input closes the screen and fires the done callback.
 */
using System;

using System.Linq;

using SFML.Graphics;
using SFML.Window;
using SFML.Audio;


namespace TalnoNo
{
    /// <summary>
    /// In every per-side array here, index 0 is the human bar and index 1 the zombie bar. Icon
    /// destination indices use the same numbering, and any destination at or below 0 counts as
    /// human.
    /// </summary>
    class VictoryTrack : MenuScreen
    {
        const int WINDOWWIDTH = 900;
        const int WINDOWHEIGHT = 130;
        const int BOTTOMBUFFER = 16;
        const float BARANIMATIONTIME = .2f;
        /// <summary>
        /// orders is the first member and so the default value. A track built without icons
        /// therefore starts in orders and never animates.
        /// </summary>
        enum VictoryTrackState { orders, spawning, waitPoints, movePoints, moveWait }
        VictoryTrackState victoryTrackState;
        EventHandler<GenericArgs> doneEvent;
        public event EventHandler<GenericArgs> animationDoneEvent; // called when victory point animation is finished
        bool hasShowedHelp;
        HelpSystem helpSystem;

        /// <summary>
        /// These are the gap between icon spawns, the pause before moving, and the gap between move
        /// starts. They are not const because DoSpeedUp shrinks them at runtime.
        /// </summary>
        float SPAWNGAPTIME = .1f;
        float WAITTIME = 1;
        float MOVEGAPTIME = .1f;

        /// <summary>
        /// Each bar shows Lerp(start, target, barTransitions) for its side. This lets an arrival
        /// restart the animation from whatever amount is currently displayed.
        /// </summary>
        int[] startAmounts,targetAmounts,currentAmounts;
        float[] barTransitions;
        bool speedupEnabled;

        /// <summary>
        /// arriveIndex counts arrivals to raise the beep pitch. pointIndex is the next icon to
        /// activate or start moving. stateTransition times the current step of the sequence.
        /// </summary>
        int arriveIndex;
        int pointIndex;
        float stateTransition;
        VictoryIcon[] victoryIcons;
        Player ownerPlayer;

        VictoryMilestone[] humanMilestones;
        VictoryMilestone[] zombieMilestones;

        /// <summary>
        /// Builds a track with no point animation. victoryIcons stays null and the state stays at
        /// its default orders, so the screen can be dismissed at once.
        /// </summary>
        public VictoryTrack(EventHandler<GenericArgs> DoneEvent,Player player)
        {
            // This must run before GenerateMilestones, which reads the ownerPlayer set here.
            this.BaseConstructor(DoneEvent, player);
            Assets.screenManager.audiomanager.PlaySound("whoosh");
            // No animation
            GenerateMilestones(player);
        }

        public void ClearAnimationDoneEvent()
        {
            animationDoneEvent = null;
        }

        /// <summary>
        /// Runs at most once per track. It cuts the three gap times to a tenth, for example
        /// WAITTIME from 1 to .1. BARANIMATIONTIME and the icons' own spawn and move times stay the
        /// same, so only the spacing between animations shrinks.
        /// </summary>
        public void DoSpeedUp()
        {
            if (speedupEnabled == true) { return; }
            speedupEnabled = true;
            Assets.screenManager.audiomanager.PlaySound("unpause");
            SPAWNGAPTIME = .01f;
            WAITTIME = .1f;
            MOVEGAPTIME = .01f;
        }
        /// <summary>
        /// With the hotStart modifier, only the two victory milestones exist. Otherwise each side
        /// gets its full list, and the partyWagon modifier hides the human MS_ExtraCabin entry. The
        /// zombie MS_ExtraCabin_Z entry is left as it is.
        /// </summary>
        private void GenerateMilestones(Player player)
        {
            if (Helpers.GameFlag(CampaignModifier.hotStart, player.GameModifiers))
            {
                humanMilestones = new VictoryMilestone[]
                {
                    new MS_HumanVictory(ownerPlayer.MaxVictoryPoints),
                };

                zombieMilestones = new VictoryMilestone[]
                {
                    new MS_ZombieVictory(ownerPlayer.MaxVictoryPoints),
                };
                return;
            }

            humanMilestones = new VictoryMilestone[]
            {
                new MS_Research(),
                new MS_Catbird(),
                new MS_ElephantBird(),
                new MS_LlamaBombUnlock(),
                new MS_ExtraCabin(),
                new MS_LlamaPurchaseable(),
                new MS_HumanVictory(ownerPlayer.MaxVictoryPoints),
                // The new, harder outbreaks
                new MS_BigOutbreaks_H(),
                new MS_ExplosiveBuildings_H(),
                new MS_SuperZombies_H(),
            };
            zombieMilestones = new VictoryMilestone[]
            {
                // base zed milestones
                new MS_BigOutbreaks(),
                new MS_ExplosiveBuildings(),
                new MS_SuperZombies(),
                new MS_ZombieVictory(ownerPlayer.MaxVictoryPoints),

                new MS_Research_Z(),
                new MS_Catbird_Z(),
                new MS_ElephantBird_Z(),
                new MS_LlamaBombUnlock_Z(),
                new MS_ExtraCabin_Z(),
                new MS_LlamaPurchaseable_Z(),
            };

            if (Helpers.GameFlag(CampaignModifier.partyWagon, player.GameModifiers))
            {
                // The match is by exact type, so only the human array's MS_ExtraCabin is found. If
                // it is absent, nothing is hidden.
                VictoryMilestone humanWagon = getMilestone(humanMilestones,typeof(MS_ExtraCabin));
                if (humanWagon == null)
                {
                    return;
                }
                humanWagon.Hide();
            }
        }
        /// <summary>
        /// Returns the first element whose runtime type equals type exactly; a subclass instance
        /// does not match. Returns null when nothing matches, including for an empty array.
        /// </summary>
        private VictoryMilestone getMilestone(VictoryMilestone[] array,Type type)
        {
            for (int i = 0; i < array.Length; i++)
            {
                if (array[i].GetType() == type)
                {
                    return array[i];
                }
            }
            return null;
        }

        /// <summary>
        /// Builds the animated track. Icons are generated first, then BaseConstructor sets the
        /// player and scores, and only then GenerateMilestones runs, because it needs ownerPlayer.
        /// </summary>
        public VictoryTrack(EventHandler<GenericArgs> DoneEvent,Player player, Vector2[] pointPositions, int[] pointAmounts, int[] pointDestinations)
        {
            //Init the ability to animate victory points.
            this.GenerateVictoryIcons(pointPositions, pointAmounts, pointDestinations);
            BaseConstructor(DoneEvent, player);
            // normal victory track constructor, animates victory points:

            GenerateMilestones(player);
        }
        
        /// <summary>
        /// Public, so the sequence can be restarted: it resets the counters and puts the track back
        /// into spawning. All three arrays are read at the same index, so pointAmounts and
        /// pointDestinations need at least as many entries as pointPositions. Every icon flies to
        /// one fixed spot near the panel's left end, 32 pixels lower for zombie-bound points.
        /// </summary>
        public void GenerateVictoryIcons(Vector2[] pointPositions, int[] pointAmounts, int[] pointDestinations)
        {
			arriveIndex = 0;
            stateTransition = 0;
            pointIndex = 0;
            victoryTrackState = VictoryTrackState.spawning;
            victoryIcons = new VictoryIcon[pointPositions.Length];
            for (int i = 0; i < victoryIcons.Length; i++)
            {
                Color color1 = pointDestinations[i] <= 0 ? new Color(255, 200, 0) : Constants.ZOMBIECOLOR;
                // With a 1920x1080 video mode, this spot is x = 960 - 450 + 64 = 574 and y = 1080
                // - 16 - 65 = 999.
                Vector2 pos2 = new Vector2(Constants.optionsData.VideoWidth / 2 - WINDOWWIDTH / 2 + 64, Constants.optionsData.VideoHeight - BOTTOMBUFFER - 65);
                if (pointDestinations[i] >= 1) { pos2.Y += 32; }
                victoryIcons[i] = new VictoryIcon(pointPositions[i], pos2, pointAmounts[i], color1, pointDestinations[i], OnIconArrive);
            }
        }
        /// <summary>
        /// startAmounts begins at zero while barTransitions begins at 1. Until an icon arrives, the
        /// interpolation therefore yields the target amounts, which are the player's current
        /// scores.
        /// </summary>
        private void BaseConstructor(EventHandler<GenericArgs> DoneEvent,Player player)
        {
            ownerPlayer = player;
            this.doneEvent = DoneEvent;
            startAmounts = new int[2];
            targetAmounts = new int[] { ownerPlayer.HumanScore, ownerPlayer.ZombieScore };
            currentAmounts = new int[] { ownerPlayer.HumanScore, ownerPlayer.ZombieScore};
            barTransitions = new float[] { 1f, 1f };//full
            helpSystem = new HelpSystem();
        }

        /// <summary>
        /// A VictoryIcon calls this once its move finishes, with int01 as the amount and int02 as
        /// the side. The score is added to the player right here, so the player's totals change as
        /// each icon lands rather than when the screen opens.
        /// </summary>
        private void OnIconArrive(object sender, GenericArgs e)
        {
            if (e == null) { return; }
            arriveIndex++;
            int amt = e.int01;
            int side = e.int02;
            if (amt > 0)
            {
                // arriveIndex is incremented before this line, so the first arrival plays at pitch
                // .93, the second at .96, and so on. Zero-point icons play no beep but still
                // count.
                Assets.screenManager.audiomanager.PlaySound("cashbeep", .9f + arriveIndex * .03f);
            }

            // human bar
            if (side <= 0)
            {
                ownerPlayer.AddHumanScore(amt);
                this.targetAmounts[side] = ownerPlayer.HumanScore;
            }
            else // zombie bar
            {
                ownerPlayer.AddZombieScore(amt);
                this.targetAmounts[side] = ownerPlayer.ZombieScore;
            }

            // The bar restarts from the displayed value rather than the old target, so it does not
            // jump when a second icon lands mid-animation. For example, if the bar shows 7 on its
            // way from 7 to 10 and the next icon adds 2, it now animates from 7 to 12.
            startAmounts[side] = currentAmounts[side];
            barTransitions[side] = 0;


        }

        /// <summary>
        /// This runs every frame. Each milestone with a non-negative threshold at or below
        /// factionPoints gets OnReachMilestone on every call, so any handling of repeats is up to
        /// the milestone. Negative thresholds are never reached.
        /// </summary>
        private void HandleMilestones(int factionPoints,VictoryMilestone[] milestones)
        {
            for (int m = 0; m < milestones.Length; m++)
            {
                if (factionPoints >= milestones[m].PointMilestone && milestones[m].PointMilestone>=0)
                {
                    milestones[m].OnReachMilestone(ownerPlayer);
                }
            }
        }

        /// <summary>
        /// Ignored until the animation has finished. The screen exits before doneEvent is raised,
        /// and the event gets fresh empty args.
        /// </summary>
        private void OnClickDone(object sender, EventArgs e)
        {
            if (victoryTrackState != VictoryTrackState.orders) { return; }
            this.ExitScreen();
            Assets.screenManager.audiomanager.PlaySound("whoosh");
            if (doneEvent != null)
            {
                doneEvent.Invoke(this, new GenericArgs());
            }
        }

        public override void UpdateInput(float elapsedTime, InputManager inputManager)
        {
            // Esc speeds up the animation. Once the track is in orders, the same press also
            // reaches the dismiss check below.
            if (inputManager.PressEsc == true)
            {
                DoSpeedUp();
            }

            for (int k = 0; k < barTransitions.Length; k++)
            {
                barTransitions[k] = Helpers.Transition(elapsedTime, barTransitions[k], VictoryTrack.BARANIMATIONTIME);
                currentAmounts[k] = (int)(Helpers.Lerp(startAmounts[k], targetAmounts[k], barTransitions[k]));
            }
            // Milestones use the animated amounts, so a marker is reached when the bar visibly
            // passes it, not when the score changes.
            this.HandleMilestones(currentAmounts[0], humanMilestones);
            this.HandleMilestones(currentAmounts[1], zombieMilestones);

            // While the points animate, icons update and base menu input is skipped. Base input
            // and dismissal apply only in orders.
            if (VictoryPointsAnimating() == true)
            {
                for (int i = 0; i < victoryIcons.Length; i++)
                {
                    victoryIcons[i].Update(elapsedTime);
                }
                UpdateIcons(elapsedTime);
            }
            else //That's all folks!
            {
                // A left click counts only when the help system reports nothing hovered, so
                // clicking a help item does not also close the track.
                if (inputManager.PressEnter == true || inputManager.PressSpacebar == true ||
                    (inputManager.MouseLeftClick == true && helpSystem.HasHovering() == false) || inputManager.PressF3 || inputManager.PressEsc)
                {
                    this.OnClickDone(this, null);
                }
                base.UpdateInput(elapsedTime, inputManager);
            }

            helpSystem.UpdateInput(elapsedTime, inputManager, ownerPlayer);
        }
        /// <summary>
        /// Advances the sequence one step each time the current gap elapses. With 3 icons, they
        /// activate one SPAWNGAPTIME apart, then the track waits WAITTIME. It then starts them
        /// moving one MOVEGAPTIME apart, and moveWait holds until every icon reports done.
        /// </summary>
        private void UpdateIcons(float elapsedTime)
        {
            if (victoryTrackState == VictoryTrackState.spawning)
            {
                stateTransition = Helpers.Transition(elapsedTime, stateTransition, SPAWNGAPTIME);
                if (stateTransition >= 1)
                {
                    victoryIcons[pointIndex].Activate();
                    Assets.screenManager.audiomanager.PlaySound("cashbeep", 1 + pointIndex * .05f);
                    stateTransition = 0;
                    pointIndex++;
                    // After the last icon is activated, the state moves on. Icons still in their
                    // spawn animation keep updating alongside it.
                    if (pointIndex > victoryIcons.Length - 1) { victoryTrackState = VictoryTrackState.waitPoints; }
                }
            }
            else if (victoryTrackState == VictoryTrackState.waitPoints)
            {
                stateTransition = Helpers.Transition(elapsedTime, stateTransition, WAITTIME);
                if (stateTransition >= 1)
                {
                    stateTransition = 0;
                    // Both indices reset, so the move pass starts again from the first icon and
                    // the arrival pitch starts low again.
                    pointIndex = 0;
                    arriveIndex = 0;
                    victoryTrackState = VictoryTrackState.movePoints;
                }
            }
            else if (victoryTrackState == VictoryTrackState.movePoints)
            {
                stateTransition = Helpers.Transition(elapsedTime, stateTransition, MOVEGAPTIME);
                if (stateTransition >= 1)
                {
                    victoryIcons[pointIndex].StartMoving();
                    stateTransition = 0;
                    pointIndex++;
                    if (pointIndex > victoryIcons.Length - 1) { victoryTrackState = VictoryTrackState.moveWait; }
                }
            }
            else if (victoryTrackState == VictoryTrackState.moveWait)
            {
                // Icons landing during this wait keep restarting the bars through OnIconArrive.
                if (AnyPointsStillMoving() == true) { return; }

                this.victoryTrackState = VictoryTrackState.orders;
                // The help entry is added only the first time a given instance reaches orders.
                if (hasShowedHelp == false)
                {
                    hasShowedHelp = true;
                    helpSystem.AddItem("Victory Track", "victorytrack", ownerPlayer);
                }
                if (animationDoneEvent != null)
                {
                    // Raised with null args, unlike doneEvent.
                    this.animationDoneEvent.Invoke(this, null);
                }
            }
        }

        private bool AnyPointsStillMoving()
        {
            for (int i = 0; i < victoryIcons.Length; i++)
            {
                if (victoryIcons[i].isDone == false)
                {
                    return true;
                }
            }
            return false;
        }

        public override void Draw(float elapsedTime)
        {
            int cx = Constants.optionsData.VideoWidth;
            int cy = Constants.optionsData.VideoHeight;
            // The panel is centered horizontally and sits BOTTOMBUFFER above the bottom edge; at
            // 1920x1080 its top-left is (510, 934).
            Vector2 pos = new Vector2(cx / 2 - VictoryTrack.WINDOWWIDTH / 2, cy - VictoryTrack.WINDOWHEIGHT - VictoryTrack.BOTTOMBUFFER);
            // Adds a vertical offset driven by the screen's Transition value, starting from the
            // distance to the screen bottom, then adds a small pulse.
            pos.Y += Helpers.PopLerp(cy - pos.Y, -30, 0, this.Transition);
            pos.Y += Helpers.Pulse(3f, 3f);
            // Draws the glow, black border, gold paper edge and green paper body in that order, so
            // each later layer covers the earlier ones.
            Assets.screenManager.drawmanager.Draw(Sprites.menu.glowRectangle, pos + new Vector2(-96, -64), Color.Black, 0, new Vector2(0, 0), new Vector2(VictoryTrack.WINDOWWIDTH + 192, VictoryTrack.WINDOWHEIGHT + 128));
            Assets.screenManager.drawmanager.Draw(Sprites.blank, pos + new Vector2(-5, -5), Color.Black, 0, new Vector2(0, 0), new Vector2(VictoryTrack.WINDOWWIDTH + 10, VictoryTrack.WINDOWHEIGHT + 10));
            Assets.screenManager.drawmanager.DrawPaper(pos.X-3, pos.Y-3, VictoryTrack.WINDOWWIDTH+6, VictoryTrack.WINDOWHEIGHT+6, new Color(255, 200, 0));
            Assets.screenManager.drawmanager.DrawPaper(pos.X, pos.Y, VictoryTrack.WINDOWWIDTH, VictoryTrack.WINDOWHEIGHT, new Color(76, 91, 56));


            ScreenManager.drawmanager.DrawString(Assets.Fonts.dustismoi027, "Victory Track", pos + new Vector2(VictoryTrack.WINDOWWIDTH / 2, 2), Color.White, 0.0f, TextAlign.CenterTop, 0.8f);
            if (victoryTrackState == VictoryTrackState.orders)
            {
                string msgstr = String.Empty;
                // Compares the displayed amounts. Human 4 against zombie 5 gives "You are trailing
                // by 1 point.", equal amounts above zero read as tied, and 0 to 0 leaves the
                // message empty.
                if (currentAmounts[1] > currentAmounts[0])
                {
                    int diff = (currentAmounts[1] - currentAmounts[0]);
                    string point_suffix = diff > 1 ? "points" : "point";
                    msgstr = String.Format("You are trailing by {0} {1}.", diff, point_suffix);
                }
                else if (currentAmounts[0] > currentAmounts[1])
                {
                    int diff = (currentAmounts[0] - currentAmounts[1]);
                    string point_suffix = diff > 1 ? "points" : "point";
                    msgstr = String.Format("You are ahead by {0} {1}.", diff, point_suffix);
                }
                else if (currentAmounts[0] == currentAmounts[1] &&  currentAmounts[0] > 0)
                {
                    msgstr = "Scores are tied.";
                }
                ScreenManager.drawmanager.DrawString(Assets.Fonts.share018, msgstr, pos + new Vector2(70, 8), new Color(170, 200, 125), 0.0f, TextAlign.leftTop, 0.6f);
            }
            Vector2 pos2;
            pos2 = pos + new Vector2(40, 50);
            DrawEntry(pos2, currentAmounts[0], new Color(255, 200, 0), Sprites.menu.nuevosCrest56x56, 1.0f,humanMilestones);

            pos2 = pos + new Vector2(40, 87);
            DrawEntry(pos2, currentAmounts[1], new Color(255, 60, 255) , Sprites.menu.skull, 1.0f,zombieMilestones);

            // Tooltips and milestone hover are active only after the animation and while this
            // screen is on top.
            if (victoryTrackState == VictoryTrackState.orders && Assets.screenManager.IsTopScreen(this))
            {
                DrawTooltip(pos + new Vector2(40, 50), new string[]
                                    {
                                        "You gain victory points by rescuing",
                                        "civilians and capturing territory."
                                    });
                DrawTooltip(pos + new Vector2(40, 87), new string[]
                                    {
                                        "Zed gains victory points by infecting",
                                        "civilians and capturing territory."
                                    });
            }




            if (VictoryPointsAnimating() == true)
            {
                for (int i = 0; i < victoryIcons.Length; i++)
                {
                    victoryIcons[i].Draw();
                }
            }

            if (victoryTrackState == VictoryTrackState.orders)
            {
                // Alternates between opaque and half-transparent each time worldTimer * 3 crosses
                // a whole number.
                Color fontColor2 = ((int)(Constants.worldTimer * 3) % 2 == 0) ? Color.White : new Color(255, 255, 255, 128);
                Assets.screenManager.drawmanager.DrawString(Assets.Fonts.din018, "Left-click to continue", pos + new Vector2(873, 120), fontColor2, 0.0f, TextAlign.RightBottom, 0.6f);
            }

            helpSystem.Draw();
        }

        /// <summary>
        /// True in every state except orders.
        /// </summary>
        private bool VictoryPointsAnimating()
        {
            if (victoryTrackState == VictoryTrackState.spawning || victoryTrackState == VictoryTrackState.waitPoints ||
                victoryTrackState == VictoryTrackState.movePoints || victoryTrackState == VictoryTrackState.moveWait)
            {
                return true;
            }
            return false;
        }


        /// <summary>
        /// Bar length is amount / MaxVictoryPoints of 800 pixels, capped at 800; for example, 15 of
        /// 30 gives 400. The fill starts bonusPos pixels right of position and is vertically
        /// centered on it. Milestones get the same origin and width, so their markers line up with
        /// the fill.
        /// </summary>
        private void DrawEntry(Vector2 position,int amount,Color color,SpriteData icon,float iconSize,VictoryMilestone[] milestones)
        {
            const int totalBarWidth = 800;
            const int barHeight = 26;
            const int bonusPos = 30;
            Vector2 barPosition = position + new Vector2(bonusPos, barHeight / -2);

            // Bar Shadow
            this.ScreenManager.drawmanager.Draw(Sprites.blank, barPosition + new Vector2(-1, -1), new Color(0, 0, 0, 192), 0, new Vector2(0, 0), new Vector2(totalBarWidth + 2, barHeight + 2));
            if (amount > 0)
            {
                float barWidth = totalBarWidth * (((float)amount / (float)ownerPlayer.MaxVictoryPoints));
                barWidth = Math.Min(barWidth, totalBarWidth);
                this.ScreenManager.drawmanager.Draw(Sprites.gradient, barPosition, color, 0, new Vector2(0, 0), new Vector2(barWidth, barHeight));
            }

            this.ScreenManager.drawmanager.DrawString(Assets.Fonts.din027, amount.ToString(), position + new Vector2(32, -5), Helpers.Lerp(color, Color.Black, .5f), 0, TextAlign.leftCenter, .9f);


            for (int i = 0; i < milestones.Length; i++)
            {
                // Negative thresholds are skipped here, as they are in HandleMilestones.
                if (milestones[i].PointMilestone < 0) { continue; }
                milestones[i].Draw(position + new Vector2(bonusPos, 0), totalBarWidth,ownerPlayer.MaxVictoryPoints,victoryTrackState == VictoryTrackState.orders && Assets.screenManager.IsTopScreen(this));
            }

            this.ScreenManager.drawmanager.Draw(icon, position, color, 0, iconSize);
        }

        /// <summary>
        /// Shows the tooltip only when the mouse is strictly inside a 32x32 square centered on
        /// position.
        /// </summary>
        private void DrawTooltip(Vector2 position, string[] tooltip)
        {
            int hoverX = Assets.screenManager.inputmanager.MousePos.X;
            int hoverY = Assets.screenManager.inputmanager.MousePos.Y;

            if (hoverX > position.X - 16 && hoverX < position.X + 16 && hoverY > position.Y - 16 && hoverY < position.Y + 16)
            {
                Assets.screenManager.drawmanager.DrawTooltip(tooltip);
            }
        }
    }
    /// <summary>
    /// One flying point number. Its states run inactive, spawning, idle, moving, done. VictoryTrack
    /// calls Activate and StartMoving, and Update advances the two timed states.
    /// </summary>
    class VictoryIcon
    {
        enum VictoryIconState { inactive, spawning, idle, moving, done }
        const float SPAWNANIMTIME = .4f;
        const float MOVETIME = .5f;
        Vector2 startPosition;
        Vector2 endPosition;
        int amount;
        Color color;
        int destinationIndex;
        float spawnTransition;
        float moveTransition;
        /// <summary>
        /// 0 is inactive, so a new icon is neither animated nor drawn until Activate.
        /// </summary>
        VictoryIconState victoryIconState=0;
        EventHandler<GenericArgs> onDone;
        public bool isDone { get { return (victoryIconState == VictoryIconState.done); } }

        public VictoryIcon(Vector2 startPos, Vector2 endPos, int displayAmt, Color color1, int destIndex, EventHandler<GenericArgs> doneEvent)
        {
            this.destinationIndex = destIndex;
            this.startPosition = startPos;
            this.endPosition = endPos;
            this.amount = displayAmt;
            this.color = color1;
            this.onDone = doneEvent;
        }

        public void Activate()
        {
            victoryIconState = VictoryIconState.spawning;
        }

        public void StartMoving()
        {
            victoryIconState = VictoryIconState.moving;
        }

        /// <summary>
        /// Inactive, idle and done icons do nothing here.
        /// </summary>
        public void Update(float elapsedTime)
        {
            if (victoryIconState == VictoryIconState.spawning)
            {
                spawnTransition = Helpers.Transition(elapsedTime, spawnTransition, SPAWNANIMTIME);
                if (spawnTransition >= 1) { victoryIconState = VictoryIconState.idle; }
            }
            else if (victoryIconState == VictoryIconState.moving)
            {
                moveTransition = Helpers.Transition(elapsedTime, moveTransition, MOVETIME);
                // onDone fires on the frame the move completes. The state then becomes done, so
                // later updates do nothing.
                if (moveTransition >= 1)
                {
                    if (onDone != null)
                    {
                        GenericArgs gArgs = new GenericArgs();
                        gArgs.int01 = amount;
                        gArgs.int02 = destinationIndex;
                        onDone.Invoke(this, gArgs);
                    }
                    victoryIconState = VictoryIconState.done;
                }
            }
        }

        /// <summary>
        /// Inactive and done icons are not drawn. While moving, the scale shrinks from 1.5 to .5;
        /// otherwise it comes from PopLerp over spawnTransition.
        /// </summary>
        public void Draw()
        {
            if (victoryIconState == VictoryIconState.done || victoryIconState == VictoryIconState.inactive) { return; }
            float scale;
            if (victoryIconState == VictoryIconState.moving)
            {
                scale = Helpers.Lerp(1.5f, .5f, moveTransition);
            }
            else
            {
                scale = Helpers.PopLerp(0, 2f, 1.5f, spawnTransition);
            }

            // The position eases with smoothstep. Before moving, moveTransition is 0, so the icon
            // sits at startPosition.
            float eMoveT = Helpers.smoothstep(moveTransition);
            Vector2 icoPos = Helpers.Lerp(startPosition, endPosition, eMoveT);
            if (victoryIconState == VictoryIconState.spawning)
            {
                float glowScale = Helpers.Lerp(20, 0, spawnTransition);
                Assets.screenManager.drawmanager.Draw(Sprites.particles.glow16, icoPos, new Color(255, 255, 255, 128), 0, glowScale);
            }
            if (victoryIconState == VictoryIconState.moving)
            {
                // sin(pi*t) is 0 at both ends and 1 at t = .5. The path therefore bows up to 96
                // pixels right and 32 down at its midpoint and still lands on endPosition.
                icoPos.Y += (float)(32 * Math.Sin(eMoveT * Math.PI));
                icoPos.X += (float)(96 * Math.Sin(eMoveT * Math.PI));
            }
            string amtStr = this.amount.ToString();
            // Four copies offset diagonally by 1 pixel form an outline, and the copy at (3, 3)
            // forms a drop shadow. The colored text is drawn last, on top.
            Assets.screenManager.drawmanager.DrawString(Assets.Fonts.accid045, amtStr, icoPos + new Vector2(-1, -1), Color.Black, 0.0f, TextAlign.CenterCenter, scale);
            Assets.screenManager.drawmanager.DrawString(Assets.Fonts.accid045, amtStr, icoPos + new Vector2(1, -1), Color.Black, 0.0f, TextAlign.CenterCenter, scale);
            Assets.screenManager.drawmanager.DrawString(Assets.Fonts.accid045, amtStr, icoPos + new Vector2(-1, 1), Color.Black, 0.0f, TextAlign.CenterCenter, scale);
            Assets.screenManager.drawmanager.DrawString(Assets.Fonts.accid045, amtStr, icoPos + new Vector2(1, 1), Color.Black, 0.0f, TextAlign.CenterCenter, scale);
            Assets.screenManager.drawmanager.DrawString(Assets.Fonts.accid045, amtStr, icoPos + new Vector2(3, 3), Color.Black, 0.0f, TextAlign.CenterCenter, scale);
            Assets.screenManager.drawmanager.DrawString(Assets.Fonts.accid045, amtStr, icoPos, this.color, 0.0f, TextAlign.CenterCenter, scale);
        }
    }
}
