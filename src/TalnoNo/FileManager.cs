/*
 * Shows the current profile's campaign save files as a scrolling list, with name, completion
 * percentage, date and time, and lets the player load, rename, delete, inspect and sort them.
 * PopulateFileButtons reads the file data through StorageManager and builds one FileButton per
 * file, and PositionMenuItems stacks those rows. UpdateInput routes mouse and keyboard input to
 * the handlers. Every handler acts on fileButtons[selectedFile], so selectedFile must stay a valid
 * index or -1. Scrolling moves the rows and also changes scrollIndex, which Draw uses to pick the
 * rows to draw. ExitScreen calls the done callback before the base screen closes.
 */
using System;
using System.IO;
using SFML.Graphics;

namespace TalnoNo
{
	class FileManager : Screen
	{
		/// <summary>
		/// Row height of a file button. PositionMenuItems and RepositionItems space the rows 23
		/// pixels apart, one pixel more than this.
		/// </summary>
		const int FILEHEIGHT = 22;
		const int FILEWIDTH = 550;
		const int FILEWINDOWHEIGHT = 650;
		/// <summary>
		/// Used for the margin around the paper background, and also as the row allowance in the
		/// mouse-wheel scroll limit in UpdateInput.
		/// </summary>
		const int PAPERBUFFER = 20;
		const int BUTTONWIDTH = 150;
		
		/// <summary>
		/// Set to null when the profile has no saves. The array order is the display order, and
		/// sorting reorders it in place.
		/// </summary>
		FileButton[] fileButtons;
		/// <summary>
		/// The order is fixed by the constructor. Draw treats index 0 as the info icon, index 1 as
		/// the trash icon, indexes 0–4 as drawn buttons, and indexes 5 and up as sort header text.
		/// </summary>
		MenuButton[] menuButtons;
		/// <summary>
		/// Invoked with null sender and args when the screen exits.
		/// </summary>
		EventHandler<EventArgs> onDoneFileManager;

		/// <summary>
		/// Holds zero or a negative row count. -scrollIndex is the first row Draw shows. It changes
		/// in steps of 10 and resets to 0 whenever PositionMenuItems runs.
		/// </summary>
		int scrollIndex;
		/// <summary>
		/// Index into fileButtons, where -1 means nothing is selected. It is an index, not a file,
		/// so after a sort it refers to whichever file now sits at that position.
		/// </summary>
		int selectedFile = -1;

		/// <summary>
		/// The two flags are toggled independently, so sorting by name leaves the direction of the
		/// next date sort unchanged.
		/// </summary>
		bool nameReverse;
		bool dateReverse;

		/// <summary>
		/// Starts at 1 so the first click can never count as a double-click. OnClickFile resets it
		/// to 0, and UpdateInput advances it toward 1.
		/// </summary>
		float clickTimer = 1.0f;
		
		public FileManager(EventHandler<EventArgs> doneEvent)
		{
			onDoneFileManager = doneEvent;
			
			PopulateFileButtons();
			
			// The action buttons form a column 365 pixels right of the screen center, starting 50
			// pixels above it and spaced 60 pixels apart.
			Vector2 center = Helpers.GetScreenCenter();
			center.X += 365;
			center.Y -= 50;
			
			MenuButton loadButton = 	new MenuButton((int)center.X, (int)center.Y, BUTTONWIDTH, 50, OnClickLoad);
			loadButton.name = "LOAD";
			center.Y += 60;
			
			MenuButton renameButton = 		new MenuButton((int)center.X, (int)center.Y, BUTTONWIDTH, 50, OnClickRename);
			renameButton.name = "RENAME";
			center.Y += 60;
			
			MenuButton doneButton = 	new MenuButton((int)center.X, (int)center.Y, BUTTONWIDTH, 50, OnClickDone);
			doneButton.name = "DONE";
			// Drops the cursor to the bottom of the panel for the two small icon buttons.
			center.Y += 232;
			
			// little button down here:
			MenuButton infoButton = 	new MenuButton((int)center.X - 50, 
			(int)Math.Min(center.Y, Constants.optionsData.VideoHeight - 30), 50, 50, OnClickInfo);
			infoButton.SetTooltip(new string[] { "Get file info.", "[Spacebar]" } );
			
			// The info and delete icons sit side by side around the column's x. Their y is capped
			// at 30 pixels above the bottom of the window so they stay visible on short screens.
			MenuButton deleteButton = 	new MenuButton((int)center.X + 10, 
			(int)Math.Min(center.Y, Constants.optionsData.VideoHeight - 30), 50, 50, OnClickDelete);
			deleteButton.SetTooltip(new string[] { "Delete. [Del]" } );
			
			
			// The sort headers sit 342 pixels above center, just over the file box, whose top is
			// at center minus 325. 275 is half of FILEWIDTH, so NAME lines up near the box's left
			// edge.
			MenuButton nameButton = new MenuButton(Constants.optionsData.VideoWidth/2 - 275 + 60, Constants.optionsData.VideoHeight/2 - 342, 120, 30, OnSortByName);
			nameButton.name = "NAME";
			nameButton.SetTooltip(new string[] { "Sort by name." } );
			
			MenuButton dateButton = new MenuButton(Constants.optionsData.VideoWidth/2 + 156, Constants.optionsData.VideoHeight/2 - 342, 120, 30, OnSortByDate);
			dateButton.name = "DATE";
			dateButton.SetTooltip(new string[] { "Sort by date." } );
			
			
			menuButtons = new MenuButton[] { infoButton, deleteButton, loadButton, renameButton, doneButton, nameButton, dateButton } ;
			
			Assets.screenManager.audiomanager.PlaySound("whoosh");
		}
		
		void OnSortByName(object sender, EventArgs e)
		{
			if(fileButtons == null || fileButtons.Length <= 0)
			{
				Assets.screenManager.audiomanager.PlaySound("minedelete");
				return;
			}
			
			// Sort by name.
			Array.Sort(fileButtons, delegate(FileButton file1, FileButton file2) {
				// Ascending string order on the display name.
				return file1.name.CompareTo(file2.name);
			});
			
			// The sort always runs ascending and then reverses when the flag is set. Starting from
			// false, the first click gives descending order, the second ascending, and so on.
			nameReverse = !nameReverse;
			if(nameReverse)
				Array.Reverse(fileButtons);
			
			// Lays the rows out again in the new array order and scrolls back to the top.
			PositionMenuItems();
		}
		
		void OnSortByDate(object sender, EventArgs e)
		{
			if(fileButtons == null || fileButtons.Length <= 0)
			{
				Assets.screenManager.audiomanager.PlaySound("minedelete");
				return;
			}
			
			// Sort by date.
			Array.Sort(fileButtons, delegate(FileButton file1, FileButton file2) {
				// Ascending puts the oldest save first. The same toggle scheme as the name sort
				// applies.
				return file1.datetime.CompareTo(file2.datetime);
			});
			
			dateReverse = !dateReverse;
			if(dateReverse)
				Array.Reverse(fileButtons);
			
			PositionMenuItems();
		}

		public override void ExitScreen()
		{
			if(onDoneFileManager != null)
				onDoneFileManager(null, null);
			base.ExitScreen();
		}

		/// <summary>
		/// Rebuilds the list from disk. It is called at construction and after any load, info or
		/// delete that touched a file.
		/// </summary>
		void PopulateFileButtons()
		{
			string[] saveFiles = StorageManager.GetCampaignArray(Constants.profileData.name);
			
			// With no saves the list becomes null rather than empty, and every handler checks for
			// null.
			if(saveFiles == null || saveFiles.Length <= 0)
			{
				fileButtons = null;
				selectedFile = -1;
				return;
			}
			
			// Now make the buttons.
			fileButtons = new FileButton[saveFiles.Length];
			
			// Each helper returns an array indexed like saveFiles. Element i of every array must
			// describe the same file, because the loop pairs them by index.
			string[] fileDates = StorageManager.GetFileDates(saveFiles);
			string[] fileTimes = StorageManager.GetFileTimes(saveFiles);
			string[] fileNames = StorageManager.GetCleanCampaignNames(saveFiles, Constants.profileData.name);
			string[] completionsArray = GetCompletionArray(saveFiles);
			DateTime[] dateTimes = StorageManager.GetFileDateTime(saveFiles);
			
			for (int i = 0; i < saveFiles.Length; i ++)
			{
				// An empty clean name gets a placeholder, so the row is still shown and can be
				// selected or deleted.
				if(string.IsNullOrEmpty(fileNames[i]))
					fileNames[i] = "< bad file >";
				
				// Created at 0,0. PositionMenuItems gives the real positions once all the rows
				// exist.
				FileButton fb = new FileButton(0, 0, FILEWIDTH, FILEHEIGHT, OnClickFile);
				
				fb.name = fileNames[i];
				fb.date = fileDates[i];
				fb.time = fileTimes[i];
				fb.fullpath = saveFiles[i];
				fb.completionAmount = completionsArray[i];
				fb.datetime = dateTimes[i];
				
				fileButtons[i] = fb;
			}
			
			PositionMenuItems();
			
			if(fileButtons.Length <= 0)
				selectedFile = -1;
			else
			{
				// Keeps the selection in range after the list shrinks. For example, with 5 files
				// and file 4 selected, deleting leaves 4 files and the selection moves to 3.
				if (selectedFile > fileButtons.Length - 1)
					selectedFile = fileButtons.Length -1;
			}
		}
		
		/// <summary>
		/// Loads every campaign in full just to compute its percentage. A file that fails to load
		/// shows "-" in its column.
		/// </summary>
		string[] GetCompletionArray(string[] saveFiles)
		{
			if(saveFiles == null)
				return null;
			
			if(saveFiles.Length <= 0)
				return null;
			
			string[] output = new string[saveFiles.Length];
			
			for (int i = 0; i < saveFiles.Length; i++) 
			{
				CampaignData cd = StorageManager.LoadCampaignData(saveFiles[i]);
				if(cd == null)
				{
					output[i] = "-";
					continue;
				}
				
				int maxVP = cd.player.MaxVictoryPoints;
				int humanScore = cd.player.HumanScore;
				
				// The score ratio becomes a truncated whole percentage. For example, 45 of 120
				// gives 0.375, then 37.5, then 37.
				int percentCampaign = (int)(100 * ((float)humanScore / (float)maxVP));
				
				output[i] = string.Format("{0}%", percentCampaign);
			}
			
			return output;
		}
		
		/// <summary>
		/// Finds the clicked row from hover state rather than from the sender.
		/// </summary>
		void OnClickFile(object sender, EventArgs e)
		{
			int hoverFile = GetHoverFile();
			
			if(hoverFile < 0)
				return;
			
			Assets.screenManager.audiomanager.PlaySound("clicktiny");
			
			// The double-click test runs before clickTimer and selectedFile are updated. It
			// therefore asks whether this same row was the last one clicked, less than one timer
			// unit ago.
			if (selectedFile == hoverFile && clickTimer < 1)
				OnClickLoad(null, null);
			
			clickTimer = 0;
			
			selectedFile = hoverFile;
		}
		
		void OnClickRename(object sender, EventArgs e)
		{
			if(selectedFile < 0)
			{
				OnNoFileSelected();
				return;
			}
			
			// The path is rebuilt from the settings, profile and name parts instead of from
			// fullpath. The existence check then confirms that the displayed name still maps to a
			// file.
			string dirPath = Path.Combine(Path.Combine(StorageManager.GetSettingsDirectory(), StorageManager.PROFILEDIR), Constants.profileData.name);
			
			string filePath = Path.Combine(dirPath, fileButtons[selectedFile].name + StorageManager.SAVESUFFIX);
			
			if(!File.Exists(filePath))
			{
				Assets.screenManager.audiomanager.PlaySound("clickerror");
				string message = string.Format("Couldn't find file: \n{0}", filePath);
				Assets.screenManager.AddScreen(new Popup("FILE ERROR", message));
				return;
			}
			
			// The new name comes back asynchronously through OnRenameFile, which uses selectedFile
			// as it stands at that moment.
			Assets.screenManager.AddScreen(new NameCustomizer("Rename " + fileButtons[selectedFile].name + " to what?", OnRenameFile, string.Empty));
		}
		
		void OnRenameFile(object sender, GenericArgs e)
		{
			// A null sender or an empty name is treated as cancelled, and nothing changes.
			if (sender == null)
				return;
			
			if (string.IsNullOrEmpty(e.string01))
				return;
			
			string newName = e.string01;
			string dirPath = Path.Combine(Path.Combine(StorageManager.GetSettingsDirectory(), StorageManager.PROFILEDIR), Constants.profileData.name);
			
			string oldPath = Path.Combine(dirPath, fileButtons[selectedFile].name + StorageManager.SAVESUFFIX);
			string newPath = Path.Combine(dirPath, newName + StorageManager.SAVESUFFIX);
			
			// Refuses to overwrite an existing save with the same name.
			if(File.Exists(newPath))
			{
				Assets.screenManager.audiomanager.PlaySound("clickerror");
				
				string message = string.Format("A file named {0} already exists.", newPath);
				Assets.screenManager.AddScreen(new Popup("FILE ERROR", message));
				return;
			}
			
			// Any exception from the move shows an error, and the button keeps its old name and
			// path.
			try 
			{
				File.Move(oldPath, newPath);			
			} 
			catch 
			{
				Assets.screenManager.audiomanager.PlaySound("clickerror");
				Assets.screenManager.AddScreen(new Popup("FILE ERROR", "There was a problem renaming the file."));
				return;
			}
			
			Assets.screenManager.audiomanager.PlaySound("signature");
			// Updates the row in place without rebuilding or re-sorting, so the list keeps its
			// current order.
			fileButtons[selectedFile].name = newName;
			fileButtons[selectedFile].fullpath = newPath;
		}
		
		void OnClickLoad(object sender, EventArgs e)
		{
			if(selectedFile < 0)
			{
				OnNoFileSelected();
				return;
			}
			
			string filePath = fileButtons[selectedFile].fullpath;
			
			// Loads the file first only to confirm it is readable. ContinueCampaign receives the
			// path, not this data.
			CampaignData cd = StorageManager.LoadCampaignData(filePath);
			
			if(cd == null)
			{
				Assets.screenManager.audiomanager.PlaySound("clickerror");	
				string message = string.Format("Failed to load file:\n{0}", filePath);
				Assets.screenManager.AddScreen(new Popup("FILE ERROR", message));
				
				// Refreshes the list so it matches what is actually on disk after a failed load.
				PopulateFileButtons();
				return;
			}
			
			StorageManager.ContinueCampaign(filePath);
		}
		
		void OnClickDelete(object sender, EventArgs e)
		{
			if(selectedFile < 0)
			{
				Assets.screenManager.audiomanager.PlaySound("clickerror");	
				return;
			}
			
			if(fileButtons == null || fileButtons.Length <= 0)
				return;
			
			bool didDelete = StorageManager.DeleteFile(fileButtons[selectedFile].fullpath);
			
			if(didDelete)
			{
				Assets.screenManager.audiomanager.PlaySound("minedelete");
				// Returns the view to the top, because the rebuild below also resets the row
				// positions.
				scrollIndex = 0;
			}
			else
			{
				Assets.screenManager.audiomanager.PlaySound("clickerror");	
				string message = string.Format("Failed to delete file:\n\n{0}", fileButtons[selectedFile].fullpath);
				Assets.screenManager.AddScreen(new Popup("FILE ERROR", message));
			}
			
			// Rebuilds in both outcomes. The selection keeps its index and is clamped by
			// PopulateFileButtons.
			PopulateFileButtons();
		}
		
		void OnClickInfo(object sender, EventArgs e)
		{
			if(selectedFile < 0)
			{
				OnNoFileSelected();
				return;
			}
			
			CampaignData cd = StorageManager.LoadCampaignData(fileButtons[selectedFile].fullpath);
			
			if(cd == null)
			{
				Assets.screenManager.audiomanager.PlaySound("clickerror");	
				string message = string.Format("Failed to load file:\n{0}", fileButtons[selectedFile].fullpath);
				Assets.screenManager.AddScreen(new Popup("FILE ERROR", message));
				
				PopulateFileButtons();
				return;
			}
			
			Assets.screenManager.audiomanager.PlaySound("clickselect");
			
			// Let's make the modifiers.
			string modifierTitle = string.Empty;
			// GameModifiers flags and CAMPAIGNMODIFIERNAMES are matched by index, so the two
			// arrays must stay aligned.
			for (int i = 0; i < cd.player.GameModifiers.Length; i++)
			{
				if(cd.player.GameModifiers[i])
					modifierTitle += Constants.CAMPAIGNMODIFIERNAMES[i] + "\n";
			}
			
			if(string.IsNullOrEmpty(modifierTitle))
				modifierTitle = "<none>";
			
			string modTitle = string.Empty;
			
			if(!string.IsNullOrEmpty(cd.modName))
				modTitle = cd.modName;
			
			if(string.IsNullOrEmpty(modTitle))
				modTitle = "<none>";
			
			// The placeholders are not in argument order. 0–1 are month and year, with the stored
			// year offset by START_YEAR. 2–4 are the human score, zed score and maximum. 5 is the
			// path, 6 is the percentage worked out as in GetCompletionArray, 7 is the modifiers
			// and 8 is the mod.
			string infoText = string.Format(
				"Campaign date: {0} {1}\n\n" +
				"Campaign progress: {6}%\nYour victory points: {2} / {4}\nZed victory points: {3} / {4}\n\n" +
				"Modifiers:\n{7}\n\n" +
				"Mod:\n{8}\n\n" +
				"File location: " +
				"{5}",

				Helpers.GetMonthName(cd.dateMonth), cd.dateYear + Constants.START_YEAR,
				cd.player.HumanScore, cd.player.ZombieScore, cd.player.MaxVictoryPoints,
				fileButtons[selectedFile].fullpath,
				(int)(100* ((float)cd.player.HumanScore / (float)cd.player.MaxVictoryPoints)),
				modifierTitle,
				modTitle
				);
			
			Assets.screenManager.AddScreen(new Popup(fileButtons[selectedFile].name.ToUpper(), infoText));
		}
		
		void OnClickDone(object sender, EventArgs e)
		{
			Assets.screenManager.audiomanager.PlaySound("whoosh");
			ExitScreen();
		}
		
		void OnNoFileSelected()
		{
			Assets.screenManager.audiomanager.PlaySound("clickerror");
			Assets.screenManager.AddScreen(new Popup("NO FILE SELECTED", "You currently do not have a file selected. Please select a file."));
		}
		
		/// <summary>
		/// Returns the first row under the mouse, or -1. It reads fileButtons without a null check
		/// and is reached only from a row's own click callback.
		/// </summary>
		int GetHoverFile()
		{
			for (int i = 0; i < fileButtons.Length; i++) 
			{
				if (fileButtons[i].IsHovering)
					return i;
			}
			
			return -1;
		}

		#region virtuals
		/// <summary>
		/// The first row is centered 11 pixels below the top of the file box, but never above y =
		/// 30. Resetting scrollIndex here keeps it consistent with the freshly stacked rows.
		/// </summary>
		public override void PositionMenuItems()
		{
			Point pos = new Point((int)Helpers.GetScreenCenter().X, (int)Helpers.GetScreenCenter().Y + 11 - FILEWINDOWHEIGHT / 2);
			
			if(pos.Y < 30)
				pos.Y = 30;
			
			scrollIndex = 0;
			
			if(fileButtons == null)
				return;
			
			for (int i = 0; i < fileButtons.Length; i++) 
			{
				fileButtons[i].SetPosition(pos.X, pos.Y);
				pos.Y += 23;
			}
		}
		
		/// <summary>
		/// Shifts every row by whole rows. For example, -10 moves each row 230 pixels up.
		/// </summary>
		void RepositionItems(int moveAmount)
		{
			if(fileButtons == null)
				return;
			
			if(fileButtons.Length <= 0)
				return;
			
			for (int i = 0; i < fileButtons.Length; i++) 
			{
				int move = moveAmount * 23;
				
				fileButtons[i].SetPosition(fileButtons[i].PositionX, fileButtons[i].PositionY + move);
			}
		}

		public override void UpdateInput(float elapsedTime, InputManager inputManager)
		{
			// Moves clickTimer toward 1 at a rate set by Constants.DOUBLECLICKTIMER.
			clickTimer = Helpers.Transition(elapsedTime, clickTimer,  Constants.DOUBLECLICKTIMER);
			
			if(fileButtons != null && fileButtons.Length > 0)
			{
				for (int i = 0; i < fileButtons.Length; i++) 
				{
					fileButtons[i].UpdateInput(elapsedTime, inputManager);
				}
			}
			
			for (int i = 0; i < menuButtons.Length; i++) 
			{
				menuButtons[i].UpdateInput(elapsedTime, inputManager);
			}
			
			// Big buttons.
			if(inputManager.PressSpacebar)
				OnClickInfo(null, null);
			
			if(inputManager.PressR)
				OnClickRename(null, null);
			
			// Delete and Backspace both delete the selected file, with no confirmation.
			if(inputManager.PressDelete || inputManager.PressBackspace)
				OnClickDelete(null, null);
			
			if(inputManager.PressEsc)
				OnClickDone(null, null);
			
			// Arrows.
			if(inputManager.PressUp)
				PressArrowKey(-1);
			
			if(inputManager.PressDown)
				PressArrowKey(1);
				
			
			// With an empty list, Home and End return from UpdateInput early, so mouse-wheel
			// handling is skipped that frame.
			if(inputManager.PressHome)
			{
				if(fileButtons == null || fileButtons.Length <= 0)
				{
					selectedFile = -1;
					return;
				}
				
				if (fileButtons.Length > 0)
				{
					selectedFile = 0; 
					Assets.screenManager.audiomanager.PlaySound("clicktiny");
				}
			}
			
			if(inputManager.PressEnd)
			{
				if(fileButtons == null || fileButtons.Length <= 0)
				{
					selectedFile = -1;
					return;
				}
				
				if (fileButtons.Length > 0)
				{
					selectedFile = fileButtons.Length  - 1; 
					Assets.screenManager.audiomanager.PlaySound("clicktiny");
				}
			}
			
			// Scrolls down in steps of 10 until -scrollIndex passes the row count minus
			// PAPERBUFFER. With 45 files the steps are 0, -10, -20 and -30, and at -30 the test 30
			// > 25 stops further scrolling.
			if (inputManager.MouseWheelDown)
			{
				if(fileButtons == null || -scrollIndex > fileButtons.Length - PAPERBUFFER)
					return;
				
				scrollIndex -= 10;
				RepositionItems(-10);
			}
			else if (inputManager.MouseWheelUp)
			{
				// Scrolling up stops at the top, where scrollIndex is 0.
				if (scrollIndex >= 0)
					return;
				
				scrollIndex += 10;
				RepositionItems(10);
			}
			
		}
		
		/// <summary>
		/// Moves the selection by one row but does not scroll the view, so the selection can move
		/// onto rows that are not drawn.
		/// </summary>
		void PressArrowKey(int dir)
		{
			if(fileButtons == null || fileButtons.Length <= 0)
			{
				selectedFile = -1;
				return;
			}
			
			if(fileButtons.Length <= 0)
			{
				selectedFile = -1;
				return;
			}
			
			Assets.screenManager.audiomanager.PlaySound("clicktiny");
			
			// Prevent negative file index.
			if(dir < 0)
			{
				// From -1 (no selection), both Up and Down land on row 0. Up from row 0 stays on
				// row 0.
				if(selectedFile >= 1)
					selectedFile--;
					
				if(selectedFile < 0)
					selectedFile = 0;
			}
			
			if(dir > 0 && selectedFile < fileButtons.Length - 1)
				selectedFile++;
		}
		

		public override void Draw(float elapsedTime)
		{
			Assets.screenManager.drawmanager.DrawFade(Helpers.fadeColor(new Color(0,0,0, 192), Transition));
			
			Vector2 center = Helpers.GetScreenCenter();
			Vector2 offsetPos = new Vector2();
			// While the screen transitions in, the panel slides in from the right. offsetPos is
			// applied to buttons and rows only when drawing, and their stored positions stay
			// unchanged.
			offsetPos.X += Helpers.PopLerp(Constants.optionsData.VideoWidth - (center.X - FILEWIDTH/2), -40, 0, Transition);
			center.X += offsetPos.X;
			
			// Draw the upper bit.
			Assets.screenManager.drawmanager.DrawPaper(center.X - FILEWIDTH/2 - PAPERBUFFER, center.Y - FILEWINDOWHEIGHT/2 - PAPERBUFFER - 14, 
			                                           FILEWIDTH + 200, FILEWINDOWHEIGHT + 54, Constants.PAPERCOLOR);
			Assets.screenManager.drawmanager.Draw(Sprites.menu.nuevosCrest56x56, new Vector2(center.X + FILEWIDTH/2 + 90, center.Y + 30 - FILEWINDOWHEIGHT/2) , Color.White, 0.0f, 1.0f);
			
			// Title text.
			int lineY = 0 +62;
			Assets.screenManager.drawmanager.DrawString(Assets.Fonts.din018, "ATOM ZOMBIE", new Vector2(center.X + FILEWIDTH/2 + 90, center.Y + lineY - FILEWINDOWHEIGHT/2), new Color(0, 0, 0, 128), 0.0f, TextAlign.CenterCenter, 0.5f);
			
			lineY += FILEHEIGHT;
			Assets.screenManager.drawmanager.DrawString(Assets.Fonts.din018, "FILE MANAGER", new Vector2(center.X + FILEWIDTH/2 + 90, center.Y + lineY - FILEWINDOWHEIGHT/2), new Color(0, 0, 0, 128), 0.0f, TextAlign.CenterCenter, 0.5f);
			
			
			
			// File box.
			Assets.screenManager.drawmanager.Draw(Sprites.blank, new Vector2(center.X - 1 - FILEWIDTH/2, center.Y - 1 - FILEWINDOWHEIGHT/2), Color.Black, 0.0f, new Vector2(), new Vector2(FILEWIDTH + 2, FILEWINDOWHEIGHT + 2));
			Assets.screenManager.drawmanager.Draw(Sprites.blank, new Vector2(center.X - FILEWIDTH/2, center.Y - FILEWINDOWHEIGHT/2), Color.White, 0.0f, new Vector2(), new Vector2(FILEWIDTH, FILEWINDOWHEIGHT));
			
			if(fileButtons != null && fileButtons.Length > 0)
			{
				// 28 rows of 23 pixels fill the 650-pixel box. With scrollIndex -10 and 45 files,
				// rows 10 to 37 are drawn.
				int maxDrawnFiles = 28;
				
				int end = ((-scrollIndex) + maxDrawnFiles);
				
				if(end > fileButtons.Length)
					end = fileButtons.Length;
				
				
				for (int i = -scrollIndex; i < end; i++) 
				{
					DrawFileButton(i, offsetPos);
				}
			}
			else if (Transition >= 1.0f)
			{
				Assets.screenManager.drawmanager.DrawString(Assets.Fonts.dustismo036, "No save files found.", Helpers.GetScreenCenter(), Color.Black, 0.0f, TextAlign.CenterCenter, 1.0f);
			}
			
			// Draw big menubuttons.
			for (int i = 0; i < menuButtons.Length; i ++)
			{
				// Buttons 0–4 are drawn as buttons. The sort headers appear only as text, and only
				// once the transition has finished. The info and trash icons are then drawn over
				// buttons 0 and 1.
				if(i < 5)
					menuButtons[i].Draw(offsetPos, 1.0f);
				else
				{
					// Sort buttons.
					if (Transition >= 1.0f)
					{
						Assets.screenManager.drawmanager.DrawString(
							Assets.Fonts.din018, 
							menuButtons[i].name, 
							new Vector2(menuButtons[i].PositionX - 56, menuButtons[i].PositionY - 10),
							menuButtons[i].IsHovering ? Color.Black : new Color(0, 0, 0, 128),
							0.0f, TextAlign.leftTop, 0.6f
							);
					}
				}
				
				// Small buttons.
				if(i <= 0)
					DrawTinyButton(i, Sprites.question, offsetPos);
				else if (i == 1)
					DrawTinyButton(i, Sprites.trash, offsetPos);
			}
			
			// Tooltips are drawn in a separate pass after all the buttons, so no button covers
			// them.
			for (int i = 0; i < menuButtons.Length; i++) 
			{
				menuButtons[i].DrawTooltip();
			}
			

		}
		
		/// <summary>
		/// Swaps the icon tint while the mouse hovers over it.
		/// </summary>
		void DrawTinyButton(int index, SpriteData image, Vector2 offset)
		{
			Assets.screenManager.drawmanager.Draw(image, 
			new Vector2(menuButtons[index].PositionX, menuButtons[index].PositionY) + offset, 
			menuButtons[index].IsHovering ? Constants.UI_BUTTONIDLE : Constants.UICOLOR, 0.0f, 1.0f);
		}
		
		/// <summary>
		/// Row positions are centers. The name starts near the left edge and slides 15 pixels right
		/// on hover. The completion, date and time columns sit at fixed distances (230, 175 and 65)
		/// left of the row's right edge.
		/// </summary>
		void DrawFileButton(int index, Vector2 offset)
		{
			float x = fileButtons[index].PositionX + offset.X;
			
			// Draw highlights.
			if (index == selectedFile)
			{
				Assets.screenManager.drawmanager.Draw(Sprites.blank, 
				new Vector2(x - fileButtons[index].Width/2, fileButtons[index].PositionY - fileButtons[index].Height/2), Constants.UI_BUTTONIDLEGLOW, 0.0f, new Vector2(), 
				                                      new Vector2(fileButtons[index].Width, fileButtons[index].Height));
			}
			
			int hover = fileButtons[index].IsHovering ? 15: 0;
			
			// Draw name and date.
			Assets.screenManager.drawmanager.DrawString(Assets.Fonts.share018, fileButtons[index].name, 
			                                            new Vector2(x + hover + 5 - fileButtons[index].Width/2 , fileButtons[index].PositionY - 3), 
			                                            index == selectedFile ? Constants.UICOLOR : Color.Black, 0.0f, TextAlign.leftCenter, 0.6f);
			
			Color campaignColor = (fileButtons[index].IsHovering)? new Color(64, 64, 64) : new Color(128, 128, 128);
			Color fileColor = (fileButtons[index].IsHovering)? new Color(64, 64, 64) : new Color(160, 160, 160);
			
			Assets.screenManager.drawmanager.DrawString(Assets.Fonts.share018, fileButtons[index].completionAmount, 
			                                            new Vector2(x - 230 + fileButtons[index].Width/2 , fileButtons[index].PositionY - 3), 
			                                            index == selectedFile ? Constants.UICOLOR : campaignColor, 0.0f, TextAlign.leftCenter, 0.6f);
			
			Assets.screenManager.drawmanager.DrawString(Assets.Fonts.share018, fileButtons[index].date, 
			                                            new Vector2(x - 175 + fileButtons[index].Width/2 , fileButtons[index].PositionY - 3), 
			                                            index == selectedFile ? Constants.UICOLOR : fileColor, 0.0f, TextAlign.leftCenter, 0.6f);
			
			Assets.screenManager.drawmanager.DrawString(Assets.Fonts.share018, fileButtons[index].time, 
			                                            new Vector2(x - 65 + fileButtons[index].Width/2 , fileButtons[index].PositionY - 3), 
			                                            index == selectedFile ? Constants.UICOLOR : fileColor, 0.0f, TextAlign.leftCenter, 0.6f);
		}
		#endregion
	}
}
