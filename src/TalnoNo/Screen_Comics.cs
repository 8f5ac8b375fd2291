using System;
using System.Collections.Generic;
using System.Globalization;
using SFML.Graphics;
using SFML.Window;
using SFML.Audio;

namespace TalnoNo
{
    /// <summary>
    /// Screen containing Teltavel Comics
    /// </summary>
    public class ComicScreen : Screen
    {
        #region Constructor

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="filename"></param>
        /// <param name="doneevent"></param>
        public ComicScreen (string filename, EventHandler<EventArgs> doneevent)
        {
            // Plays a comic file: the view moves, rotates and zooms from panel to panel, and each
            // panel's texts type in one after another. doneEvent is stored before LoadFile because
            // a failed load exits immediately.
            doneEvent = doneevent;

            comicFilename = filename;
            // On a failed load, endpageEvent cannot yet have been set by the caller, and
            // comicArray stays null so Update and Draw return early.
            LoadFile(comicFilename);

            //arrow buttons
            MenuButton bprev = new MenuButton(Constants.optionsData.VideoWidth - 150, Constants.optionsData.VideoHeight - 60, BUTTONSIZE, BUTTONSIZE,
                new EventHandler<EventArgs>(GotoPrevPanel));
            MenuButton bnext = new MenuButton(Constants.optionsData.VideoWidth - 80, Constants.optionsData.VideoHeight - 60, BUTTONSIZE, BUTTONSIZE,
                new EventHandler<EventArgs>(GotoNextPanel));

            buttons = new MenuButton[] { bprev, bnext };
        }

        /// <summary>
        /// Called when the screen lost focus.
        /// </summary>
        public override void LostFocus ()
        {
            // Losing focus pauses the comic only in debug mode, that is, when console messages are
            // shown.
            if (!Assets.screenManager.console.ShowMessages)
                return;

            isPaused = true;
        }

        #endregion

        #region File Parsing and Data Storing

        /// <summary>
        /// Loads the specified file
        /// </summary>
        /// <param name="filename"></param>
        private void LoadFile (string filename)
        {
            ComicInfo[] comicarray = ParseFile(filename);
            // A null result and an empty list are treated the same way: the screen exits at once.
            if (comicarray == null || comicarray.Length <= 0)
            {
                DoneScreen();
                DoEndPageEvent();
                return;
            }

            BaseConstructor(comicarray);
        }

        /// <summary>
        /// Parses a comic file, containing a comic entry (and other misc comic data)
        /// </summary>
        /// <param name="filename"></param>
        private ComicInfo[] ParseFile (string filename)
        {
            // File layout: image lines come before the first '{', and each {...} block that
            // follows is one panel entry.
            string fileContents = Helpers.io.GetFileContents(Helpers.ContentPath("content", "comics", filename + ".txt"));
            if (fileContents == null || fileContents.Length <= 0)
            {
                string error = String.Format("Error: cannot access comic entry: {0}", filename);
                Assets.screenManager.console.AddMessage (error);
                return null;
            }

            // Images are loaded before any entry is parsed. Any bad image line rejects the whole
            // file.
            if (!GetImages(fileContents, filename))
            {
                string error = String.Format("Error: failed to load image for comic entry: {0}", filename);
                Assets.screenManager.console.AddMessage (error);
                return null;
            }

            //Now get each comic entry
            List<ComicInfo> comicList = new List<ComicInfo>();
            // Each pass strips the text up to and including the next '{', then parses up to the
            // following '}'.
            bool notDone = true;
            while (notDone)
            {
                //find start bracket
                int openBracket = fileContents.IndexOf("{", StringComparison.CurrentCultureIgnoreCase);
                // No further '{' means the last entry has been read.
                if (openBracket < 0)
                {
                    notDone = false;
                    break;
                }

                //remove file contents up to and including open bracket
                fileContents = fileContents.Remove(0, openBracket + 1);

                //find end bracket
                int closeBracket = fileContents.IndexOf("}", StringComparison.CurrentCultureIgnoreCase);
                // A missing '}' stops parsing but still returns the entries read so far.
                if (closeBracket < 0)
                {
                    notDone = false;
                    string error = String.Format("Error: comic missing end bracket: {0}", filename);
                    Assets.screenManager.console.AddMessage (error);
                    break;
                }

                //get content to close bracket
                string fileData = fileContents.Substring(0, closeBracket);

                //comment strip and empty line strip that content
                string[] lineData = Helpers.CommentStrip(fileData);

                //parse comic entry
                ComicInfo newComic = ParseEntry(lineData, filename);
                // A bad entry stops parsing too. Earlier entries are still returned, and later
                // ones are dropped.
                if (newComic == null)
                {
                    string error = String.Format("Error: problem loading comic entry: {0}", filename);
                    Assets.screenManager.console.AddMessage (error);
                    notDone = false;
                    break;
                }

                //add comic entry to list
                comicList.Add(newComic);
            }

            //convert comic entry list to array
            return comicList.ToArray();
        }

        /// <summary>
        /// Gets image data for comic
        /// </summary>
        /// <param name="fileContents"></param>
        /// <param name="filename"></param>
        /// <returns></returns>
        private bool GetImages(string fileContents, string filename)
        {
            //get image config data
            string[] imageData = GetImageData(fileContents);
            // The line format is "name x y w h posX posY". Tokens beyond the seventh are ignored.
            if (imageData == null || imageData.Length <= 0)
            {
                string error = String.Format("Error: comic entry missing image(s): {0}", filename);
                Assets.screenManager.console.AddMessage (error);
                return false;
            }

            //create sprite and point arrays
            Sprite[] newImages = new Sprite[imageData.Length];
            Point[] newPositions = new Point[imageData.Length];

            //parse image data
            for (int i = 0; i < imageData.Length; i++)
            {
                //split current string
                string[] parts = imageData[i].Split(new char[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                if (parts.Length < 7)
                {
                    string error = String.Format("Error: Comic entry '{0}' has bad image data (image #{1})", filename, (i + 1));
                    Assets.screenManager.console.AddMessage (error);
                    return false;
                }

                //trim parts
                for (int j = 0; j < parts.Length; j++)
                    parts[j] = parts[j].Trim();

                //get image and sprite for current image
                Image image = null;
                // Loads content/textures/<name>.png.
                try { image = new Image(Helpers.ContentPath("content", "textures", parts[0] + ".png")); }
                catch
                {
                    string error = String.Format("Error: Comic entry '{0}' has missing image.", filename);
                    Assets.screenManager.console.AddMessage (error);
                    return false;
                }
                newImages[i] = new Sprite(image);

                //get and set texture coords for current image
                try
                {
                    int x = Convert.ToInt32(parts[1]);
                    int y = Convert.ToInt32(parts[2]);
                    int w = Convert.ToInt32(parts[3]);
                    int h = Convert.ToInt32(parts[4]);

                    // IntRect takes corner coordinates here, so width and height are added to the
                    // origin. For example, 10 20 100 50 gives the rectangle from 10,20 to 110,70.
                    newImages[i].SubRect = new IntRect(x, y, x + w, y + h);
                }
                catch
                {
                    string error = String.Format("Error: Comic entry '{0}' has bad image coordinates (image #{1})", filename, (i + 1));
                    Assets.screenManager.console.AddMessage (error);
                    return false;
                }

                //get and set position for current image
                try
                {
                    int x = Convert.ToInt32(parts[5]);
                    int y = Convert.ToInt32(parts[6]);

                    newPositions[i] = new Point(x, y);
                }
                catch
                {
                    string error = String.Format("Error: Comic entry '{0}' has bad position (image #{1})", filename, (i + 1));
                    Assets.screenManager.console.AddMessage (error);
                    return false;
                }
            }

            //assign class arrays
            comicImages = newImages;
            // The fields are replaced only when every line parses, so a failure leaves the
            // previous images in place.
            comicPositions = newPositions;

            return true;
        }

        /// <summary>
        /// Gets image data for comic entry
        /// </summary>
        /// <param name="fileContents"></param>
        /// <returns></returns>
        private string[] GetImageData(string fileContents)
        {
            try
            {
                //get file contents before open bracket
                int openBracket = fileContents.IndexOf("{", StringComparison.CurrentCultureIgnoreCase);
                // With no '{', IndexOf returns -1 and Substring throws. The catch turns this into
                // null, which is reported as missing images.
                string fileData = fileContents.Substring(0, openBracket);

                //comment strip and empty line strip that content
                return Helpers.CommentStrip(fileData);
            }
            catch
            {
            }

            return null;
        }

        /// <summary>
        /// Parses a comic entry
        /// </summary>
        /// <param name="entryContent"></param>
        /// <param name="filename"></param>
        /// <returns></returns>
        private ComicInfo ParseEntry(string[] entryContent, string filename)
        {
            //do we have valid line data
            if (entryContent == null || entryContent.Length < 3)
            {
                string error = String.Format("Error: comic entry has missing lines: {0}", filename);
                Assets.screenManager.console.AddMessage (error);
                return null;
            }

            //parse content
            //get position
            string[] parts = entryContent[0].Split(new char[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length <= 1)
            {
                string error = String.Format("Error: comic entry has missing position parameter: {0}", filename);
                Assets.screenManager.console.AddMessage (error);
                return null;
            }

            int posX, posY;
            try { posX = Convert.ToInt32(parts[0]); }
            catch (Exception e)
            {
                string error = String.Format("Error: comic entry has bad positionX: {0} ({1})", filename, e.Message);
                Assets.screenManager.console.AddMessage (error);
                return null;
            }

            try { posY = Convert.ToInt32(parts[1]); }
            catch (Exception e)
            {
                string error = String.Format("Error: comic entry has bad positionY: {0} ({1})", filename, e.Message);
                Assets.screenManager.console.AddMessage (error);
                return null;
            }

            //parse angle, size, and idletime
            float angle, size, idletime;
            // Invariant culture makes '.' the decimal separator whatever the user's locale.
            try { angle = Convert.ToSingle(entryContent[1], CultureInfo.InvariantCulture); }
            catch (Exception e)
            {
                string error = String.Format("Error: comic entry has bad angle: {0} ({1})", filename, e.Message);
                Assets.screenManager.console.AddMessage (error);
                return null;
            }

            try { size = Convert.ToSingle(entryContent[2], CultureInfo.InvariantCulture); }
            catch (Exception e)
            {
                string error = String.Format("Error: comic entry has bad zoom: {0} ({1})", filename, e.Message);
                Assets.screenManager.console.AddMessage (error);
                return null;
            }

            try { idletime = Convert.ToSingle(entryContent[3], CultureInfo.InvariantCulture); }
            catch (Exception e)
            {
                string error = String.Format("Error: comic entry has bad idletime: {0} ({1})", filename, e.Message);
                Assets.screenManager.console.AddMessage (error);
                return null;
            }

            //no texts
            if (entryContent.Length <= 4)
                return new ComicInfo(new Vector2(posX, posY), angle, size, idletime);

            //get text positions, keys, and idle time
            ComicText[] texts = GetComicTexts(entryContent);
            // If there are text lines but none of them yields a text, the entry is rejected.
            if (texts == null || texts.Length <= 0)
            {
                string error = String.Format("Error: comic entry has bad text keys: {0}", filename);
                Assets.screenManager.console.AddMessage (error);
                return null;
            }

            //return comic info
            return new ComicInfo(new Vector2(posX, posY), angle, size, idletime, texts);
        }

        /// <summary>
        /// Gets array of comic texts
        /// </summary>
        /// <param name="entryContent"></param>
        /// <returns></returns>
        private ComicText[] GetComicTexts(string[] entryContent)
        {
            //convert text data (string[4+]) to ComicText array
            List<ComicText> result = new List<ComicText>();

            // Each text line is "x y words…".
            for (int i = 4; i < entryContent.Length; i++)
            {
                if (entryContent[i].Length <= 0)
                    continue;

                string[] parts = entryContent[i].Split(new char[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                // Lines with fewer than three tokens are skipped silently.
                if (parts == null || parts.Length < 3)
                    continue;

                int x, y;
                try
                {
                    x = Convert.ToInt32(parts[0]);
                    y = Convert.ToInt32(parts[1]);
                }
                catch
                {
                    // One bad coordinate rejects all texts, and with them the entry.
                    return null;
                }

                string key = string.Empty;
                // The words are rejoined with single spaces and a trailing space. For example, "10
                // 20 hello   world" gives "hello world ".
                for (int j = 2; j < parts.Length; j++)
                    key += parts[j] + " ";

                result.Add(new ComicText(key, new Vector2(x, y)));
            }

            return result.ToArray();
        }

        /// <summary>
        /// Constructor via direct data
        /// </summary>
        /// <param name="comicarray"></param>
        private void BaseConstructor (ComicInfo[] comicarray)
        {
            transitionOnTime = 0.1f;
            transitionOffTime = 0.1f;

            comicArray = comicarray;

            // The first panel flies in from 300 px to the left. comicState defaults to moving, the
            // first enum value, so this fly-in plays first.
            startPosition = comicArray[0].targetPosition + new Vector2(-300, 0);
            targetPosition = comicArray[0].targetPosition;
            // The fly-in starts at four times the panel's zoom and with the panel's angle negated.
            startSize = comicArray[0].targetSize * 4;
            targetSize = comicArray[0].targetSize;
            startAngle = comicArray[0].targetAngle * -1;
            targetAngle = comicArray[0].targetAngle;

            curIdleTime = comicarray[0].idleTime;
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// When user is exiting
        /// </summary>
        private void DoneScreen()
        {
            ExitScreen();
        }

        /// <summary>
        /// Called when the screen is done
        /// </summary>
        public override void Exited()
        {
            // The handler receives null sender and null args.
            if (doneEvent != null)
                doneEvent.Invoke (null, null);

            base.Exited();
        }

        #endregion

        /// <summary>
        /// Updates the screen
        /// </summary>
        /// <param name="elapsedTime"></param>
        public override void Update(float elapsedTime) 
        {
            // base.Update runs before the pause check. mouseMoveTimer climbs toward 1, and the
            // arrow buttons are hidden once it reaches 1.
            base.Update (elapsedTime);

            //is paused?
            if (isPaused)
                return;

            //update idle motion
            mouseMoveTimer = Helpers.Transition(elapsedTime, mouseMoveTimer, 1);

            //no comics or empty
            if (comicArray == null)
                return;

            //idle
            if (comicState == ComicState.idle)
            {
                //always move forward... even slightly
                curPosition.X += 4 * elapsedTime;

                //rotate over time
                if (curAngle > 0)
                    curAngle += 0.01f * elapsedTime; //clockwise
                else
                    curAngle += -0.01f * elapsedTime; //counter-clockwise

                //wait for transition to complete
                curTransition = Helpers.Transition(elapsedTime, curTransition, curIdleTime);
                // While idle, the view drifts 4 px/s to the right and the angle creeps away from
                // zero; an angle of exactly 0 drifts negative. GotoNextPanel sets curTransition to
                // 0.999 so that this check passes on the next step.
                if (curTransition >= 1.0f)
                {
                    curIndex++;
                    comicState = ComicState.moving;

                    //was this the last page?
                    if (curIndex > comicArray.Length - 1)
                    {
                        // Past the last panel: curIndex stays at Length, and the view exits 300 px
                        // to the right while zooming to four times the size. Other code compares
                        // against Length - 1 to handle this index.
                        startPosition = curPosition;
                        targetPosition = comicArray[comicArray.Length - 1].targetPosition + new Vector2(300, 0);
                        startAngle = curAngle;
                        targetAngle = comicArray[comicArray.Length - 1].targetAngle;
                        startSize = curSize;
                        targetSize = comicArray[comicArray.Length - 1].targetSize * 4;
                    }
                    else
                    {
                        //no - next page
                        SetPageData();
                    }

                    curTransition = 0;
                }
            }

            //moving
            else if (comicState == ComicState.moving)
            {
                //update moving motion
                curTransition = Helpers.Transition(elapsedTime, curTransition, MOVETIME);

                //lerp (or smoothstep) position, angle, and size (zoom) between two points
                float tempTrans = Helpers.smoothstep(curTransition);

                // The start values were captured when the move began, so smoothstep eases the
                // whole path.
                curPosition = Helpers.Lerp(startPosition, targetPosition, tempTrans);
                curAngle = Helpers.Lerp(startAngle, targetAngle, tempTrans);
                curSize = Helpers.Lerp(startSize, targetSize, tempTrans);

                //at the end (index is now larger than max index), were done
                if (curTransition >= MOVETIME && curIndex > comicArray.Length - 1)
                {
                    // The exit is checked before the idle switch, so the screen never idles on the
                    // index past the end.
                    DoneScreen();
                    DoEndPageEvent();

                    return;
                }

                //wait for transition to complete
                if (curTransition >= 1.0f)
                {
                    comicState = ComicState.idle;
                    curTransition = 0;
                }
            }
        }

        /// <summary>
        /// Marks the comic as finished and fires the end page event
        /// </summary>
        private void DoEndPageEvent()
        {
            // The dormant state stops both Update branches and the idle input, so nothing advances
            // after the end.
            comicState = ComicState.dormant;

            if (endpageEvent != null)
                endpageEvent.Invoke(null, null);
        }

        /// <summary>
        /// Sets up data for start, target, and idletime
        /// </summary>
        private void SetPageData()
        {
            //lerp (or smoothstep) position, angle, and size (zoom) between two points
            startPosition = curPosition;
            // Start values are taken from where the view is now, so an interrupted move continues
            // smoothly.
            targetPosition = comicArray[curIndex].targetPosition;
            startAngle = curAngle;
            targetAngle = comicArray[curIndex].targetAngle;
            startSize = curSize;
            targetSize = comicArray[curIndex].targetSize;
            curIdleTime = comicArray[curIndex].idleTime;
        }

        /// <summary>
        /// Updates input
        /// </summary>
        /// <param name="elapsedTime"></param>
        public override void UpdateInput (float elapsedTime, InputManager inputManager)
        {
            //when idling
            if (comicState == ComicState.idle)
            {
                //goto next panel (or end this screen)
                if ((inputManager.PressEnter || inputManager.PressSpacebar || inputManager.PressRight || inputManager.PressDown) && curTransition < 0.999f)
                    GotoNextPanel(null, null);

                //goto previous panel
                else if (inputManager.PressLeft)
                    GotoPrevPanel(null, null);

                //buttons
                for (int i = 0; i < buttons.Length; i++)
                    buttons[i].UpdateInput (elapsedTime, inputManager);
            }

            //debug inputs
            HandleDebugInput(inputManager);

            //exit screen
            if (inputManager.PressEsc || inputManager.MouseRightClick)
                DoneScreen();

            //mouse move updates
            if (inputManager.MouseHasMoved || buttons[0].IsHovering || buttons[1].IsHovering || inputManager.MouseLeftClick)
                mouseMoveTimer = 0;

            //advance comic with left mouse click
            if (inputManager.MouseLeftClick && !buttons[0].IsHovering && !buttons[1].IsHovering && comicState != ComicState.moving)
                GotoNextPanel(null, null);

            base.UpdateInput (elapsedTime, inputManager);
        }

        /// <summary>
        /// Handles debug key inputs
        /// </summary>
        /// <param name="inputManager"></param>
        private void HandleDebugInput(InputManager inputManager)
        {
            //no debug mode
            if (!Assets.screenManager.console.ShowMessages)
                return;

            //restart comic
            if (inputManager.PressF12 || inputManager.PressBackslash || inputManager.PressF11)
            {
                // The restart builds a new screen from the file on disk. Nudges made in memory are
                // lost unless they have been copied into the file.
                Assets.screenManager.AddScreen(new ComicScreen(comicFilename, doneEvent));
                ExitScreen();
            }

            //pause comic (pause or p)
            if (inputManager.PressPause || inputManager.PressP)
                isPaused = !isPaused;

            //dont allow panel moving if using 1 - 0 to move text
            if (!inputManager.Hold1 && !inputManager.Hold2 && !inputManager.Hold3 && !inputManager.Hold4 && !inputManager.Hold5 &&
                !inputManager.Hold6 && !inputManager.Hold7 && !inputManager.Hold8 && !inputManager.Hold9 && !inputManager.Hold0)
            {
                //move panel up (and print debug info)
                if (inputManager.PressNum2)
                {
                    // While any of the keys 0–9 is held, the numpad moves a text instead of the
                    // panel.
                    comicArray[curIndex].targetPosition.Y += 10;
                    curPosition = comicArray[curIndex].targetPosition;
                    updateDebugInfo();
                }

                //move panel down (and print debug info)
                if (inputManager.PressNum8)
                {
                    comicArray[curIndex].targetPosition.Y -= 10;
                    curPosition = comicArray[curIndex].targetPosition;
                    updateDebugInfo();
                }

                //move panel left (and print debug info)
                if (inputManager.PressNum4)
                {
                    comicArray[curIndex].targetPosition.X -= 10;
                    curPosition = comicArray[curIndex].targetPosition;
                    updateDebugInfo();
                }

                //move panel right (and print debug info)
                if (inputManager.PressNum6)
                {
                    comicArray[curIndex].targetPosition.X += 10;
                    curPosition = comicArray[curIndex].targetPosition;
                    updateDebugInfo();
                }

                //privde debug info when pressed
                if (inputManager.PressNum5)
                    updateDebugInfo();
            }

            //move text in comic panel (using 1 - 0 keys)
            for (int i = 9; i >= 0; i--)
                HandleTextNudge(i, inputManager);

            //zoom in (and print debug info)
            if (inputManager.PressPlus)
            {
                // A return here also skips the rest of the debug handling for this frame.
                if (curIndex > comicArray.Length - 1)
                    return;

                comicArray[curIndex].targetSize += 0.1f;
                // Rounding to one decimal stops float error from building up in the printed
                // values, for example 1.2000001.
                comicArray[curIndex].targetSize = (float)Decimal.Round((decimal)comicArray[curIndex].targetSize, 1);
                curSize = comicArray[curIndex].targetSize;
                updateDebugInfo();
            }

            //zoom out (and print debug info)
            if (inputManager.PressMinus)
            {
                if (curIndex > comicArray.Length - 1)
                    return;

                comicArray[curIndex].targetSize -= 0.1f;
                comicArray[curIndex].targetSize = (float)Decimal.Round((decimal)comicArray[curIndex].targetSize, 1);
                curSize = comicArray[curIndex].targetSize;
                updateDebugInfo();
            }

            //rotate clockwise (and print debug info)
            if (inputManager.PressBracketLeft)
            {
                if (curIndex > comicArray.Length - 1)
                    return;

                comicArray[curIndex].targetAngle += 0.1f;
                comicArray[curIndex].targetAngle = (float)Decimal.Round((decimal)comicArray[curIndex].targetAngle, 1);
                curAngle = comicArray[curIndex].targetAngle;
                updateDebugInfo();
            }

            //rotate counter-clockwise (and print debug info)
            if (inputManager.PressBracketRight)
            {
                if (curIndex > comicArray.Length - 1)
                    return;

                comicArray[curIndex].targetAngle -= 0.1f;
                comicArray[curIndex].targetAngle = (float)Decimal.Round((decimal)comicArray[curIndex].targetAngle, 1);
                curAngle = comicArray[curIndex].targetAngle;
                updateDebugInfo();
            }

            //reset angle (and print debug info)
            if (inputManager.HoldBracketLeft && inputManager.HoldBracketRight)
            {
                if (curIndex > comicArray.Length - 1)
                    return;

                comicArray[curIndex].targetAngle = 0;
                curAngle = comicArray[curIndex].targetAngle;
                updateDebugInfo();
            }
        }

        /// <summary>
        /// Handles the 1 - 0 keys and text nudge
        /// </summary>
        /// <param name="textIndex"></param>
        /// <param name="inputManager"></param>
        private void HandleTextNudge(int textIndex, InputManager inputManager)
        {
            //not on any text
            if (!inputManager.Hold1 && !inputManager.Hold2 && !inputManager.Hold3 && !inputManager.Hold4 && !inputManager.Hold5 &&
                !inputManager.Hold6 && !inputManager.Hold7 && !inputManager.Hold8 && !inputManager.Hold9 && !inputManager.Hold0)
            {
                // Key 1 selects text 0 and so on up to key 9, with key 0 selecting text 9. Only
                // the current panel's texts can be moved.
                return;
            }

            //wait for key input
            if (textIndex == 0 && !inputManager.Hold1 || textIndex == 1 && !inputManager.Hold2 || textIndex == 2 && !inputManager.Hold3 ||
                textIndex == 3 && !inputManager.Hold4 || textIndex == 4 && !inputManager.Hold5 || textIndex == 5 && !inputManager.Hold6 ||
                textIndex == 6 && !inputManager.Hold7 || textIndex == 7 && !inputManager.Hold8 || textIndex == 8 && !inputManager.Hold9 ||
                textIndex == 9 && !inputManager.Hold0)
            {
                return;
            }

            //not on any comic
            if (curIndex > comicArray.Length - 1)
                return;

            //no texts
            if (comicArray[curIndex].texts == null)
                return;

            //invalid text index
            if (textIndex > comicArray[curIndex].texts.Length - 1)
                return;

            //nudge up and print debug info
            if (inputManager.PressNum2)
            {
                comicArray[curIndex].texts[textIndex].position.Y += 10;
                updateDebugTextInfo((int)comicArray[curIndex].texts[textIndex].position.X, (int)comicArray[curIndex].texts[textIndex].position.Y);
            }

            //nudge down and print debug info
            if (inputManager.PressNum8)
            {
                comicArray[curIndex].texts[textIndex].position.Y -= 10;
                updateDebugTextInfo((int)comicArray[curIndex].texts[textIndex].position.X, (int)comicArray[curIndex].texts[textIndex].position.Y);
            }

            //nudge left and print debug info
            if (inputManager.PressNum4)
            {
                comicArray[curIndex].texts[textIndex].position.X -= 10;
                updateDebugTextInfo((int)comicArray[curIndex].texts[textIndex].position.X, (int)comicArray[curIndex].texts[textIndex].position.Y);
            }

            //nudge right and print debug info
            if (inputManager.PressNum6)
            {
                comicArray[curIndex].texts[textIndex].position.X += 10;
                updateDebugTextInfo((int)comicArray[curIndex].texts[textIndex].position.X, (int)comicArray[curIndex].texts[textIndex].position.Y);
            }

            //debug info when pressed
            if (inputManager.PressNum5)
                updateDebugTextInfo((int)comicArray[curIndex].texts[textIndex].position.X, (int)comicArray[curIndex].texts[textIndex].position.Y);
        }

        #region Debug
        /// <summary>
        /// Updates debug information
        /// </summary>
        private void updateDebugInfo()
        {
            debugInfo = string.Format("X: {0}   Y: {1}    Zoom: {2}    Angle: {3}",
                comicArray[curIndex].targetPosition.X,
                comicArray[curIndex].targetPosition.Y,
                comicArray[curIndex].targetSize,
                comicArray[curIndex].targetAngle);
        }

        /// <summary>
        /// Updates debug information (for text)
        /// </summary>
        private void updateDebugTextInfo(int x, int y)
        {
            debugInfo = string.Format("TEXT   X: {0}   Y: {1}", x, y);
        }
        #endregion

        /// <summary>
        /// Goes to the previous comic panel - fast transition
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void GotoPrevPanel (object sender, EventArgs e)
        {
            //always unpause when going to the previous page
            if (isPaused)
                isPaused = false;

            //cant previous any further
            if (curIndex <= 0)
                return;

            //got to previous page and set up data
            curTransition = 0;
            // The previous panel is entered through the same moving state as a normal step.
            curIndex--;

            SetPageData();
            comicState = ComicState.moving;

            //when going back to previous comic, set its text to zero
            comicArray[curIndex].curTextBlock = 0;
            // ResetText does not reset curTextBlock, which is why it is zeroed separately above.
            // The panel's texts type in again.
            comicArray[curIndex].ResetText();
        }

        /// <summary>
        /// Goes to the next comic panel - fast transition
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void GotoNextPanel (object sender, EventArgs e)
        {
            //always unpause when going to the next page
            if (isPaused)
                isPaused = false;

            //don't wait for the comic to transition, go ahead and do it now
            curTransition = 0.999f;
        }

        /// <summary>
        /// Draws the comic
        /// </summary>
        /// <param name="elapsedTime"></param>
        public override void Draw(float elapsedTime)
        {
            if (comicArray == null)
                return;

            //black overlay
            Assets.screenManager.drawmanager.DrawFade (Color.Black);

            // This clamps the past-the-end index to the last panel. DrawText still receives
            // curIndex.
            int index = Math.Min (curIndex, comicArray.Length - 1);

            //images
            for (int i = 0; i < comicImages.Length; i++)
            {
                //make the sprite always be in the center of the current page by subtracting the point distance (position/size) from the center
                Assets.screenManager.drawmanager.DrawRaw(comicImages[i], Helpers.GetScreenCenter(), Color.White, curAngle, curSize,
                    curPosition + new Vector2(-comicPositions[i].X, -comicPositions[i].Y));
            }

            //draw comic texts (reset text trans at curindex texts when we are idling only)
            DrawText(elapsedTime, index);

            //buttons
            if (comicState == ComicState.idle && mouseMoveTimer < 1 && Transition >= 1)
            {
                // The arrows are shown only while idle, after recent mouse activity, and once the
                // screen is fully transitioned in.
                for (int i = 0; i < buttons.Length; i++)
                {
                    buttons[i].DrawDebug(buttons[i].IsHovering? Constants.UICOLOR : new Color(0, 0, 0, 96), new Vector2(0, 0));
                    Assets.screenManager.drawmanager.DrawBorder(buttons[i].PositionX - buttons[i].Width / 2, buttons[i].PositionY - buttons[i].Height / 2,
                        BUTTONSIZE, BUTTONSIZE, Color.White);

                    // The second arrow is turned by about π to point the other way.
                    Assets.screenManager.drawmanager.Draw(Sprites.menu.arrow, new Vector2(buttons[i].PositionX, buttons[i].PositionY),
                        buttons[i].IsHovering ? Color.Black : Color.White, i > 0 ? 3.14f : 0, buttons[i].IsHovering ? 1.6f : 1.4f);
                }
            }

            //debug information
            if (Assets.screenManager.console.ShowMessages)
            {
                //zoom and angle information
                if (debugInfo != null)
                {
                    Assets.screenManager.drawmanager.DrawStringOutline(Assets.Fonts.accid036, debugInfo, new Vector2(50, 200),
                        Color.Yellow, Color.Black, 0, TextAlign.leftTop, 1.2f);
                }

                //paused information
                if (isPaused)
                {
                    Assets.screenManager.drawmanager.DrawStringOutline(Assets.Fonts.accid036, "PAUSED. Press Pause to continue.", new Vector2(50, 80),
                        Color.Yellow, Color.Black, 0, TextAlign.leftTop, 1.2f);
                }
            }
        }

        /// <summary>
        /// Draws text on a comic page
        /// </summary>
        /// <param name="elapsedTime"></param>
        /// <param name="index"></param>
        private void DrawText (float elapsedTime, int index)
        {
            //loop through previous comics for text (specifically the comics that are before the current index, so bottom to top, so that new text is on top)
            for (int i = 0; i < comicArray.Length; i++)
            {
                // Texts from all panels up to the current one are drawn, in order, so earlier
                // texts stay visible beneath newer ones.
                if (i > curIndex)
                    return;

                //no texts
                if (comicArray[i].texts == null)
                    continue;

                //empty texts
                if (comicArray[i].texts.Length <= 0)
                    continue;

                //parse all texts for correct comic
                for (int j = 0; j < comicArray[i].texts.Length; j++)
                {
                    //update text transition
                    if (comicState == ComicState.idle || i < curIndex)
                    {
                        // Only the current text block advances. Texts on earlier panels keep
                        // advancing even during a move.
                        if (comicArray[i].curTextBlock == j)
                            comicArray[i].texts[j].trans = Helpers.Transition(elapsedTime, comicArray[i].texts[j].trans, TEXTANIMTIME);
                    }

                    //nothing to draw?
                    if (comicArray[i].texts[j].trans <= 0)
                        continue;

                    //move on to the next text block
                    if (comicArray[i].texts[j].trans >= 1 && comicArray[i].curTextBlock == j)
                         comicArray[i].curTextBlock++;

                    // Texts use the same camera offset, angle and zoom as the images, so they stay
                    // attached to the artwork.
                    Vector2 relativePos = comicArray[i].texts[j].position * -1f + curPosition;
                    string drawText = comicArray[i].texts[j].text;

                    //hide characters
                    if (comicArray[i].texts[j].trans < 1)
                    {
                        // Characters are revealed in proportion to trans. For example, a
                        // 20-character text at trans 0.5 shows 10 characters.
                        int numCharacters = (int)Helpers.Lerp(0, drawText.Length, comicArray[i].texts[j].trans);
                        drawText = drawText.Remove(numCharacters);
                    }

                    Assets.screenManager.drawmanager.DrawString(Assets.Fonts.typolatin045, drawText, Helpers.GetScreenCenter(),
                        Color.White, curAngle, TextAlign.leftTop, curSize, relativePos);
                }
            }
        }

        /// <summary>
        /// States of the comic screen
        /// </summary>
        private enum ComicState
        {
            /// <summary>
            /// Being the first value, moving is the default state.
            /// </summary>
            moving,
            idle,
            dormant
        }

        #region Class Variables
        private const int BUTTONSIZE = 50;
        private const float MOVETIME = 0.7f; //how long it takes to move to next panel
        private const float TEXTANIMTIME = 0.7f; //how long before the next bit of text shows up

        //screen variables
        private EventHandler<EventArgs> doneEvent;
        /// <summary>
        /// This is invoked with null sender and null args when the last panel has been passed or
        /// loading fails.
        /// </summary>
        public EventHandler<EventArgs> endpageEvent;
        private ComicInfo[] comicArray;

        //idle
        private float curIdleTime;

        //position
        private Vector2 curPosition = new Vector2(0, 0);
        private Vector2 startPosition = new Vector2(0, 0);
        private Vector2 targetPosition = new Vector2(0, 0);

        //angle
        private float curAngle = 0;
        private float startAngle = 0;
        private float targetAngle = 0;

        //size
        private float curSize;
        private float startSize;
        private float targetSize;

        //transition
        private float curTransition;

        //index of current comic panel
        private int curIndex;

        //comic data
        private Sprite[] comicImages;
        private Point[] comicPositions;
        private string comicFilename;

        private MenuButton[] buttons;
        private ComicState comicState;
        /// <summary>
        /// This starts at 1 so the arrows stay hidden until the mouse moves.
        /// </summary>
        private float mouseMoveTimer = 1;

        //debug
        private bool isPaused;
        private string debugInfo;
        #endregion
    }

    /// <summary>
    /// Allow for position, angle, zoom, and idletime
    /// When idling, the angle will increase very slightly (simulate movement)
    /// Text: position, key string, current textblock index to reveal, transition
    /// </summary>
    public class ComicInfo
    {
        #region Constructors
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="pos"></param>
        /// <param name="angle"></param>
        /// <param name="size"></param>
        /// <param name="idletime"></param>
        public ComicInfo (Vector2 pos, float angle, float size, float idletime)
        {
            // A panel's target view. texts may be null, meaning the panel has none.
            targetPosition = pos;
            targetAngle = angle;
            targetSize = size;
            texts = null;
            idleTime = idletime;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="pos"></param>
        /// <param name="angle"></param>
        /// <param name="size"></param>
        /// <param name="idletime"></param>
        public ComicInfo(Vector2 pos, float angle, float size, float idletime, ComicText Text)
        {
            targetPosition = pos;
            targetAngle = angle;
            targetSize = size;

            texts = new ComicText[1] { Text };
            idleTime = idletime;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="pos"></param>
        /// <param name="angle"></param>
        /// <param name="size"></param>
        /// <param name="idletime"></param>
        public ComicInfo(Vector2 pos, float angle, float size, float idletime, ComicText[] Texts)
        {
            targetPosition = pos;
            targetAngle = angle;
            targetSize = size;

            texts = Texts;
            idleTime = idletime;
        }
        #endregion

        /// <summary>
        /// Resets text transition timers
        /// </summary>
        public void ResetText()
        {
            // curTextBlock is left unchanged. Callers must reset it themselves.
            if (texts == null || texts.Length <= 0)
                return;

            for (int j = 0; j < texts.Length; j++)
                texts[j].trans = 0;
        }

        #region Class variables
        public Vector2 targetPosition;
        public float targetAngle, targetSize;
        public ComicText[] texts;
        /// <summary>
        /// Index of the text currently typing in. It only ever increases here, once that text's
        /// trans reaches 1.
        /// </summary>
        public int curTextBlock;
        public float idleTime;
        #endregion
    }

    /// <summary>
    /// Stores data for comic text
    /// </summary>
    public class ComicText
    {

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="Txt"></param>
        /// <param name="Pos"></param>
        public ComicText(string Txt, Vector2 Pos)
        {
            text = Txt;
            position = Pos;
        }

        #region Class Variables
        public string text;
        public Vector2 position;
        /// <summary>
        /// 0 means hidden and 1 means fully shown. Values in between reveal part of the text.
        /// </summary>
        public float trans = 0;
        #endregion
    }
}
