/*
 * Shows the mod folders found by StorageManager as a scrolling list with one clickable row each. A
 * column of buttons beside the list loads or unloads the selected mod, makes a new one from the
 * base manifest, or opens the download and upload screens. PopulateModButtons rebuilds the
 * modEntries and modButtons arrays, which share one index with selectedMod, and it is run again
 * whenever the folders may have changed. ScrollList and PositionMenuItems place every row from
 * scrollIndex and make only the visible rows active, so hover, click and drawing ignore the rest.
 * Loading sets the global mod name and path in Constants and reinitialises its variables, and
 * unloading clears them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using SFML.Graphics;

namespace TalnoNo
{
	/// <summary>
	/// The installed mods: load or unload one, make a new one, and go to the online File Share or the mod upload.
	/// </summary>
	class ModManager : Screen
	{
		/// <summary>
		/// Height of one row button, also used as the spacing of the two title lines; rows are
		/// placed 23 px apart, which leaves a 1 px gap between them.
		/// </summary>
		const int MODHEIGHT = 22;
		const int MODWIDTH = 550;
		/// <summary>
		/// Height of the white list box; 28 rows at 23 px take 644 px, so MAXDRAWNMODS rows fit
		/// inside it.
		/// </summary>
		const int MODWINDOWHEIGHT = 650;
		const int BUTTONWIDTH = 170;
		/// <summary>
		/// Number of rows shown and clickable at once, and also the step for Page Up and Page Down.
		/// </summary>
		const int MAXDRAWNMODS = 28;
		
		/// <summary>
		/// NAMEWIDTH and DESCRIPTIONWIDTH are the pixel widths that the name and description text
		/// is cut down to for a row.
		/// </summary>
		const int NAMEWIDTH = 170;
		const int DESCRIPTIONWIDTH = 230;
		
		/// <summary>
		/// modButtons[i] and modEntries[i] describe the same mod; both arrays are always replaced
		/// together in PopulateModButtons.
		/// </summary>
		MenuButton[] modButtons;
		ModEntry[] modEntries;
		/// <summary>
		/// Index 0 must stay the info button, because Draw puts the question sprite at
		/// menuButtons[0].
		/// </summary>
		MenuButton[] menuButtons;

		/// <summary>
		/// First visible row; ScrollList keeps it between 0 and the row count minus MAXDRAWNMODS,
		/// or at 0 when there are fewer rows.
		/// </summary>
		int scrollIndex;
		/// <summary>
		/// -1 means no row is selected; the load and info handlers check for this.
		/// </summary>
		int selectedMod = -1;

		/// <summary>
		/// Set to 0 on each row click and advanced every update; a second click on the same row
		/// while it is still below 1 counts as a double click. Starting at 1 means the first click
		/// never loads.
		/// </summary>
		float clickTimer = 1.0f;
		
		public ModManager()
		{
			// The button column sits 365 px right of the centre, starting 170 px above it, with
			// buttons 60 px apart (50 px high plus a 10 px gap).
			Vector2 center = Helpers.GetScreenCenter();
			center.X += 365;
			center.Y -= 170;
			
			MenuButton loadButton = 	new MenuButton((int)center.X, (int)center.Y, BUTTONWIDTH, 50, OnClickLoad);
			loadButton.name = "LOAD";
			loadButton.SetTooltip(new string[] { "Play with this mod.", "[Enter]" } );
			center.Y += 60;
			
			MenuButton unloadButton = 	new MenuButton((int)center.X, (int)center.Y, BUTTONWIDTH, 50, OnClickUnload);
			unloadButton.name = "UNLOAD";
			unloadButton.SetTooltip(new string[] { "Play without mods." } );
			center.Y += 60;
			
			MenuButton newButton = 		new MenuButton((int)center.X, (int)center.Y, BUTTONWIDTH, 50, OnClickNew);
			newButton.name = "NEW MOD";
			newButton.SetTooltip(new string[] { "Make a new mod from", "the base manifest." } );
			center.Y += 60;
			
			MenuButton shareButton = 	new MenuButton((int)center.X, (int)center.Y, BUTTONWIDTH, 50, OnClickFileShare);
			shareButton.name = "FILE SHARE";
			shareButton.SetTooltip(new string[] { "Download mods made", "by other players." } );
			center.Y += 60;
			
			MenuButton uploadButton = 	new MenuButton((int)center.X, (int)center.Y, BUTTONWIDTH, 50, OnClickUpload);
			uploadButton.name = "UPLOAD";
			uploadButton.SetTooltip(new string[] { "Share your mod with", "everyone." } );
			center.Y += 60;
			
			MenuButton doneButton = 	new MenuButton((int)center.X, (int)center.Y, BUTTONWIDTH, 50, OnClickDone);
			doneButton.name = "DONE";
			doneButton.SetTooltip(new string[] { "[Esc]" } );
			// The info button goes 172 px below the last button, but its y is capped at
			// VideoHeight - 30 so it stays on a short screen.
			center.Y += 172;
			
			// little button down here:
			MenuButton infoButton = 	new MenuButton((int)center.X - 50, 
			(int)Math.Min(center.Y, Constants.optionsData.VideoHeight - 30), 50, 50, OnClickInfo);
			infoButton.SetTooltip(new string[] { "Mod info.", "[Spacebar]" } );
			
			menuButtons = new MenuButton[] { infoButton, loadButton, unloadButton, newButton, shareButton, uploadButton, doneButton } ;
			
			// Also positions the rows through ScrollList, so the button arrays must exist before
			// it runs.
			PopulateModButtons();
			
			Assets.screenManager.audiomanager.PlaySound("whoosh");
		}
		
		/// <summary>
		/// Reads the mods folder again: one row a mod, with the name, description and date from its manifest.
		/// </summary>
		void PopulateModButtons()
		{
			string[] modFolders = StorageManager.GetModArray();
			
			List<MenuButton> buttonList = new List<MenuButton>();
			List<ModEntry> entryList = new List<ModEntry>();
			
			for (int i = 0; i < modFolders.Length; i++)
			{
				string modAuthor, modName, modDescription;
				
				// A folder whose manifest can't be read gets no row, so a row index need not match
				// its index in modFolders.
				if (!Helpers.LoadModDataFile(modFolders[i], out modAuthor, out modName, out modDescription))
					continue;
				// The row date is the date of the manifest file; a null date is stored as an empty
				// string below.
				string modDate = StorageManager.GetFileDates(new string[] { Path.Combine(modFolders[i], StorageManager.MODFILE) })[0];
				
				// A mod made from the base manifest may not be named yet.
				if (string.IsNullOrEmpty(modName))
					modName = Path.GetFileName(modFolders[i]);
				
				if (string.IsNullOrEmpty(modDescription))
					modDescription = "<No description>";
				
				ModEntry entry = new ModEntry();
				entry.name = modName;
				entry.SetNameDisplay(NAMEWIDTH);
				
				entry.description = modDescription;
				entry.descriptionDisplay = Helpers.StringDisplayTruncate(modDescription, DESCRIPTIONWIDTH, Assets.Fonts.share018, 0.6f);
				
				entry.date = modDate ?? string.Empty;
				entry.fullPath = modFolders[i];
				
				entryList.Add(entry);
				// Every row starts at 0,0 and is placed by ScrollList. All rows share OnClickMod,
				// which finds the clicked row by hover rather than by sender.
				buttonList.Add(new MenuButton(0, 0, MODWIDTH, MODHEIGHT, OnClickMod));
			}
			
			modEntries = entryList.ToArray();
			modButtons = buttonList.ToArray();
			
			// When the list shrinks, the selection is moved to the last row: for example, 5
			// becomes 2 with three mods left, and it becomes -1 with none.
			if (selectedMod > modButtons.Length - 1)
				selectedMod = modButtons.Length - 1;
			
			// A zero scroll re-clamps scrollIndex to the new row count and places the rows.
			ScrollList(0);
		}
		
		string[] GetInstalledModNames()
		{
			string[] names = new string[modEntries.Length];
			
			for (int i = 0; i < modEntries.Length; i++)
			{
				names[i] = modEntries[i].name;
			}
			
			return names;
		}
		
		/// <summary>
		/// Paths are compared ignoring case; this is false for every row while no mod is loaded.
		/// </summary>
		bool IsLoadedMod(int index)
		{
			return !string.IsNullOrEmpty(Constants.loadedModPath) && string.Compare(modEntries[index].fullPath, Constants.loadedModPath, true) == 0;
		}
		
		void OnClickMod(object sender, EventArgs e)
		{
			int hoverMod = GetHoverMod();
			
			if(hoverMod < 0)
				return;
			
			Assets.screenManager.audiomanager.PlaySound("clicktiny");
			
			// The timer is read before it is reset, so only a quick second click on the already
			// selected row loads it.
			if (selectedMod == hoverMod && clickTimer < 1)
				OnClickLoad(null, null);
			
			clickTimer = 0;
			
			selectedMod = hoverMod;
		}
		
		void OnClickLoad(object sender, EventArgs e)
		{
			if(selectedMod < 0)
			{
				NoModSelected();
				return;
			}
			
			string modPath = modEntries[selectedMod].fullPath;
			
			// The folder is the name the manifest, the F12 reload and the save games find the mod by.
			string modFolder = Path.GetFileName(modPath);
			
			string modAuthor, modName, modDescription;
			
			// The manifest dictionary is built first, and the data file is read only if that
			// succeeds; the author, name and description read here are not used.
			if(Constants.GetManifestDictionary(modFolder) && Helpers.LoadModDataFile(modPath, out modAuthor, out modName, out modDescription))
			{
				Assets.screenManager.audiomanager.PlaySound("elephantready");
				
				Constants.loadedModName = modFolder;
				Constants.loadedModPath = modPath;
				// Runs after the name and path are set.
				Constants.InitializeVariables();
				return;
			}
			
			Assets.screenManager.audiomanager.PlaySound("clickerror");
			Assets.screenManager.AddScreen(new Popup("MOD ERROR", string.Format("Couldn't load \"{0}\" mod.", modEntries[selectedMod].name)));
			
			// On failure the list is read again so the rows match the folders on disk.
			PopulateModButtons();
		}
		
		void OnClickUnload(object sender, EventArgs e)
		{
			// With no mod loaded, only the error sound plays.
			if(string.IsNullOrEmpty(Constants.loadedModName))
			{
				Assets.screenManager.audiomanager.PlaySound("clickerror");
				return;
			}
			
			Assets.screenManager.audiomanager.PlaySound("minedelete");
			
			// back to the game's own values
			Constants.loadedModName = null;
			Constants.loadedModPath = null;
			// The name and path are cleared before the manifest dictionary is built with null and
			// the variables are reinitialised.
			Constants.GetManifestDictionary(null);
			Constants.InitializeVariables();
		}
		
		void OnClickNew(object sender, EventArgs e)
		{
			Assets.screenManager.AddScreen(new NameCustomizer("Name your new mod:", OnNewModName, string.Empty));
		}
		
		void OnNewModName(object sender, GenericArgs e)
		{
			// A null sender or an empty name ends the handler with nothing made.
			if (sender == null)
				return;
			
			if (string.IsNullOrEmpty(e.string01))
				return;
			
			// The duplicate check compares the full folder path ignoring case, so two typed names
			// that clean to the same folder count as the same mod.
			string modFolder = Helpers.GetCleanModName(e.string01);
			string modPath = StorageManager.GetModFullPath(modFolder);
			
			// A mod that is already there is left as it is.
			if (Array.Exists(modEntries, entry => string.Compare(entry.fullPath, modPath, true) == 0))
			{
				Assets.screenManager.audiomanager.PlaySound("clickerror");
				Assets.screenManager.AddScreen(new Popup("MOD ERROR", string.Format("There is already a mod named \"{0}\".", e.string01)));
				return;
			}
			
			// Each step runs only if the one before it succeeded, so an empty cleaned name stops
			// before any folder is made. The manifest gets the trimmed typed name, not the cleaned
			// folder name.
			if(string.IsNullOrEmpty(modFolder) || !StorageManager.CreateModDir(modFolder) || !StorageManager.CopyBaseModFile(modFolder)
				|| !NameModFile(modPath, e.string01.Trim()))
			{
				Assets.screenManager.audiomanager.PlaySound("clickerror");
				string message = string.Format("There was a problem making the mod \"{0}\".", e.string01);
				Assets.screenManager.AddScreen(new Popup("MOD ERROR", message));
				return;
			}
			
			Assets.screenManager.audiomanager.PlaySound("signature");
			
			// After the list is read again, the new mod is found by its path and selected, which
			// scrolls it into view.
			PopulateModButtons();
			
			for (int i = 0; i < modEntries.Length; i++) 
			{
				if (string.Compare(modEntries[i].fullPath, modPath, true) == 0)
					SelectMod(i);
			}
			
			string manifest = string.Format("Change your mod in its manifest file:\n\n{0}", Path.Combine(modPath, StorageManager.MODFILE));
			Assets.screenManager.AddScreen(new Popup("MOD CREATED", manifest, 800));
		}
		
		/// <summary>
		/// The name the player typed names the new mod: it takes the place of the copied manifest's MODNAME.
		/// </summary>
		static bool NameModFile(string modPath, string modName)
		{
			// Edits the manifest that was just copied into the new folder, and returns false if it
			// can't be read or written.
			string manifest = Path.Combine(modPath, StorageManager.MODFILE);
			string contents = Helpers.io.GetFileContents(manifest);
			
			if (contents == null)
				return false;
			
			string named = "MODNAME " + modName;
			// Multiline lets ^ match at the start of each line: a line of optional spaces or tabs,
			// then MODNAME, then a space or tab and the rest of the line. Only the first such line
			// is replaced, and if there is none the name line is put at the top. For example, "
			// MODNAME Base" becomes "MODNAME Cool".
			Regex nameLine = new Regex(@"^[ \t]*MODNAME[ \t][^\r\n]*", RegexOptions.Multiline);
			// A MatchEvaluator is used so that any $ in the typed name is inserted as plain text
			// and not read as a substitution.
			contents = nameLine.IsMatch(contents) ? nameLine.Replace(contents, match => named, 1) : named + "\n" + contents;
			
			return Helpers.WriteTextFile(contents, manifest);
		}
		
		void OnClickFileShare(object sender, EventArgs e)
		{
			if (!Helpers.IsNetworkAvailable())
			{
				Assets.screenManager.audiomanager.PlaySound("clickerror");
				Assets.screenManager.AddScreen(new Popup(Resources.networkproblemtitle, Resources.networkproblemtext));
				return;
			}
			
			// The FileShare screen gets the installed mod names, and on return OnDoneSharing reads
			// the folders again.
			Assets.screenManager.AddScreen(new FileShare(GetInstalledModNames(), OnDoneSharing));
		}
		
		void OnClickUpload(object sender, EventArgs e)
		{
			if (!Helpers.IsNetworkAvailable())
			{
				Assets.screenManager.audiomanager.PlaySound("clickerror");
				Assets.screenManager.AddScreen(new Popup(Resources.networkproblemtitle, Resources.networkproblemtext));
				return;
			}
			
			Assets.screenManager.AddScreen(new UploadManager(OnDoneSharing));
		}
		
		void OnDoneSharing(object sender, EventArgs e)
		{
			// Downloads add mod folders.
			PopulateModButtons();
		}
		
		void OnClickInfo(object sender, EventArgs e)
		{
			if(selectedMod < 0)
			{
				NoModSelected();
				return;
			}
			
			Assets.screenManager.audiomanager.PlaySound("cashbeep");
			
			string text = string.Format("Description:\n{0}\n\nDate: {1}\n\nFile location:\n{2}",
				modEntries[selectedMod].description,
				modEntries[selectedMod].date,
				Path.Combine(modEntries[selectedMod].fullPath, StorageManager.MODFILE));
			
			Assets.screenManager.AddScreen(new Popup(modEntries[selectedMod].name, text, 800));
		}
		
		void OnClickDone(object sender, EventArgs e)
		{
			Assets.screenManager.audiomanager.PlaySound("whoosh");
			ExitScreen();
		}
		
		void NoModSelected()
		{
			Assets.screenManager.audiomanager.PlaySound("clickerror");
			Assets.screenManager.AddScreen(new Popup(Resources.nomodselecttitle, Resources.nomodselecttext));
		}
		
		/// <summary>
		/// Returns the first active row under the mouse, or -1; inactive rows outside the window
		/// never count.
		/// </summary>
		int GetHoverMod()
		{
			for (int i = 0; i < modButtons.Length; i++) 
			{
				if (modButtons[i].active && modButtons[i].IsHovering)
					return i;
			}
			
			return -1;
		}

		#region virtuals
		public override void PositionMenuItems()
		{
			// The top row's y is the box top plus 11, half a row: on a 720 px tall screen, 360 +
			// 11 - 325 = 46. It is never less than 30.
			Point pos = new Point((int)Helpers.GetScreenCenter().X, (int)Helpers.GetScreenCenter().Y + 11 - MODWINDOWHEIGHT / 2);
			
			if(pos.Y < 30)
				pos.Y = 30;
			
			// Only the rows in the window take clicks.
			for (int i = 0; i < modButtons.Length; i++) 
			{
				// Rows scrolled off still get a position, but they are not active.
				modButtons[i].SetPosition(pos.X, pos.Y + (i - scrollIndex) * 23);
				modButtons[i].active = i >= scrollIndex && i < scrollIndex + MAXDRAWNMODS;
			}
		}
		
		void ScrollList(int amount)
		{
			// With 40 mods the largest value is 12, so scrolling 3 from 11 stops at 12. With fewer
			// than 28 mods the Min is negative and the check below sets it to 0.
			scrollIndex = Math.Min(scrollIndex + amount, modButtons.Length - MAXDRAWNMODS);
			
			if (scrollIndex < 0)
				scrollIndex = 0;
			
			PositionMenuItems();
		}
		
		void SelectMod(int index)
		{
			selectedMod = index;
			
			// Keep the selection in the window.
			if (selectedMod < scrollIndex)
				ScrollList(selectedMod - scrollIndex);
			else if (selectedMod >= scrollIndex + MAXDRAWNMODS)
				ScrollList(selectedMod - (scrollIndex + MAXDRAWNMODS - 1));
		}

		public override void UpdateInput(float elapsedTime, InputManager inputManager)
		{
			// Advances the double-click timer every frame, whether or not a row was clicked.
			clickTimer = Helpers.Transition(elapsedTime, clickTimer,  Constants.DOUBLECLICKTIMER);
			
			for (int i = 0; i < modButtons.Length; i++) 
			{
				modButtons[i].UpdateInput(elapsedTime, inputManager);
			}
			
			for (int i = 0; i < menuButtons.Length; i++) 
			{
				menuButtons[i].UpdateInput(elapsedTime, inputManager);
			}
			
			// Big buttons.
			if(inputManager.PressEnter)
				OnClickLoad(null, null);
			
			if(inputManager.PressSpacebar)
				OnClickInfo(null, null);
			
			if(inputManager.PressEsc)
				OnClickDone(null, null);
			
			// Arrows.
			if(inputManager.PressUp)
				PressArrowKey(-1);
			
			if(inputManager.PressDown)
				PressArrowKey(1);
			
			if(inputManager.PressPgup)
				PressArrowKey(-MAXDRAWNMODS);
			
			if(inputManager.PressPgdn)
				PressArrowKey(MAXDRAWNMODS);
			
			// Home and End pass the whole row count, which PressArrowKey clamps to the first or
			// last row.
			if(inputManager.PressHome)
				PressArrowKey(-modButtons.Length);
			
			if(inputManager.PressEnd)
				PressArrowKey(modButtons.Length);
			
			// The wheel scrolls three rows without changing the selection.
			if (inputManager.MouseWheelDown)
				ScrollList(3);
			else if (inputManager.MouseWheelUp)
				ScrollList(-3);
		}
		
		void PressArrowKey(int dir)
		{
			if(modButtons.Length <= 0)
			{
				selectedMod = -1;
				return;
			}
			
			Assets.screenManager.audiomanager.PlaySound("clicktiny");
			
			// With nothing selected (-1), Down selects row 0 and Up is clamped to row 0 as well.
			SelectMod(Math.Max(0, Math.Min(selectedMod + dir, modButtons.Length - 1)));
		}
		

		public override void Draw(float elapsedTime)
		{
			// The darkening behind the panel fades in and out with Transition.
			Assets.screenManager.drawmanager.DrawFade(Helpers.fadeColor(new Color(0,0,0, 192), Transition));
			
			Vector2 center = Helpers.GetScreenCenter();
			Vector2 offsetPos = new Vector2();
			// This horizontal offset slides the whole panel in; it is passed to the button and row
			// drawing so everything moves together.
			offsetPos.X += Helpers.PopLerp(Constants.optionsData.VideoWidth - (center.X - MODWIDTH/2), -40, 0, Transition);
			center.X += offsetPos.X;
			
			// Draw the upper bit.
			Assets.screenManager.drawmanager.DrawPaper(center.X - MODWIDTH/2 - 20, center.Y - MODWINDOWHEIGHT/2 - 20 - 14, 
			                                           MODWIDTH + 240, MODWINDOWHEIGHT + 54, Constants.PAPERCOLOR);
			Assets.screenManager.drawmanager.Draw(Sprites.menu.nuevosCrest56x56, new Vector2(center.X + MODWIDTH/2 + 110, center.Y + 30 - MODWINDOWHEIGHT/2) , Color.White, 0.0f, 1.0f);
			
			// Title text.
			int lineY = 0 +62;
			Assets.screenManager.drawmanager.DrawString(Assets.Fonts.din018, "ATOM ZOMBIE", new Vector2(center.X + MODWIDTH/2 + 110, center.Y + lineY - MODWINDOWHEIGHT/2), new Color(0, 0, 0, 128), 0.0f, TextAlign.CenterCenter, 0.5f);
			
			lineY += MODHEIGHT;
			Assets.screenManager.drawmanager.DrawString(Assets.Fonts.din018, "MOD MANAGER", new Vector2(center.X + MODWIDTH/2 + 110, center.Y + lineY - MODWINDOWHEIGHT/2), new Color(0, 0, 0, 128), 0.0f, TextAlign.CenterCenter, 0.5f);
			
			// Mod box.
			Assets.screenManager.drawmanager.Draw(Sprites.blank, new Vector2(center.X - 1 - MODWIDTH/2, center.Y - 1 - MODWINDOWHEIGHT/2), Color.Black, 0.0f, new Vector2(), new Vector2(MODWIDTH + 2, MODWINDOWHEIGHT + 2));
			Assets.screenManager.drawmanager.Draw(Sprites.blank, new Vector2(center.X - MODWIDTH/2, center.Y - MODWINDOWHEIGHT/2), Color.White, 0.0f, new Vector2(), new Vector2(MODWIDTH, MODWINDOWHEIGHT));
			
			if(modButtons.Length > 0)
			{
				for (int i = 0; i < modButtons.Length; i++) 
				{
					if (modButtons[i].active)
						DrawModButton(i, offsetPos);
				}
			}
			else if (Transition >= 1.0f)
			{
				Assets.screenManager.drawmanager.DrawString(Assets.Fonts.dustismo036, "No mods found.", Helpers.GetScreenCenter(), Color.Black, 0.0f, TextAlign.CenterCenter, 1.0f);
			}
			
			// Draw big menubuttons.
			for (int i = 0; i < menuButtons.Length; i ++)
			{
				menuButtons[i].Draw(offsetPos, 1.0f);
			}
			
			// Small button.
			Assets.screenManager.drawmanager.Draw(Sprites.question, 
			new Vector2(menuButtons[0].PositionX, menuButtons[0].PositionY) + offsetPos, 
			menuButtons[0].IsHovering ? Constants.UI_BUTTONIDLE : Constants.UICOLOR, 0.0f, 1.0f);
			
			// Tooltips show only once the screen has fully arrived.
			if (Transition >= 1.0f)
			{
				for (int i = 0; i < menuButtons.Length; i++) 
				{
					menuButtons[i].DrawTooltip();
				}
			}
		}
		
		/// <summary>
		/// PositionX is the row's centre, so the left edge is x minus half the width. The name
		/// starts 26 px in, after the checkmark at 12, and moves 15 px further right on hover. The
		/// description starts at 210, and the date is right-aligned 8 px from the right edge.
		/// </summary>
		void DrawModButton(int index, Vector2 offset)
		{
			float x = modButtons[index].PositionX + offset.X;
			float left = x - modButtons[index].Width/2;
			
			// Draw highlights.
			if (index == selectedMod)
			{
				Assets.screenManager.drawmanager.Draw(Sprites.blank, 
				new Vector2(left, modButtons[index].PositionY - modButtons[index].Height/2), Constants.UI_BUTTONIDLEGLOW, 0.0f, new Vector2(), 
				                                      new Vector2(modButtons[index].Width, modButtons[index].Height));
			}
			
			// The mod in use.
			if (IsLoadedMod(index))
			{
				Assets.screenManager.drawmanager.Draw(Sprites.menu.checkmark, new Vector2(left + 12, modButtons[index].PositionY), 
				                                      index == selectedMod ? Constants.UICOLOR : Color.Black, 0.0f, 0.8f);
			}
			
			int hoverIndent = modButtons[index].IsHovering ? 15: 0;
			Color textColor = index == selectedMod ? Constants.UICOLOR : Color.Black;
			// The selected row uses the UI colour for all its text; other rows show the
			// description and date in grey, darker when hovered.
			Color infoColor = index == selectedMod ? Constants.UICOLOR : (modButtons[index].IsHovering ? new Color(64, 64, 64) : new Color(128, 128, 128));
			
			// Draw name, description and date.
			Assets.screenManager.drawmanager.DrawString(Assets.Fonts.share018, modEntries[index].NameDisplay, 
			                                            new Vector2(left + hoverIndent + 26, modButtons[index].PositionY - 3), 
			                                            textColor, 0.0f, TextAlign.leftCenter, 0.6f);
			
			Assets.screenManager.drawmanager.DrawString(Assets.Fonts.share018, modEntries[index].descriptionDisplay, 
			                                            new Vector2(left + 210, modButtons[index].PositionY - 3), 
			                                            infoColor, 0.0f, TextAlign.leftCenter, 0.6f);
			
			Assets.screenManager.drawmanager.DrawString(Assets.Fonts.share018, modEntries[index].date, 
			                                            new Vector2(left + modButtons[index].Width - 8, modButtons[index].PositionY - 3), 
			                                            infoColor, 0.0f, TextAlign.RightCenter, 0.6f);
		}
		#endregion
	}
}
