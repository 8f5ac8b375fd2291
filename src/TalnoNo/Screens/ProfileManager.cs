/*
 * Lists the profile folders that StorageManager reports, one row button each, and keeps an index
 * for the selected row. The player can load, create or delete a profile with the mouse, a double
 * click, the arrow keys, Enter, Delete and Esc. After each disk change, PopulateProfileButtons
 * rebuilds the rows, clears the selection and reselects the profile in use. Loading a profile sets
 * Constants.profileData and closes the screen through ExitScreen, which calls the handler given to
 * the constructor. The rows scroll through a scrollIndex that is zero or negative, and both
 * PositionMenuItems and Draw read it.
 */
using System;
using System.IO;
using SFML.Graphics;

namespace TalnoNo
{
	/// <summary>
	/// Lists the player profiles on this computer: select one, create a new one or delete one.
	/// </summary>
	class ProfileManager : Screen
	{
		/// <summary>
		/// Height of one profile row; PositionMenuItems places rows 23 pixels apart, which leaves a
		/// 1 pixel gap between them.
		/// </summary>
		const int FILEHEIGHT = 22;
		const int FILEWIDTH = 550;
		/// <summary>
		/// Height of the white list box; the 28 rows Draw shows, at 23 pixels each, fill 644 of its
		/// 650 pixels.
		/// </summary>
		const int FILEWINDOWHEIGHT = 650;
		/// <summary>
		/// Padding of the paper around the list box in Draw; UpdateInput also subtracts it from the
		/// row count to cap mouse-wheel scrolling.
		/// </summary>
		const int PAPERBUFFER = 20;
		const int BUTTONWIDTH = 150;
		
		MenuButton[] profileButtons;
		/// <summary>
		/// Order is delete, select, new, done; Draw relies on delete being at index 0, because it
		/// draws that one as a trash icon and skips it in the button loop.
		/// </summary>
		MenuButton[] menuButtons;
		EventHandler<EventArgs> onDoneProfileManager;

		/// <summary>
		/// Zero or negative: the number of rows scrolled off the top, changed in steps of 10 by the
		/// wheel and reset to 0 after a profile is created or deleted.
		/// </summary>
		int scrollIndex;
		/// <summary>
		/// Index into profileButtons, or -1 when no row is selected.
		/// </summary>
		int selectedProfile = -1;

		/// <summary>
		/// Double-click clock, reset to 0 by each row click; starting at 1 means the very first
		/// click can't count as a double click.
		/// </summary>
		float clickTimer = 1.0f;
		
		public ProfileManager(EventHandler<EventArgs> doneEvent)
		{
			// May be null; ExitScreen calls it with null sender and arguments whether or not a
			// profile was loaded.
			onDoneProfileManager = doneEvent;
			
			PopulateProfileButtons();
			
			Vector2 center = Helpers.GetScreenCenter();
			// The three large buttons stack 60 pixels apart, starting 365 right of and 50 above
			// the screen center, beside the list box.
			center.X += 365;
			center.Y -= 50;
			
			MenuButton selectButton = 	new MenuButton((int)center.X, (int)center.Y, BUTTONWIDTH, 50, OnClickSelect);
			selectButton.name = "SELECT";
			center.Y += 60;
			
			MenuButton newButton = 		new MenuButton((int)center.X, (int)center.Y, BUTTONWIDTH, 50, OnClickNew);
			newButton.name = "NEW";
			center.Y += 60;
			
			MenuButton doneButton = 	new MenuButton((int)center.X, (int)center.Y, BUTTONWIDTH, 50, OnClickDone);
			doneButton.name = "DONE";
			// Delete lands at center.Y + 302 but is held 30 pixels above the screen bottom: on a
			// 600-high screen it is min(602, 570) = 570.
			center.Y += 232;
			
			// little button down here:
			MenuButton deleteButton = 	new MenuButton((int)center.X, 
			(int)Math.Min(center.Y, Constants.optionsData.VideoHeight - 30), 50, 50, OnClickDelete);
			deleteButton.SetTooltip(new string[] { "Delete. [Del]" } );
			
			menuButtons = new MenuButton[] { deleteButton, selectButton, newButton, doneButton } ;
			
			Assets.screenManager.audiomanager.PlaySound("whoosh");
		}

		public override void ExitScreen()
		{
			if(onDoneProfileManager != null)
				onDoneProfileManager(null, null);
			base.ExitScreen();
		}

		void PopulateProfileButtons()
		{
			// Rows follow the order of this array.
			string[] profiles = StorageManager.GetProfileArray();
			
			// Cleared first so an old index can't point past a shorter list; the loop below
			// selects the profile in use again.
			selectedProfile = -1;
			
			// With no profiles the rows become null; Draw then shows "No profiles found." and
			// Select or Delete report an error.
			if(profiles == null || profiles.Length <= 0)
			{
				profileButtons = null;
				return;
			}
			
			// Now make the buttons.
			profileButtons = new MenuButton[profiles.Length];
			
			for (int i = 0; i < profiles.Length; i++)
			{
				// Rows are created at 0,0 and placed by PositionMenuItems after the loop.
				MenuButton pb = new MenuButton(0, 0, FILEWIDTH, FILEHEIGHT, OnClickProfile);
				pb.name = profiles[i];
				
				profileButtons[i] = pb;
				
				// Start with the current profile selected.
				if(Constants.profileData != null && string.Compare(profiles[i], Constants.profileData.name, true) == 0)
					selectedProfile = i;
			}
			
			PositionMenuItems();
		}
		
		void OnClickProfile(object sender, EventArgs e)
		{
			// All rows share this handler, so the clicked row is found by its hover flag rather
			// than by sender.
			int hoverProfile = GetHoverProfile();
			
			if(hoverProfile < 0)
				return;
			
			Assets.screenManager.audiomanager.PlaySound("clicktiny");
			
			// A second click on the already selected row while clickTimer is still below 1 loads
			// it like a double click.
			if (selectedProfile == hoverProfile && clickTimer < 1)
				OnClickSelect(null, null);
			
			clickTimer = 0;
			
			selectedProfile = hoverProfile;
		}
		
		void OnClickSelect(object sender, EventArgs e)
		{
			if(selectedProfile < 0)
			{
				OnNoProfileSelected();
				return;
			}
			
			string profileName = profileButtons[selectedProfile].name;
			
			// Null means the profile could not be read; the list is then reread from disk, which
			// also clears the selection.
			ProfileData profile = StorageManager.LoadProfile(profileName);
			
			if(profile == null)
			{
				Assets.screenManager.audiomanager.PlaySound("clickerror");	
				string message = string.Format("Failed to load profile:\n{0}", profileName);
				Assets.screenManager.AddScreen(new Popup("PROFILE ERROR", message));
				
				PopulateProfileButtons();
				return;
			}
			
			// The latest profile folder is the one loaded at the next start.
			try
			{
				// Any exception here is swallowed, so the profile still loads when the folder time
				// can't be set.
				Directory.SetLastWriteTime(Path.Combine(Path.Combine(StorageManager.GetSettingsDirectory(), StorageManager.PROFILEDIR), profileName), DateTime.Now);
			}
			catch{}
			
			// From here the rest of the game uses this profile; ExitScreen then fires the done
			// handler.
			Constants.profileData = profile;
			
			Assets.screenManager.audiomanager.PlaySound("clickselect");
			ExitScreen();
		}
		
		void OnClickNew(object sender, EventArgs e)
		{
			// The name dialog calls OnNewProfile with the typed text, starting from an empty
			// field.
			Assets.screenManager.AddScreen(new NameCustomizer("Name of the new profile?", OnNewProfile, string.Empty));
		}
		
		void OnNewProfile(object sender, GenericArgs e)
		{
			if (sender == null)
				return;
			
			if (string.IsNullOrEmpty(e.string01))
				return;
			
			// The trimmed name is used for both the clash check and the saved profile.
			string playerName = e.string01.Trim();
			
			ProfileData newProfile = NameCertificate.NewProfile(playerName);
			
			// Checked against a fresh read of the profile folders, not against the rows on screen.
			if (NameCertificate.CheckExistingProfiles(StorageManager.GetProfileArray(), playerName))
			{
				Assets.screenManager.audiomanager.PlaySound("clickerror");
				Assets.screenManager.AddScreen(new Popup("PROFILE ALREADY EXISTS", "Someone on this computer is already using that name. Please choose a different name."));
				return;
			}
			
			if (!StorageManager.SaveProfile(newProfile))
			{
				Assets.screenManager.audiomanager.PlaySound("clickerror");
				Assets.screenManager.AddScreen(new Popup("PROFILE ERROR", "There was an problem saving your profile."));
				return;
			}
			
			Assets.screenManager.audiomanager.PlaySound("signature");
			// As the profile in use, the new one is the row the rebuild below selects and marks
			// "in use"; the list scrolls back to the top.
			Constants.profileData = newProfile;
			
			scrollIndex = 0;
			PopulateProfileButtons();
		}
		
		void OnClickDelete(object sender, EventArgs e)
		{
			if(selectedProfile < 0)
			{
				Assets.screenManager.audiomanager.PlaySound("clickerror");	
				return;
			}
			
			if(profileButtons == null || profileButtons.Length <= 0)
				return;
			
			string profileName = profileButtons[selectedProfile].name;
			
			// The profile in use stays: the game always needs one.
			if(string.Compare(profileName, Constants.profileData.name, true) == 0)
			{
				Assets.screenManager.audiomanager.PlaySound("clickerror");
				Assets.screenManager.AddScreen(new Popup("PROFILE IN USE", "You can't delete the profile you are using. Select another profile first."));
				return;
			}
			
			Assets.screenManager.audiomanager.PlaySound("chime");
			
			// The name travels with the popup in paramStr1, and OnConfirmDelete reads it back from
			// the sender rather than from selectedProfile.
			YesNoPopup popup = new YesNoPopup("DELETE PROFILE",
			                                  string.Format("Delete the profile \"{0}\" and all of its save files?", profileName),
			                                  null,
			                                  OnConfirmDelete);
			popup.paramStr1 = profileName;
			Assets.screenManager.AddScreen(popup);
		}
		
		void OnConfirmDelete(object sender, EventArgs e)
		{
			string profileName = ((YesNoPopup)sender).paramStr1;
			
			bool didDelete = StorageManager.DeleteFolder(Path.Combine(StorageManager.PROFILEDIR, profileName));
			
			if(didDelete)
			{
				Assets.screenManager.audiomanager.PlaySound("minedelete");
				scrollIndex = 0;
			}
			else
			{
				Assets.screenManager.audiomanager.PlaySound("clickerror");	
				string message = string.Format("Failed to delete profile:\n\n{0}", profileName);
				Assets.screenManager.AddScreen(new Popup("PROFILE ERROR", message));
			}
			
			// Rebuilt whether or not the delete worked, so the rows match the folders left on
			// disk.
			PopulateProfileButtons();
		}
		
		void OnClickDone(object sender, EventArgs e)
		{
			Assets.screenManager.audiomanager.PlaySound("whoosh");
			ExitScreen();
		}
		
		void OnNoProfileSelected()
		{
			Assets.screenManager.audiomanager.PlaySound("clickerror");
			Assets.screenManager.AddScreen(new Popup("NO PROFILE SELECTED", "You currently do not have a profile selected. Please select a profile."));
		}
		
		int GetHoverProfile()
		{
			for (int i = 0; i < profileButtons.Length; i++) 
			{
				if (profileButtons[i].IsHovering)
					return i;
			}
			
			// -1 when the mouse is over no row.
			return -1;
		}

		#region virtuals
		public override void PositionMenuItems()
		{
			// Top row's center is the box top plus 11, half a row: on a 1080-high screen, 540 + 11
			// - 325 = 226.
			Point pos = new Point((int)Helpers.GetScreenCenter().X, (int)Helpers.GetScreenCenter().Y + 11 - FILEWINDOWHEIGHT / 2);
			
			// Held at least 30 pixels below the screen top on short screens.
			if(pos.Y < 30)
				pos.Y = 30;
			
			if(profileButtons == null)
				return;
			
			for (int i = 0; i < profileButtons.Length; i++) 
			{
				// Each row is 23 pixels below the last and moves up 23 per scrolled row; with
				// scrollIndex -10, row 10 takes the top slot and Draw skips rows 0 to 9.
				profileButtons[i].SetPosition(pos.X, pos.Y + (i + scrollIndex) * 23);
			}
		}

		public override void UpdateInput(float elapsedTime, InputManager inputManager)
		{
			// Advances clickTimer each frame; OnClickProfile treats values below 1 as still inside
			// the double-click window.
			clickTimer = Helpers.Transition(elapsedTime, clickTimer,  Constants.DOUBLECLICKTIMER);
			
			if(profileButtons != null && profileButtons.Length > 0)
			{
				for (int i = 0; i < profileButtons.Length; i++) 
				{
					profileButtons[i].UpdateInput(elapsedTime, inputManager);
				}
			}
			
			for (int i = 0; i < menuButtons.Length; i++) 
			{
				menuButtons[i].UpdateInput(elapsedTime, inputManager);
			}
			
			// The keys call the same handlers as the buttons.
			if(inputManager.PressDelete)
				OnClickDelete(null, null);
			
			if(inputManager.PressEnter)
				OnClickSelect(null, null);
			
			if(inputManager.PressEsc)
				OnClickDone(null, null);
			
			// Arrows.
			if(inputManager.PressUp)
				PressArrowKey(-1);
			
			if(inputManager.PressDown)
				PressArrowKey(1);
			
			if (inputManager.MouseWheelDown)
			{
				// Wheel down moves 10 rows at a time until more than Length - PAPERBUFFER rows are
				// off the top: with 35 profiles it stops at -20, because 20 > 15.
				if(profileButtons == null || -scrollIndex > profileButtons.Length - PAPERBUFFER)
					return;
				
				scrollIndex -= 10;
				PositionMenuItems();
			}
			else if (inputManager.MouseWheelUp)
			{
				// Wheel up stops at 0, the top of the list.
				if (scrollIndex >= 0)
					return;
				
				scrollIndex += 10;
				PositionMenuItems();
			}
		}
		
		void PressArrowKey(int dir)
		{
			// Moves the selection one row, kept between 0 and the last row; the list doesn't
			// scroll with it.
			if(profileButtons == null || profileButtons.Length <= 0)
			{
				selectedProfile = -1;
				return;
			}
			
			Assets.screenManager.audiomanager.PlaySound("clicktiny");
			
			if(dir < 0 && selectedProfile > 0)
				selectedProfile--;
			
			// With nothing selected, Up picks row 0; Down is clamped to 0 here and then steps on
			// to row 1 when there are two or more rows.
			if(selectedProfile < 0)
				selectedProfile = 0;
			
			if(dir > 0 && selectedProfile < profileButtons.Length - 1)
				selectedProfile++;
		}
		

		public override void Draw(float elapsedTime)
		{
			// Background darkens as the screen's Transition rises.
			Assets.screenManager.drawmanager.DrawFade(Helpers.fadeColor(new Color(0,0,0, 192), Transition));
			
			Vector2 center = Helpers.GetScreenCenter();
			Vector2 offsetPos = new Vector2();
			// Slide-in offset, PopLerp over Transition; its start value puts the box's left edge
			// at the screen's right edge. Only drawing shifts; button hit positions stay where
			// they were placed.
			offsetPos.X += Helpers.PopLerp(Constants.optionsData.VideoWidth - (center.X - FILEWIDTH/2), -40, 0, Transition);
			center.X += offsetPos.X;
			
			// Draw the upper bit.
			Assets.screenManager.drawmanager.DrawPaper(center.X - FILEWIDTH/2 - PAPERBUFFER, center.Y - FILEWINDOWHEIGHT/2 - PAPERBUFFER - 14, 
			                                           FILEWIDTH + 200, FILEWINDOWHEIGHT + 54, Constants.PAPERCOLOR);
			// FILEWIDTH/2 + 90 equals 365, the x of the large buttons, so the crest and title sit
			// above them.
			Assets.screenManager.drawmanager.Draw(Sprites.menu.nuevosCrest56x56, new Vector2(center.X + FILEWIDTH/2 + 90, center.Y + 30 - FILEWINDOWHEIGHT/2) , Color.White, 0.0f, 1.0f);
			
			// Title text.
			int lineY = 0 +62;
			Assets.screenManager.drawmanager.DrawString(Assets.Fonts.din018, "ATOM ZOMBIE", new Vector2(center.X + FILEWIDTH/2 + 90, center.Y + lineY - FILEWINDOWHEIGHT/2), new Color(0, 0, 0, 128), 0.0f, TextAlign.CenterCenter, 0.5f);
			
			lineY += FILEHEIGHT;
			Assets.screenManager.drawmanager.DrawString(Assets.Fonts.din018, "PROFILES", new Vector2(center.X + FILEWIDTH/2 + 90, center.Y + lineY - FILEWINDOWHEIGHT/2), new Color(0, 0, 0, 128), 0.0f, TextAlign.CenterCenter, 0.5f);
			
			// Profile box.
			Assets.screenManager.drawmanager.Draw(Sprites.blank, new Vector2(center.X - 1 - FILEWIDTH/2, center.Y - 1 - FILEWINDOWHEIGHT/2), Color.Black, 0.0f, new Vector2(), new Vector2(FILEWIDTH + 2, FILEWINDOWHEIGHT + 2));
			Assets.screenManager.drawmanager.Draw(Sprites.blank, new Vector2(center.X - FILEWIDTH/2, center.Y - FILEWINDOWHEIGHT/2), Color.White, 0.0f, new Vector2(), new Vector2(FILEWIDTH, FILEWINDOWHEIGHT));
			
			if(profileButtons != null && profileButtons.Length > 0)
			{
				// 28 rows of 23 pixels fill the 650-pixel box, so drawing runs from the first row
				// in view to at most 28 rows later.
				int maxDrawnFiles = 28;
				
				int end = ((-scrollIndex) + maxDrawnFiles);
				
				if(end > profileButtons.Length)
					end = profileButtons.Length;
				
				for (int i = -scrollIndex; i < end; i++) 
				{
					DrawProfileButton(i, offsetPos);
				}
			}
			else if (Transition >= 1.0f)
			{
				Assets.screenManager.drawmanager.DrawString(Assets.Fonts.dustismo036, "No profiles found.", Helpers.GetScreenCenter(), Color.Black, 0.0f, TextAlign.CenterCenter, 1.0f);
			}
			
			// Draw big menubuttons.
			for (int i = 1; i < menuButtons.Length; i ++)
			{
				// The loop starts at 1 to skip delete, which is drawn next as the trash sprite
				// tinted by hover.
				menuButtons[i].Draw(offsetPos, 1.0f);
			}
			
			// Small button.
			Assets.screenManager.drawmanager.Draw(Sprites.trash, 
			new Vector2(menuButtons[0].PositionX, menuButtons[0].PositionY) + offsetPos, 
			menuButtons[0].IsHovering ? Constants.UI_BUTTONIDLE : Constants.UICOLOR, 0.0f, 1.0f);
			
			// Tooltips come after all buttons, including delete, so they draw over them.
			for (int i = 0; i < menuButtons.Length; i++) 
			{
				menuButtons[i].DrawTooltip();
			}
		}
		
		void DrawProfileButton(int index, Vector2 offset)
		{
			// Button positions are row centers; the row is shifted by the slide-in offset.
			float x = profileButtons[index].PositionX + offset.X;
			
			// Draw highlights.
			if (index == selectedProfile)
			{
				Assets.screenManager.drawmanager.Draw(Sprites.blank, 
				new Vector2(x - profileButtons[index].Width/2, profileButtons[index].PositionY - profileButtons[index].Height/2), Constants.UI_BUTTONIDLEGLOW, 0.0f, new Vector2(), 
				                                      new Vector2(profileButtons[index].Width, profileButtons[index].Height));
			}
			
			// A hovered row's name moves 15 pixels right.
			int hoverIndent = profileButtons[index].IsHovering ? 15: 0;
			
			// Draw name, and mark the profile in use.
			Assets.screenManager.drawmanager.DrawString(Assets.Fonts.share018, profileButtons[index].name, 
			                                            new Vector2(x + hoverIndent + 5 - profileButtons[index].Width/2 , profileButtons[index].PositionY - 3), 
			                                            index == selectedProfile ? Constants.UICOLOR : Color.Black, 0.0f, TextAlign.leftCenter, 0.6f);
			
			// Marks the profile in Constants.profileData, matched by name ignoring case, 65 pixels
			// in from the row's right edge.
			if (Constants.profileData != null && string.Compare(profileButtons[index].name, Constants.profileData.name, true) == 0)
			{
				Assets.screenManager.drawmanager.DrawString(Assets.Fonts.share018, "in use", 
				                                            new Vector2(x - 65 + profileButtons[index].Width/2 , profileButtons[index].PositionY - 3), 
				                                            index == selectedProfile ? Constants.UICOLOR : new Color(160, 160, 160), 0.0f, TextAlign.leftCenter, 0.6f);
			}
		}
		#endregion
	}
}
