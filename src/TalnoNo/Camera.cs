/*
 * Drives a top-down camera whose view position lives in negated pixel space (tile x maps to -x *
 * TILESIZE). Its height is a camera distance between minCamDistance and maxCamDistance, set by a
 * zoom fraction from 0 to 1. Update first advances any shake offset. It then runs either a
 * choreographed smoothstep move or the idle zoom and pan animations. UpdateInput applies mouse
 * drag, keyboard, screen-edge, wheel and backspace input only while idle. Callers read
 * finalCameraX/Y, which add the shake offset to the stored position.
 */
using SFML.Graphics;

namespace TalnoNo
{
    public class Camera
    {
        enum CameraState
        {
            idle,
            choreographed,
        }

        /// <summary>
        /// Time the cursor must rest on a screen edge before edge scrolling starts; the bottom edge
        /// waits three times this.
        /// </summary>
        private const float EDGETHRESHOLD = 0.3f;

        /// <summary>
        /// Both distances are negative; a zoom fraction of 1 maps to maxCamDistance and 0 to
        /// minCamDistance.
        /// </summary>
        private int maxCamDistance = -3000;
        private int minCamDistance = -1000;

        private CameraState cameraState;

        private int lastMousePosX;
        private int lastMousePosY;
        /// <summary>
        /// After ConstrainPanning, stays within mapWidth..0 on X and mapHeight..0 on Y, because
        /// view space is negated.
        /// </summary>
        private Vector2 viewPos;
        /// <summary>
        /// Start and end points of the smoothstep pan that Update advances while panTransition &lt;
        /// 1.
        /// </summary>
        private Vector2 initialViewPos;
        private Vector2 targetViewPos;
        private float height;
        private float targetHeight;
        private float initialHeight;
        /// <summary>
        /// Progress values where 1 means idle or finished, so no animation runs at construction.
        /// </summary>
        private float panTransition = 1;
        /// <summary>
        /// Current zoom fraction (0 to 1). It also scales every pan speed, so the view pans faster
        /// the closer it is to maxCamDistance.
        /// </summary>
        private float masterHeightTransition = 1;
        private float currentHeightTransition = 1;

        /// <summary>
        /// Map extents in negated pixels; for example, 100 tiles give -100 * TILESIZE.
        /// </summary>
        private int mapWidth;
        private int mapHeight;

        //choreo
        private float choreoStartX;
        private float choreoStartY;
        private float choreoTargetX;
        private float choreoTargetY;

        private float choreoStartZoom;
        private float choreoTargetZoom;
        private float choreoTransition;
        private float choreoMoveTime;
        /// <summary>
        /// When true, the camera stays choreographed after arriving, which blocks idle input until
        /// ChoreoExit is called.
        /// </summary>
        private bool choreoStayInChoreo = false;

        //shake
        private float shakeTransition;
        private float shakeTime;
        private float shakeAmplitude;
        private Vector2 shakeOffset;
        private bool shakePositiveX = false;
        private bool shakePositiveY = false;
        /// <summary>
        /// Reaching 1 triggers a new shake offset, roughly every 30 ms.
        /// </summary>
        private float shakeSubTimer = 1;
        private float edgeTimer = 0f;
        /// <summary>
        /// Lets callers turn off left-button drag panning.
        /// </summary>
        private bool mouseleftDrag = true;


        /// <summary>
        /// width and height are in tiles. The camera starts at maxCamDistance, which matches the
        /// initial zoom fraction of 1.
        /// </summary>
        public Camera(int width, int height,  int maxDist, int minDist)
        {
            maxCamDistance = maxDist;
            minCamDistance = minDist; 
            mapWidth = width * -Constants.TILESIZE;
            mapHeight = height * -Constants.TILESIZE; 

            this.height = maxCamDistance;
            shakeOffset = new Vector2(0, 0);
        }

        public Vector2 ViewPos => viewPos;

        public float Height => height;
        public void MouseleftDrag(bool value)
        {
            mouseleftDrag = value;      
        }

        /// <summary>
        /// The shake is applied only here, so it never alters the stored viewPos.
        /// </summary>
        public float finalCameraX => ViewPos.X + shakeOffset.X;
        public float finalCameraY => ViewPos.Y + shakeOffset.Y;

        /// <summary>
        /// x and y are positive pixel coordinates. zoomLevel is mapped to a distance, so with the
        /// default limits 0.5 gives -2000.
        /// </summary>
        public void ChoreoMoveTo(float x, float y, float time, float zoomLevel, bool stayInChoreoMode)
        {
            ChoreoManualMoveTo(viewPos.X, viewPos.Y, height, x, y, Helpers.Lerp(minCamDistance, maxCamDistance, zoomLevel), time, stayInChoreoMode);
        }
        public void ChoreoManualMoveTo(float endX, float endY, float endZ, float time, bool stayInChoreoMode)
        {
            ChoreoManualMoveTo(viewPos.X, viewPos.Y, height, endX, endY, endZ, time, stayInChoreoMode);
        }
        /// <summary>
        /// The start position is read from the current viewPos and the targets are negated into
        /// view space. Resetting choreoTransition to 0 restarts any move already in progress.
        /// </summary>
        public void ChoreoManualMoveTo(float startX, float startY, float startZ, float endX, float endY, float endZ, float time, bool stayInChoreoMode)
        {
            choreoStartX = viewPos.X;
            choreoStartY = viewPos.Y;
            choreoStartZoom = startZ;

            choreoTargetX = -endX;
            choreoTargetY = -endY;
            choreoTargetZoom = endZ;
            choreoTransition = 0;
            choreoMoveTime = time;

            choreoStayInChoreo = stayInChoreoMode;

           cameraState = CameraState.choreographed;
        }

        /// <summary>
        /// Converts the choreo target distance back to a zoom fraction by dividing by
        /// maxCamDistance (for example, -3000 / -3000 = 1). It marks the zoom animation as finished
        /// so HandleZoomInput accepts input again.
        /// </summary>
        public void ChoreoExit()
        {
            float value = choreoTargetZoom / maxCamDistance;

            currentHeightTransition = 1;
            initialHeight = value;
            targetHeight = value;
            height = choreoTargetZoom;
            masterHeightTransition = value;
            cameraState = CameraState.idle;
        }

        public void Shake()
        {
            Shake(0.4f, 24f);
        }

        /// <summary>
        /// Restarts the shake at full strength and picks a random starting direction for each axis.
        /// </summary>
        public void Shake(float time, float amp)
        {
            shakeTransition = 1;
            shakeTime = time;
            shakeAmplitude = amp;
            shakeSubTimer = 1;

            if (Helpers.RandInt(0,2) <= 0)
                shakePositiveX = true;
            else
                shakePositiveX = false;

            if (Helpers.RandInt(0, 2) <= 0)
                shakePositiveY = true;
            else
                shakePositiveY = false;
        }

        public void SetPosition(int camX, int camY)
        {
            viewPos = GetCamposFromTilepos(camX, camY);
        }

        /// <summary>
        /// Example: tile 3 gives -3T plus T/2, where T/2 uses integer division.
        /// </summary>
        private Vector2 GetCamposFromTilepos(int tileX, int tileY)
        {
            float rX = tileX * -Constants.TILESIZE;
            float rY = tileY * -Constants.TILESIZE;

            rX += Constants.TILESIZE / 2;
            rY += Constants.TILESIZE / 2;

            return new Vector2(rX, rY);
        }

        public void Update(float elapsedTime)
        {
            //--------------------------------------
            // #1 - SHAKY BUSINESS
            //--------------------------------------
            
            if (shakeTransition > 0)
            {
                // shakeTransition decays from 1 toward 0 over shakeTime, while the sub-timer
                // refills every 30 ms.
                shakeTransition = Helpers.Transition(elapsedTime, shakeTransition, -shakeTime);
                shakeSubTimer = Helpers.Transition(elapsedTime, shakeSubTimer, 30 / 1000f);

                if (shakeTransition <= 0)
                {
                    shakeOffset.X = 0;
                    shakeOffset.Y = 0;
                }  
                else
                {
                    if (shakeSubTimer >= 1)
                    {
                        shakeSubTimer = 0;

                        // The target scales with the remaining shake strength, and its sign flips
                        // on every jolt so the view oscillates. Y takes 20–100% of the target and
                        // X half of that range. For example, amplitude 24 at strength 0.5 gives X
                        // in 1.2..6 and Y in 2.4..12.
                        float targetX = shakeAmplitude * shakeTransition;
                        if (!shakePositiveX) targetX *= -1;

                        shakeOffset.X = Helpers.RandFloat((targetX * 0.2f) / 2f, targetX / 2f);

                        float targetY = shakeAmplitude * shakeTransition;
                        if (!shakePositiveY) targetY *= -1;

                        shakeOffset.Y = Helpers.RandFloat((targetY * 0.2f), targetY);

                        shakePositiveX = !shakePositiveX;
                        shakePositiveY = !shakePositiveY;
                    }

                }
            }
            

            //--------------------------------------
            // #2 - Camera State update
            //--------------------------------------

            if (cameraState == CameraState.choreographed)
            {
                // Returning here suspends the idle zoom and pan animations for as long as a
                // choreographed move runs.
                UpdateChoreoCam(elapsedTime);
                return; 
            }

            // Handles the in/out zoom 
            if (currentHeightTransition < 1f)
            {
                // Eases the zoom fraction from initialHeight to targetHeight over ZOOMTIME, then
                // converts the fraction to a distance.
                currentHeightTransition = Helpers.Clamp(currentHeightTransition + Helpers.GetDelta(elapsedTime, Constants.ZOOMTIME));
                masterHeightTransition = Helpers.Lerp(initialHeight, targetHeight, currentHeightTransition);
                height = Helpers.Lerp(minCamDistance, maxCamDistance, masterHeightTransition);
            }

            // pan 
            if (panTransition < 1f)
            {
                // smoothstep eases both the start and the end of the pan.
                panTransition = Helpers.Clamp(panTransition + Helpers.GetDelta(elapsedTime, Constants.PANTIME), 0,1);
                float tempTransition = Helpers.smoothstep(panTransition);
                viewPos = Helpers.Lerp(initialViewPos, targetViewPos, tempTransition);
            }
        }

        /// <summary>
        /// All manual control is ignored while a choreographed move is active.
        /// </summary>
        public void UpdateInput(float elapsedTime, InputManager inputManager, int cursorX, int cursorY)
        {
            if ((cameraState == CameraState.idle))
            {
                HandleScrolling(elapsedTime, inputManager, cursorX, cursorY);
                HandleEdgeScrolling(elapsedTime, inputManager);
                HandleZoomInput(inputManager, cursorX, cursorY);
                HandleReset(inputManager);
            }
        }

        private void UpdateChoreoCam(float elapsedTime)
        {
            // Smoothstep progress over choreoMoveTime drives distance and position together.
            choreoTransition = Helpers.Clamp(choreoTransition + Helpers.GetDelta(elapsedTime, choreoMoveTime));
            if (choreoTransition >= 1)
            {
                // Leaving choreo hands the final distance back to the idle zoom state.
                if (!choreoStayInChoreo)
                    ChoreoExit();
                return;
            }

            float value = Helpers.smoothstep(choreoTransition);
            height = Helpers.Lerp(choreoStartZoom, choreoTargetZoom, value);
            viewPos.X = Helpers.Lerp(choreoStartX, choreoTargetX, value);
            viewPos.Y = Helpers.Lerp(choreoStartY, choreoTargetY, value);
        }

        private void HandleReset(InputManager inputManager)
        {
            if (inputManager.PressBackspace)
                ResetCamera();
        }

        /// <summary>
        /// Centers the view at once, with no animation and no change of zoom.
        /// </summary>
        public void ResetCameraSnap()
        {
            viewPos.X = mapWidth / 2;
            viewPos.Y = mapHeight / 2;
        }

        /// <summary>
        /// mapWidth / -2 is a positive half-width, which the choreo call negates back to the
        /// center. It zooms fully out over 0.2 and returns to idle afterwards.
        /// </summary>
        public void ResetCamera() 
        {
            ChoreoMoveTo(mapWidth / -2, mapHeight / -2, 0.2f, 1.0f, false);
        }

        private void HandleEdgeScrolling(float elapsedTime, InputManager inputManager)
        {
            if (inputManager.MousePos.X <= 0)
            {
                edgeTimer += elapsedTime;
                // Returning early here also skips the Y-edge checks for this frame.
                if (edgeTimer < EDGETHRESHOLD) return;
                float dist = Helpers.Lerp(Constants.MINKEYBOARDPANDISTANCE, Constants.MAXKEYBOARDPANDISTANCE, masterHeightTransition);
                viewPos.X += dist * elapsedTime;
            }
            else if (inputManager.MousePos.X >= Constants.optionsData.VideoWidth - 1)
            {
                edgeTimer += elapsedTime;
                if (edgeTimer < EDGETHRESHOLD) return;
                float dist = Helpers.Lerp(Constants.MINKEYBOARDPANDISTANCE, Constants.MAXKEYBOARDPANDISTANCE, masterHeightTransition);
                viewPos.X += -dist * elapsedTime;
            }

            if (inputManager.MousePos.Y <= 0)
            {
                edgeTimer += elapsedTime;
                if (edgeTimer < EDGETHRESHOLD) return;
                float dist = Helpers.Lerp(Constants.MINKEYBOARDPANDISTANCE, Constants.MAXKEYBOARDPANDISTANCE, masterHeightTransition);
                viewPos.Y += -dist * elapsedTime;
            }
            else if (inputManager.MousePos.Y >= Constants.optionsData.VideoHeight - 1)
            {
                edgeTimer += elapsedTime;
                // The bottom edge needs three times the usual dwell before it scrolls.
                if (edgeTimer < EDGETHRESHOLD * 3) return;
                float dist = Helpers.Lerp(Constants.MINKEYBOARDPANDISTANCE, Constants.MAXKEYBOARDPANDISTANCE, masterHeightTransition);
                viewPos.Y += dist * elapsedTime;
            }

            // The dwell timer resets only when the cursor is at least 2 pixels inside every edge,
            // so small moves along an edge keep the accumulated time.
            if (inputManager.MousePos.X > 1 && inputManager.MousePos.X < Constants.optionsData.VideoWidth - 2 && inputManager.MousePos.Y > 1 && inputManager.MousePos.Y < Constants.optionsData.VideoHeight - 2)
            {
                edgeTimer = 0f;
            }
        }

        private void HandleScrolling(float elapsedTime, InputManager inputManager, int cursorX, int cursorY)
        {
            // LEFT MOUSE DRAG SCROLL
            if (inputManager.MouseLeftHeld && mouseleftDrag)
            {
                // set the initial mouse position
                if (inputManager.MouseLeftClick)
                {
                    // On the press frame the last position equals the current one, so the first
                    // drag delta is zero.
                    lastMousePosX = inputManager.MousePos.X;
                    lastMousePosY = inputManager.MousePos.Y;
                }

                Vector2 dist = new Vector2(0, 0);

                // The drag speed factor grows with the zoom fraction.
                float distAmount = Helpers.Lerp(Constants.MINPANDISTANCE, Constants.MAXPANDISTANCE, masterHeightTransition);
                // The X delta is negated and the Y delta is not, matching the sign conventions of
                // the negated view space.
                dist.X = (lastMousePosX - inputManager.MousePos.X) * -distAmount * elapsedTime;
                dist.Y = (lastMousePosY - inputManager.MousePos.Y) * distAmount * elapsedTime;

                viewPos += dist;

                lastMousePosX = inputManager.MousePos.X;
                lastMousePosY = inputManager.MousePos.Y;
            }

            //--------------------------------------
            // KEYBOARD SCROLL
            //--------------------------------------

            if (inputManager.HoldUp || inputManager.HoldW)
            {
                // Up/Down and Left/Right are each else-if pairs, so only one direction per axis
                // applies, with Up and Left taking priority.
                float dist = Helpers.Lerp(Constants.MINKEYBOARDPANDISTANCE, Constants.MAXKEYBOARDPANDISTANCE, masterHeightTransition);
                viewPos.Y += -dist * elapsedTime;
            }
            else if (inputManager.HoldDown || inputManager.HoldS)
            {
                float dist = Helpers.Lerp(Constants.MINKEYBOARDPANDISTANCE, Constants.MAXKEYBOARDPANDISTANCE, masterHeightTransition);
                viewPos.Y += dist * elapsedTime;
            }

            if (inputManager.HoldLeft || inputManager.HoldA)
            {
                float dist = Helpers.Lerp(Constants.MINKEYBOARDPANDISTANCE, Constants.MAXKEYBOARDPANDISTANCE, masterHeightTransition);
                viewPos.X += dist * elapsedTime;
            }
            else if (inputManager.HoldRight || inputManager.HoldD)
            {
                float dist = Helpers.Lerp(Constants.MINKEYBOARDPANDISTANCE, Constants.MAXKEYBOARDPANDISTANCE, masterHeightTransition);
                viewPos.X += -dist * elapsedTime;
            }

            // Clamps the result of drag and keyboard panning to the map bounds.
            ConstrainPanning();
        }

        /// <summary>
        /// Keeps viewPos within [mapWidth, 0] × [mapHeight, 0].
        /// </summary>
        private void ConstrainPanning()
        {
            // main constraints are min x,y to max x,y

            if (viewPos.X > 0)
            {
                viewPos.X = 0;
            }
            if (viewPos.X < mapWidth)
            {
                viewPos.X = mapWidth;
            }

            if (viewPos.Y < mapHeight)
            {
                viewPos.Y = mapHeight;
            }
            if (viewPos.Y > 0)
            {
                viewPos.Y = 0;
            }
        }

        /// <summary>
        /// Sets up an animated pan to a tile that Update eases with smoothstep over PANTIME.
        /// </summary>
        private void PanToPosition(int cursorX, int cursorY)
        {
            initialViewPos = viewPos;
            targetViewPos = GetCamposFromTilepos(cursorX, cursorY);
            panTransition = 0f;
        }

        /// <summary>
        /// Input is ignored while a zoom animation runs, and each step is clamped to the 0–1
        /// fraction range.
        /// </summary>
        private void HandleZoomInput(InputManager inputManager, int cursorX, int cursorY)
        {
            if (currentHeightTransition < 1f)
                return;

            if (inputManager.MouseWheelDown || inputManager.PressPgdn)
            {
                // increase height
                ZoomCam(Helpers.Clamp(masterHeightTransition + Constants.ZOOMSTEP, 0f, 1f));
            }
            else if (inputManager.MouseWheelUp || inputManager.PressPgup)
            {
                // decrease height
                ZoomCam(Helpers.Clamp(masterHeightTransition - Constants.ZOOMSTEP, 0f, 1f));
            }
        }

        /// <summary>
        /// Each new zoom animation starts from the current fraction, so consecutive steps chain
        /// smoothly.
        /// </summary>
        private void ZoomCam(float newHeight)
        {
            currentHeightTransition = 0f;
            initialHeight = masterHeightTransition;
            targetHeight = newHeight;
        }
    }
}
