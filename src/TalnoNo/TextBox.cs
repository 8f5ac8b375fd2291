/*
 * Editable text field driven once per frame: Update reads typed text and key states from an
 * InputManager, edits finalString at cursorIndex and moves the cursor, and Draw renders the string
 * with a blinking underscore. Every edit moves cursorIndex through CursorIndexLeft or
 * CursorIndexRight, which pass it through Helpers.Clamp with 0 and the string length. When
 * maxWidth is positive, Update, IndexClosestToPoint and Draw each wrap the string with StringWrap
 * first, so character positions are measured on the same laid-out text.
 */
using SFML.Graphics;
using SFML.Window;
using SFML.Audio;
using System.Collections.Generic;

namespace TalnoNo
{
	/// <summary>
	/// Takes keyboard input and outputs a string
	/// </summary>
	public class TextBox
	{
		public bool allowCarriageReturn;
		public bool onlyNumbers;
		private string finalString = string.Empty;
		/// <summary>
		/// Wrap width passed to StringWrap; zero or a negative value, like the default -1, leaves
		/// the text unwrapped.
		/// </summary>
		public int maxWidth = -1;
		/// <summary>
		/// Zero or a negative value allows unlimited typing, except exactly 0, which makes Update
		/// ignore all input.
		/// </summary>
		public int maxLength = -1;
		private Assets.Fonts fontName;
		private float fontSize;
		
		/// <summary>
		/// Blink period in seconds; Draw shows the cursor only while cursorBlinkTime is at most
		/// half of it, 0.25.
		/// </summary>
		const float CURSORBLINKMAX = 0.50f;
		float cursorBlinkTime;
		/// <summary>
		/// Key-repeat countdown; while it is positive, held left, right, backspace and delete keys
		/// do nothing.
		/// </summary>
		float specialKeyTimer;
		int cursorIndex;
		SFML.Graphics.Vector2 position;
		public SFML.Graphics.Color textColor = SFML.Graphics.Color.Black;
		public bool allowQuestionmark;
		public bool allowQuote;
		bool drawCursor = true;
		
		
		public TextBox(SFML.Graphics.Vector2 pos, Assets.Fonts font, float size)
		{
			position = pos;
			fontName = font;
			fontSize = size;
		}
		
		public string FinalString { get { return finalString; } }
		public SFML.Graphics.Vector2 Position { get { return position; } }
		
		/// <summary>
		/// With maxLength 10, typing is allowed up to 9 characters and stops once finalString holds
		/// 10.
		/// </summary>
		bool isValidString()
		{
			if (maxLength <= 0) return true;
			if (finalString == null) return false;
			if (maxLength > 0 && finalString.Length >= maxLength) return false;
			return true;
		}
		
		/// <summary>
		/// Set the X, Y.
		/// </summary>
		public void SetPosition(float x, float y)
		{
			position.X = x;
			position.Y = y;
		}
		
		public void SetFinalString(string name)
		{
			finalString = name;
		}
		
		bool IsNumber(string txt)
		{
			string[] numbers = new string[]{"0", "1", "2", "3", "4", "5", "6", "7", "8", "9"};
			for (int i = 0; i < numbers.Length; ++i)
			{
				if (string.Compare(txt, numbers[i]) == 0) return true;
			}
			
			return false;
		}
		
		/// <summary>
		/// Takes user input and puts it into a string
		/// </summary>
		void CreateString(InputManager inputManager)
		{
			string typedText = inputManager.TextInput;
			
			// Only one typed character per frame is accepted; input of several characters in one
			// frame is dropped.
			if (typedText.Length > 1) return;
			if (typedText.Length <= 0) return;
			if (onlyNumbers)
			{
				if (!IsNumber(typedText)) return;
			}
			
			if (!allowQuestionmark && string.Compare(typedText, "?") == 0) return;
			if (!allowQuote && string.Compare(typedText, "\"") == 0) return;
			
			// Appends at the end, otherwise inserts before the cursor: "abd" with cursor 2 and "c"
			// typed becomes "abcd", with the cursor at 3.
			if (cursorIndex >= finalString.Length)
			{
				finalString += inputManager.TextInput;
			}
			else
			{
				// insert text
				finalString = finalString.Insert(cursorIndex, typedText);
			}
			
			CursorIndexRight();
		}
		
		/// <summary>
		/// Does not check maxLength, so Enter can make the string longer than that limit.
		/// </summary>
		void AddLineBreak()
		{
			if (cursorIndex >= finalString.Length)
			{
				finalString += "\n";
			}
			else
			{
				// insert text
				finalString = finalString.Insert(cursorIndex, "\n");
			}
			
			CursorIndexRight();
		}
		
		void Backspace()
		{
			// Removes the character to the left of the cursor and steps back; at index 0 nothing
			// changes.
			if (cursorIndex <= 0) return;
			int total = finalString.Length;
			if (total <= 0) return;
			if (cursorIndex-1 > finalString.Length) return;
			
			try {
				finalString = finalString.Remove(cursorIndex-1, 1);
				CursorIndexLeft();
			}
			catch{}
		}
		
		void Delete()
		{
			// Removes the character to the right of the cursor, which stays put; at the end
			// nothing changes.
			if (cursorIndex >= finalString.Length) return;
			int total = finalString.Length;
			if (total <= 0) return;
			
			try {
				finalString = finalString.Remove(cursorIndex, 1);
			}
			catch{}
		}
		
		void CursorIndexLeft()
		{
			cursorIndex = Helpers.Clamp(cursorIndex-1, 0, finalString.Length);
		}
		
		void CursorIndexRight()
		{
			cursorIndex = Helpers.Clamp(cursorIndex+1, 0, finalString.Length);
		}
		
		public void Update(float elapsedTime, InputManager inputManager)
		{
			// Counts down and restarts at 0.5 s on reaching zero, even when maxLength is 0.
			cursorBlinkTime -= elapsedTime;
			if (cursorBlinkTime <= 0) cursorBlinkTime = CURSORBLINKMAX;
			
			if (maxLength == 0) return;
			// Typing is handled before Home, End and the movement keys in the same frame.
			if (inputManager.TextInput.Length >= 1 && isValidString()) CreateString(inputManager);
			
			
			if (specialKeyTimer > 0)
			{
				specialKeyTimer -= elapsedTime;
			}
			
			if (inputManager.PressHome)
			{
				cursorIndex = 0;
			}
			else if (inputManager.PressEnd)
			{
				cursorIndex = finalString.Length;
			}
			
			if (inputManager.PressEnter && allowCarriageReturn)
			{
				 AddLineBreak();
			}
			
			if (inputManager.HoldLeft)
			{
				// Returning while the timer runs also skips mouse and Up/Down handling for this
				// frame.
				if (specialKeyTimer > 0) return;
				// The first press waits 0.3 s before auto-repeat starts; each repeat after that
				// waits 0.03 s.
				if (inputManager.PressLeft) specialKeyTimer = 0.3f;
				else specialKeyTimer = 0.03f;
				CursorIndexLeft();
			}
			else if (inputManager.HoldRight)
			{
				if (specialKeyTimer > 0) return;
				if (inputManager.PressRight) specialKeyTimer = 0.3f;
				else specialKeyTimer = 0.03f;
				CursorIndexRight();
			}
			else if (inputManager.HoldBackspace)
			{
				if (finalString == null) return;
				if (specialKeyTimer > 0) return;
				if (inputManager.PressBackspace) specialKeyTimer = 0.3f;
				else specialKeyTimer = 0.03f;
				Backspace();
			}
			else if (inputManager.HoldDelete)
			{
				if (finalString == null) return;
				if (specialKeyTimer > 0) return;
				if (inputManager.PressDelete) specialKeyTimer = 0.3f;
				else specialKeyTimer = 0.03f;
				Delete();
			}
			else
			{
				// Nothing is held: clear the timer so the next press acts at once.
				specialKeyTimer = 0;
			}
			
			if (inputManager.MouseLeftClick)
			{
				int c = IndexClosestToPoint(new SFML.Graphics.Vector2(inputManager.MousePos.X, inputManager.MousePos.Y), inputManager);
				// A negative result leaves the cursor where it was.
				if (c >= 0) cursorIndex = c;
			}
			else if (inputManager.PressUp || inputManager.PressDown)
			{
				string correctedString = finalString;
				if (maxWidth > 0)
				{
					correctedString = Assets.screenManager.drawmanager.StringWrap(finalString, maxWidth, fontName, fontSize);
				}
				
				var targetPos = position + Assets.screenManager.drawmanager.GetCharacterPosition(correctedString, cursorIndex, fontName, fontSize);
				
				// Up probes 16 units above the cursor's character position and Down probes 70
				// below; the index returned for that point becomes the cursor.
				int amount = inputManager.PressUp ? -16 : 70;
				
				targetPos.Y += amount;
				
				int c = IndexClosestToPoint(targetPos, inputManager);
				if (c >= 0) cursorIndex = c;
			}
		}
		
		/// <summary>
		/// Wraps the string the same way Draw does, so the point is matched against the laid-out
		/// text anchored at position.
		/// </summary>
		int IndexClosestToPoint(SFML.Graphics.Vector2 point, InputManager inputManager)
		{
			string correctedString = finalString;
			if (maxWidth > 0)
			{
				correctedString = Assets.screenManager.drawmanager.StringWrap(finalString, maxWidth, fontName, fontSize);
			}
			
			return Assets.screenManager.drawmanager.GetCharacterPosition(correctedString,
			                                                             position,
			                                                             point,
			                                                             fontName,
			                                                             fontSize);
		}
		
		public void ShowCursor(bool value) { drawCursor = value; }
		
		public void Draw(float elapsedTime, SFML.Graphics.Vector2 offset, float transition)
		{
			Color correctColor = Helpers.fadeColor(textColor, transition);
			
			string correctedString = finalString;
			if (maxWidth > 0)
			{
				correctedString = Assets.screenManager.drawmanager.StringWrap(finalString, maxWidth, fontName, fontSize);
			}
			
			var renderpos = position + offset;
			
			Assets.screenManager.drawmanager.DrawString(fontName, correctedString, renderpos, correctColor, 0, TextAlign.leftTop, fontSize );
			
			if (drawCursor && cursorBlinkTime <= CURSORBLINKMAX/2)
			{
				// The underscore is drawn at the position of the character at cursorIndex in the
				// wrapped text, relative to renderpos.
				Assets.screenManager.drawmanager.DrawString(fontName, "_", renderpos + Assets.screenManager.drawmanager.GetCharacterPosition(correctedString, cursorIndex, fontName, fontSize), correctColor, 0, TextAlign.leftTop, fontSize );
			}
		}
	}
}
