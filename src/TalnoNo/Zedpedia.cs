/*
 * Shows an in-game encyclopedia screen built from entry files named in rawEntries. Each name is
 * read from the content folder, split into a brace-delimited info block and text block, parsed
 * into a ZedpediaEntry, then sorted by heading and placement index. The constructor then creates
 * one clickable list row per entry, attaches a shared image to each entry, and jumps to the
 * requested page. Scrolling is a tween shared through panelOffset, panelOffsetOrigin,
 * panelOffsetTarget and scrollTransition: ScrollList sets a target, Update eases panelOffset
 * toward it, and Draw stacks the panels from that offset.
 */
#region

using System;
using System.Collections.Generic;
using System.Linq;
using SFML.Audio;
using SFML.Graphics;
using SFML.Window;

#endregion

namespace TalnoNo {
    internal class Zedpedia : Screen {
        const float LONGSCROLLTIME = .5f;
        const int DESCRIPTIONWIDTH = 420;
        const int PANELWIDTH = 600;
        const string FILEEXTENSION = "zep";
        const int PANELGAP = 32;
        const int PANELBUFFER_Y = 30;

        const int ENTRYBUFFERWIDTH = 25;
        const int ENTRYBUFFERHEIGHT = 40;
        const int ENTRYWIDTH = 330;
        const int ENTRYHEIGHT = 20;
        const int ENTRY_OFFSET_X = 20;

        const int PANEL_X_OFFSET = -180;
        const int ENTRY_X_OFFSET = -310;

        /// <summary>
        /// Positions of the fields inside an entry's first brace block, one per line after comment
        /// stripping; the member count also sets the minimum line count ParseEntry accepts.
        /// </summary>
        enum EntryInfo {
            entryname,
            headingname,
            index,
            imagename,
            imageX,
            imageY,
        }

        /// <summary>
        /// Tween progress; Update only moves panelOffset while this is below 1, and ScrollList
        /// resets it to 0 to start a new scroll.
        /// </summary>
        float scrollTransition = 0.0f;
        float scrollTime;
        int panelOffset = 0;
        int panelOffsetTarget;
        int panelOffsetOrigin;
        /// <summary>
        /// Mouse Y from the previous frame of a left-button drag, so each held frame scrolls by the
        /// movement since then.
        /// </summary>
        int mouseClickPos;

        ZedpediaEntry[] entries;
        /// <summary>
        /// Parallel to entries: button i always stands for entries[i], which GetHoverButtonIndex
        /// relies on to turn a click into an entry index.
        /// </summary>
        MenuButton[] entryButtons;
        MenuButton[] menuButtons;

        int selectedIndex = 0;

        /// <summary>
        /// Entries must be gathered first, because the number of list buttons and every later step
        /// depend on them. Rows are stacked downward from screen center plus (-310, -300), each
        /// ENTRYHEIGHT (20) below the last, so the third row sits at Y = centerY - 260.
        /// </summary>
        public Zedpedia(string[] rawEntries, string pageToShow) {
            entries = GatherData(rawEntries);

            var buttonList = new List<MenuButton>();

            Vector2 center = Helpers.GetScreenCenter();
            Vector2 pos = center;
            pos += new Vector2(ENTRY_X_OFFSET, -300);
            for (int i = 0; i < entries.Length; i++) {
                var button = new MenuButton((int) pos.X, (int) pos.Y, ENTRYWIDTH, ENTRYHEIGHT, OnClickEntry);
                buttonList.Add(button);
                pos.Y += ENTRYHEIGHT;
            }

            entryButtons = buttonList.ToArray();

            // With no usable entries the screen reports the error and closes, and the steps below
            // never run.
            if (entryButtons == null || entryButtons.Length <= 0) {
                const string err = "Error: No zedpedia entries found.";
                Assets.screenManager.console.AddMessage(err);
                ExitScreen();
                return;
            }

            LoadImageData();

            GotoPage(pageToShow);

            InitializeMenuButtons();

            Assets.screenManager.audiomanager.PlaySound("pageturn");
        }

        private void InitializeMenuButtons() {
            Vector2 center = Helpers.GetScreenCenter();

            // The DONE button sits 467 right of center and 70 above the bottom edge;
            // DrawMenuButtons draws only menuButtons[0], so this button must stay first.
            var donebtn = new MenuButton((int) center.X + 467, Constants.optionsData.VideoHeight - 70, 70, 32, OnExit);

            menuButtons = new MenuButton[] {donebtn};
        }

        /// <summary>
        /// Null, empty or unknown page names leave the list at the first entry and the scroll at
        /// rest.
        /// </summary>
        private void GotoPage(string pagename) {
            if (pagename == null)
                return;
            if (pagename.Length <= 0)
                return;
            int index = FindPage(pagename);
            if (index < 0)
                return;
            selectedIndex = index;
            ScrollToIndex(index);
        }

        private int FindPage(string pagename) {
            for (int i = 0; i < entries.Length; i++) {
                // Case-insensitive match against the raw name the entry was loaded from, without
                // the file extension.
                if (String.Compare(entries[i].FileName, pagename, true) == 0)

                {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// Images are loaded once per distinct name (case-insensitive) and shared by every entry
        /// that names them. A failed load stores null in the cache, so later entries with the same
        /// name also receive null without a second attempt or a second error message.
        /// </summary>
        private void LoadImageData() {
            var uniqueImageFileNames = new List<string>();
            var imageList = new List<Image>();
            for (int i = 0; i < entries.Length; i++) {
                string imagename = entries[i].ImageName;

                int imageIndex = DoesImageAlreadyExist(uniqueImageFileNames, imagename);
                if (imageIndex >= 0) {
                    entries[i].SetImage(imageList[imageIndex]);
                } else {
                    Image img = null;
                    try {
                        img = new Image(Helpers.ContentPath("content", "textures", imagename + ".png"));
                    } catch {
                        string err = string.Format("Error: Zedpedia entry '{0}' failed to load image '{1}.png'",
                            entries[i].Title, imagename);
                        Assets.screenManager.console.AddMessage(err);
                    }
                    imageList.Add(img);
                    uniqueImageFileNames.Add(imagename);
                    entries[i].SetImage(img);
                }
            }
        }

        private int DoesImageAlreadyExist(List<string> imageList, string compareString) {
            for (int i = 0; i < imageList.Count; i++) {
                if (String.Compare(imageList[i], compareString, true) == 0)

                {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// Entries that cannot be read or parsed are skipped, so the result can be shorter than
        /// rawEntries.
        /// </summary>
        private ZedpediaEntry[] GatherData(string[] rawEntries) {
            if (rawEntries == null || rawEntries.Length <= 0)
                return new ZedpediaEntry[0];

            var entryList = new List<ZedpediaEntry>();
            for (int i = 0; i < rawEntries.Length; i++) {
                ZedpediaEntry entry = GetFileContents(rawEntries[i]);
                if (entry == null)
                    continue;

                entryList.Add(entry);
            }

            // Orders first by heading text, then by placement index, so a header (negative index)
            // comes before the entries of its heading. List.Sort is not stable, so entries with
            // equal heading and index may appear in any order.
            entryList.Sort(((p1, p2) => p1.Heading.CompareTo(p2.Heading) != 0
                ? p1.Heading.CompareTo(p2.Heading)
                : p1.PlacementIndex.CompareTo(p2.PlacementIndex)));

            return entryList.ToArray();
        }

        private ZedpediaEntry GetFileContents(string filename) {
            string rawContents = Helpers.io.GetFileContents(Helpers.ContentPath("content", "zedpedia",
                string.Format("{0}.{1}", filename, FILEEXTENSION)));

            // Empty and unreadable files are both reported here and dropped from the list.
            if (rawContents == null || rawContents.Length <= 0) {
                string error = string.Format("Error: cannot access zedpedia entry: {0}", filename);
                Assets.screenManager.console.AddMessage(error);
                return null;
            }

            ZedpediaEntry entry = ParseEntry(rawContents, filename);
            if (entry == null) {
                string error = string.Format("Error: problem parsing zedpedia entry: {0}", filename);
                Assets.screenManager.console.AddMessage(error);
                return null;
            }
            return entry;
        }

        /// <summary>
        /// Expects two brace blocks in order: an info block with at least one line per EntryInfo
        /// value (six), then the description text. Extra info lines are ignored. Any non-numeric
        /// index or image coordinate makes Convert throw, which the catch turns into a null entry.
        /// </summary>
        private ZedpediaEntry ParseEntry(string fileContents, string filename) {
            string leftovers;
            string infoSection = GetContentChunk(fileContents, out leftovers);
            if (infoSection == null)
                return null;

            string[] strippedInfoSection = Helpers.CommentStrip(infoSection);
            // Lines are trimmed only after the count check, so blank lines that CommentStrip keeps
            // still count toward the minimum.
            int infoSectionCount = Enum.GetValues(typeof (EntryInfo)).Length;
            if (strippedInfoSection.Length < infoSectionCount)
                return null;

            for (int i = 0; i < strippedInfoSection.Length; i++) {
                strippedInfoSection[i] = strippedInfoSection[i].Trim();
            }

            fileContents = leftovers;
            string textSection = GetContentChunk(fileContents, out leftovers);
            if (textSection == null)
                return null;

            // The text is wrapped to DESCRIPTIONWIDTH at load time, and its wrapped height is
            // measured below with the same font and scale, so the panel size matches what
            // DrawPanel draws.
            textSection = Assets.screenManager.drawmanager.StringWrap(textSection, DESCRIPTIONWIDTH, Assets.Fonts.share018,
                .6f);

            try {
                int placementIndex = Convert.ToInt32(strippedInfoSection[(int) EntryInfo.index]);
                int textboxHeight = (int) Assets.screenManager.drawmanager.GetStringHeight(textSection, Assets.Fonts.share018,
                    .6f);
                int imageX = Convert.ToInt32(strippedInfoSection[(int) EntryInfo.imageX]);
                int imageY = Convert.ToInt32(strippedInfoSection[(int) EntryInfo.imageY]);
                return new ZedpediaEntry(
                    strippedInfoSection[(int) EntryInfo.entryname],
                    strippedInfoSection[(int) EntryInfo.headingname],
                    placementIndex,
                    textSection,
                    textboxHeight,
                    placementIndex < 0, //header
                    strippedInfoSection[(int) EntryInfo.imagename],
                    imageX,
                    imageY,
                    filename
                    );
            } catch {
            }

            return null;
        }

        /// <summary>
        /// Returns the text between the first "{" and the first "}" after it, and hands back
        /// everything after that "}" for the next call. For "{a}{b}" it returns "a" with leftovers
        /// "{b}". Nested braces are not supported, and when either brace is missing it returns null
        /// with empty leftovers.
        /// </summary>
        private string GetContentChunk(string fileContents, out string truncatedContents) {
            truncatedContents = string.Empty;

            int braceOpenIndex = fileContents.IndexOf("{", StringComparison.CurrentCultureIgnoreCase);
            if (braceOpenIndex < 0)
                return null;

            fileContents = fileContents.Remove(0, braceOpenIndex + 1);

            int braceCloseIndex = fileContents.IndexOf("}", StringComparison.CurrentCultureIgnoreCase);
            if (braceCloseIndex < 0)
                return null;

            string contents = fileContents.Substring(0, braceCloseIndex);

            fileContents = fileContents.Remove(0, braceCloseIndex + 1);
            truncatedContents = fileContents;

            return contents;
        }

        /// <summary>
        /// Every entry button shares this handler, so the clicked row is recovered from whichever
        /// button reports hovering.
        /// </summary>
        private void OnClickEntry(object sender, EventArgs e) {
            int index = GetHoverButtonIndex();
            if (index < 0)
                return;
            selectedIndex = index;
            ScrollToIndex(selectedIndex);
        }

        /// <summary>
        /// Scrolls so the selected panel's top lands near the top of the view: the distance is the
        /// summed height of all earlier panels, plus a further 96. With two earlier panels of 300
        /// and 400 and PANELGAP 32, the target is -(332 + 432) - 96 = -860, before clamping.
        /// </summary>
        private void ScrollToIndex(int index) {
            int scrollTo = GetListLength(index) * -1;
            scrollTo -= 96;
            ScrollList(scrollTo, LONGSCROLLTIME);
            Assets.screenManager.audiomanager.PlaySound("pageturn");
        }

        /// <summary>
        /// Starts a new tween from the current offset, so a scroll requested mid-tween continues
        /// smoothly from wherever the panels are. The time argument sets how long the tween lasts.
        /// </summary>
        private void ScrollList(int desiredPos, float time) {
            desiredPos = ClampScrollPos(desiredPos);

            panelOffsetOrigin = panelOffset;
            panelOffsetTarget = desiredPos;
            scrollTransition = 0.0f;
            scrollTime = time;
        }

        /// <summary>
        /// The offset is kept between 0 (first panel at its home position) and minus the full list
        /// length plus half the screen height. For a list length of 2000 at a VideoHeight of 720,
        /// the lowest allowed offset is -1640. The positive check runs first, so values above 0
        /// never reach the lower bound.
        /// </summary>
        private int ClampScrollPos(int desiredPos) {
            if (desiredPos > 0) {
                desiredPos = 0;
            } else {
                int len = GetListLength(entries.Length);
                int pos = -len + Constants.optionsData.VideoHeight/2;
                if (desiredPos < pos) {
                    desiredPos = pos;
                }
            }
            return desiredPos;
        }

        /// <summary>
        /// Sums panel height plus gap for the panels before index. Passing entries.Length gives the
        /// length of the whole column, which matches how Draw advances between panels.
        /// </summary>
        private int GetListLength(int index) {
            int len = 0;
            for (int i = 0; i < index; i++) {
                len += GetPanelHeight(i) + PANELGAP;
            }
            return len;
        }

        private int GetHoverButtonIndex() {
            for (int i = 0; i < entryButtons.Length; i++) {
                if (entryButtons[i].IsHovering)
                    return i;
            }
            return -1;
        }

        public override void Update(float elapsedTime) {
            base.Update(elapsedTime);

            if (scrollTransition < 1.0f) {
                scrollTransition = Helpers.Clamp(scrollTransition + Helpers.GetDelta(elapsedTime, scrollTime));
                // The offset is recomputed from origin and target each frame rather than stepped,
                // so it ends exactly on panelOffsetTarget once progress reaches 1.
                panelOffset = (int) Helpers.Lerp(panelOffsetOrigin, panelOffsetTarget, Helpers.smoothstep(scrollTransition));
            }
        }

        /// <summary>
        /// True when the mouse is right of the panel column's left edge (screen center +
        /// PANEL_X_OFFSET). At a width of 1280 this means X &gt; 460. Paging, Home/End and dragging
        /// only respond there.
        /// </summary>
        bool MouseIsInEntryPosition {
            get {
                int mousex = Assets.screenManager.inputmanager.MousePos.X;
                int centerX = Constants.optionsData.VideoWidth / 2;
                int checkx = centerX + PANEL_X_OFFSET;
                if (mousex > checkx)
                    return true;

                return false;
            }
        }

        void OnExit(object sender, EventArgs e) {
            Assets.screenManager.audiomanager.PlaySound("pageturn");
            ExitScreen();
        }

        public override void UpdateInput(float elapsedTime, InputManager inputManager) {
            for (int i = 0; i < entryButtons.Length; i++) {
                entryButtons[i].UpdateInput(elapsedTime, inputManager);
            }

            // Escape, F1 and Enter all close the screen.
            if (inputManager.PressEsc || inputManager.PressF1 || inputManager.PressEnter) {
                OnExit(null, null);
            }
            if (inputManager.MouseWheelDown || inputManager.PressDown) {
                // Wheel and arrow keys shift the view by 150 per step with a very short tween,
                // clamped like every other scroll.
                ScrollList(panelOffset - 150, .05f);
            } else if (inputManager.MouseWheelUp || inputManager.PressUp) {
                ScrollList(panelOffset + 150, .05f);
            }

            if (MouseIsInEntryPosition) {
                if (inputManager.PressPgdn) {
                    // Page keys move by one screen height minus one row height, so one row of
                    // context stays visible.
                    ScrollList(panelOffset - Constants.optionsData.VideoHeight + ENTRYHEIGHT, .05f);
                } else if (inputManager.PressPgup) {
                    ScrollList(panelOffset + Constants.optionsData.VideoHeight - ENTRYHEIGHT, .05f);
                }

                if (inputManager.PressEnd) {
                    // -int.MaxValue is simply clamped to the bottom of the list by ClampScrollPos.
                    ScrollList(-int.MaxValue, .7f);
                } else if (inputManager.PressHome) {
                    ScrollList(0, .7f);
                }

                // The click position is recorded first, so the first held frame scrolls by zero
                // rather than by the distance from an older position.
                if (inputManager.MouseLeftClick) {
                    mouseClickPos = inputManager.MousePos.Y;
                }
                if (inputManager.MouseLeftHeld) {
                    // Dragging writes panelOffset directly and clamps it, instead of starting a
                    // tween.
                    panelOffset += inputManager.MousePos.Y - mouseClickPos;
                    panelOffset = ClampScrollPos(panelOffset);
                    mouseClickPos = inputManager.MousePos.Y;
                }
            }

            for (int i = 0; i < menuButtons.Length; i++) {
                menuButtons[i].UpdateInput(elapsedTime, inputManager);
            }
        }

        /// <summary>
        /// Panel height is the wrapped text height plus the photo height plus three
        /// ENTRYBUFFERHEIGHT margins (120). GetListLength, ScrollToIndex and Draw all depend on
        /// this value, so layout changes belong here.
        /// </summary>
        public int GetPanelHeight(int index) {
            return entries[index].TextboxHeight + Constants.PHOTOHEIGHT + ENTRYBUFFERHEIGHT*3;
        }

        public override void Draw(float elapsedTime) {
            ScreenManager.drawmanager.DrawFade(Helpers.fadeColor(new Color(0, 0, 0, 192), Transition));

            DrawList();

            // Panels start at center + (-180, -230), shifted vertically by the current scroll
            // offset. The heading and credits are drawn from the same origin, so they scroll with
            // the panels.
            Vector2 draw = Helpers.GetScreenCenter() + new Vector2(PANEL_X_OFFSET, -230);
            draw.Y += panelOffset;

            var slideOffset = new Vector2(0, 0);
            // Slides the heading in from the right edge while the screen transition runs.
            slideOffset.X += Helpers.PopLerp(Constants.optionsData.VideoWidth - draw.X, -50, 0, Transition);

            Assets.screenManager.drawmanager.DrawString(Assets.Fonts.fette054, "Zedpedia", draw + new Vector2(0, -80) + slideOffset+new Vector2(4,4), new Color(0, 0, 0), 0.0f, TextAlign.leftTop, 1.8f);
            Assets.screenManager.drawmanager.DrawStringOutline(Assets.Fonts.fette054, "Zedpedia", draw + new Vector2(0, -80) + slideOffset,
                new Color(255, 200, 0), new Color(0, 0, 0), 0.0f, TextAlign.leftTop, 1.8f);
            Assets.screenManager.drawmanager.DrawString(Assets.Fonts.dustismo018, "Research conducted by Nuevos",
                draw + new Vector2(350, -65) + slideOffset, new Color(255, 200, 0), 0.0f, TextAlign.leftTop, .6f);
            Assets.screenManager.drawmanager.DrawString(Assets.Fonts.dustismo018, "Aires Dept. of Games & Theory",
                draw + new Vector2(350, -45) + slideOffset, new Color(255, 200, 0), 0.0f, TextAlign.leftTop, .6f);

            // Each panel is placed below the previous one by its height plus PANELGAP, the same
            // step GetListLength uses, so scroll targets line up with panel tops.
            for (int i = 0; i < entries.Length; i++) {
                DrawPanel(i, draw);
                int panelHeight = GetPanelHeight(i);
                draw.Y += panelHeight + PANELGAP;
            }

            DrawMenuButtons();
        }

        void DrawMenuButtons() {
            var pos = new Vector2(menuButtons[0].PositionX, menuButtons[0].PositionY - 4);

            float popOffset = Helpers.PopLerp(100, -20, 0, Transition);
            // The text position takes the pop-in offset only during the transition, while the
            // rectangles below always add it.
            if (Transition < 1.0f)
                pos.X += popOffset;

            var outlineColor = menuButtons[0].IsHovering ? new Color(255, 210, 0) : Color.Black;
            var textColor = menuButtons[0].IsHovering ? Color.Black : new Color(255, 210, 0);

            // A slightly wider yellow rectangle behind the button forms its border; hovering swaps
            // the fill and text colors.
            ScreenManager.drawmanager.DrawRoundRectangle(new Vector2(menuButtons[0].PositionX + popOffset, menuButtons[0].PositionY - 2), menuButtons[0].Width+4, new Color(255,210,0), PANELBUFFER_Y);
            ScreenManager.drawmanager.DrawRoundRectangle(new Vector2(menuButtons[0].PositionX + popOffset, menuButtons[0].PositionY), menuButtons[0].Width, outlineColor, PANELBUFFER_Y);

            ScreenManager.drawmanager.DrawString(Assets.Fonts.din018, "DONE", pos, textColor, 0.0f, TextAlign.CenterCenter, .6f);
        }

        /// <summary>
        /// The photo and the text column are both centered in the 600-wide panel. The photo's left
        /// edge is left + 300 - PHOTOWIDTH/2, and the 420-wide text starts at left + 90. The title
        /// is placed PHOTOHEIGHT + 30 + 10 below the top, and the description is 25 below the
        /// title.
        /// </summary>
        void DrawPanel(int index, Vector2 leftTopPos) {
            if (index < 0)
                return;

            if (Transition < 1.0f) {
                leftTopPos.X += Helpers.PopLerp(Constants.optionsData.VideoWidth - leftTopPos.X, -50, 0, Transition);
            }

            int panelHeight = GetPanelHeight(index);

            ScreenManager.drawmanager.DrawPaper(leftTopPos.X, leftTopPos.Y, PANELWIDTH, panelHeight,
                Constants.PAPERCOLOR);

            Vector2 drawPos = new Vector2(0, 0);
            drawPos.X = leftTopPos.X + PANELWIDTH/2 - Constants.PHOTOWIDTH/2;
            drawPos.Y = leftTopPos.Y + PANELBUFFER_Y;

            ScreenManager.drawmanager.DrawPhoto(drawPos, entries[index].SpriteImage);

            Vector2 txtPos = new Vector2(0, 0);
            txtPos.X = leftTopPos.X + PANELWIDTH/2 - DESCRIPTIONWIDTH/2;
            txtPos.Y = leftTopPos.Y + Constants.PHOTOHEIGHT + PANELBUFFER_Y;
            txtPos.Y += ENTRYBUFFERWIDTH * 0.4f;

            ScreenManager.drawmanager.DrawString(Assets.Fonts.din027, entries[index].Title, txtPos, Color.Black, 0.0f,
                TextAlign.leftTop, .9f);
            txtPos.Y += ENTRYBUFFERWIDTH;
            ScreenManager.drawmanager.DrawString(Assets.Fonts.share018, entries[index].DisplayText, txtPos, Color.Black,
                0.0f, TextAlign.leftTop, .6f);
        }

        /// <summary>
        /// Draws the index on one paper sheet sized from the number of rows (20 per row plus 80 of
        /// margin) and 380 wide, placed relative to the first button. Every row is drawn 165 left
        /// of its button and shifted by the same pop-in offset.
        /// </summary>
        private void DrawList() {
            var padding = new Vector2(0, 0);
            var pos = new Vector2(entryButtons[0].PositionX, entryButtons[0].PositionY);
            pos.X -= 165;
            pos.Y -= ENTRY_OFFSET_X / 2;
            pos.X -= ENTRYBUFFERWIDTH;
            pos.Y -= ENTRYBUFFERHEIGHT;

            float popOffset = Helpers.PopLerp(-418, 50, 0, Transition);
            pos.X += popOffset;

            int height = ENTRYHEIGHT * entryButtons.Length;
            ScreenManager.drawmanager.DrawPaper(pos.X, pos.Y, ENTRYWIDTH + ENTRYBUFFERWIDTH * 2, height + ENTRYBUFFERHEIGHT*2,
                Constants.PAPERCOLOR);

            Assets.screenManager.drawmanager.DrawString(Assets.Fonts.share018, "Press F1 to open/close Zedpedia.",
                pos + new Vector2(28, 12), new Color(0, 0, 0, 128), 0, TextAlign.leftTop, .6f);

            for (int i = 0; i < entryButtons.Length; i++) {
                int offset = 0;

                // Headers keep offset 0, while ordinary entries are indented by 20 so they read as
                // members of the heading above.
                if (!entries[i].IsHeader) {
                    offset = ENTRYBUFFERHEIGHT / 2;
                }

                var drawPos = new Vector2(entryButtons[i].PositionX, entryButtons[i].PositionY);
                drawPos.X -= 165;
                drawPos.Y -= ENTRY_OFFSET_X / 2;
                drawPos.X += popOffset;

                Color color = (i == selectedIndex ? new Color(255, 210, 0) : Color.Black);

                // The selected row gets a solid black bar behind its yellow title. Hovering over
                // any other row draws an outline and a faint yellow fill, and the selected row is
                // never given the hover look.
                if (i == selectedIndex) {
                    int x = (int) drawPos.X;
                    int y = (int) drawPos.Y + ENTRY_OFFSET_X/10;
                    ScreenManager.drawmanager.Draw(Sprites.blank, new Vector2(x, y), Color.Black, 0, new Vector2(0, 0),
                        new Vector2(ENTRYWIDTH, ENTRYHEIGHT));
                } else if (entryButtons[i].IsHovering) {
                    ScreenManager.drawmanager.DrawBorder((int) drawPos.X, (int)drawPos.Y + 4, ENTRYWIDTH, 16, Color.Black);
                    ScreenManager.drawmanager.Draw(Sprites.blank, drawPos + padding + new Vector2(0, 4),
                        new Color(255, 210, 0, 64), 0, new Vector2(0, 0), new Vector2(ENTRYWIDTH, 16));
                }

                ScreenManager.drawmanager.DrawString(Assets.Fonts.share018, entries[i].Title,
                    drawPos + new Vector2(4 + offset, 0), color,
                    0.0f, TextAlign.leftTop, .6f);
            }
        }
    }

    /// <summary>
    /// Holds one parsed entry. The sprite is created empty in the constructor so SetImage can
    /// attach the shared image after all entries exist.
    /// </summary>
    class ZedpediaEntry {
        private int placementIndex;
        private string title;
        private string displaytext;
        private string heading;
        private string filename;
        private bool isHeader;
        private int textboxHeight;

        private string imageName;
        private Sprite spriteImage;
        private int imageX;
        private int imageY;

        public ZedpediaEntry(string entryname, string head, int index, string text, int txtboxheight, bool header,
            string imgname, int imgx, int imgy, string fileName) {
            title = entryname;
            heading = head;
            placementIndex = index;
            displaytext = text;
            isHeader = header;
            textboxHeight = txtboxheight;

            imageName = imgname;
            spriteImage = new Sprite();
            imageX = imgx;
            imageY = imgy;

            filename = fileName;
        }

        public int PlacementIndex {
            get { return placementIndex; }
        }

        public string Title {
            get { return title; }
        }

        public string DisplayText {
            get { return displaytext; }
        }

        public string Heading {
            get { return heading; }
        }

        public string FileName {
            get { return filename; }
        }

        public bool IsHeader {
            get { return isHeader; }
        }

        public int TextboxHeight {
            get { return textboxHeight; }
        }

        public string ImageName {
            get { return imageName; }
        }

        public Sprite SpriteImage {
            get { return spriteImage; }
        }

        /// <summary>
        /// Attaches the shared image and selects the area of it that starts at the entry's imageX,
        /// imageY; the other two corner values are those coordinates plus 512 and 256.
        /// </summary>
        public void SetImage(Image img) {
            spriteImage.Image = img;
            spriteImage.SubRect = new IntRect(imageX, imageY, imageX + 512, imageY + 256);
        }
    }
}
