/*
 * Shows the end-of-demo screen: a logo and greeting, a column of full-game feature lines revealed
 * one at a time, an optional page of quoted reviews, and two buttons at the bottom. The
 * constructor lays out buttons from the current video size and decides whether the left button
 * returns to the title screen or closes the game. UpdateInput runs a reveal timer that activates
 * one feature block per finished transition and raises the chime pitch each time. Only after every
 * block is active does the toggle button take input and get its label drawn. Draw slides each
 * group of elements in by the screen's Transition and shows either the feature list or the
 * reviews, depending on drawReviews.
 */
using System;
using System.Collections.Generic;
using SFML.Graphics;

namespace TalnoNo
{
	internal class DemoSplash : Screen
	{
		/// <summary>
		/// Index of the next feature block to activate. It equals demoBlocks.Length once all blocks
		/// are shown, and that unlocks moreButton.
		/// </summary>
		private int currentDemoBlock;

		/// <summary>
		/// Reveal timer for the next block. It is reset to 0 each time a block activates.
		/// </summary>
		private float demoblockTransition;

		private MenuButton[] buttons;

		private DemoBlock[] demoBlocks;

		private ReviewBlock[] reviewBlocks;

		/// <summary>
		/// Set only when the left button quits the game, and only then does Esc close this screen.
		/// </summary>
		private bool isQuitScreen;

		/// <summary>
		/// Toggled by moreButton. When set, Draw shows the reviews instead of the feature list.
		/// </summary>
		private bool drawReviews;

		private MenuButton moreButton;

		/// <summary>
		/// Pitch passed to the chime. It grows by 0.15 per revealed block, so the eighth chime
		/// plays at 1 + 7 × 0.15 = 2.05.
		/// </summary>
		private float sndPitch = 1f;

		public DemoSplash(bool gotoTitlescreen)
		{
			Vector2 screenCenter = Helpers.GetScreenCenter();
			int buttonY = Constants.optionsData.VideoHeight / 2 + 300;
			// Bottom buttons sit 300 px below centre but no lower than 25 px above the bottom
			// edge. At 720 high, 360 + 300 = 660 is kept; at 600 high, 600 is clamped to 575.
			buttonY = Math.Min(Constants.optionsData.VideoHeight - 25, buttonY);

			int laterButtonX = Constants.optionsData.VideoWidth / 2 - 320;
			// The handler is left null here and attached below according to gotoTitlescreen.
			MenuButton laterButton = new MenuButton(laterButtonX, buttonY, 320, 50, null);

			if (gotoTitlescreen)
				laterButton.onClick += GotoTitlescreen;
			else
			{
				laterButton.onClick += QuitGame;
				isQuitScreen = true;
			}

			laterButton.name = "MAYBE LATER";

			// moreButton gets no name because Draw paints its label itself at the button's
			// position.
			moreButton = new MenuButton(Constants.optionsData.VideoWidth / 2 + 310,
				Constants.optionsData.VideoHeight / 2 + 130, 300, 36, new EventHandler<EventArgs>(OnReviews));
			moreButton.playClickSound = true;

			MenuButton buyButton = new MenuButton(Constants.optionsData.VideoWidth / 2 + 180, buttonY, 600, 50, new EventHandler<EventArgs>(OnBuy));
			buyButton.name = "UNLOCK FULL GAME";

			buttons = new MenuButton[2] { laterButton, buyButton };

			// Blocks are revealed in this list order.
			List<DemoBlock> list = new List<DemoBlock>();
			list.Add(new DemoBlock("Unlimited gameplay"));
			list.Add(new DemoBlock("More mercenaries to unlock and hire"));
			list.Add(new DemoBlock("Discover the colossal Mega Zeds"));
			list.Add(new DemoBlock("Rescue scientists for upgrades & profit"));
			list.Add(new DemoBlock("Nuke Zed with orbital strikes"));
			list.Add(new DemoBlock("Create and play your own mods"));
			list.Add(new DemoBlock("Share mods via the Online File Share"));
			list.Add(new DemoBlock("And more!"));
			demoBlocks = list.ToArray();

			reviewBlocks = new ReviewBlock[3]
			{
				new ReviewBlock("\"Atom Zombie Smasher puts a typically fresh spin on the undead, while leaving the developer plenty of room to unleash his unique, blindsiding sense of humour and laudable fondness for surf guitar.\"", "-EDGE Magazine"),
				new ReviewBlock("\"[Teltavel Games] define development independence strictly through their originality, the innateness of creating things featuring tempered mechanics dressed in weird charm.\"", "-gameandplayer.net"),
				new ReviewBlock("\"What happens when one of the most exciting indie developers of the moment takes a shot at the zombie survival genre? Atom Zombie Smasher, that's what.\"", "-indiegames.com")
			};

			// Each block is placed 35 px lower and 8 px further right than the one before,
			// starting at centre + (10, -180), which gives a slanted column.
			Vector2 position = screenCenter + new Vector2(10f, -180f);
			for (int i = 0; i < demoBlocks.Length; i++)
			{
				demoBlocks[i].position = position;
				position.Y += 35f;
				position.X += 8f;
			}

			Assets.screenManager.audiomanager.PlaySound("whoosh");
		}

		/// <summary>
		/// Reachable only after every block is revealed, because moreButton input is gated in
		/// UpdateInput.
		/// </summary>
		void OnReviews(object sender, EventArgs e)
		{
			drawReviews = !drawReviews;
			Assets.screenManager.audiomanager.PlaySound("pageturn");
		}

		private void QuitGame(object sender, EventArgs e)
		{
			Assets.screenManager.OnClosed(null, null);
		}

		private void GotoTitlescreen(object sender, EventArgs e)
		{
			Assets.screenManager.audiomanager.PlaySound("aww");
			// Existing screens are cleared before a fresh TitleScreen is added.
			ScreenManager.KillAllScreens();
			ScreenManager.AddScreen(new TitleScreen());
		}

		private void OnBuy(object sender, EventArgs e)
		{
			Helpers.OnBuyGame();
		}

		public override void UpdateInput(float elapsedTime, InputManager inputManager)
		{
			// Runs only while blocks remain to be revealed.
			if (currentDemoBlock <= demoBlocks.Length - 1)
			{
				demoblockTransition = Helpers.Transition(elapsedTime, demoblockTransition, 0.3f);
				if (demoblockTransition >= 1f)
				{
					demoblockTransition = 0f;
					// Activating before incrementing means that, after the last block,
					// currentDemoBlock equals the length. That stops further reveals and opens the
					// gating below.
					demoBlocks[currentDemoBlock].active = true;
					currentDemoBlock++;
					Assets.screenManager.audiomanager.PlaySound("chime", sndPitch);
					sndPitch += 0.15f;
				}
			}

			// Every block is updated each frame, whether active or not.
			for (int i = 0; i < demoBlocks.Length; i++)
				demoBlocks[i].Update(elapsedTime);

			for (int i = 0; i < buttons.Length; i++)
				buttons[i].UpdateInput(elapsedTime, inputManager);

			// Same condition as the label drawing in Draw, so the button cannot be clicked before
			// its label is visible.
			if (currentDemoBlock >= demoBlocks.Length)
				moreButton.UpdateInput(elapsedTime, inputManager);

			// In title-screen mode Esc does nothing here.
			if (isQuitScreen && inputManager.PressEsc)
				ExitScreen();
		}

		public override void Draw(float elapsedTime)
		{
			// The faded white also tints the logo.
			Color color = Helpers.fadeColor(Color.White, Transition);
			Assets.screenManager.drawmanager.DrawFade(color);

			Vector2 screenCenter = Helpers.GetScreenCenter();

			Vector2 logoOffset = new Vector2(0f, 0f);
			// The logo slides in from the left as Transition advances.
			logoOffset.X += Helpers.PopLerp(-400f, 50f, 0f, Transition);

			Assets.screenManager.drawmanager.Draw(Sprites.loading, screenCenter + new Vector2(-220f, -30f) +
				logoOffset, color, Helpers.Pulse(0.01f, 2f), 1.1f);

			Vector2 titleOffset = new Vector2(0f, 0f);
			titleOffset.Y += Helpers.PopLerp(-300f, 50f, 0f, Transition);

			Assets.screenManager.drawmanager.DrawString(Assets.Fonts.fette054,
				string.Format("Well done, {0}", Constants.profileData.name),
				screenCenter + new Vector2(0f, -325f) + new Vector2(0f, Helpers.Pulse(3f, 4f)) +
				titleOffset, new Color(140, 10, 10), 0f, TextAlign.CenterCenter, 1.5f);

			Assets.screenManager.drawmanager.DrawString(Assets.Fonts.accid036,
				"The Demo may be over... but Zed is still on the warpath!",
				screenCenter + new Vector2(0f, -285f) + new Vector2(0f, Helpers.Pulse(1f, 4f)) +
				titleOffset, new Color(128, 128, 128), 0f, TextAlign.CenterCenter, 1.2f);

			Vector2 featuresOffset = new Vector2(0f, 0f);
			// The feature header and blocks share this offset, so they slide in together from the
			// right.
			featuresOffset.X += Helpers.PopLerp(200f, -50f, 0f, Transition);
			if (!drawReviews)
			{
				Assets.screenManager.drawmanager.DrawString(Assets.Fonts.accid036, "What's in the full game?",
				screenCenter + new Vector2(-40f, -220f) + featuresOffset, Color.Black, 0f, TextAlign.leftTop, 1.2f);
			}

			if (currentDemoBlock >= demoBlocks.Length)
			{
				// On hover the label turns brighter red and grows to full size.
				Color color2 = moreButton.IsHovering ? Color.Red : new Color(140, 10, 10);
				float scale = ((!moreButton.IsHovering) ? 0.9f : 1f);

				// The label names the view that clicking will switch to.
				string txt = drawReviews ? "What's in the full game?" : "...what's the word?";

				Assets.screenManager.drawmanager.DrawString(Assets.Fonts.dustismoi027,
				txt,
				new Vector2(moreButton.PositionX, moreButton.PositionY), color2, 0f, TextAlign.CenterCenter, scale);
			}

			if (!drawReviews)
			{
				for (int i = 0; i < demoBlocks.Length; i++)
				{
					demoBlocks[i].Draw(featuresOffset);
				}
			}
			else
			{
				DrawReviews();
			}

			Vector2 footerOffset = new Vector2(0f, 0f);
			// Shared by the footer text and both buttons, so they rise in together.
			footerOffset.Y += Helpers.PopLerp(200f, -50f, 0f, Transition);

			Assets.screenManager.drawmanager.DrawString(Assets.Fonts.accid036,
				"Visit studio.example for more information",
				screenCenter + new Vector2(0f, 205f) + new Vector2(0f, Helpers.Pulse(2f, 4f)) +
				footerOffset, new Color(192, 192, 192), 0f, TextAlign.CenterCenter, 1.2f);

			Assets.screenManager.drawmanager.DrawString(Assets.Fonts.accid036,
				"Available on PC, Mac, and Linux. Unlock the full game today!",
				screenCenter + new Vector2(0f, 240f) + new Vector2(0f, Helpers.Pulse(4f, 4f)) +
				footerOffset, new Color(128, 128, 128), 0f, TextAlign.CenterCenter, 1.2f);

			for (int i = 0; i < buttons.Length; i++)
				buttons[i].Draw(footerOffset, 1f);
		}

		private void DrawReviews()
		{
			// Reviews stack downward from 40 px left of centre and 240 px above it.
			Vector2 pos = new Vector2(Constants.optionsData.VideoWidth / 2 - 40,
				Constants.optionsData.VideoHeight / 2 - 240);

			for (int i = 0; i < reviewBlocks.Length; i++)
			{
				reviewBlocks[i].Draw(pos);
				// Each review moves the next one down by its own height plus a 60 px gap.
				pos.Y += reviewBlocks[i].blockHeight;
				pos.Y += 60f;
			}
		}
	}
}
