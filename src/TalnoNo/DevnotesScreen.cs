/*
 * Downloads a text list of developer-note entries, turns each group of three lines into a button
 * on a scrolling paper panel, and opens the chosen entry's address in a browser. The buttons are
 * fetched and laid out once, at construction. If the download fails or yields nothing, noteButtons
 * stays null and Draw shows a fallback message instead. UpdateInput plays a pitched chime when
 * hover moves to a new button and handles scroll keys by changing pageOffset and repositioning
 * every button. Esc, Enter or the DONE button close the screen. Draw slides the panel in from the
 * right while Transition is below 1, and shows the hovered entry's address as a tooltip.
 */
using System;
using SFML.Graphics;
using System.Net;
using System.Collections.Generic;

namespace TalnoNo
{
	internal class DevnotesScreen : Screen
	{
		private MenuButton[] noteButtons;
		private MenuButton exitButton;

		/// <summary>
		/// Vertical scroll in px. It is kept at or below 0 by Math.Min, where 0 is the top, and it
		/// has no lower limit.
		/// </summary>
		private int pageOffset = 0;
		/// <summary>
		/// Index of the last hovered button, or -1 for none. It starts at 0, so hovering the first
		/// button before hover has ever changed plays no chime.
		/// </summary>
		private int lastHover;

		/// <summary>
		/// Panel width. Note buttons are WIDTH - 50 wide, and the exit button sits past the panel's
		/// right edge.
		/// </summary>
		private int WIDTH = 600;
		private int BUTTONGAP = 80;

		public DevnotesScreen()
		{
			Assets.screenManager.audiomanager.PlaySound("whoosh");

			noteButtons = GenerateButtons();

			exitButton = new MenuButton(((int)Helpers.GetScreenCenter().X) + (WIDTH / 2) + 105,
				Constants.optionsData.VideoHeight - 140, 200, 50, new EventHandler<EventArgs>(OnClickExit));
			exitButton.name = "DONE";
		}

		MenuButton[] GenerateButtons()
		{
			string[] data = GetRawData();

			// Callers must check for null, which stands for both failed and empty downloads.
			if (data == null || data.Length <= 0)
				return null;

			List<MenuButton> buttons = new List<MenuButton>();

			int buttonX = (int)Helpers.GetScreenCenter().X;
			int startY = GetNoteButtonTop();

			// Each entry is three lines: title, subtitle and address. For a trailing partial
			// group, data[i + 1] or data[i + 2] throws, the catch skips it, and startY does not
			// advance. For example, 7 lines give two buttons and the last line is dropped.
			for (int i = 0; i < data.Length; i += 3)
			{
				try
				{
					MenuButton mb = new MenuButton(buttonX, startY, WIDTH - 50, 70,
					new EventHandler<EventArgs>(OnClickEntry));
					mb.name = data[i];
					mb.parameterStr1 = data[i + 1];
					mb.parameterStr2 = data[i + 2];
					buttons.Add(mb);
					startY += BUTTONGAP;
				}
				catch
				{
					continue;
				}
			}

			return buttons.ToArray();
		}

		void ScrollNoteButtons(int offset)
		{
			if (noteButtons == null || noteButtons.Length <= 0)
				return;
			int startY = GetNoteButtonTop();

			for (int i = 0; i < noteButtons.Length; i++)
			{
				// Positions are recomputed from the top each time, so offset is absolute rather
				// than incremental. X is left unchanged.
				noteButtons[i].SetPosition(noteButtons[i].PositionX, startY + offset);
				startY += BUTTONGAP;
			}
		}

		int GetNoteButtonTop()
		{
			return 150;
		}

		void OnClickEntry(object sender, EventArgs e)
		{
			// The address comes from the third line of the entry.
			string entryUrl = ((MenuButton)sender).parameterStr2;
			Assets.screenManager.audiomanager.PlaySound("chime");

			Uri uri;
			// Only absolute http or https addresses reach OpenBrowser, because of
			// short-circuiting. An invalid address, or OpenBrowser returning false, shows the
			// address in a popup instead.
			if (!Uri.TryCreate(entryUrl, UriKind.Absolute, out uri) ||
				(uri.Scheme != Uri.UriSchemeHttp && uri.Scheme != Uri.UriSchemeHttps) ||
				!Helpers.OpenBrowser(uri.AbsoluteUri))
			{
				string title = ((MenuButton)sender).name;
				Popup popup = new Popup(title, String.Format("Read this entry at: {0}", entryUrl));
				Assets.screenManager.AddScreen(popup);
			}
		}

		string[] GetRawData()
		{
			// With no network the download is skipped and the screen shows its fallback text.
			if (!Helpers.IsNetworkAvailable())
				return null;

			string url = "http://www.studio.example/atomzombiesmasher/devnotes.txt";
			string downloadString;
			try
			{
				WebClient webClient = new WebClient();
				// DownloadString blocks the constructor until it finishes, and any failure is
				// swallowed so that null is returned.
				downloadString = webClient.DownloadString(url);
				// Empty lines are removed, so the groups of three are counted over non-empty lines
				// only.
				return downloadString.Split(new string[2] { "\n", "\r\n" },
					StringSplitOptions.RemoveEmptyEntries);
			}
			catch
			{
			}
			return null;
		}

		private void OnClickExit(object sender, EventArgs e)
		{
			Assets.screenManager.audiomanager.PlaySound("whoosh");
			ExitScreen();
		}

		int GetHover()
		{
			// Returns the first hovered index, or -1 when there are no buttons or none is hovered.
			if (noteButtons != null && noteButtons.Length > 0)
				for (int i = 0; i < noteButtons.Length; i++)
				{
					if (noteButtons[i].IsHovering)
						return i;
				}

			return -1;
		}

		public override void UpdateInput(float elapsedTime, InputManager inputManager)
		{
			int hover = GetHover();

			if (lastHover != hover)
			{
				if (hover >= 0)
					Assets.screenManager.audiomanager.PlaySound("chime", 0.3f + (hover * 0.15f));
				lastHover = hover;
			}

			// The rest of this update still runs in the frame that closes the screen.
			if (inputManager.PressEsc || inputManager.PressEnter)
				OnClickExit(null, null);

			if (noteButtons != null && noteButtons.Length > 0)
			{
				for (int i = 0; i < noteButtons.Length; i++)
					noteButtons[i].UpdateInput(elapsedTime, inputManager);
			}

			// At most one scroll action runs per frame, in this order of priority. The wheel or
			// arrows move 100 px and PgUp or PgDn move 500 px. For example, from 0, PgDn gives
			// -500, PgUp gives 0, and a second PgUp stays at 0.
			if (inputManager.MouseWheelDown || inputManager.PressDown)
			{
				pageOffset = Math.Min(pageOffset - 100, 0);
				ScrollNoteButtons(pageOffset);
			}
			else if (inputManager.MouseWheelUp || inputManager.PressUp)
			{
				pageOffset = Math.Min(pageOffset + 100, 0);
				ScrollNoteButtons(pageOffset);
			}
			else if (inputManager.PressHome)
			{
				pageOffset = 0;
				ScrollNoteButtons(pageOffset);
			}
			else if (inputManager.PressPgdn)
			{
				pageOffset = Math.Min(pageOffset - 500, 0);
				ScrollNoteButtons(pageOffset);
			}
			else if (inputManager.PressPgup)
			{
				pageOffset = Math.Min(pageOffset + 500, 0);
				ScrollNoteButtons(pageOffset);
			}

			exitButton.UpdateInput(elapsedTime, inputManager);
		}

		public override void Draw(float elapsedTime)
		{
			// Dims the background with 75% black, faded in by Transition.
			Assets.screenManager.drawmanager.DrawFade(Helpers.fadeColor(new Color(0, 0, 0, 192), Transition));

			Vector2 screenCenter = Helpers.GetScreenCenter();
			Vector2 offset = new Vector2(0f, 0f);
			if (Transition < 1f)
			{
				// The slide starts with the panel's left edge at the screen's right edge and eases
				// toward 0 through -40.
				offset.X += Helpers.PopLerp(Constants.optionsData.VideoWidth - (screenCenter.X - (WIDTH / 2)), -40f, 0f, Transition);
			}

			screenCenter += offset;
			// Title and fallback text follow the scroll through screenCenter. The paper and
			// headings add pageOffset directly.
			screenCenter.Y += pageOffset;

			ScreenManager.drawmanager.DrawPaper((int)screenCenter.X - (WIDTH / 2), 30 + pageOffset, WIDTH, 4000f,
				Constants.PAPERCOLOR);

			ScreenManager.drawmanager.DrawString(Assets.Fonts.fette036,
				"Behind the Scenes", new Vector2(screenCenter.X, 60 + pageOffset),
				new Color(0, 0, 0, 160), 0f, TextAlign.CenterCenter, 1.2f);

			ScreenManager.drawmanager.DrawString(Assets.Fonts.share018,
				"How things work in Atom Zombie Smasher",
				new Vector2(screenCenter.X, 90 + pageOffset),
				new Color(0, 0, 0, 160), 0f, TextAlign.CenterCenter, 0.6f);

			if (noteButtons != null && noteButtons.Length > 0)
			{
				MenuButton overButton = null;

				for (int i = 0; i < noteButtons.Length; i++)
				{
					// Only the horizontal slide is passed in, because scrolling is already stored
					// in each button's PositionY.
					DrawNoteButton(noteButtons[i], offset);

					if (noteButtons[i].IsHovering)
					{
						overButton = noteButtons[i];
					}
				}

				// If several buttons report hovering, the last one drawn supplies the tooltip.
				if (overButton != null)
				{
					ScreenManager.drawmanager.DrawTooltip(new string[1] { overButton.parameterStr2 });
				}
			}

			// The exit button slides with the panel but does not scroll.
			exitButton.Draw(offset, 1f);

			if (noteButtons == null || noteButtons.Length <= 0)
			{
				ScreenManager.drawmanager.DrawString(Assets.Fonts.accid036, "To see the Behind the Scenes",
					screenCenter + new Vector2(0f, -35f),
					new Color(0, 0, 0, 128), 0f, TextAlign.CenterCenter, 1.2f);

				ScreenManager.drawmanager.DrawString(Assets.Fonts.accid036, "features, please visit:",
					screenCenter + new Vector2(0f, -5f),
					new Color(0, 0, 0, 128), 0f, TextAlign.CenterCenter, 1.2f);

				ScreenManager.drawmanager.DrawString(Assets.Fonts.typolatin045, "http://studio.example/news",
					screenCenter + new Vector2(0f, 40f),
					new Color(0, 0, 0, 192), 0f, TextAlign.CenterCenter, 1.2f);
			}
		}

		void DrawNoteButton(MenuButton button, Vector2 offset)
		{
			// Text is centred on the screen centre plus the slide, not on the button's own X.
			int drawX = (int)Helpers.GetScreenCenter().X + (int)offset.X;

			Color color = button.IsHovering ? new Color(255, 210, 0) : new Color(255, 255, 255, 64);

			// The background size runs from 16 px narrower through 4 px wider to the base size as
			// HoverTransition rises.
			float width = Helpers.PopLerp(button.Width - 16, button.Width + 4, button.Width, button.HoverTransition);
			float height = Helpers.PopLerp(button.Height - 8, button.Height + 4, button.Height, button.HoverTransition);

			Assets.screenManager.drawmanager.Draw(Sprites.blank, new Vector2(button.PositionX - (width / 2.0f), button.PositionY - (height / 2.0f)) + offset,
				color, 0f, new Vector2(0f, 0f), new Vector2(width, height));

			// Dividers appear only during or after hover, spreading from ±100 to ±230 px around
			// centre.
			if (button.HoverTransition > 0f)
			{
				Color fadeCol = Helpers.fadeColor(new Color(0, 0, 0, 112), button.HoverTransition);
				float lerpX = Helpers.Lerp(100f, 230f, button.HoverTransition);
				Assets.screenManager.drawmanager.Draw(Sprites.divider1, new Vector2(drawX - lerpX, button.PositionY),
				fadeCol, Helpers.Pulse(0.05f, 8f), 1f);
				Assets.screenManager.drawmanager.Draw(Sprites.divider2, new Vector2(drawX + lerpX, button.PositionY),
				fadeCol, Helpers.Pulse(-0.05f, 8f), 1f);
			}

			float scale = Helpers.PopLerp(0.9f, 1.1f, 1f, button.HoverTransition);

			// The title is drawn 14 px above the button centre and the subtitle 16 px below it.
			Assets.screenManager.drawmanager.DrawString(Assets.Fonts.typolatin027, button.name,
				new Vector2(drawX, button.PositionY - 14),
				new Color(0, 0, 0, 192), 0f, TextAlign.CenterCenter, scale);

			scale = Helpers.PopLerp(0.7f, 0.85f, 0.8f, button.HoverTransition);

			Assets.screenManager.drawmanager.DrawString(Assets.Fonts.share027, button.parameterStr1,
				new Vector2(drawX, button.PositionY + 16),
				new Color(0, 0, 0, 160), 0f, TextAlign.CenterCenter, scale);
		}
	}
}
