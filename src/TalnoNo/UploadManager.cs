/*
 * Lists the mods found in the local mod folder and uploads the selected one to the game's server.
 * Initialize reads each mod's manifest and builds one row button per valid mod, in step with a
 * ModEntry array. It then reads the server's mod list to flag names that already exist, and those
 * rows draw grey. Selection comes from clicks, double clicks or arrow keys; Enter or the upload
 * button runs a chain of checks before Helpers.UploadMod. Scrolling moves every row button and
 * marks rows outside the list box inactive, so input and drawing skip them. Leaving the screen
 * fires the callback given to the constructor.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.IO;

using SFML.Window;
using SFML.Graphics;

using TalnoNo;

namespace TalnoNo {
	class UploadManager : Screen {

		MenuButton[] modButtons, menuButtons;
		ModEntry[] modEntries;
		System.EventHandler<EventArgs> onDoneEvent;
		const int HEIGHT = 720;
		const int WIDTH = 460;
		const int BUTTONHEIGHT = 22;
		const int BUTTONWIDTH = 400;
		const int BUFFERSPACE = 30;

		const float CLICKTIMER = 1f;

		int selectedIndex = -1;
		float clickTimer = CLICKTIMER;
		string modFolder;
		int listoffset = 0;

		/// <summary>
		/// doneevent is later invoked with null sender and arguments from ExitScreen.
		/// </summary>
		public UploadManager(System.EventHandler<EventArgs> doneevent) {
			transitionOffTime = 0.15f;
			onDoneEvent = doneevent;
			Assets.screenManager.audiomanager.PlaySound("whoosh");

			Point p = new Point((int)getScreenCenter().X, (int)getScreenCenter().Y);
			// Buttons sit 40 pixels above the panel's bottom edge, but never lower than
			// BUFFERSPACE above the window bottom, so on a short window they move up.
			int btnY = p.Y + (HEIGHT / 2) - 40;
			btnY = Math.Min(Constants.optionsData.VideoHeight - BUFFERSPACE, btnY);

			MenuButton doneButton = new MenuButton(p.X - 135, btnY, 130, 50, OnClickDone);
			doneButton.name = "BACK";

			doneButton.SetTooltip(new string[] { "[Esc]" });

			MenuButton uploadButton = new MenuButton(p.X + 75, btnY, 250, 50, OnClickUpload);
			uploadButton.name = "UPLOAD MOD";

			uploadButton.SetTooltip(new string[] { "Upload and share your mod on the", "gamestudio.example servers. [Enter]" });

			menuButtons = new MenuButton[2] { 
				uploadButton,
				doneButton
			};


			modFolder = Path.Combine(StorageManager.GetSettingsDirectory(), StorageManager.MODDIR);
		}

		/// <summary>
		/// Clicking the selected row again while clickTimer is still below CLICKTIMER counts as a
		/// double click and uploads. Any other click selects the row and restarts the timer at 0.
		/// </summary>
		private void OnClickMod(object sender, EventArgs e) {
			int fileIndex = GetHoverFile();

			if (fileIndex < 0) {
				// No single file is being hovered.
				return;
			}

			// See if this is a 'double click'.
			if (selectedIndex == fileIndex && clickTimer < CLICKTIMER) {
				OnClickUpload(null, null);
				return;
			}
			clickTimer = 0f;

			Assets.screenManager.audiomanager.PlaySound("clicktiny");
			selectedIndex = fileIndex;
		}

		/// <summary>
		/// Checks run in order: a selection exists, the network is up, no server mod has the same
		/// name, and the name is not the example mod in either spelling, compared
		/// case-insensitively. Only then is the mod file inside the selected folder uploaded.
		/// Success refreshes the server flags so the row turns grey.
		/// </summary>
		private void OnClickUpload(object sender, EventArgs e) {
			if (selectedIndex < 0) {
				Assets.screenManager.audiomanager.PlaySound("clickerror");
				Assets.screenManager.AddScreen(new Popup(Resources.nomodselecttitle, Resources.nomodselecttext));
				return;
			}

			if (!Helpers.IsNetworkAvailable()) {
				Assets.screenManager.audiomanager.PlaySound("clickerror");
				Assets.screenManager.AddScreen(new Popup(Resources.networkproblemtitle, Resources.networkproblemtext));
				return;
			}

			string localModName = modEntries[selectedIndex].name;

			// A failed server query yields false here, so an unreachable list does not block the
			// upload attempt.
			if (CheckIfModOnServer(localModName)) {
				Assets.screenManager.audiomanager.PlaySound("clickerror");
				string errorMsg = string.Format("A mod named \"{0}\" already exists on the server.\n\nChange the MODNAME in your mod's manifest.txt file.", localModName);
				Popup mpopup = new Popup("MOD ALREADY EXISTS", errorMsg);
				mpopup.transitionOnTime = 0.1f;
				mpopup.transitionOffTime = 0.1f;
				Assets.screenManager.AddScreen(mpopup);
				return;
			}

			string modFilePath = Path.Combine(modEntries[selectedIndex].fullPath, StorageManager.MODFILE);

			if (String.Compare(localModName, "example mod", true) == 0 || String.Compare(localModName, "example_mod", true) == 0) {
				// No example mod uploads.
				Assets.screenManager.audiomanager.PlaySound("clickerror");

				string errorMsg = string.Format("There was a problem uploading your mod.", localModName);
				Popup mpopup = new Popup("UPLOAD ERROR", errorMsg);
				mpopup.transitionOnTime = 0.1f;
				mpopup.transitionOffTime = 0.1f;
				Assets.screenManager.AddScreen(mpopup);

				return;
			}


			if (Helpers.UploadMod(modEntries[selectedIndex].name, modFilePath)) {
				Assets.screenManager.audiomanager.PlaySound("elephantready");

				string message = string.Format("Your mod \"{0}\" is now available on the gamestudio.example servers.", modEntries[selectedIndex].name);
				Assets.screenManager.AddScreen(new Popup("MOD UPLOADED!", message));

				GenerateServerData();
			} else {
				// failed.
				Assets.screenManager.audiomanager.PlaySound("clickerror");

				string errorMsg = string.Format("There was a problem uploading your mod \"{0}\".", modEntries[selectedIndex].name);
				Assets.screenManager.AddScreen(new Popup("UPLOAD ERROR", errorMsg));
			}
		}

		private void OnClickDone(object sender, EventArgs e) {
			ExitScreen();
		}

		void NoModSelected() {
			Assets.screenManager.audiomanager.PlaySound("clickerror");
			Assets.screenManager.AddScreen(new Popup(Resources.nomodselecttitle, Resources.nomodselecttext));
		}

		/// <summary>
		/// Returns null when the network check fails or the download throws; otherwise it returns
		/// the page as parsed by Helpers.ParseServerModList.
		/// </summary>
		string[] GetServerMods() {
			if (!Helpers.IsNetworkAvailable()) {
				return null;
			}

			Uri uri = new Uri("http://gamestudio.example/atomzombiesmasher/modlist.php");
			string webpage = null;
			
			try {
				System.Net.WebClient c = new System.Net.WebClient();
				webpage = c.DownloadString(uri);
			} catch {
				return null;
			}

			return Helpers.ParseServerModList(webpage);
		}

		/// <summary>
		/// Folders whose manifest fails to load or has an empty name are skipped. count advances
		/// only for kept mods, so rows stack without gaps and modButtons[i] always pairs with
		/// modEntries[i].
		/// </summary>
		public override void Initialize () {
			string[] modDataFolders = StorageManager.GetModArray();

			Vector2 listTopLeft = getScreenCenter() + new Vector2(-(float)(WIDTH/2), -(float)(HEIGHT/2)) + new Vector2(30, 30);
			List<MenuButton> buttonList = new List<MenuButton>();
			List<ModEntry> entryList = new List<ModEntry>();
			int count = 0;
			for (int i = 0; i < modDataFolders.Length; i++) {
				string modAuthor, modName, modDescription;
				if (Helpers.LoadModDataFile(modDataFolders[i], out modAuthor, out modName, out modDescription) == false) {
					continue;
				}

				if (string.IsNullOrEmpty(modName)) {
					continue;
				}

				MenuButton modButton = new MenuButton((int)listTopLeft.X + BUTTONWIDTH/2, (int)listTopLeft.Y + (count * BUTTONHEIGHT), BUTTONWIDTH, BUTTONHEIGHT, OnClickMod);

				// Missing author or description get placeholder text, so the row and the
				// description popup never show blanks.
				if (string.IsNullOrEmpty(modAuthor)) {
					modAuthor = "<Unknown author>";
				}

				if (string.IsNullOrEmpty(modDescription)) {
					modDescription = "<No description>";
				}

				ModEntry entry = new ModEntry();
				entry.name = modName;
				entry.SetNameDisplay(220);

				entry.author = modAuthor;
				entry.SetAuthorDisplay(135);

				entry.description = modDescription;
				entry.fullPath = modDataFolders[i];

				entryList.Add(entry);
				buttonList.Add(modButton);
				count++;
			}

			modButtons = buttonList.ToArray();
			modEntries = entryList.ToArray();

			// Server flags are fetched once here. The list is then laid out at offset -1, which
			// puts the first row flush with the box top.
			GenerateServerData();

			InitializeListPosition();
		}

		bool CheckIfModOnServer(string localModName) {
			string[] serverMods = GetServerMods();
			if (serverMods == null) {
				// Could not get server's mod list.
				return false;
			}

			return ModAlreadyExists(serverMods, localModName);
		}

		/// <summary>
		/// Skips the request when there are no mods; a failed fetch leaves each existsOnServer flag
		/// as it was.
		/// </summary>
		void GenerateServerData() {
			if (modEntries == null || modEntries.Length <= 0) {
				return;
			}

			string[] serverMods = GetServerMods();
			if (serverMods == null) {
				// Could not get server's mod list.
				return;
			}

			for (int i = 0; i < modEntries.Length; i++) {
				modEntries[i].existsOnServer = ModAlreadyExists(serverMods, modEntries[i].name);
			}
		}

		/// <summary>
		/// Names must match exactly, case included, unlike the case-insensitive example-mod check.
		/// </summary>
		bool ModAlreadyExists(string[] modsOnServer, string localModName) {
			for (int i = 0; i < modsOnServer.Length; i++) {
				if (String.Compare(modsOnServer[i], localModName) == 0) {
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Index of the first hovered row button, or -1 when none is hovered.
		/// </summary>
		private int GetHoverFile() {
			for (int i = 0; i < modButtons.Length; i++) {
				if (modButtons[i].IsHovering) {
					return i;
				}
			}

			return -1;
		}

		/// <summary>
		/// The done callback runs before the exit sound and the base ExitScreen.
		/// </summary>
		public override void ExitScreen() {
			if (onDoneEvent != null) {
				onDoneEvent.Invoke(null, null);
			}

			Assets.screenManager.audiomanager.PlaySound("whoosh");
			base.ExitScreen();
		}

		/// <summary>
		/// Spacebar shows the selected mod's full author and description in a popup 800 wide;
		/// without a selection it does nothing.
		/// </summary>
		void ShowPopup(object sender, EventArgs e) {
			if (selectedIndex < 0) {
				return;
			}

			Assets.screenManager.audiomanager.PlaySound("cashbeep");

			// Show pop-up with mod's full description.
			string message = string.Format("Author: {0}\n\nDescription:\n{1}", modEntries[selectedIndex].author, modEntries[selectedIndex].description);
			Popup popup = new Popup(modEntries[selectedIndex].name, message, 800);

			Assets.screenManager.AddScreen(popup);
		}

		public override void UpdateInput(float elapsedTime, InputManager inputManager) {
			// Advances the double-click timer each frame through Helpers.Transition with
			// Constants.DOUBLECLICKTIMER.
			clickTimer = Helpers.Transition(elapsedTime, clickTimer, Constants.DOUBLECLICKTIMER);

			if (inputManager.PressEnter) {
				OnClickUpload(null, null);
			}
			if (inputManager.PressSpacebar) {
				ShowPopup(null, null);
			}
			if (inputManager.PressEsc) {
				OnClickDone(null, null);
			}
			if (inputManager.PressUp) {
				PressArrowKey(-1);
			}
			if (inputManager.PressDown) {
				PressArrowKey(1);
			}
			if (inputManager.PressPgdn) {
				ScrollList(20);
			}
			if (inputManager.PressPgup) {
				ScrollList(-20);
			}
			if (inputManager.MouseWheelDown) {
				ScrollList(1);
			}
			if (inputManager.MouseWheelUp) {
				ScrollList(-1);
			}
			// Home and End pass the extreme int values; ScrollList clamps them to the first and
			// last valid offsets.
			if (inputManager.PressEnd) {
				ScrollList(Int32.MaxValue);
			}
			if (inputManager.PressHome) {
				ScrollList(Int32.MinValue);
			}
			
			// Rows scrolled out of the box are inactive, get no input, and so cannot react to
			// hover or clicks.
			for (int i = 0; i < modButtons.Length; i++) {
				if (!modButtons[i].active) {
					continue;
				}
				modButtons[i].UpdateInput(elapsedTime, inputManager);
			}

			for (int m = 0; m < menuButtons.Length; m++) {
				menuButtons[m].UpdateInput(elapsedTime, inputManager);
			}
			
		}

		/// <summary>
		/// An empty list clears the selection. From no selection (-1) both Up and Down land on row
		/// 0. Neither key scrolls the list.
		/// </summary>
		private void PressArrowKey(int dir) {
			if (modButtons == null || modButtons.Length <= 0) {
				selectedIndex = -1;
				return;
			}

			Assets.screenManager.audiomanager.PlaySound("clicktiny");

			if (dir < 0) {
				if (selectedIndex >= 1)
					selectedIndex--;
				
				if (selectedIndex < 0)
					selectedIndex = 0;
			} 
			
			if (dir > 0 && selectedIndex < modButtons.Length - 1) {
				selectedIndex++;
			}
		}

		/// <summary>
		/// 620 pixels: the panel height minus 50 at top and at bottom.
		/// </summary>
		private int BOXHEIGHT { get { return HEIGHT - (2 * 50); } }

		private void InitializeListPosition() {
			UpdateListPosition(-1);
		}

		private Vector2 GetListTop() {
			// List box top-left, 30 pixels in from the panel corner, where -360 is half of HEIGHT.
			// The top is kept at least 15 pixels below the window top.
			Vector2 screenpos = Helpers.GetScreenCenter() + new Vector2(-(float)(WIDTH/2), -360) + new Vector2(30f, 30f);
			screenpos.Y = Math.Max(screenpos.Y, 15f);
			return screenpos;
		}

		/// <summary>
		/// Row text is drawn from PositionY minus half the height, so PositionY is a row's centre.
		/// Row i goes to listTop - 22*index - 11 + 22*i, so row index+1 fills the top of the box
		/// and index -1 shows row 0 first. A row is active only if its centre lies between the list
		/// top and 11 pixels above the box bottom, which fits 28 rows.
		/// </summary>
		private void UpdateListPosition(int index) {
			Vector2 top = GetListTop();
			top.Y -= (BUTTONHEIGHT * index) + 11;
			int listTopY = (int)GetListTop().Y;
			for (int i = 0; i < modButtons.Length; i++) {
				modButtons[i].SetPosition(modButtons[i].PositionX, (int)top.Y);
				top.Y += (BUTTONHEIGHT);
				if (modButtons[i].PositionY < listTopY) {
					modButtons[i].active = false;
					continue;
				}
				if (modButtons[i].PositionY > listTopY + BOXHEIGHT - 11) {
					modButtons[i].active = false;
					continue;
				}
				modButtons[i].active = true;
			}
		}
		
		/// <summary>
		/// Adds dir in 64-bit arithmetic and clamps to the int range, so Home and End cannot
		/// overflow. LISTLIMIT is 620/22 = 28 in integer division, times 0.99 = 27.72, cast to 27,
		/// and the largest offset is the mod count minus 27. With 5 mods that gives -22, which the
		/// second check raises back to -1, so short lists stay at the top.
		/// </summary>
		private void ScrollList(int dir) {
			listoffset = (int)Math.Max(Math.Min((long)listoffset + dir, Int32.MaxValue), Int32.MinValue);
			if (listoffset < -1) {
				listoffset = -1;
			}

			int LISTLIMIT = (int)(BOXHEIGHT/BUTTONHEIGHT * 0.99f);
			if (listoffset > modButtons.Length - LISTLIMIT) {
				listoffset = modButtons.Length - LISTLIMIT;
			}
			if (listoffset < -1) {
				listoffset = -1;
			}
			UpdateListPosition(listoffset);
		}

		Vector2 getScreenCenter() {
			// X never drops below 774, so on windows narrower than 1548 pixels the panel sits
			// right of centre.
			float centerX = Math.Max(Constants.optionsData.VideoWidth / 2, 774f);
			
			return new Vector2(centerX, Constants.optionsData.VideoHeight / 2);
		}

		public override void Draw(float elapsedTime) {

			Assets.screenManager.drawmanager.DrawFade(Helpers.fadeColor(new Color(0, 0, 0, 224), Transition));

			Vector2 gc = getScreenCenter();
			Vector2 transOff = new Vector2(0, 0);

			// Horizontal slide from Helpers.PopLerp driven by Transition; its first argument is
			// the distance from the panel's left edge to the window's right edge. The same offset
			// shifts the list, rows and buttons so they move with the panel.
			transOff.X += Helpers.PopLerp(Constants.optionsData.VideoWidth - (gc.X - (WIDTH/2)), -40, 0, Transition);
			gc.X += transOff.X;

			Assets.screenManager.drawmanager.DrawPaper((gc.X - WIDTH / 2), (gc.Y - HEIGHT / 2), WIDTH, HEIGHT, Constants.PAPERCOLOR);

			Vector2 listTopLeft = getScreenCenter() + new Vector2(-(float)(WIDTH/2), -(float)(HEIGHT/2)) + new Vector2(30, 30) + transOff;

			// A black rectangle one pixel larger on each side sits behind a white one to form the
			// list box.
			Assets.screenManager.drawmanager.Draw(Sprites.blank, listTopLeft + new Vector2(-1, -1), Color.Black, 0f, new Vector2(0, 0), new Vector2(BUTTONWIDTH + 2, BOXHEIGHT + 2));
			Assets.screenManager.drawmanager.Draw(Sprites.blank, listTopLeft, Color.White, 0f, new Vector2(0, 0), new Vector2(BUTTONWIDTH, BOXHEIGHT));

			Assets.screenManager.drawmanager.DrawString(Assets.Fonts.din018, "SELECT MOD TO UPLOAD:", listTopLeft + new Vector2(0, -25), new Color(0, 0, 0, 128), 0f, TextAlign.leftTop, 0.6f);

			for (int i = 0; i < modButtons.Length; i++) {
				if (!modButtons[i].active) {
					continue;
				}

				// Rows already on the server draw grey. The selected row gets a highlight box and
				// accent text, and a hovered row shifts its name 12 pixels right. Author text
				// starts 240 pixels in.
				bool onServer = false;
				if (modEntries[i].existsOnServer) {
					onServer = true;
				}
				
				float xaddUI = 0f;
				Color onColor = modButtons[i].IsHovering? Constants.UI_BUTTONIDLEGLOW : Color.Black;

				if (onServer) {
					onColor = new Color(180, 180, 180);
				}

				if (selectedIndex == i) {
					modButtons[i].DrawDebug(onServer ? new Color(212, 212, 212) : Constants.UI_BUTTONIDLEGLOW, transOff);
					onColor = (onServer)? new Color(180, 160, 90) : Constants.UICOLOR;
				}
				
				
				if (modButtons[i].IsHovering) {
					xaddUI = 12f;
				}

				Vector2 rowTextPos = new Vector2((modButtons[i].PositionX - modButtons[i].Width/2) + 5, modButtons[i].PositionY - modButtons[i].Height/2) + transOff;
				
				Assets.screenManager.drawmanager.DrawString(Assets.Fonts.share018, modEntries[i].nameDisplay, rowTextPos + new Vector2(xaddUI, 0), onColor, 0f, TextAlign.leftTop, 0.6f);

				Assets.screenManager.drawmanager.DrawString(Assets.Fonts.share018, modEntries[i].authorDisplay, rowTextPos + new Vector2(240, 0), onColor, 0f, TextAlign.leftTop, 0.6f);
			}

			// The empty-list message and the button tooltips appear only once the screen has fully
			// transitioned in.
			if (Transition >= 1f) {
				if (modButtons == null || modButtons.Length <= 0) {
					Assets.screenManager.drawmanager.DrawString(Assets.Fonts.dustismo036, "No mods found.", listTopLeft + new Vector2(BUTTONWIDTH/2, 288), Color.Black, 0f, TextAlign.CenterCenter, 1.2f);
				}
			}
			
			for (int m = 0; m < menuButtons.Length; m++) {
				menuButtons[m].Draw(transOff, 1f);
			}

			if (Transition >= 1f) {
				for (int m = 0; m < menuButtons.Length; m++) {
					menuButtons[m].DrawTooltip();
				}
			}

			// The left-hand text column slides in with its own PopLerp and is kept at least 30
			// pixels from the top.
			Vector2 textPos = new Vector2(40, Constants.optionsData.VideoHeight / 2 - HEIGHT / 2);
			textPos.X += Helpers.PopLerp(-300, 50, 0, Transition);
			textPos.Y = Math.Max(textPos.Y, 30);

			Assets.screenManager.drawmanager.DrawString(Assets.Fonts.fette036, "Mod Upload", textPos, Constants.UICOLOR, 0f, TextAlign.leftTop, 1.2f);
			textPos.Y += 40;

			Assets.screenManager.drawmanager.DrawString(Assets.Fonts.share018, "Share your mod with the world", textPos, Constants.UICOLOR, 0f, TextAlign.leftTop, 0.6f);
			textPos.Y += 60;

			Assets.screenManager.drawmanager.DrawString(Assets.Fonts.share018, "Upload your mod to the Teltavel Games servers,", textPos, Color.White, 0f, TextAlign.leftTop, 0.6f);
			textPos.Y += 20;
			Assets.screenManager.drawmanager.DrawString(Assets.Fonts.share018, "where it will be made available for everyone", textPos, Color.White, 0f, TextAlign.leftTop, 0.6f);
			textPos.Y += 20;
			Assets.screenManager.drawmanager.DrawString(Assets.Fonts.share018, "to download and play. Make, share, be merry.", textPos, Color.White, 0f, TextAlign.leftTop, 0.6f);
			textPos.Y += 70;
			
			Assets.screenManager.drawmanager.DrawString(Assets.Fonts.share018, "Mods folder:", textPos, Constants.UICOLOR, 0f, TextAlign.leftTop, 0.6f);
			textPos.Y += 20;
			// The folder path is drawn twice, black and one pixel down-right under a lighter copy,
			// as a shadow.
			Assets.screenManager.drawmanager.DrawString(Assets.Fonts.share018, modFolder, textPos + new Vector2(1, 1), Color.Black, 0f, TextAlign.leftTop, 0.6f);
			Assets.screenManager.drawmanager.DrawString(Assets.Fonts.share018, modFolder, textPos, new Color(192, 212, 192), 0f, TextAlign.leftTop, 0.6f);

		}

	}
}
