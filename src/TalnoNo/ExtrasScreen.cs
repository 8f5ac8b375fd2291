/*
 * Shows an extras panel with career stats, a grid of comic buttons read from a comics text file,
 * and buttons for the epilogue, a view-all slideshow, version history, notes and a locked extra.
 * The constructor builds the fixed buttons first, then the comic grid (which moves two of those
 * buttons below itself), then the ordered list of unlocked comics. View All walks that list by
 * re-subscribing to each comic screen's end event, with lastViewedComic shared between calls. The
 * epilogue keeps its sound in a field so the end callback can stop it.
 */
using System;
using System.Collections.Generic;
using SFML.Graphics;
using SFML.Window;
using SFML.Audio;

namespace TalnoNo
{
	sealed class ExtrasScreen : Screen
	{
		const int COMICSIZE = 50;
		const int COMICGAP = 10;
		const int COMICMAXWIDTH = 850;
		const int WIDTH = 1024;
		const int HEIGHT = 720;
		const int STATMARGIN = 20;

		MenuButton[] buttons;
		MenuButton[] comicButtons;
		string[] availableComics;
		/// <summary>
		/// Index into availableComics of the comic last shown by the View All chain; -1 means none
		/// yet.
		/// </summary>
		int lastViewedComic;
		/// <summary>
		/// Held in a field so onDoneEndCine can stop the epilogue sound that OnEpilogue started.
		/// </summary>
		Sound eisenhower;

		public ExtrasScreen()
		{
			Assets.screenManager.audiomanager.PlaySound("whoosh");

			// Bottom of the centered 720-high panel minus 40, clamped to 25 above the window
			// bottom: for VideoHeight 720 this gives min(695, 680) = 680, and for 600 it gives
			// min(575, 620) = 575.
			int exity = Constants.optionsData.VideoHeight / 2 + (HEIGHT / 2) - 40;
			exity = Math.Min(Constants.optionsData.VideoHeight - 25, exity);

			MenuButton okButton = new MenuButton(Constants.optionsData.VideoWidth / 2, exity, 200, COMICSIZE, OnDone);
			okButton.name = "OK";

			MenuButton viewAllButton = new MenuButton(Constants.optionsData.VideoWidth / 2 - 105, Constants.optionsData.VideoHeight / 2 + 100, 200, COMICSIZE, OnViewAll);
			viewAllButton.name = "View All";

			MenuButton epilogueButton = new MenuButton(Constants.optionsData.VideoWidth / 2 + 105, Constants.optionsData.VideoHeight / 2 + 100, 200, COMICSIZE, OnEpilogue);
			epilogueButton.name = "Epilogue";

			MenuButton versionButton = new MenuButton(Constants.optionsData.VideoWidth / 2 - 310, exity - 70, 300, COMICSIZE, OnClickVersion);
			versionButton.name = "Version history";

			MenuButton devZombieButton = new MenuButton(Constants.optionsData.VideoWidth / 2, exity - 70, 300, COMICSIZE, OnViewDev);
			devZombieButton.name = "Atom Dev Zombie";

			MenuButton notesButton = new MenuButton(Constants.optionsData.VideoWidth / 2 + 310, exity - 70, 300, COMICSIZE, OnViewNotes);
			notesButton.name = "Behind the Scenes";

			// The order matters: GenerateComicButtons moves buttons[1] (View All) and buttons[2]
			// (Epilogue), so this array must exist first, and availableComics is built from
			// comicButtons afterwards.
			buttons = new MenuButton[] { okButton, viewAllButton, epilogueButton, versionButton, devZombieButton, notesButton };
			comicButtons = GenerateComicButtons();
			availableComics = GenerateAvailableComics();
		}

		void OnClickVersion(object sender, EventArgs e)
		{
			Assets.screenManager.AddScreen(new VersionHistoryScreen());
		}

		void OnEpilogue(object sender, EventArgs e)
		{
			if (!Constants.profileData.hasCompletedCampaign)
			{
				Assets.screenManager.audiomanager.PlaySound("clickerror");
				Popup infopopup = new Popup("LOCKED", "Complete the campaign to unlock the epilogue.");
				Assets.screenManager.AddScreen(infopopup);
				return;
			}
			// Title music is stopped here and restarted by onDoneEndCine when the end comic
			// closes.
			Assets.screenManager.audiomanager.StopAllMusic();
			try
			{
				// Any failure getting or playing the sound is swallowed, so the comic still opens
				// without it.
				eisenhower = Assets.screenManager.audiomanager.GetSound("eisenhower");
				eisenhower.Volume = (float)Constants.optionsData.soundVolume;
				eisenhower.Play();
			}
			catch
			{

			}
			ComicScreen comicscreen = new ComicScreen("end", onDoneEndCine);
			Assets.screenManager.AddScreen(comicscreen);
		}
		

		private void onDoneEndCine(object sender, EventArgs e)
		{
			try
			{
				// eisenhower stays null if OnEpilogue's sound lookup threw, and the catch below
				// also absorbs that case.
				if (eisenhower.Status == SoundStatus.Playing)
				{
					eisenhower.Stop();
				}
			}
			catch
			{

			}
			Assets.screenManager.audiomanager.PlayMusic(MusicTypes.titlepage);
		}

		void OnViewNotes(object sender, EventArgs e)
		{
			Assets.screenManager.AddScreen(new DevnotesScreen());
		}

		void OnViewDev(object sender, EventArgs e)
		{
			if (!Constants.profileData.hasCompletedCampaign)
			{
				Assets.screenManager.audiomanager.PlaySound("clickerror");
				Popup infopopup = new Popup("LOCKED", "Complete the campaign to unlock Atom Dev Zombie.");
				Assets.screenManager.AddScreen(infopopup);
				return;
			}
			Helpers.ShowAtomDevZombie();
		}

		#region COMICS

		/// <summary>
		/// Returns the comic names of active buttons with a non-empty name, in grid order; returns
		/// null when the grid is null or empty, which OnDoneComic treats as nothing to play.
		/// </summary>
		string[] GenerateAvailableComics()
		{
			if (comicButtons == null)
			{
				return null;
			}
			if (comicButtons.Length <= 0)
			{
				return null;
			}
			List<string> tempcomics = new List<string>();

			for (int i = 0; i < comicButtons.Length; i++)
			{
				if (string.IsNullOrEmpty(comicButtons[i].parameterStr1))
				{
					continue;
				}
				if (!comicButtons[i].active)
				{
					continue;
				}
				tempcomics.Add(comicButtons[i].parameterStr1);
			}
			return tempcomics.ToArray(); ;
		}

		/// <summary>
		/// UPDATE
		/// </summary>
		public override void UpdateInput(float elapsedTime, InputManager inputManager)
		{
			//ESC = close dialog
			if (inputManager.PressEsc ||
				inputManager.PressEnter)
			{
				// The buttons below are still updated in the same frame after closing.
				OnDone(null, null);
			}

			if (comicButtons != null)
			{
				for (int j = 0; j < comicButtons.Length; j++)
				{
					comicButtons[j].UpdateInput(elapsedTime, inputManager);
				}
			}
			for (int i = 0; i < buttons.Length; i++)
			{
				buttons[i].UpdateInput(elapsedTime, inputManager);
			}
		}

		private void OnViewAll(object sender, EventArgs e)
		{
			// Set to -1 so the increment in OnDoneComic starts at index 0.
			lastViewedComic = -1;
			OnDoneComic(null, null);
		}

		/// <summary>
		/// Each call advances to the next unlocked comic and subscribes itself to that comic's end
		/// event, so the comics play one after another until the index passes the last one.
		/// </summary>
		private void OnDoneComic(object sender, EventArgs e)
		{
			if (availableComics == null)
			{
				return;
			}
			if (availableComics.Length <= 0)
			{
				return;
			}
			lastViewedComic++;

			if (lastViewedComic > availableComics.Length - 1)
			{
				return;
			}
			string comicString = availableComics[lastViewedComic];
			ComicScreen comicscreen = new ComicScreen(comicString, null);
			comicscreen.endpageEvent += OnDoneComic;
			Assets.screenManager.AddScreen(comicscreen);
		}

		private void OnDone(object sender, EventArgs e)
		{
			Assets.screenManager.audiomanager.PlaySound("whoosh");
			ExitScreen();
		}

		private MenuButton[] GenerateComicButtons()
		{
			// With no file contents, no comic buttons exist and View All and Epilogue keep their
			// constructor positions.
			string commentContents = Helpers.io.GetFileContents(Helpers.ContentPath("content", "data", "comics.txt"));
			if (string.IsNullOrEmpty(commentContents))
			{
				return null;
			}
			string[] comicArray = Helpers.CommentStrip(commentContents);

			List<MenuButton> comicbuttons = new List<MenuButton>();

			int buttonposX = ComicStartX();
			int buttonposY = Constants.optionsData.VideoHeight / 2 - COMICSIZE;

			// Only non-comment lines advance ticker, so button labels run 1, 2, 3 without gaps.
			int ticker = 1;
			for (int i = 0; i < comicArray.Length; i++)
			{
				string comicname = comicArray[i];
				//CHECK IF COMMENT LINE
				if (comicname.StartsWith("//"))
				{
					continue;
				}


				MenuButton comicbutton = new MenuButton(buttonposX, buttonposY, COMICSIZE, COMICSIZE, OnClickComic);

				comicbutton.name = ticker.ToString();
				comicbutton.SetTooltip(new string[]{"\"" +
					Helpers.GetSentenceCase(comicname) + "\""});
				comicbutton.parameterStr1 = comicname;

				// Comics not in the profile's unlocked list are marked inactive, which drops them
				// from availableComics and draws them as placeholders.
				if (!DoesProfileHaveComic(comicname))
				{
					comicbutton.active = false;
				}
				


				// Buttons step 60 pixels right and wrap once x passes the start plus 850; from a
				// start of 92 the wrap happens after the 15th button, at x 992, so rows hold 15
				// comics.
				buttonposX += COMICSIZE + COMICGAP;
				if (buttonposX > COMICMAXWIDTH + ComicStartX())
				{
					buttonposX = ComicStartX();
					buttonposY += COMICSIZE + COMICGAP;
				}

				ticker++;

				comicbuttons.Add(comicbutton);


			}
			// Places View All one button height below the current row; if the last button just
			// wrapped, buttonposY already points at the empty next row.
			buttons[1].SetPosition(buttons[1].PositionX, buttonposY + COMICSIZE);
			buttons[2].SetPosition(buttons[2].PositionX, buttons[1].PositionY);
			return comicbuttons.ToArray();
		}


		private int GetUnlockedAmount(List<MenuButton> comicbuttons)
		{
			int count = 0;
			for (int i = 0; i < comicbuttons.Count; i++)
			{
				if (comicbuttons[i].active)
				{
					count++;
				}
			}
			return count;
		}

		private int ComicStartX()
		{
			// Starts 92 pixels right of the left edge of the 1024-wide panel centered in the
			// window; for a 1024-wide window that is x = 92.
			return Constants.optionsData.VideoWidth / 2 - 512 + 92;
		}

		private bool DoesProfileHaveComic(string comicName)
		{
			for (int i = 0; i < Constants.profileData.comicsUnlocked.Length; i++)
			{
				// String.Compare with no options is case-sensitive, so names must match the
				// unlocked list exactly.
				if (String.Compare(Constants.profileData.comicsUnlocked[i], comicName) == 0)
				{
					return true;
				}
			}
			return false;
		}
		private void OnClickComic(object sender, EventArgs e)
		{
			// All comic buttons share this handler and the sender is not read, so the clicked
			// comic is found as the one under the cursor.
			string comicname = GetComicHoverLabel();
			if (string.IsNullOrEmpty(comicname))
			{
				return;
			}
			Assets.screenManager.audiomanager.PlaySound("pageturn");
			Assets.screenManager.AddScreen(new ComicScreen(comicname, null));
		}

		private string GetComicHoverLabel()
		{
			for (int i = 0; i < comicButtons.Length; i++)
			{
				if (comicButtons[i].IsHovering)
				{
					return comicButtons[i].parameterStr1;
				}
			}
			return null;
		}
		#endregion
		
		/// <summary>
		/// DRAW
		/// </summary>
		public override void Draw(float elapsedTime)
		{
			// Background darkening at alpha 192, scaled by the screen's transition value.
			Assets.screenManager.drawmanager.DrawFade(Helpers.fadeColor(new Color(0, 0, 0, 192), this.Transition));

			Vector2 screenCenter = Helpers.GetScreenCenter();
			Vector2 popoffPosition = new Vector2(0, 0);
			if (Transition < 1)
			{
				// While the screen transitions, PopLerp gives an x offset that is added to the
				// paper and passed to every button draw, so the whole panel slides together.
				popoffPosition.X += Helpers.PopLerp(Constants.optionsData.VideoWidth - (screenCenter.X - 512), -40, 0, Transition);
			}

			screenCenter += popoffPosition;
			Assets.screenManager.drawmanager.DrawPaper((int)screenCenter.X - 512, (int)screenCenter.Y - 360, WIDTH, HEIGHT, Constants.PAPERCOLOR);

			DrawStats(screenCenter);
			DrawStatTitle(new Vector2(screenCenter.X, screenCenter.Y - 100), "VIGNETTES");

			if (comicButtons != null)
			{
				for (int i = 0; i < comicButtons.Length; i++)
				{
					if (comicButtons[i].active)
					{
						comicButtons[i].Draw(popoffPosition, 1);
					}
					else
					{
						// Locked comics draw as a faint checkbox with a question mark instead of
						// the button itself.
						Assets.screenManager.drawmanager.Draw(
							Sprites.menu.checkboxButton,
							new Vector2(comicButtons[i].PositionX, comicButtons[i].PositionY) + popoffPosition,
							new Color(0, 0, 0, 16),
							0,
							1);

						Assets.screenManager.drawmanager.Draw(
							Sprites.question,
							new Vector2(comicButtons[i].PositionX, comicButtons[i].PositionY) + popoffPosition,
							new Color(0, 0, 0, 48),
							0,
							0.8f);
					}
				}
				// Tooltips are drawn in a separate pass after all buttons so none is covered by a
				// later button.
				for (int i = 0; i < comicButtons.Length; i++)
				{
					comicButtons[i].DrawTooltip(); ;
				}
			}

			DrawStatTitle(new Vector2(screenCenter.X, screenCenter.Y + 200), "DEV NOTES");

			for (int i = 0; i < buttons.Length; i++)
			{
				buttons[i].Draw(popoffPosition, 1);
			}
		}

		private void DrawStats(Vector2 screenCenter)
		{
			int statStartY = (int)(screenCenter.Y - (HEIGHT / 2) + 40);
			// Keeps the stats block at least 30 pixels from the window top when the panel is
			// taller than the window.
			statStartY = Math.Max(statStartY, 30);
			//MISSIONS ================================================
			DrawStatTitle(new Vector2(screenCenter.X, statStartY), "CAREER STATS");
			Vector2 lineStart = new Vector2(screenCenter.X  - (400), statStartY + STATMARGIN);
			DrawStatLine(lineStart, 0, "Missions completed", Constants.profileData.stat_missions);

			//MEDALS ================================================
			try
			{
				// Medal names come from the Medal enum by index, so stat_medals is read in enum
				// order; any failure here skips the remaining medal lines.
				for (int i = 0; i < Constants.profileData.stat_medals.Length; i++)
				{
					lineStart.Y += 20;
					string label = string.Format("{0} medals", Enum.GetName(typeof(Medal), i));
					DrawStatLine(lineStart, STATMARGIN, label, Constants.profileData.stat_medals[i]);
				}
			}
			catch
			{
				
			}
			

			// Middle column, 280 pixels right of the left stats column.
			lineStart = new Vector2(screenCenter.X - 120, statStartY + 30);
			DrawStatLine(lineStart, 0, "Civilians rescued", Constants.profileData.stat_rescues);
			lineStart.Y += 20; DrawStatLine(lineStart, STATMARGIN, "Scientists rescued", Constants.profileData.stat_scientists);
			lineStart.Y += 30; DrawStatLine(lineStart, 0, "Llamas dropped", Constants.profileData.stat_llamas);

			
			lineStart = new Vector2(screenCenter.X + 200, statStartY + STATMARGIN);
			try
			{
				// Kill lines follow MercTypes order and read stat_kills by that index; any failure
				// ends the column early.
				int mercTypeCount = Enum.GetValues(typeof(MercTypes)).Length;
				for (int i = 0; i < mercTypeCount; i++)
				{
					string label = string.Format("{0} kills", Enum.GetName(typeof(MercTypes), i));
					DrawStatLine(lineStart, 0, label, Constants.profileData.stat_kills[i]);
					lineStart.Y += 20;
				}
			}
			catch
			{
				
			}
		}
		private void DrawStatTitle(Vector2 position, string text)
		{

			Assets.screenManager.drawmanager.DrawString(
						Assets.Fonts.din036,
						text,
						position + new Vector2(0, -8),
						new Color(0, 0, 0, 160),
						0,
						TextAlign.CenterCenter,
						1.2f);

			// Text width plus 20, so each divider sits 10 pixels clear of the title on its side.
			float textWidthLeft = Assets.screenManager.drawmanager.GetStringWidth(text, Assets.Fonts.din036, 1.2f) + 20;

			Assets.screenManager.drawmanager.Draw(
					Sprites.divider1,
					position + new Vector2(textWidthLeft / -2, 0),
					new Color(0, 0, 0, 64),
					0,
					1,
					TextAlign.RightCenter);


			Assets.screenManager.drawmanager.Draw(
					Sprites.divider2,
					position + new Vector2(textWidthLeft / 2, 0),
					new Color(0, 0, 0, 64),
					0,
					1,
					TextAlign.leftCenter);
		}

		private void DrawStatLine(Vector2 position, int margin, string label, int value)
		{
			Assets.screenManager.drawmanager.DrawString(
						Assets.Fonts.share018,
						string.Format("{0}:", label), 
						position + new Vector2(margin, 0),
						new Color(0, 0, 0, 128),
						0,
						TextAlign.leftTop,
						0.6f);


			// Values are right-aligned 230 pixels from the line start, so numbers line up in a
			// column whatever the label length or margin.
			Assets.screenManager.drawmanager.DrawString(
					Assets.Fonts.share018,
					value.ToString(),
					position + new Vector2(230, 0),
					Color.Black,
					0,
					TextAlign.RightTop,
					0.6f);
		}
	}
}
