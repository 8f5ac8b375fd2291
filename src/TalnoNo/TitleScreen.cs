/*
 * Runs the main menu screen: it builds the menu, credit, social and demo-launch buttons, lays them
 * out, passes input to them and draws the animated title page. The constructor creates each button
 * with a click handler and calls PositionMenuItems. It then allocates the per-button jitter arrays
 * and runs the file and profile callbacks, which set the Continue button's state and the profile
 * label. Update re-rolls the title and button jitter every 0.1 seconds and loops grainTransition
 * from 0 to 1, which Draw uses to scroll the edge lines. Most click handlers push a new screen
 * onto the shared screen manager, and several are gated on demo mode.
 */
using System;
using SFML.Audio;
using SFML.Graphics;
using SFML.Window;


namespace TalnoNo
{
	class TitleScreen : Screen
	{
		/// <summary>
		/// Used both as a vertical layout offset in PositionMenuItems and as the green component of
		/// the background fill in Draw.
		/// </summary>
		const int CREASESIZE = 80;

		/// <summary>
		/// Must match profileManager's position in menuButtons, which is index 4;
		/// OnDoneProfileManager and PositionMenuItems reach the profile button only through this
		/// constant.
		/// </summary>
		const int PROFILEBUTTONINDEX = 4;
		
		/// <summary>
		/// The order is read by index elsewhere: 0 Continue, 1 New campaign, 2 Mods, 3 Extras, 4
		/// profile, 5 Unlock, and 6 onward form the small right-hand column.
		/// </summary>
		MenuButton[] menuButtons;
		
		Vector2 titleOffset;
		float titleAngle;
		/// <summary>
		/// Counts down in Update; when it reaches zero, the title and button jitter is re-rolled.
		/// </summary>
		float shakeTimer;
		
		/// <summary>
		/// Alpha of the jittered title copy, re-rolled between 64 and 128.
		/// </summary>
		int titleAlpha;
		
		/// <summary>
		/// Per-slot jitter, sized and indexed like menuButtons; social buttons reuse slots 0 and 1,
		/// and paxButton reuses slot 0.
		/// </summary>
		Vector2[] buttonOffset;
		Vector2[] buttonTextOffset;
		float[] buttonAngleOffset;
		
		/// <summary>
		/// Loops from 0 to 1 and drives the scrolling paper lines at the screen edges.
		/// </summary>
		float grainTransition;
		
		ScreenGrain screenGrain;
		
		MenuButton[] creditButtons;
		MenuButton[] socialButtons;
		
		SocialManager socialManager;
		MenuButton paxButton;
		
		public TitleScreen()
		{
			screenGrain = new ScreenGrain();
			
			titleOffset = new Vector2(0, 0);

			transitionOnTime = 0.3f;
			transitionOffTime = 0.2f;
			
			// Credit buttons are placed here and again at the same coordinates in
			// PositionMenuItems.
			MenuButton volcanics = new MenuButton(Constants.optionsData.VideoWidth / 2 + 162, Constants.optionsData.VideoHeight - 99, 120, 20, OnClickVolcanics);
			volcanics.SetTooltip("Now on iTunes! Click", "here to visit the site!");
			
			MenuButton benny = new MenuButton(Constants.optionsData.VideoWidth / 2 + 320, Constants.optionsData.VideoHeight - 99, 140, 20, OnClickBenny);
			benny.SetTooltip(Resources.BennySite, "Click here to visit the site!");
			
			MenuButton blendogames = new MenuButton(Constants.optionsData.VideoWidth / 2 - 266, Constants.optionsData.VideoHeight - 117, 123, 20, OnClickTeltavel);
			blendogames.SetTooltip("blendogames.example", "Click here to visit us!");
			
			creditButtons = new MenuButton[] { volcanics, benny, blendogames };
			
			// It is drawn through DrawButtons with slot 0, so it shares Continue's jitter. It
			// stays hidden unless IsPaxDemo is set, because DrawButtons skips inactive buttons.
			paxButton = new MenuButton(0, 0, 500, 48, OnClickPAX);
			// GetLoadingText supplies the middle part, which gives "Play Demo Mode Demo" when the
			// text file is missing or empty.
			paxButton.name = "Play " + GetLoadingText() + " Demo";
			paxButton.playClickSound = true;
			if (!Constants.optionsData.IsPaxDemo)
				paxButton.active = false;
			
			MenuButton loadGame = new MenuButton(0, 0, 300, 48, OnClickLoadGame);
			loadGame.name = "Continue campaign";
			
			MenuButton newGame = new MenuButton(0, 0, 300, 48, OnClickNewGame);
			newGame.name = "New campaign";

			MenuButton mods = new MenuButton(0, 0, 300, 48, OnClickMods);
			mods.name = "Mods";
			
			MenuButton extras = new MenuButton(0, 0, 300, 48, OnClickExtras);
			extras.name = "Extras";
			
			// Its label is set by OnDoneProfileManager at the end of the constructor.
			MenuButton profileManager = new MenuButton(0, 0, 460, 48, OnClickProfile);
			MenuButton fullGameButton = new MenuButton(0, 0, 420, 48, OnBuyGame);
			fullGameButton.name = "Unlock Full Game";
			// Shown only in demo builds, because inactive buttons are not drawn.
			if (!Helpers.isDemo)
				fullGameButton.active = false;
			
			MenuButton fileManager = new MenuButton(0, 0, 170, 32, OnClickFileManager);
			fileManager.name = "File manager";
			
			MenuButton options = new MenuButton(0, 0, 170, 32, OnClickOptions);
			options.name = "Options";
			
			MenuButton bugreport = new MenuButton(0, 0, 170, 32, OnClickBugReport);
			bugreport.name = "Report-a-bug";
			
			MenuButton credits = new MenuButton(0, 0, 170, 32, OnClickCredits);
			credits.name = "Credits";
			
			MenuButton quit = new MenuButton(0, 0, 170, 32, OnClickQuit);
			quit.name = "Quit";
			
			// Social buttons
			MenuButton newsletter1 = new MenuButton(0, 0, 220, 32, OnClickNewsletter);
			newsletter1.name = "Join us";
			newsletter1.playClickSound = true;
			
			MenuButton moreGames = new MenuButton(0, 0, 220, 32, OnClickMoregames);
			moreGames.name = "More games";
			moreGames.playClickSound = true;
			
			socialButtons = new MenuButton[] { newsletter1, moreGames };
			
			menuButtons = new MenuButton[]
			{
				loadGame,
				newGame,
				mods,
				extras,
				profileManager,
				fullGameButton,
				options,
				fileManager,
				bugreport,
				credits,
				quit
			};
			
			for (int i = 0; i < menuButtons.Length; ++i)
				menuButtons[i].playClickSound = true;
			
			// Must exist before PositionMenuItems runs, because that method calls
			// socialManager.PositionItems.
			socialManager = new SocialManager();
						
			// position the menu items once
			PositionMenuItems();
			
			// erase the buttonOffset
			buttonOffset = new Vector2[menuButtons.Length];
			// PositionMenuItems ran before this allocation, and it does not read these arrays.
			buttonTextOffset = new Vector2[menuButtons.Length];
			// Tilt stays at zero until the first shake roll in Update.
			buttonAngleOffset = new float[menuButtons.Length];
			
			for (int i = 0; i < buttonOffset.Length; ++i)
			{
				buttonOffset[i] = new Vector2(0, 0);
				buttonTextOffset[i] = new Vector2(0, 0);
			}
			
			// init callbacks once
			OnDoneFileManager(null, null);
			// Sets the profile label and, through OnDoneFileManager, whether Continue is active;
			// both index into menuButtons, so they can only run after the array is built.
			OnDoneProfileManager(null, null);
			
		}
		
		/// <summary>
		/// Reads content/demoload.txt and falls back to "Demo Mode" when the file is missing or
		/// empty; otherwise the contents are used as read.
		/// </summary>
		string GetLoadingText()
		{
			string demopath = Helpers.ContentPath("content", "demoload.txt");
			
			if (!System.IO.File.Exists(demopath))
				return "Demo Mode";
			
			string result = Helpers.io.GetFileContents(demopath);
						
			if (string.IsNullOrEmpty(result))
				return "Demo Mode";
			
			return result;
		}
		
		/// <summary>
		/// Calls KillAllScreens before adding the loading screen, so the menu is not left
		/// underneath it.
		/// </summary>
		void OnClickPAX(object sender, EventArgs e)
		{
			// clean out menu
			this.ScreenManager.KillAllScreens();
			Assets.screenManager.AddScreen(new PAXLoading());
		}
		
		void OnClickTeltavel(object sender, EventArgs e)
		{
			// When OpenBrowser reports failure, a popup shows the address instead; the next two
			// handlers follow the same pattern.
			if (!Helpers.OpenBrowser(Resources.TeltavelSite))
				Assets.screenManager.AddScreen(new Popup(Resources.TeltavelSite, "Visit us at " + Resources.TeltavelSite));
			
		}
		
		void OnClickBenny(object sender, EventArgs e)
		{
			if (!Helpers.OpenBrowser(Resources.BennySite))
				Assets.screenManager.AddScreen(new Popup(Resources.BennySite, "Visit us at " + Resources.BennySite));
		}
		
		void OnClickVolcanics(object sender, EventArgs e)
		{
			if (!Helpers.OpenBrowser(Resources.VolcanicsSite))
				Assets.screenManager.AddScreen(new Popup(Resources.VolcanicsSite, "Visit us at " + Resources.VolcanicsSite));
		}
		
		/// <summary>
		/// Continue (menuButtons[0]) is active only when the current profile has at least one
		/// campaign path, and a null array counts as none. This runs as the FileManager's
		/// completion callback and also during construction.
		/// </summary>
		void OnDoneFileManager(object sender, EventArgs e)
		{
			string [] campaignPaths = StorageManager.GetCampaignArray(Constants.profileData.name);
			
			if (campaignPaths == null || campaignPaths.Length <= 0)
				menuButtons[0].active = false;
			else
				menuButtons[0].active = true;
		}
		
		void OnDoneProfileManager(object sender, EventArgs e)
		{
			// Refreshes the label and then the Continue state, since a different profile can have
			// a different set of campaigns.
			menuButtons[PROFILEBUTTONINDEX].name = string.Format("Profile: {0}", Constants.profileData.name);
			OnDoneFileManager(null, null);
		}
						
		public override void PositionMenuItems()
		{
			// Worked example, if GetScreenCenter gives (640, 360): p is (640, 424), so Continue
			// sits at y 354, New at 414, Mods at 504, Extras at 564 and Unlock at 294.
			Point p = new Point((int)Helpers.GetScreenCenter().X,
			                    (int)Helpers.GetScreenCenter().Y + 64);
			
			menuButtons[0].SetPosition(p.X, p.Y - 70);
			
			menuButtons[1].SetPosition(p.X, p.Y - 10);
			
			menuButtons[2].SetPosition(p.X, p.Y + CREASESIZE);
			menuButtons[3].SetPosition(p.X, p.Y + 140);
			
			menuButtons[PROFILEBUTTONINDEX].SetPosition(Constants.optionsData.VideoWidth - 250,
			                                            50);
			
			// fullgame
			menuButtons[5].SetPosition(p.X, p.Y - 130);
			
			// start aligning some smaller buttons to the right
			p.X = Constants.optionsData.VideoWidth - 130;
			// The right-hand column starts 80 above p.Y: with p.Y at 424, index 6 sits at 344,
			// then each next button is 40 lower at 384, 424, 464 and 504.
			p.Y -= CREASESIZE;
			
			for (int i = 6; i < menuButtons.Length; ++i)
			{
				menuButtons[i].SetPosition(p.X, p.Y);
				p.Y += 40;
			}
			
			for (int i = 0; i < socialButtons.Length; ++i)
			{
				// Social buttons stack 40 apart at x 180, starting 100 below the centre.
				socialButtons[i].SetPosition(180, (int)Helpers.GetScreenCenter().Y + 100 + i * 40);
			}
			
			socialManager.PositionItems();
			
			creditButtons[0].SetPosition(Constants.optionsData.VideoWidth / 2 + 162, Constants.optionsData.VideoHeight - 99);
			creditButtons[1].SetPosition(Constants.optionsData.VideoWidth / 2 + 320, Constants.optionsData.VideoHeight - 99);
			creditButtons[2].SetPosition(Constants.optionsData.VideoWidth / 2 - 266, Constants.optionsData.VideoHeight - 117);
			
			paxButton.SetPosition((int)Helpers.GetScreenCenter().X, (int)Helpers.GetScreenCenter().Y - 268);
		}
		
		void OnClickMods(object sender, EventArgs e)
		{
			// In demo builds Mods is refused with a chime and a yes/no popup whose yes path calls
			// OnBuyGame; the return keeps the mod manager from opening.
			if (Helpers.isDemo)
			{
				Assets.screenManager.audiomanager.PlaySound("chime");
				
				YesNoPopup yes = new YesNoPopup("LOCKED IN DEMO",
				                                "Unlock the full game to access mods.\n\nDo you want to unlock the full game?",
				                                OnNoBuy,
				                                OnBuyGame);

				Assets.screenManager.AddScreen(yes);
				
				return;
			}
			
			// mod loader
			Assets.screenManager.AddScreen( new ModManager() );
		}
		
		void OnNoBuy( object sender, EventArgs e )
		{
		    Assets.screenManager.audiomanager.PlaySound("aww");
		}
    
		void OnBuyGame( object sender, EventArgs e )
		{
			Helpers.OnBuyGame();
		}
    
		void OnClickExtras(object sender, EventArgs e)
		{
			// Same demo gate as OnClickMods, with the message changed for Extras.
			if (Helpers.isDemo)
			{
				Assets.screenManager.audiomanager.PlaySound("chime");
				
				YesNoPopup yes = new YesNoPopup("LOCKED IN DEMO",
				                                "Unlock the full game to access Extras.\n\nDo you want to unlock the full game?",
				                                OnNoBuy,
				                                OnBuyGame);

				Assets.screenManager.AddScreen(yes);
				
				return;
			}
			
			Assets.screenManager.AddScreen( new ExtrasScreen());
		}
		
		void OnClickCredits(object sender, EventArgs e)
		{
			Assets.screenManager.AddScreen(new Credits());
		}

		void OnClickProfile(object sender, EventArgs e)
		{
			Assets.screenManager.AddScreen(new ProfileManager(OnDoneProfileManager));
		}
		
		void OnClickFileManager(object sender, EventArgs e)
		{
			Assets.screenManager.AddScreen(new FileManager(OnDoneFileManager));
		}
		
		void OnClickNewGame(object sender, EventArgs e)
		{
			Assets.screenManager.AddScreen(new CampaignSelector());
		}
		
		void OnClickLoadGame(object sender, EventArgs e)
		{
			// LoadCampaignData only checks that the newest save loads; a null result plays an
			// error sound, shows a popup and returns before ContinueCampaign is reached.
			string campaignPath = StorageManager.LoadLatestCampaignData(Constants.profileData.name);
			CampaignData data = StorageManager.LoadCampaignData(campaignPath);

			if (data == null)
			{
			    Assets.screenManager.audiomanager.PlaySound("clickerror");
			    
			    Assets.screenManager.AddScreen(new Popup("NO GAMES FOUND", "Couldn't find any valid save games. Start a new campaign!"));
			    return;
			}
			
			
			StorageManager.ContinueCampaign(campaignPath);
		}
		
		void OnClickOptions(object sender, EventArgs e)
		{
			Assets.screenManager.AddScreen(new OptionsMenu());
		}
		
		void OnClickNewsletter(object sender, EventArgs e)
		{
			Assets.screenManager.AddScreen(new NewsletterScreen());
		}
		
		void OnClickMoregames(object sender, EventArgs e)
		{
			Assets.screenManager.AddScreen(new MoreGamesScreen());
		}
		
		void OnClickBugReport(object sender, EventArgs e)
		{
			Assets.screenManager.AddScreen(new ReportaBug());
		}
		
		void OnClickQuit(object sender, EventArgs e)
		{
			// Demo builds show the DemoSplash screen instead of closing; full builds close through
			// the screen manager's OnClosed handler.
			if (Helpers.isDemo)
			{
				// show ads of drama
				Assets.screenManager.AddScreen(new DemoSplash(false));
			}
			else
			{
				Assets.screenManager.OnClosed(null, null);
			}
		}
		
		public override void Initialize()
		{
			// turn music back on
			ScreenManager.audiomanager.PlayMusic(MusicTypes.titlepage);
		}
		
		public override void UpdateInput(float elapsedTime, InputManager inputManager)
		{
			// Every button, active or not, is given the input here; inactive ones are skipped only
			// when drawing.
			for (int i = 0; i < socialButtons.Length; ++i)
				socialButtons[i].UpdateInput(elapsedTime, inputManager);
			
			for (int i = 0; i < menuButtons.Length; ++i)
				menuButtons[i].UpdateInput(elapsedTime, inputManager);
			
			paxButton.UpdateInput(elapsedTime, inputManager);
			
			bool hovering = false;
			// The loop does not break early, so each credit button still gets its input update;
			// the cursor becomes a finger if any one of them is hovered.
			for (int i = 0; i < creditButtons.Length; ++i)
			{
				creditButtons[i].UpdateInput(elapsedTime, inputManager);
				
				if (creditButtons[i].IsHovering)
					hovering = true;
			}
			
			if (hovering)
				Assets.screenManager.ChangeCursor(ScreenManager.MouseCursor.finger);
			else
				Assets.screenManager.ChangeCursor(ScreenManager.MouseCursor.normal);
			
			socialManager.UpdateInput(elapsedTime, inputManager);
		}

		public override void Update(float elapsedTime)
		{
			base.Update(elapsedTime);
			
			screenGrain.Update(elapsedTime);
			
			// grainTransition advances through Helpers.Transition with 0.5 and resets to 0 on
			// reaching 1, so the edge lines scroll in a repeating cycle.
			grainTransition = Helpers.Transition(elapsedTime, grainTransition, 0.5f);
			if (grainTransition >= 1)
				grainTransition = 0;
			
			shakeTimer -= elapsedTime;
			if (shakeTimer <= 0)
			{
				// Every 0.1 seconds the title gets a new offset (up to ±4 on x and ±8 on y), a
				// tilt of up to ±0.02 rad and an alpha of 64 to 128. Each menu slot also gets ±1
				// pixel box and text offsets and up to ±0.01 rad of tilt.
				shakeTimer = 0.1f;
				
				titleOffset = new Vector2(0, 0);
				titleOffset.X = Helpers.RandFloat(-4, 4);
				titleOffset.Y = Helpers.RandFloat(-8, 8);
				
				titleAngle = Helpers.RandFloat(-0.02f, 0.02f);
				
				titleAlpha = Helpers.RandInt(64, 128);
				
				for (int i = 0; i < buttonOffset.Length; ++i)
				{
					buttonAngleOffset[i] = Helpers.RandFloat(-0.01f, 0.01f);
					buttonOffset[i] = new Vector2(Helpers.RandFloat(-1, 1),
					                              Helpers.RandFloat(-1, 1));
					
					buttonTextOffset[i] = new Vector2(Helpers.RandFloat(-1, 1),
				                                  	  Helpers.RandFloat(-1, 1));
				}
			}
		}

		public override void Draw(float elapsedTime)
		{
			if (Transition < 1)
			{
				Color fadeOut = Helpers.Lerp(Color.White, new Color(255, 255, 255, 0), Transition);
				this.ScreenManager.drawmanager.DrawFade(fadeOut);
			}
			
			// Solid background fill; its green value is CREASESIZE, which is 80.
			this.ScreenManager.drawmanager.DrawFade(new Color(170, CREASESIZE, 0));
			
			Vector2 p = Helpers.GetScreenCenter();
			Vector2 startpos = new Vector2(p.X, p.Y);
			
			// Demo builds raise the title block 60 pixels further, to make room for the "Demo"
			// label drawn 50 below startpos.
			if (Helpers.isDemo)
				startpos.Y -= 180;
			else
				startpos.Y -= 120;
			
			
			// draw the bar on the top
			int barheight = 150;
			// A 150-pixel black band across the full width, centred on startpos.Y.
			this.ScreenManager.drawmanager.Draw(Sprites.blank, new Vector2(0, startpos.Y - barheight / 2), Color.Black, 0, new Vector2(0, 0), new Vector2(Constants.optionsData.VideoWidth, barheight));

			if (Constants.loadedModName != null)
			{
				// Drawn twice: a half-alpha black copy offset by (2, 2) as a shadow, then the
				// coloured text, both jittered by slot 0.
				Assets.screenManager.drawmanager.DrawString(Assets.Fonts.accid063, Constants.loadedModName, new Vector2(startpos.X, startpos.Y - 115) + buttonOffset[0] + new Vector2(2, 2), new Color(0, 0, 0, 128), buttonAngleOffset[0], TextAlign.CenterCenter, 1.8f);
				Assets.screenManager.drawmanager.DrawString(Assets.Fonts.accid063, Constants.loadedModName, new Vector2(startpos.X, startpos.Y - 115) + buttonOffset[0], Constants.UICOLOR, buttonAngleOffset[0], TextAlign.CenterCenter, 1.8f);


				Assets.screenManager.drawmanager.DrawString(Assets.Fonts.din018, "LOADED MOD:", new Vector2(startpos.X, startpos.Y - 140) + buttonOffset[0], new Color(250, 160, 80), buttonAngleOffset[0], TextAlign.CenterCenter, 0.6f);
			}
			
			Assets.screenManager.drawmanager.DrawString(Assets.Fonts.din018, "TELTAVEL GAMES PRESENTS", startpos + new Vector2(0 + titleOffset.X / 2, -65 + titleOffset.Y / 4), new Color(255, 255, 128, 255), titleAngle, TextAlign.CenterCenter, 0.65f);
			
			
			// The first copy carries the shaking offset, tilt and random alpha; the steady white
			// copy drawn on top leaves that jitter visible only as a ghost around the letters.
			Assets.screenManager.drawmanager.DrawString(Assets.Fonts.accid099, "ATOM ZOMBIE SMASHER", startpos + new Vector2(0, -20) + titleOffset, new Color(255, 255, 255, (byte)titleAlpha), titleAngle, TextAlign.CenterCenter, 4);
			Assets.screenManager.drawmanager.DrawString(Assets.Fonts.accid099, "ATOM ZOMBIE SMASHER", startpos + new Vector2(0, -20), Color.White, 0, TextAlign.CenterCenter, 4);
			
			if (Helpers.isDemo)
			{
				this.ScreenManager.drawmanager.DrawStringOutline(Assets.Fonts.accid063, "Demo", startpos + new Vector2(0, 50), Constants.UICOLOR, Color.Black, Helpers.Pulse(0.1f, 2), TextAlign.CenterCenter, 1.8f);
			}

			// Lines are drawn 18 pixels apart, starting at VideoHeight - 120; the empty line
			// leaves a blank gap.
			DrawBottomText(new string[] 
			               {
				"TELTAVEL GAMES presents ATOM ZOMBIE SMASHER a HIGH FIDELITY TACTICAL SIMULATION",
				"PROGRAMME featuring SUPER VIDEO GRAPHIC ARRAYS and music by THE VOLCANICS and DALE MORROW",
				string.Empty,
				"OFFICIAL TRAINING SOFTWARE of NUEVOS AIRES ORBITAL COMMAND  Contract provided by NUEVO AIRES DEPARTMENT",
				"OF RETRIBUTION   Made with SFML LIBRARIES and MONO LIBRARIES   Copyright 2011 Teltavel Games"
			               }, new Vector2(p.X, Constants.optionsData.VideoHeight - 120));
			
			string version = string.Format("v{0}", Resources.version);
			Assets.screenManager.drawmanager.DrawString(Assets.Fonts.share018, version, new Vector2(50, Constants.optionsData.VideoHeight - 39), new Color(255, 255, 255, 192), 0, TextAlign.leftBottom, 0.6f);
			
			
			int height = Constants.optionsData.VideoHeight;
			
			// Four edge lines are rotated by about ±90 degrees (1.57 rad) and stretched to the
			// screen height. Each pair is one screen height apart and moves one height per cycle,
			// so when grainTransition wraps to 0 the second line takes the first's place. With
			// height 720 and grainTransition 0.5, the left lines sit at y 360 and 1080.
			this.ScreenManager.drawmanager.Draw(Sprites.paper.line1, new Vector2(0, Helpers.Lerp(height, 0, grainTransition)), Color.Black, 1.57f, new Vector2(0, 0), new Vector2(Constants.optionsData.VideoHeight, 80));
			this.ScreenManager.drawmanager.Draw(Sprites.paper.line1, new Vector2(0, Helpers.Lerp(height * 2, height, grainTransition)), Color.Black, 1.57f, new Vector2(0, 0), new Vector2(Constants.optionsData.VideoHeight, 80));
			
			// The right-edge pair uses the opposite rotation and moves from 0 to -height and from
			// height to 0.
			this.ScreenManager.drawmanager.Draw(Sprites.paper.line1, new Vector2(Constants.optionsData.VideoWidth, Helpers.Lerp(0, -height, grainTransition)), Color.Black, -1.57f, new Vector2(0, 0), new Vector2(Constants.optionsData.VideoHeight, 80));
			this.ScreenManager.drawmanager.Draw(Sprites.paper.line1, new Vector2(Constants.optionsData.VideoWidth, Helpers.Lerp(height, 0, grainTransition)), Color.Black, -1.57f, new Vector2(0, 0), new Vector2(Constants.optionsData.VideoHeight, 80));
			
			// add vignette
			Color col = Helpers.Lerp(new Color(0, 0, 0, 192), new Color(0, 0, 0, 64), (0.5f + Helpers.Pulse(0.49f, 8.0f)));
			// Alpha swings between the 192 and 64 ends as Pulse moves the factor around 0.5. The
			// sprite is drawn 16 pixels above the screen and 32 pixels taller so it covers both
			// edges.
			this.ScreenManager.drawmanager.Draw(Sprites.vignette, new Vector2(0, -16), col, 0, new Vector2(0, 0), new Vector2(Constants.optionsData.VideoWidth, Constants.optionsData.VideoHeight + 32));
			
			// The grain sits over the background and vignette but under the buttons.
			screenGrain.Draw();
			
			for (int i = 0; i < menuButtons.Length; ++i)
				DrawButtons(i);
			
			// Uses jitter slot 0, shared with Continue; it is skipped while inactive.
			DrawButtons(0, paxButton);
			
			for (int i = 0; i < socialButtons.Length; ++i)
				DrawSocialButtons(i);
			
			socialManager.Draw(elapsedTime);
			
			if (Transition < 1)
			{
				// Repeated after the buttons so they fade in with the rest: Transition 0 gives
				// opaque white, and 0.5 gives roughly half alpha.
				Color fadeOut = Helpers.Lerp(Color.White, new Color(255, 255, 255, 0), Transition);
				Assets.screenManager.drawmanager.DrawFade(fadeOut);
			}
			
			// Drawn after the fade, so the hover highlight and tooltips are not dimmed by it.
			for (int i = 0; i < creditButtons.Length; ++i)
			{
				if (creditButtons[i].IsHovering)
				{
					int height2 = creditButtons[i].Height;
					int width = creditButtons[i].Width;
					
					// The highlight alpha pulses around 80 through Pulse(48, 12) and covers the
					// button's bounds in amber.
					float highlightAlpha = 80 + Helpers.Pulse(48, 12);
					
					// draw highlight
					Assets.screenManager.drawmanager.Draw(Sprites.blank, new Vector2(creditButtons[i].PositionX - width / 2,
				                                                creditButtons[i].PositionY - height2 / 2),
				                                       new Color(255, 190, 0, (byte)highlightAlpha),
				                                       0, new Vector2(0, 0), new Vector2(width, height2));
				}
				
				// Called for every credit button; whether a tooltip appears is left to
				// DrawTooltip.
				creditButtons[i].DrawTooltip();
			}
		}
		
		/// <summary>
		/// Draws a social button at scale 1.0, or 1.2 when hovered, with amber text that turns
		/// white on hover. It reads the jitter arrays at the social index, so social buttons 0 and
		/// 1 share jitter with Continue and New campaign.
		/// </summary>
		void DrawSocialButtons(int index)
		{
			if (!socialButtons[index].active)
				return;
			
			float socialScale = 1.0f;
			socialScale += socialButtons[index].IsHovering ? 0.2f : 0;
		
			Color textColor = socialButtons[index].IsHovering ? Color.White : new Color(255, 192, 0);
		
			Color color = new Color(0, 0, 0, 64);
			color = socialButtons[index].IsHovering ? new Color(255, 120, 0) : color;
				
			Assets.screenManager.drawmanager.Draw(Sprites.blank, new Vector2(socialButtons[index].PositionX - socialButtons[index].Width / 2,
				                                                                               socialButtons[index].PositionY - socialButtons[index].Height / 2) + buttonOffset[index], color, buttonAngleOffset[index], new Vector2(0, 0),
			                                   new Vector2(socialButtons[index].Width, socialButtons[index].Height));
			
			Assets.screenManager.drawmanager.DrawString(Assets.Fonts.accid036, socialButtons[index].name,
				new Vector2((float)socialButtons[index].PositionX, (float)socialButtons[index].PositionY - 6) + buttonTextOffset[index],
				textColor, 0, TextAlign.CenterCenter, socialScale);
		}
		
		void DrawButtons(int index)
		{
			DrawButtons(index, menuButtons[index]);
		}

		void DrawButtons(int index, MenuButton button)
		{
			if (!button.active)
				return;
			
			// A width of 256 splits the large buttons (300 to 500 wide) from the 170-wide ones.
			// Large buttons get scale 1.3, a black box and white text; small ones get 0.9, a faint
			// box and text at alpha 160. Hover adds 0.3 and an orange box, so a hovered Options
			// button draws at 1.2.
			float scale = button.Width >= 256 ? 1.3f : 0.9f;
			scale += button.IsHovering ? 0.3f : 0;
		
			Color textColor = button.Width >= 256 ? Color.White : new Color(255, 255, 255, 160);
			textColor = button.IsHovering ? Color.White : textColor;
		
			Color color = button.Width >= 256 ? Color.Black : new Color(0, 0, 0, 64);
			color = button.IsHovering ? new Color(255, 120, 0) : color;
				
			Assets.screenManager.drawmanager.Draw(Sprites.blank, new Vector2(button.PositionX - button.Width / 2,
				                                                                               button.PositionY - button.Height / 2) + buttonOffset[index], color, buttonAngleOffset[index], new Vector2(0, 0),
			                                   new Vector2(button.Width, button.Height));
			
			// The text is lifted 6 pixels above the button's centre and jittered separately from
			// the box.
			Assets.screenManager.drawmanager.DrawString(Assets.Fonts.accid036, button.name,
				new Vector2((float)button.PositionX, (float)button.PositionY - 6) + buttonTextOffset[index],
				textColor, 0, TextAlign.CenterCenter, scale);
		}
		
		/// <summary>
		/// Draws each line centred and 18 pixels below the previous one.
		/// </summary>
		void DrawBottomText(string [] lines, Vector2 startPos)
		{
			for (int i = 0; i < lines.Length; ++i)
			{
				Assets.screenManager.drawmanager.DrawString(Assets.Fonts.share018, lines[i], startPos, new Color(255, 255, 255, 192), 0, TextAlign.CenterCenter, 0.6f);

				startPos.Y += 18;
			}
		}
	}
}
