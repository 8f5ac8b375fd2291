/*
 * The end-of-planning bar button, a ControlMode marked as Fortification. Its DrawBarButton
 * override does not call the base version, so it has none of the base dimming, skull, action
 * buttons or hover tip. Instead, while anyone hovers, it shows a box built from the missionTip
 * lines.
 */
using SFML.Window;
using SFML.Graphics;
using SFML.Audio;

namespace TalnoNo
{
	class DoneButton : ControlMode
	{
		private string[] missionTip;
		
		public DoneButton()
			: base()
		{
			name = Resources.doneName;
			buttonColor = Constants.DONECOLOR;
			modeType = ModeType.Fortification;
		}

		/// <summary>
		/// missionTip must be set through SetMissionTip before any hover, because its Length is
		/// read here.
		/// </summary>
		public override void DrawBarButton(float offset, int itemIndex)
		{
			Assets.screenManager.drawmanager.Draw(Sprites.menu.modeframe, new Vector2(PositionX, PositionY + offset),
				Color.White, 0, 1);

			Assets.screenManager.drawmanager.Draw(Sprites.menu.modebutton, new Vector2(PositionX, PositionY + offset),
				buttonColor, 0, 1);


			int buttonWidth = 96;
			int buttonHeight = 48;
			Assets.screenManager.drawmanager.Draw(Sprites.menu.buttonShadow, new Vector2(PositionX - buttonWidth / 2, PositionY + buttonHeight / 2 - 1 + offset),
				new SFML.Graphics.Color(0, 0, 0, 128), 0, 1, TextAlign.leftBottom, new Vector2(0, 0));

			Assets.screenManager.drawmanager.Draw(Sprites.menu.buttonHighlight, new Vector2(PositionX + buttonWidth / 2, PositionY - buttonHeight / 2 + 1 + offset),
				new SFML.Graphics.Color(255, 255, 255), 0, 1, TextAlign.RightTop, new Vector2(0, 0));

			if (IsHovering)
			{
				int width = 215;
				// Each line takes 16 pixels plus 16 of padding. For 3 lines, height is 64 and the
				// box top sits at PositionY - 99.
				int height = missionTip.Length * 16 + 16;
				// With width 215, the box's right edge lands at PositionX + 47.
				Vector2 startPosition = new Vector2(PositionX - width + 47, PositionY - height - 35);

				// The layers go glow shadow, then a 1-pixel white border, then the black fill.
				Assets.screenManager.drawmanager.Draw(Sprites.menu.glowRectangle,
					startPosition + new Vector2(-20, -15),Color.Black, 0, new Vector2(0, 0), 
					new Vector2(width + 40, height + 30));
				Assets.screenManager.drawmanager.Draw(Sprites.blank,
					startPosition + new Vector2(-1, -1), Color.White,
					0, new Vector2(0, 0), new Vector2(width + 2, height + 2));
				Assets.screenManager.drawmanager.Draw(Sprites.blank, startPosition, Color.Black, 0,
					new Vector2(0, 0), new Vector2(width, height));

				Assets.screenManager.drawmanager.DrawString(Assets.Fonts.share018, "[Enter]",
					startPosition + new Vector2(160, 3),
					new Color(128, 128, 128), 0, TextAlign.leftTop, 0.6f);
				
				for (int i = 0; i < missionTip.Length; i++)
				{
					// The first tip line is drawn in gold as a heading.
					Color c = (i <= 0) ? new Color(255, 200, 0) : new Color(224, 224, 224);
					
					Assets.screenManager.drawmanager.DrawString(Assets.Fonts.share018, missionTip[i],
						startPosition + new Vector2(10, 3),
						c, 0, TextAlign.leftTop, 0.6f);

					startPosition.Y += 16;
				}
			}
			DrawButtonIcon(offset);
		}

		public void SetMissionTip(string[] value) { missionTip = value; }

		public override void DrawButtonIcon(float offset)
		{
			Assets.screenManager.drawmanager.Draw(Sprites.doneLabel, new Vector2(PositionX, PositionY + offset),
				new Color(255,255,255,192), 0, 1);

		}
	}
}
