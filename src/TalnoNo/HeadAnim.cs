/*
 * Plays a short banner animation. Two pilot portraits slide in from the bottom corners while a
 * large caption rises and overshoots. The banner holds, then the motion plays backwards until it
 * disappears. StartAnim resets both timers and begins activating; Update moves through activating,
 * idle and deactivating; Draw places everything from headTransition. Kill hides the banner at
 * once.
 */
using System.Drawing.Text;
using System.Windows.Forms;

using SFML.Graphics;
using TeltavelGameSDK;
using SFML.Window;

namespace TalnoNo
{
	enum HeadAnimState
	{
		dormant,
		activating,
		idle,
		deactivating,
	}

	public class HeadAnim
	{
		const float ACTIVATETIME = 0.4f;
		const float IDLETIME = 0.6f;
		const float DEACTIVATETIME = 0.3f;

		//DATASTORE
		HeadAnimState headanimState;
		
		string displayText;
		
		/// <summary>
		/// Timer for the current state only, reset to 0 at each change; headTransition alone drives
		/// the drawing.
		/// </summary>
		float stateTransition;
		float headTransition;

		//CONSTRUCTORS
		public HeadAnim()
        {
        }
		
		//PUBLIC METHODS
		public void Kill()
        {
			headanimState = HeadAnimState.dormant;
		}

		public void StartAnim(string txt)
        {
			stateTransition = 0.0f;
			headTransition = 0.0f;

			headanimState = HeadAnimState.activating;
			displayText = txt;
        }

		public void Update(float elapsedTime)
        {
			if (headanimState == HeadAnimState.dormant)
				return;

			// The state checks are separate ifs, so a state that finishes in this call starts the
			// next one within the same update.
			if (headanimState == HeadAnimState.activating)
            {
				headTransition = Helpers.Transition(elapsedTime, headTransition, ACTIVATETIME);
				stateTransition = Helpers.Transition(elapsedTime, stateTransition, ACTIVATETIME);

				if (stateTransition >= 1.0f)
                {
					stateTransition = 0.0f;
					headanimState = HeadAnimState.idle;
                }
            }

			if (headanimState == HeadAnimState.idle)
            {
				stateTransition = Helpers.Transition(elapsedTime, stateTransition, IDLETIME);

				if (stateTransition >= 1.0)
                {
					stateTransition = 0.0f;
					headanimState = HeadAnimState.deactivating;
                }
            }

			if (headanimState == HeadAnimState.deactivating)
			{
				//Time reversal
				headTransition = Helpers.Transition(elapsedTime, headTransition, -DEACTIVATETIME);

				stateTransition = Helpers.Transition(elapsedTime, stateTransition, DEACTIVATETIME);

				if (stateTransition >= 1.0f)
				{
					stateTransition = 0.0f;
					headanimState = HeadAnimState.dormant;
				}
			}
		}

		public void Draw()
        {
			if (headanimState == HeadAnimState.dormant)
				return;

			//Draw two faces from left and right, zooming in and out
			float headscale = Helpers.PopLerp(0.5f, 1.3f, 1.0f, headTransition);

			//Left side head
			SFML.Graphics.Vector2 leftpos = new SFML.Graphics.Vector2(0, Constants.optionsData.VideoHeight);
			// Pop curves run start, overshoot, end. The left head moves from -384 past 0 and rests
			// at -16, while the scale goes 0.5, 1.3, then 1.0.
			leftpos.X = Helpers.PopLerp(-384, 0, -16, headTransition);
			Assets.screenManager.drawmanager.Draw(Sprites.pilot01, leftpos, Color.White, 0f, headscale, TextAlign.leftBottom, new SFML.Graphics.Vector2(0, 0));

			//Right side head
			SFML.Graphics.Vector2 rightpos = new SFML.Graphics.Vector2(Constants.optionsData.VideoWidth, Constants.optionsData.VideoHeight);
			rightpos.X += Helpers.PopLerp(384, 0, 16, headTransition);
			Assets.screenManager.drawmanager.Draw(Sprites.pilot02, rightpos, Color.White, 0f, headscale, TextAlign.RightBottom, new SFML.Graphics.Vector2(0, 0));

			//Text
			float textscale = Helpers.PopLerp(0.0f, 2.9f, 2.3f, headTransition);
			SFML.Graphics.Vector2 textpos = new SFML.Graphics.Vector2(Constants.optionsData.VideoWidth / 2, Constants.optionsData.VideoHeight - 300);
			// The caption sits 300 pixels above the bottom. It enters 128 pixels below that,
			// overshoots 24 above and settles, and a black copy offset by 6 pixels gives it a
			// shadow.
			textpos.Y += Helpers.PopLerp(128, -24, 0, headTransition);
			Assets.screenManager.drawmanager.DrawString(Assets.Fonts.fette054, displayText, textpos + new SFML.Graphics.Vector2(6,6), Color.Black, 0f, TextAlign.CenterCenter, textscale);
			Assets.screenManager.drawmanager.DrawStringOutline(Assets.Fonts.fette054, displayText, textpos, Color.White, Color.Black, 0f, TextAlign.CenterCenter, textscale);
		}
	}
}
