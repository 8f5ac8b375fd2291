/*
 * Provides a row of clickable action buttons and a base zeppelin unit that flies between a home
 * tile and a destination on the geoscape. ZepPanel lays its buttons out in a horizontal row and
 * forwards input and drawing to them, and each ZepButton raises Selected when clicked inside its
 * square. Zeppelin is a state machine driven by UpdateBaseInput: GotoDestination starts the
 * outbound flight, the arrival and arrival-done callbacks fire in turn, and the return flight ends
 * in Dormant with the done event. SetInfo must be called before GotoDestination, and
 * ResetToReadyState puts the zeppelin back into Orders.
 */
namespace TalnoNo
{
    using SFML.Graphics;
    using System;

    public class ZepButton
    {
        /// <summary>
        /// Offsets of the button centre from the panel origin, assigned by ZepPanel.SetButtons.
        /// </summary>
        private int offsetX;
        private int offsetY;
        private bool isHovering;        

        public ZepButton()
        {
        }

        public event EventHandler<EventArgs> Selected;
        
        public void SetPosition(int x, int y)
        {
            offsetX = x;
            offsetY = y;
        }

        /// <summary>
        /// Hovering is recomputed every frame against a square 32 pixels to each side of the button
        /// centre (strict bounds, so 64 by 64). Selected is raised on every frame where
        /// MouseLeftClick is true while hovering.
        /// </summary>
        public void UpdateInput(float elapsedTime, InputManager inputManager, int panelX, int panelY)
        {
            int mouseX = inputManager.MousePos.X;
            int mouseY = inputManager.MousePos.Y;

            int boxsize = 32;

            int centerX = panelX + offsetX;
            int centerY = panelY + offsetY;

            isHovering = false;

            if (mouseX > centerX - boxsize && mouseX < centerX + boxsize && mouseY > centerY - boxsize && mouseY < centerY + boxsize)
            {
                isHovering = true;
            }

            if (inputManager.MouseLeftClick && isHovering)
            {
                OnSelectEntry();
            }

        }

        protected internal virtual void OnSelectEntry()
        {
            if (Selected == null)
            {
                return;
            }

            Selected(this, new EventArgs());
        }        

        public void Draw(int panelX, int panelY, float activeTransition)
        {
            Color col = new Color(255, 255, 255);
            // The colour goes from the faded form of white at activeTransition 0 to full white at
            // 1.
            col = Helpers.Lerp(Helpers.fadeColor(col), col, activeTransition);

            Assets.screenManager.drawmanager.Draw(Sprites.menu.actionButton,
                                                    new Vector2(panelX + offsetX, panelY + offsetY),
                                                    col, 0.0f, 1.0f);
        }

    }

    public class ZepPanel
    {
        private ZepButton[] zepButtons;
        private Point panelPos;

        public ZepPanel()
        {
            // The panel origin is fixed at screen pixel (100, 700).
            panelPos = new Point(100, 700);            
        }
            
        /// <summary>
        /// Replaces any earlier buttons. Offsets start at (32, 32) and step 64 pixels to the right,
        /// so with the default origin three buttons are centred at screen X 132, 196 and 260.
        /// </summary>
        public void SetButtons(ZepButton [] buttons)
        {
            zepButtons = buttons;

            int startx = 32;
            int starty = 32;

            for (int i = 0; i < zepButtons.Length; i++)
            {
                zepButtons[i].SetPosition(startx, starty);

                startx += 64;
            }
        }

        /// <summary>
        /// There is no null check here, so SetButtons must have been called first; Draw, by
        /// contrast, simply skips drawing when no buttons are set.
        /// </summary>
        public void UpdateInput(float elapsedTime, InputManager inputManager)
        {
            for (int i = 0; i < zepButtons.Length; i ++)
            {
                zepButtons[i].UpdateInput(elapsedTime, inputManager, panelPos.X, panelPos.Y);
            }
        }

        public void Draw(float activeTransition)
        {
            if (zepButtons == null)
            {
                return;
            }
            for (int i = 0; i < zepButtons.Length; i++)
            {
                zepButtons[i].Draw(panelPos.X, panelPos.Y, activeTransition);
            }
        }
    }

    /// <summary>
    /// Generic Zeppelin units
    /// </summary>
    public class Zeppelin
    {
        #region Fields
        
        GeoScape geoScape;

        /// <summary>
        /// The normal cycle is Orders, MoveToDestination, WaitingAtDestination,
        /// ReturnToHeadquarters, Dormant; ResetToReadyState returns to Orders.
        /// </summary>
        public enum ZeppelinState
        {
            Orders,
            MoveToDestination,
            WaitingAtDestination,
            ReturnToHeadquarters,
            Dormant,
        }
        
        ZeppelinState zepState = ZeppelinState.Orders;

        protected SpriteData image;

        protected int drawLength = 64;
        protected int drawWidth = 64;
        /// <summary>
        /// Height in pixels at which the hull polygon is drawn and to which the tether line
        /// reaches.
        /// </summary>
        private int altitude = 512;
        
        /// <summary>
        /// Selection fade between 0 and 1, moved toward isActive in UpdateBaseInput.
        /// </summary>
        float activeTransition;
        Vector2 position;

        /// <summary>
        /// basePosition and destinationPosition are in tile units; position is in pixels.
        /// </summary>
        Vector2 basePosition;
        Vector2 destinationPosition;
        /// <summary>
        /// 0 at the base and 1 at the destination; it rises on the outbound flight and falls on the
        /// return.
        /// </summary>
        float positionTransition;

        /// <summary>
        /// Progress of the pause at the destination, from 0 to 1 over ZEPWAITTIME.
        /// </summary>
        float waitTransition;

        protected string name;
        protected string typeName;

        /// <summary>
        /// OnArrival and OnArrivalDone are replaced on every GotoDestination call.
        /// </summary>
        private event EventHandler<EventArgs> OnArrival;
        private event EventHandler<EventArgs> OnArrivalDone;
        protected event EventHandler<EventArgs> OnDone;
        #endregion Fields

        #region Properties

        public GeoScape geoscape
        {
            get
            {
                return geoScape;
            }
        }

        public ZeppelinState ZepState
        {
            get
            {
                return zepState;
            }
        }

        public bool IsInOrderMode
        {
            get
            {
                return (zepState == ZeppelinState.Orders);
            }
        }

        public float ActiveTransition
        {
            get
            {
                return activeTransition;
            }
        }

        public Vector2 Position
        {
            get
            {
                return position;
            }
        }

        public string Name
        {
            get
            {
                return name;
            }
        }

        public string TypeName
        {
            get
            {
                return typeName;
            }
        }

        GeoControlMode geocontrolmode;

        public GeoControlMode geoControlMode
        {
            get
            {
                return geocontrolmode;
            }
        }
        #endregion Properties

        #region Methods
        public void SetInfo(GeoScape geo, GeoControlMode geocontrol)
        {
            geoScape = geo;
            geocontrolmode = geocontrol;
        }

        public void SetDoneEvent(EventHandler<EventArgs> eventName)
        {
            // Assignment replaces any earlier handler rather than adding one.
            OnDone = eventName;
        }

        public void OnDoneEvent()
        {
            if (OnDone == null) return;

            OnDone(this, new EventArgs());
        }

        public void SetBasePosition( float x, float y)
        {
            basePosition = new Vector2(x, y);
            // The pixel position is set at once, so the zeppelin appears at its base before any
            // update runs.
            position = new Vector2(x * Constants.TILESIZE, y * Constants.TILESIZE);
        }

        public void SetName(string zepname)
        {
            name = zepname;
        }

        public void UpdateBaseInput(float elapsedTime, InputManager inputManager, bool isActive)
        {
            // The fade moves by GetDelta(elapsedTime, 0.6f) and is clamped. An inactive zeppelin
            // returns right after fading, so its flight and position stay frozen until it is
            // active again.
            if (isActive)
            {
                activeTransition = Helpers.Clamp(activeTransition + Helpers.GetDelta(elapsedTime, 0.6f));                    
            }
            else
            {
                activeTransition = Helpers.Clamp(activeTransition - Helpers.GetDelta(elapsedTime, 0.6f));                
            }

            if (isActive == false)
            {
                return;
            }

            if (zepState == ZeppelinState.Orders)
            {
                // Subclass input runs only while waiting for orders.
                UpdateInput(elapsedTime, inputManager, isActive);
            }
            else if (zepState == ZeppelinState.MoveToDestination)
            {
                positionTransition = Helpers.Clamp(positionTransition + Helpers.GetDelta(elapsedTime, Constants.ZEPMOVETIME));

                // OnArrival fires once, on the frame the progress reaches 1, and the zeppelin then
                // starts its wait.
                if (positionTransition >= 1.0f)
                {
                    if (OnArrival != null)
                    {
                        OnArrival(this, new EventArgs());
                    }
                    
                    zepState = ZeppelinState.WaitingAtDestination;
                    waitTransition = 0.0f;
                }
            }
            else if (zepState == ZeppelinState.WaitingAtDestination)
            {
                waitTransition = Helpers.Clamp(waitTransition + Helpers.GetDelta(elapsedTime, Constants.ZEPWAITTIME));

                if (waitTransition >= 1.0f)
                {
                    if (OnArrivalDone != null)
                    {
                        OnArrivalDone(this, new EventArgs());
                    }
                    
                    zepState = ZeppelinState.ReturnToHeadquarters;
                    // Reset here so the return sound plays once per return trip.
                    hasPlayedReturnSound = false;
                }
            }
            else if (zepState == ZeppelinState.ReturnToHeadquarters)
            {
                if (hasPlayedReturnSound == false)
                {
                    hasPlayedReturnSound = true;

                    Assets.screenManager.audiomanager.PlaySound("zepreturn", Helpers.RandFloat(0.9f, 1.1f));
                }

                positionTransition = Helpers.Clamp(positionTransition - Helpers.GetDelta(elapsedTime, Constants.ZEPMOVETIME));

                // Progress is pinned at 0 so the zeppelin rests exactly at its base before OnDone
                // is raised.
                if (positionTransition <= 0.0f)
                {
                    zepState = ZeppelinState.Dormant;
                    positionTransition = 0.0f;

                    if (OnDone != null)
                    {
                        OnDone(this, new EventArgs());
                    }
                }
            }

            // Progress is eased by smoothstep, interpolated in pixels, and offset by 256 * sin(pi
            // * s) on both axes. The offset is 0 at both ends and 256 pixels on each axis at the
            // midpoint (s = 0.5), so the path arcs.
            float smthTransition = Helpers.smoothstep(positionTransition);
            position.X = Helpers.Lerp(basePosition.X * Constants.TILESIZE, destinationPosition.X * Constants.TILESIZE, smthTransition);
            position.Y = Helpers.Lerp(basePosition.Y * Constants.TILESIZE, destinationPosition.Y * Constants.TILESIZE, smthTransition);
            position.Y += 256 * (float)Math.Sin(smthTransition * Math.PI);                      //add height
            position.X += 256 * (float)Math.Sin(smthTransition * Math.PI);                      //add height
        }
        
        bool hasPlayedReturnSound;
        public void GotoDestination(Vector2 destination, EventHandler<EventArgs> eventName, EventHandler<EventArgs> doneName)
        {
            // Uses the control mode from SetInfo, so SetInfo must come first; destination is given
            // in tile units.
            geocontrolmode.ClearDarkTiles();
            destinationPosition = destination;
            zepState = ZeppelinState.MoveToDestination;
            OnArrival = eventName;
            OnArrivalDone = doneName;
            Assets.screenManager.audiomanager.PlaySound("zepmove", Helpers.RandFloat(0.9f, 1.1f));
        }
        
        public virtual void UpdateInput(float elapsedTime, InputManager inputManager, bool isActive)
        {

        }

        public virtual void Activate()
        {
            activeTransition = 0.0f;
        }

        /// <summary>
        /// Resets only the state and progress; the destination and event handlers are kept.
        /// </summary>
        public virtual void ResetToReadyState()
        {
            zepState = ZeppelinState.Orders;
            positionTransition = 0.0f;
        }

        /// <summary>
        /// isActive is not used; the base Draw2D draws nothing.
        /// </summary>
        public virtual void Draw(bool isActive)
        {
            Draw2D();
        }
        
        public virtual void DrawLines(bool isActive)
        {  
            if (zepState == ZeppelinState.Dormant)
            {
                return;
            }

            // Marks the point below the zeppelin with a circle near the ground and a line up to
            // the hull's altitude; nothing is drawn while dormant.
            Assets.screenManager.drawmanager.DrawLineCircle(position.X, position.Y, 2, 35, 8, Constants.GEOZEPPELINCOLOR);
            Assets.screenManager.drawmanager.DrawLine(position.X, position.Y, 2, position.X, position.Y, altitude, Constants.GEOZEPPELINCOLOR, Constants.GEOZEPPELINCOLOR);
        }

        public virtual void Draw2D()
        {
        }

        public virtual void Draw3D()
        {
            if (zepState == ZeppelinState.Dormant)
            {
                return;
            }

            // image is not set in this class; the hull is drawn at altitude facing north.
            Assets.screenManager.drawmanager.DrawPoly(position.X, position.Y, altitude, 0, 0, drawLength, drawWidth, 0, image, Cardinal.north, new Color(255,255,255));            
        }
        #endregion Methods
    }
}
