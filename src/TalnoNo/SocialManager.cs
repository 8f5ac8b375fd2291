/*
 * Builds, places, updates and draws a row of icon buttons that open web pages, each button
 * carrying its page in parameterStr1. When Constants.doSocial is off, the constructor leaves an
 * empty array, so positioning, input and drawing all loop zero times. A click plays a sound and
 * hands the page to Helpers.OpenBrowser. Hovering shows the button's name and page above the row.
 */
using System;
using SFML.Graphics;
using SFML.Window;


namespace TalnoNo
{
	/// <summary>
	/// The title screen's social-site icons. Turned off by the -social 0 command line (Constants.doSocial).
	/// </summary>
	class SocialManager
	{
		const int ICONSPACING = 56;
		const float ICONSCALE = 0.75f;
		
		MenuButton[] socialButtons;
		
		public SocialManager()
		{
			if (!Constants.doSocial)
			{
				socialButtons = new MenuButton[0];
				return;
			}
			
			MenuButton teltavelButton = new MenuButton(0, 0, 48, 48, OnClickSocial);
			teltavelButton.playClickSound = true;
			teltavelButton.name = "Pinewick Studio";
			teltavelButton.parameterStr1 = "http://pinewick.example";
			
			MenuButton facebookButton = new MenuButton(0, 0, 48, 48, OnClickSocial);
			facebookButton.playClickSound = true;
			facebookButton.name = "Facebook";
			facebookButton.parameterStr1 = "http://facebook.com/pinewickstudio";
			
			MenuButton twitterButton = new MenuButton(0, 0, 48, 48, OnClickSocial);
			twitterButton.playClickSound = true;
			twitterButton.name = "Twitter";
			twitterButton.parameterStr1 = "http://twitter.com/PinewickStudio";
			
			MenuButton youtubeButton = new MenuButton(0, 0, 48, 48, OnClickSocial);
			youtubeButton.playClickSound = true;
			youtubeButton.name = "YouTube";
			youtubeButton.parameterStr1 = "http://youtube.com/user/PinewickStudio";
			
			// Order matters here: DrawSocialButton picks each icon by array index 0 to 3, not by
			// name.
			socialButtons = new MenuButton[] { teltavelButton, facebookButton, twitterButton, youtubeButton };
		}
		
		/// <summary>
		/// A row under the title screen's "Join us" and "More games" buttons.
		/// </summary>
		public void PositionItems()
		{
			// Centers the row on x = 180. With four buttons x starts at 180 - (3*56)/2 = 96,
			// giving 96, 152, 208 and 264, so the outer pair sits 84 either side of 180.
			int x = 180 - (socialButtons.Length - 1) * ICONSPACING / 2;
			int y = (int)Helpers.GetScreenCenter().Y + 210;
			
			for (int i = 0; i < socialButtons.Length; ++i)
			{
				socialButtons[i].SetPosition(x, y);
				x += ICONSPACING;
			}
		}
		
		void OnClickSocial(object sender, EventArgs e)
		{
			string url = ((MenuButton)sender).parameterStr1;
			// An empty page returns before the sound, so nothing plays.
			if (string.IsNullOrEmpty(url))
				return;
			
			Assets.screenManager.audiomanager.PlaySound("cheering");
			Helpers.OpenBrowser(url, true);
		}
		
		public void UpdateInput(float elapsedTime, InputManager inputManager)
		{
			for (int i = 0; i < socialButtons.Length; ++i)
				socialButtons[i].UpdateInput(elapsedTime, inputManager);
		}
		
		public void Draw(float elapsedTime)
		{
			for (int i = 0; i < socialButtons.Length; ++i)
				DrawSocialButton(socialButtons[i], i);
		}
		
		void DrawSocialButton(MenuButton button, int index)
		{
			SpriteData sprite;
			// Any index past 2 falls through to the last icon.
			if (index == 0)
				sprite = Sprites.social.teltavel;
			else if (index == 1)
				sprite = Sprites.social.facebook;
			else if (index == 2)
				sprite = Sprites.social.twitter;
			else
				sprite = Sprites.social.youtube;
			
			// Icon scale is ICONSCALE times the hover factor that PopLerp takes from
			// HoverTransition.
			float scale = ICONSCALE * Helpers.PopLerp(1, 1.3f, 1.25f, button.HoverTransition);
			Assets.screenManager.drawmanager.Draw(sprite, new Vector2(button.PositionX, button.PositionY), Color.White, 0, scale);
			
			if (button.IsHovering)
			{
				// Hover text is centered on the same x = 180 as the row, 38 pixels above it.
				Assets.screenManager.drawmanager.DrawString(Assets.Fonts.share018, button.name + "  " + button.parameterStr1,
				                                            new Vector2(180, button.PositionY - 38), new Color(255, 255, 255, 192), 0,
				                                            TextAlign.CenterCenter, 0.6f);
			}
		}
	}
}
