/*
 * A screen for hiring mercenaries. It lists goodies held by human-owned territories together with
 * goodies already tied to player1's control modes. Selecting a row slides in a contract sheet.
 * Clicking the hire area with enough supplies deducts the cost, clears the goodie from its
 * territory and marks it purchased. A signing phase then runs, after which either a NameSelector
 * asks for a squad name or the goodie is handed over at once. BuyItem, DoneSigning, OnSelectName
 * and GiveItems all read selectedIndex, which cannot change while signing because UpdateInput
 * returns early during that phase.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;

using SFML.Window;
using SFML.Graphics;

namespace TalnoNo {
    class MercsScreen : Screen {

        /// <summary>
        /// Each row is 300 by 60 pixels, so rows sit ITEMHEIGHT + ITEMGAP = 64 pixels apart.
        /// </summary>
        const int ITEMWIDTH = 300;
        const int ITEMHEIGHT = 60;
        const int ITEMGAP = 4;
        /// <summary>
        /// Times passed to Helpers.GetDelta for sliding a description sheet in when its row is
        /// selected and out when it is deselected.
        /// </summary>
        const float DESC_TRANS_ONTIME = 0.3f;
        const float DESC_TRANS_OFFTIME = 0.5f;

        const int HIREWIDTH = 250;   // hire button
        const int HIREHEIGHT = 70;

        const int DONEWIDTH = 120;
        const int DONEHEIGHT = 50;

        /// <summary>
        /// Horizontal offset of the row column from the screen center. DrawList also uses it to
        /// work out how far the list slides in from off screen.
        /// </summary>
        const int LIST_X = -470;

        /// <summary>
        /// Sorted in ParseItems. Its indices are shared by the parallel arrays
        /// purchaseablePositions, purchaseableTransition, purchaseableOffset and
        /// signatureTransition.
        /// </summary>
        private Goodie[] purchaseables = null;

        /// <summary>
        /// A value of -1 means no row is selected or hovered.
        /// </summary>
        int selectedIndex = -1;
        int hoverIndex = -1;

        GeoScape ownerGeoscape = null;

        // For scrolling the list
        private float listOffset;
        /// <summary>
        /// Scroll progress from 0 to 1. listOffset is lerped from origin to target and added to
        /// each row's Y, so negative values move the list up.
        /// </summary>
        private float listTransition;
        private float listOffsetOrigin;
        private float listOffsetTarget;

        // For activating item
        private float[] signatureTransition;
        /// <summary>
        /// A random vertical start offset for each sheet, so each contract slides in at a slight
        /// slant.
        /// </summary>
        private int[] purchaseableOffset;
        private Vector2[] purchaseablePositions;
        private float[] purchaseableTransition;
        private Vector2 hirePos;
        private Vector2 donePos;
        private bool hireHover = false;
        private MercsScreenState mercsScreenState = MercsScreenState.normal;
        /// <summary>
        /// Progress of the signing phase. It reaches 1 after about Constants.GAME_SIGNATURETIME,
        /// and then DoneSigning runs.
        /// </summary>
        private float stateTransition;      // usually goes from 0 to 1

        private event EventHandler<EventArgs> onDone;

        /// <summary>
        /// While the screen is in signing, UpdateInput ignores hover, scrolling, selection and all
        /// buttons.
        /// </summary>
        private enum MercsScreenState {
            normal,
            signing
        }

    /// <summary>
    /// Items and their row positions are built here, from the screen center as it is at
    /// construction time.
    /// </summary>
    public MercsScreen(GeoScape geoscape, EventHandler<EventArgs> doneEvent) {
            ownerGeoscape = geoscape;
            onDone = doneEvent;

            ParseItems(geoscape);
        }

        /// <summary>
        /// These are the centers of the hire and done rectangles, and the hit tests treat them as
        /// centers.
        /// </summary>
        public override void Initialize(){
            Vector2 center = Helpers.GetScreenCenter();
            hirePos = center + new Vector2(165, 190);
            donePos = center + new Vector2(400, 300);
        }

        /// <summary>
        /// Records each goodie's territory index in originTerritory so that BuyItem can clear it
        /// later. Only goodie1 of each human territory is considered.
        /// </summary>
        private void ParseItems(GeoScape ownerGeoscape){
            List<Goodie> goodieList = new List<Goodie>();

            for (int i = 0; i < ownerGeoscape.Territories.Length; i++) {
                if (ownerGeoscape.Territories[i].Owner == Faction.human && ownerGeoscape.Territories[i].goodie1 != null) {
                    ownerGeoscape.Territories[i].goodie1.originTerritory = i;
                    goodieList.Add(ownerGeoscape.Territories[i].goodie1);
                }
            }

            AddExistingModes(goodieList);

            // Sorts by Name, and for equal names places unpurchased before purchased, because
            // false compares lower than true. For example, two "Sniper" entries put the one that
            // can still be hired first.
            goodieList.Sort((p1, p2) => (p1.Name.CompareTo(p2.Name) != 0) ? p1.Name.CompareTo(p2.Name) : p1.isPurchased.CompareTo(p2.isPurchased));

            purchaseables = goodieList.ToArray();

            purchaseablePositions = new Vector2[purchaseables.Length];
            // The first row sits at center + (-470, -200) and each later row sits 64 pixels lower,
            // so row 2 is at center Y - 72.
            Vector2 pos = Helpers.GetScreenCenter() + new Vector2(LIST_X, -200);
            for (int i = 0; i < purchaseablePositions.Length; i++) {
                purchaseablePositions[i] = new Vector2(pos.X, pos.Y);
                pos.Y += ITEMHEIGHT + ITEMGAP;
            }

            purchaseableTransition = new float[purchaseables.Length];

            purchaseableOffset = new int[purchaseables.Length];
            for (int i = 0; i < purchaseableOffset.Length; i++) {
                purchaseableOffset[i] = Helpers.RandInt(-48, 48);
            }

            signatureTransition = new float[purchaseables.Length];
        }

        /// <summary>
        /// Adds goodies already tied to player1's control modes, refreshes their info and squad
        /// name, and marks them purchased. The hire button ignores purchased rows, so BuyItem never
        /// reads their originTerritory.
        /// </summary>
        private void AddExistingModes(List<Goodie> goodieList) {
            for (int i = 0; i < ownerGeoscape.player1.controlmodes.Length; i++) {
                Goodie g = null;
                g = ownerGeoscape.player1.controlmodes[i].AssociatedGoodie;
                if (g != null) {
                    g.SetInfo(ownerGeoscape.player1.controlmodes[i]);
                    g.SetSquadName(ownerGeoscape.player1.controlmodes[i].SquadName);
                    g.isPurchased = true;
                    goodieList.Add(g);
                }
            }
        }

        /// <summary>
        /// Indices outside the array are ignored. A cost equal to the available supplies is
        /// allowed: with 100 supplies and a cost of 100, the purchase goes through and leaves 0.
        /// </summary>
        private void BuyItem(int index) {
            if (index < 0 || index > purchaseables.Length - 1) {
                return;
            }

            int availableSupplies = ownerGeoscape.player1.Supplies;
            int cost = purchaseables[index].Cost;
            if (cost > availableSupplies) {
                Assets.screenManager.audiomanager.PlaySound("clickerror");
                return;
            }

            Assets.screenManager.audiomanager.PlaySound("signature", Helpers.RandFloat(0.91f, 1.09f));
            ownerGeoscape.player1.AddSupplies(-cost);

            // Starts the signing phase from zero. The goodie is given later, when DoneSigning
            // runs.
            mercsScreenState = MercsScreenState.signing;
            stateTransition = 0;

            // Takes the goodie off the territory it came from, using the index stored in
            // ParseItems.
            int territoryIndex = purchaseables[index].originTerritory;
            ownerGeoscape.Territories[territoryIndex].ClearGoodie();

            purchaseables[index].isPurchased = true;
        }

        /// <summary>
        /// Callback from NameSelector. If the arguments are null or the name is empty, nothing is
        /// given, even though the supplies have already been spent.
        /// </summary>
        void OnSelectName(object sender, GenericArgs e) {
            if (e == null) {
                return;
            }

            if (string.IsNullOrEmpty(e.string01)) {
                return;
            }

            purchaseables[selectedIndex].SetSquadName(e.string01);
            GiveItems(e.string01);
        }

        /// <summary>
        /// squadName is null when the goodie needs no name. The goodie at selectedIndex carries out
        /// the hand-over to player1 itself.
        /// </summary>
        private void GiveItems(string squadName) {
            // give item to human player1
            purchaseables[selectedIndex].OnPurchase(squadName, ownerGeoscape.player1);
            Assets.screenManager.audiomanager.PlaySound("fanfareitem");
        }

        /// <summary>
        /// Called once when signing completes. Whether a name is needed is decided by the goodie
        /// for player1.
        /// </summary>
        private void DoneSigning() {
            bool requiresNaming = purchaseables[selectedIndex].RequiresNaming(ownerGeoscape.player1);

            if (requiresNaming) {
                string title = purchaseables[selectedIndex].shortname;
                this.ScreenManager.AddScreen(new NameSelector(title, OnSelectName));
            } else {
                GiveItems(null);
            }
        }

        /// <summary>
        /// Item transitions advance every frame, including during signing, so the signature line
        /// keeps animating. Hover is computed before selection so that a click acts on the row
        /// under the cursor this frame.
        /// </summary>
        public override void UpdateInput(float elapsedTime, InputManager inputManager) {
            UpdateItemTransitions(elapsedTime);

            if (mercsScreenState == MercsScreenState.signing) {
                // Uses the same time constant as signatureTransition, so the phase ends about when
                // the signature finishes drawing.
                stateTransition = Helpers.Clamp(stateTransition + Helpers.GetDelta(elapsedTime, Constants.GAME_SIGNATURETIME));
                if (stateTransition >= 1) {
                    mercsScreenState = MercsScreenState.normal;
                    DoneSigning();
                }
                return;
            }

            hoverIndex = UpdateHover(inputManager);

            UpdateScrolling(elapsedTime, inputManager);

            UpdateItemSelection(inputManager);

            UpdateBuyButton(inputManager);

            UpdateDoneButton(inputManager);
        }

        /// <summary>
        /// The hire area is 250 by 70 around hirePos, with strict edges. With hirePos at center +
        /// (165, 190), X must lie strictly between center + 40 and center + 290.
        /// </summary>
        private void UpdateBuyButton(InputManager inputManager) {
            if (selectedIndex < 0 || purchaseables[selectedIndex].isPurchased) {
                hireHover = false;
                return;
            }

            int mx = inputManager.MousePos.X;
            int my = inputManager.MousePos.Y;
            if (mx > hirePos.X - HIREWIDTH / 2 && mx < hirePos.X + HIREWIDTH / 2 &&
                 my > hirePos.Y - HIREHEIGHT / 2 && my < hirePos.Y + HIREHEIGHT / 2) {
                hireHover = true;
                if (inputManager.MouseLeftClick) {
                    BuyItem(selectedIndex);
                }
            } else {
                hireHover = false;
            }
        }

        /// <summary>
        /// The done area is 120 by 50 around donePos and is always active, whatever is selected.
        /// </summary>
        private void UpdateDoneButton(InputManager inputManager) {
            int mx = inputManager.MousePos.X;
            int my = inputManager.MousePos.Y;
            if (mx > donePos.X - DONEWIDTH / 2 && mx < donePos.X + DONEWIDTH / 2 &&
                 my > donePos.Y - DONEHEIGHT / 2 && my < donePos.Y + DONEHEIGHT / 2) {
                if (inputManager.MouseLeftClick) {
                    ExitScreen();

                    // as a safety precaution against draw-problems; 
                    // do this last if there's an external program calling
                    if (onDone != null) {
                        onDone(this, new EventArgs());
                    }
                }
            } else {
            }
        }

        /// <summary>
        /// Any running scroll animation advances first. A new Home, End or wheel input then
        /// restarts the animation from the current listOffset.
        /// </summary>
        private void UpdateScrolling(float elapsedTime, InputManager inputManager) {
            if (listTransition < 1) {
                listTransition = Helpers.Clamp(listTransition + Helpers.GetDelta(elapsedTime, 0.2f));
                listOffset = Helpers.Lerp(listOffsetOrigin, listOffsetTarget, listTransition);
            }

            if (inputManager.PressHome) {
                // int.MaxValue acts as "scroll all the way", because the target is then clamped to
                // the end of the list.
                ScrollUp(int.MaxValue);
            } else if (inputManager.PressEnd) {
                ScrollDown(int.MaxValue);
            }

            if (inputManager.MouseWheelDown) {
                ScrollDown(150);
            } else if (inputManager.MouseWheelUp) {
                ScrollUp(150);
            }
        }

        /// <summary>
        /// The list only scrolls down when its total height exceeds 75% of the video height. For
        /// example, 10 rows give -640, which is greater than -810 at a height of 1080, so nothing
        /// happens. 20 rows give -1280, which plus 540 makes the lowest target -740.
        /// </summary>
        private void ScrollDown(int distance) {
            int minOffset = (purchaseables.Length * (ITEMHEIGHT + ITEMGAP)) * -1;
            if (minOffset > Constants.optionsData.VideoHeight * -0.75f) {
                return;
            }
            minOffset += Constants.optionsData.VideoHeight / 2;
            listTransition = 0;
            listOffsetOrigin = listOffset;
            listOffsetTarget = listOffset - distance;
            if (listOffsetTarget < minOffset) {
                listOffsetTarget = minOffset;
            }
        }

        /// <summary>
        /// There is no early exit here; the target is clamped so the list never moves below its
        /// starting position at offset 0.
        /// </summary>
        private void ScrollUp(int distance) {
            listTransition = 0;
            listOffsetOrigin = listOffset;
            listOffsetTarget = listOffset + distance;
            if (listOffsetTarget > 0) {
                listOffsetTarget = 0;
            }
        }
        /// <summary>
        /// Clicking outside every row, or on the row already selected, keeps the current selection.
        /// </summary>
        private void UpdateItemSelection(InputManager inputManager) {
            if (hoverIndex >= 0 && inputManager.MouseLeftClick) {
                if (hoverIndex == selectedIndex) {
                    return;
                }
                selectedIndex = hoverIndex;
            }
        }

        /// <summary>
        /// signatureTransition only grows, and only for purchased rows. Rows already purchased when
        /// the screen opens therefore draw their signature in as well.
        /// </summary>
        private void UpdateItemTransitions(float elapsedTime) {
            for (int i = 0; i < purchaseables.Length; i++) {
                if (i == selectedIndex) {
                    purchaseableTransition[i] = Helpers.Clamp(purchaseableTransition[i] + Helpers.GetDelta(elapsedTime, DESC_TRANS_ONTIME));
                } else {
                    purchaseableTransition[i] = Helpers.Clamp(purchaseableTransition[i] - Helpers.GetDelta(elapsedTime, DESC_TRANS_OFFTIME));
                }

                if (purchaseables[i].isPurchased) {
                    signatureTransition[i] = Helpers.Clamp(signatureTransition[i] + Helpers.GetDelta(elapsedTime, Constants.GAME_SIGNATURETIME));
                }
            }
        }

        /// <summary>
        /// Returns the first row whose strict bounds, shifted by listOffset, contain the mouse. The
        /// slide-in X offset from DrawList is not taken into account.
        /// </summary>
        private int UpdateHover(InputManager inputManager) {
            int mx = inputManager.MousePos.X;
            int my = inputManager.MousePos.Y;
            for (int i = 0; i < purchaseables.Length; i++) {
                if (mx > purchaseablePositions[i].X && mx < purchaseablePositions[i].X + ITEMWIDTH &&
                     my > purchaseablePositions[i].Y + listOffset && my < purchaseablePositions[i].Y + ITEMHEIGHT + listOffset) {
                    return i;
                }
            }

            return -1;
        }

        /// <summary>
        /// Every sheet with a transition above 0 is drawn, so a sheet fading out and a new one
        /// sliding in can overlap, and the later index draws on top.
        /// </summary>
        public override void Draw(float elapsedTime) {
            Assets.screenManager.drawmanager.DrawFade(Helpers.fadeColor(new Color(0, 0, 0, 160), Transition));

            DrawList();

            for (int i = 0; i < purchaseables.Length; i++) {
                DrawDescription(i);
            }

            DrawDoneButton();

            Assets.screenManager.drawmanager.DrawSupplies(ownerGeoscape.player1.DisplaySupplies, Transition);
        }

        private void DrawDoneButton() {
            Vector2 topLeft = donePos + new Vector2(-DONEWIDTH / 2, -DONEHEIGHT / 2);
            Assets.screenManager.drawmanager.Draw(Sprites.blank, topLeft, Color.Red, 0, new Vector2(0, 0), new Vector2(DONEWIDTH, DONEHEIGHT));
        }

        private void DrawDescription(int index) {
            if (purchaseableTransition[index] <= 0) {
                return;
            }

            Vector2 screenCenter = Helpers.GetScreenCenter();
            const int DESC_WIDTH = 600;
            const int DESC_HEIGHT = 560;
            Vector2 topLeft = screenCenter + new Vector2(-130f, -310f);

            // Uses the smaller of the row transition and the screen transition, so sheets also
            // slide with the screen's own entry and exit. With width 1920, topLeft.X is 830, so at
            // 0 the sheet starts 1090 pixels to the right, at the screen edge.
            float transition = Helpers.smoothstep(Math.Min(purchaseableTransition[index], Transition));
            int offscreenWidth = Constants.optionsData.VideoWidth - (int)topLeft.X;
            Vector2 offset = new Vector2(Helpers.Lerp((float)offscreenWidth, 0, transition), Helpers.Lerp((float)purchaseableOffset[index], 0, transition));
            topLeft += offset;

            Assets.screenManager.drawmanager.DrawPaper(topLeft.X, topLeft.Y, DESC_WIDTH, DESC_HEIGHT, Constants.PAPERCOLOR);

            // title
            Vector2 position = topLeft + new Vector2(DESC_WIDTH / 2, 325);
            string title = "";
            // The squad name replaces the goodie name only once the goodie is hired and has been
            // named.
            if (purchaseables[index].isPurchased == true && purchaseables[index].SquadName != null) {
                title = purchaseables[index].SquadName;
            } else {
                title = purchaseables[index].Name;
            }
            Assets.screenManager.drawmanager.DrawString(Assets.Fonts.veteran018, title, position, Color.Black,
                0, TextAlign.CenterTop, Constants.HEADING_TEXT_SCALE);

            // description
            position.Y += 25;
            Assets.screenManager.drawmanager.DrawString(Assets.Fonts.veteran018, purchaseables[index].Description, position, Color.Black, 
                0, TextAlign.CenterTop , Constants.HEADING_TEXT_SCALE);

            Color textColor = Color.Black;
            // The cost is shown in red only for goodies not yet hired that player1 cannot afford.
            if (purchaseables[index].isPurchased == false && ownerGeoscape.player1.Supplies < purchaseables[index].Cost) {
                textColor = new Color(160, 0, 0);
            }

            // cost
            position.Y += 23;
            if (purchaseables[index].isPurchased) {
                Assets.screenManager.drawmanager.DrawString(Assets.Fonts.veteran018, "HIRED", position, textColor, 0, TextAlign.CenterTop, Constants.HEADING_TEXT_SCALE);
            } else {
                Assets.screenManager.drawmanager.DrawString(Assets.Fonts.veteran018, "Cost:", position + new Vector2(-10, 0), textColor, 0, TextAlign.RightTop, Constants.HEADING_TEXT_SCALE);
                Assets.screenManager.drawmanager.DrawString(Assets.Fonts.veteran018, purchaseables[index].Cost.ToString(CultureInfo.InvariantCulture), position + new Vector2(15, 0), textColor, 0, TextAlign.leftTop, Constants.HEADING_TEXT_SCALE);
                Vector2 costPos = position + new Vector2(4, 11);
                Assets.screenManager.drawmanager.Draw(Sprites.menu.circle24, costPos, textColor, 0, 0.7f);
                Assets.screenManager.drawmanager.Draw(Sprites.geoscape.supplyIcon, costPos + new Vector2(0, 0), Color.White, 0, 1);
            }

            // contract text
            position.Y += 45;
            Assets.screenManager.drawmanager.DrawString(Assets.Fonts.veteran018, "IN WITNESS WHEREOF, the parties hereto have executed", position, Color.Black,
                0, TextAlign.CenterTop, Constants.HEADING_TEXT_SCALE);
            position.Y += 20;
            Assets.screenManager.drawmanager.DrawString(Assets.Fonts.veteran018, "this Contract to the Agreement for mercenary services.", position, Color.Black,
                0, TextAlign.CenterTop, Constants.HEADING_TEXT_SCALE);

            // The signature line moves with the sheet's offset, so it only lines up with the hire
            // area once the sheet is fully in. hireHover is shared by every visible sheet.
            Vector2 overlayPos = hirePos + new Vector2(-HIREWIDTH / 2, -HIREHEIGHT / 2);
            overlayPos += offset;
            Assets.screenManager.drawmanager.DrawSignatureLine(overlayPos, hireHover, signatureTransition[index], Transition);
        }

        /// <summary>
        /// While the screen transition is below 1, the list slides in from the left by VideoWidth -
        /// 470 pixels. That shift is passed to each row so the rows move with the paper.
        /// </summary>
        private void DrawList() {
            Vector2 topLeft = Helpers.GetScreenCenter() + new Vector2(-495, -310 + listOffset);

            float desc_transition = 0;
            if (Transition < 1) {
                int offscreenX = Constants.optionsData.VideoWidth + LIST_X;
                float transition = Helpers.smoothstep(Transition);
                desc_transition = Helpers.Lerp((float)offscreenX * -1, 0, transition);
                topLeft.X += desc_transition;
            }

            const int DESC_WIDTH = 340;
            // The paper height is the row pitch times the number of rows plus 120. For example, 5
            // rows give 320 + 120 = 440.
            int descHeight = purchaseables.Length * (ITEMHEIGHT + ITEMGAP) + DONEWIDTH;
            Assets.screenManager.drawmanager.DrawPaper(topLeft.X, topLeft.Y, DESC_WIDTH, descHeight, Constants.PAPERCOLOR);
            Assets.screenManager.drawmanager.Draw(Sprites.menu.nuevosCrest, topLeft + new Vector2(DESC_WIDTH / 2, 36), Color.White, 0, 0.65f);
            Assets.screenManager.drawmanager.DrawString(Assets.Fonts.dustismo018, "Nuevos Aires Private Contractors", topLeft + new Vector2(DESC_WIDTH / 2, 55), Color.Black, 0, TextAlign.CenterTop, Constants.HEADING_TEXT_SCALE);
            Assets.screenManager.drawmanager.DrawString(Assets.Fonts.dustismoi015, "Hearts & Minds Division", topLeft + new Vector2(DESC_WIDTH / 2, 78), Color.Black, 0, TextAlign.CenterTop, Constants.CAPTION_TEXT_SCALE);

            for (int i = 0; i < purchaseables.Length; i++) {
                DrawListItem(i, desc_transition);
            }
        }

        private void DrawListItem(int index, float transitionPos) {
            Color textcolor;
            // Selection takes priority over the grey "hired" color, so a hired row that is
            // selected still shows the highlight color.
            if (selectedIndex == index) {
                textcolor = Constants.RESEARCHCOLOR;
            } else if (purchaseables[index].isPurchased) {
                textcolor = new Color(112, 112, 112);
            } else {
                textcolor = Color.Black;
            }

            Vector2 position = purchaseablePositions[index] + new Vector2(0, listOffset);
            position.X += transitionPos;

            Color c = purchaseables[index].isPurchased ? new Color(0, 0, 0, 32) : new Color(255, 255, 255, 64);
            Assets.screenManager.drawmanager.Draw(Sprites.blank, position, c, 0, new Vector2(0, 0), new Vector2(ITEMWIDTH, ITEMHEIGHT));
            if (hoverIndex == index) {
                // The hover arrow's X pulses through Helpers.Pulse, starting 5 pixels left of the
                // row.
                float arrowstart = -5 + Helpers.Pulse(2, 8);
                Assets.screenManager.drawmanager.Draw(Sprites.menu.arrow, position + new Vector2(arrowstart, ITEMHEIGHT / 2), new Color(0, 0, 0, 128), 3.14f, 0.9f);
            }

            Vector2 iconPos = position + new Vector2(25, ITEMHEIGHT / 2);
            Assets.screenManager.drawmanager.Draw(Sprites.menu.hollowCircle40, iconPos, textcolor, 0, 1);
            Assets.screenManager.drawmanager.Draw(purchaseables[index].iconimage, iconPos, textcolor, 0, 1);
            Vector2 textT = new Vector2(iconPos.X + 23, iconPos.Y - 14);
            Assets.screenManager.drawmanager.DrawString(Assets.Fonts.din018, purchaseables[index].Name.ToUpper(), textT, textcolor, 0, TextAlign.leftCenter, Constants.BODY_TEXT_SCALE);
            if (purchaseables[index].SquadName != null) {
                Assets.screenManager.drawmanager.DrawString(Assets.Fonts.share018, purchaseables[index].SquadName, textT + new Vector2(0, 23), textcolor, 0, TextAlign.leftCenter, Constants.BODY_TEXT_SCALE);
            }

            // right side
            textT.X = purchaseablePositions[index].X + ITEMWIDTH;
            textT.X -= 4;
            textT.X += transitionPos;
            if (purchaseables[index].isPurchased) {
                Assets.screenManager.drawmanager.DrawString(Assets.Fonts.din018, "HIRED", textT, textcolor, 0, TextAlign.RightCenter, Constants.BODY_TEXT_SCALE);
            } else {
                string costString = purchaseables[index].Cost.ToString(CultureInfo.InvariantCulture);
                Assets.screenManager.drawmanager.DrawString(Assets.Fonts.din018, costString, textT, textcolor, 0, TextAlign.RightCenter, Constants.BODY_TEXT_SCALE);

                // supplies circle
                float txWidth = Assets.screenManager.drawmanager.GetStringWidth(costString, Assets.Fonts.din018, Constants.BODY_TEXT_SCALE);
                textT.X -= txWidth;
                Assets.screenManager.drawmanager.Draw(Sprites.menu.circle24, textT + new Vector2(-10, 3), textcolor, 0, 0.7f);
                Assets.screenManager.drawmanager.Draw(Sprites.geoscape.supplyIcon, textT + new Vector2(-10, 2), Color.White, 0, 1);
            }
        }

    }
}
