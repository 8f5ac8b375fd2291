/*
 * Pools floating text messages anchored to world tiles. GameMessageManager owns a fixed array of
 * 128 GameMessage objects. AddMessage reuses the first dormant one and drops the message silently
 * when all are busy. Each message then runs its own timeline through Update: a short pop-in, a
 * longer rise, then a fade while still rising, after which it is dormant and free again. Both
 * Update and Draw walk every slot each call, and dormant slots return at once.
 */
using SFML.Graphics;
using TeltavelGameSDK;

namespace TalnoNo
{
	enum GameMessageState
	{
		dormant,
		spawning,
		floating,
		fadeOut,
	}

	public class GameMessageManager
    {
		const int MAXMESSAGES = 128;

		GameMessage[] gameMessages;

		public GameMessageManager()
        {
			gameMessages = new GameMessage[MAXMESSAGES];
			for (int c = 0; c < gameMessages.Length; c++)
            {
				gameMessages[c] = new GameMessage();
            }
		}

		public void Update(float elapsedTime)
        {
			for (int c = 0; c < gameMessages.Length; c++)
			{
				gameMessages[c].Update(elapsedTime);
			}
		}

		public void AddMessage(string[] msg, int tileX, int tileY, Color color)
        {
			// The default rise rate is 8 per unit of elapsed time.
			AddMessage(msg, tileX, tileY, color, 8);
        }

		public void AddMessage(string[] msg, int tileX, int tileY, Color color, int floatspeed)
		{
			int index = findAvailableIndex();
			if (index < 0)
				return;

			gameMessages[index].Activate(msg, tileX, tileY, color, floatspeed);
        }

		int findAvailableIndex()
        {
			for (int c = 0; c < gameMessages.Length; c++)
            {
				if (gameMessages[c].isAvailable)
					return c;
            }

			return -1;
        }

		public void Draw()
        {
			for (int c = 0; c < gameMessages.Length; c++)
			{
				gameMessages[c].Draw();
			}
		}
    }

	class GameMessage //don't give this SDKbase, because it is not a "generic" class, it doesn't want/need an image or sprite data
	{
		const float SPAWNTIME = 0.3f;
		const float FLOATTIME = 3.0f;
		const float FADETIME = 0.3f;

		//DATASTORE
		string[] text;
		Color textColor;
		int tileX;
		int tileY;
		/// <summary>
		/// Rise rate applied while floating and fading; Activate overwrites it on each reuse.
		/// </summary>
		int floatSpeed = 8;

		float stateTransition;

		int text_y_offset;
		float position_y_offset;
		GameMessageState gameMessageState;
		//properties

		public bool isAvailable
		{
			get { return gameMessageState == GameMessageState.dormant; }
		}

		//CONSTRUCTORS
		public GameMessage()
        {
        }

		//PUBLIC METHODS
		public void Activate(string[] txt, int x, int y, Color color, int floatspeed)
        {
			text = txt;
			tileX = x;
			tileY = y;
			textColor = color;

			stateTransition = 0.0f;
			gameMessageState = GameMessageState.spawning;
			position_y_offset = 0.0f;

			floatSpeed = floatspeed;

			if (txt.Length > 1)
            {
				// Shifts multi-line text up by 20 for each whole pair of lines, so the block sits
				// roughly centred: 2 or 3 lines give -20, and 4 lines give -40.
				text_y_offset = (int)((txt.Length) / -2f) * 20;
            }
            else
            {
				text_y_offset = -8; // to macth the medusa conditions, that try to lower the medusa bound render
            }
		}

		public void Update(float elapsedTime)
        {
			if (gameMessageState == GameMessageState.dormant)
				return;

			//Update
			if (gameMessageState == GameMessageState.spawning)
            {
				// The clamp keeps the timer at or below 1, so each phase ends exactly when it
				// reaches 1.
				stateTransition = Helpers.Clamp(stateTransition + Helpers.GetDelta(elapsedTime, SPAWNTIME));

				if (stateTransition >= 1.0f)
                {
					stateTransition = 0.0f;
					gameMessageState = GameMessageState.floating;
                }
            }
			else if (gameMessageState == GameMessageState.floating)
			{
				stateTransition = Helpers.Clamp(stateTransition + Helpers.GetDelta(elapsedTime, FLOATTIME));
				// The message rises floatSpeed per unit of elapsedTime during both the float and
				// fade phases.
				position_y_offset += floatSpeed * elapsedTime;

				if (stateTransition >= 1.0f)
				{
					stateTransition = 0.0f;
					gameMessageState = GameMessageState.fadeOut;
				}
			}
			else if (gameMessageState == GameMessageState.fadeOut)
            {
				stateTransition = Helpers.Clamp(stateTransition + Helpers.GetDelta(elapsedTime, FADETIME));
				position_y_offset += floatSpeed * elapsedTime;

				if (stateTransition >= 1.0f)
				{
					stateTransition = 0.0f;
					gameMessageState = GameMessageState.dormant;
				}
			}
		}

		public void Draw()
        {
			if (gameMessageState == GameMessageState.dormant)
				return;

			float fontSize = GetFontSize();
			// A zero or negative scale, possible early in the pop-in, skips drawing.
			if (fontSize <= 0)
				return;

			Vector2 pos = Helpers.GetCoordsFromWorld(tileX * Constants.TILESIZE, tileY * Constants.TILESIZE);
			pos.Y += text_y_offset;
			pos.Y += (position_y_offset) * -1;

			float colorTransition = GetColorTransition();
			Color bgColor = Helpers.fadeColor(Color.Black, colorTransition);
			Color fontColor = Helpers.fadeColor(textColor, colorTransition);

			for (int c = 0; c < text.Length; c++)
			{
				Assets.screenManager.drawmanager.DrawString(Assets.Fonts.accid027, text[c], pos + new Vector2(2, 2), bgColor, 0f, TextAlign.CenterCenter, fontSize);
				Assets.screenManager.drawmanager.DrawStringOutline(Assets.Fonts.accid027, text[c], pos, fontColor, bgColor, 0f, TextAlign.CenterCenter, fontSize);
				pos.Y += 23;
			}
		}

		float GetColorTransition()
        {
			// Full opacity except during fadeOut, when it falls from 1 to 0 as the state timer
			// advances.
			if (gameMessageState == GameMessageState.fadeOut)
				return Helpers.Clamp(1.0f - stateTransition);

			return 1.0f;
        }

		float GetFontSize()
        {
			// The pop curve runs from 0 past 1.1 and settles at 0.9, the size used for the rest of
			// the message's life.
			if (gameMessageState == GameMessageState.spawning)
				return Helpers.PopLerp(0.0f, 1.1f, 0.9f, stateTransition);

			return 0.9f;
        }
	}
}
