/*
 * Provides several game UI and content helpers: a merc result button that animates earned XP and
 * level-ups before it accepts clicks, a queue of on-screen messages that fade and scroll, a random
 * name generator fed by category blocks in a names text file, and a single interpolated particle.
 * SetMercData fills MercButton from an array of control modes and the player's upgrades;
 * UpdateInput animates it, and AdvanceMissionCount writes the results back. MessageQueue keeps one
 * list whose order sets each message's vertical slot. NameGenerator parses its file once, in its
 * constructor.
 */
using System;
using System.Collections.Generic;
using SFML.Graphics;

namespace TalnoNo {

	/// <summary>
	/// Result card for one merc. SetMercData must run before UpdateInput, drawing or
	/// AdvanceMissionCount, because it sets the index into the modes array and the XP values that
	/// those methods read.
	/// </summary>
	internal class MercButton : MenuButton
	{
		const float INITIALDELAY = 0.4f;
		const float TRANSITIONTIME = 0.2f;
		const float TICKTIME = 1.5f;

		/// <summary>
		/// Index into the ControlMode array passed to the methods below; every lookup in this class
		/// uses it.
		/// </summary>
		int associatedControlIndex;

		/// <summary>
		/// startXp is the XP before the mission, targetXp the clamped XP after it, curXp the value
		/// shown while the bar ticks up, and earnedXp the bonus-scaled gain shown as text.
		/// </summary>
		int startXp;
		int targetXp;
		int curXp;
		int earnedXp;

		MercButtonState mercButtonState;
		/// <summary>
		/// Progress of the current state's timer; it is reset to 0 on every state change.
		/// </summary>
		float stateTransition;

		/// <summary>
		/// Number of levels gained this mission, worked out in SetMercData.
		/// </summary>
		int upgradePointsToGive;
		public bool hasClickedMercButton;

		public MercButton(int posX, int posY, int Width, int Height, EventHandler<EventArgs> clickEvent)
			: base(posX, posY, Width, Height, clickEvent)
		{

		}

		public int AssociatedControlIndex
		{
			get { return associatedControlIndex; }
		}

		public int EarnedXP
		{
			get { return earnedXp; }
		}

		public bool IsUpgradeAvailable
		{
			get { return upgradePointsToGive > 0; }
		}

		/// <summary>
		/// Jumps straight to orders, skipping the delay, the fade-in and the XP tick-up, so input
		/// is accepted at once and curXp is left at whatever value it held.
		/// </summary>
		public void SkipInitialDelay()
		{
			mercButtonState = MercButtonState.orders;
		}

		public void SetAssociatedIndex(int index)
		{
			associatedControlIndex = index;
		}

		/// <summary>
		/// Works out this merc's XP gain, its final XP and the levels it gains, without changing
		/// the modes; AdvanceMissionCount commits them later.
		/// </summary>
		public void SetMercData(int index, ControlMode[] modes, Player player)
		{
			associatedControlIndex = index;

			// Sums, in int01, the most XP each available mode could earn, so this merc's share can
			// be judged against the squad total.
			GenericArgs maxXp = new GenericArgs();
			for (int i = 0; i < modes.Length; i++)
			{
				if (!modes[i].IsAvailable) continue;
				int maxAmount = modes[i].GetXP(null); // GetXP(null) means it should return the maxxp the merc could earn.
				maxXp.int01 += maxAmount;
			}

			// GetXP receives the summed maximum here rather than null, so it returns the actual
			// earned amount.
			earnedXp = modes[associatedControlIndex].GetXP(maxXp);
			// The player's XP-bonus upgrade level indexes the multiplier table, and the result is
			// truncated to int.
			earnedXp = (int)(earnedXp * Constants.XPBONUSAMOUNTS[player.UpgradeArray(UpgradeType.xpBonusLevel)]);
			startXp = modes[associatedControlIndex].Xp;
			// Final XP is held within 0 and the last milestone. With milestones {100, 300}, start
			// 80 and earned 250, the target is 300, not 330.
			targetXp = Helpers.Clamp( startXp + earnedXp, 0f, (float)Constants.LEVELMILESTONES[Constants.LEVELMILESTONES.Length - 1]);
			curXp = startXp;

			int startLevel = GetLevel(startXp);
			int endLevel = GetLevel(targetXp);
			// Levels gained become upgrade points. In the example above, the level goes from 1 to
			// 3, which gives 2 points; Math.Max stops a negative count.
			upgradePointsToGive = Math.Max(endLevel - startLevel, 0);
		}

		/// <summary>
		/// Commits the mission result to the mode: the upgrade points first, then the clamped
		/// target XP.
		/// </summary>
		public void AdvanceMissionCount(ControlMode[] modes)
		{
			modes[associatedControlIndex].AdvanceMissionCount(upgradePointsToGive);
			modes[associatedControlIndex].SetXP(targetXp);
		}

		/// <summary>
		/// Turns XP into a 1-based level: the level is one plus the number of milestones passed,
		/// and at or above the last milestone it is the milestone count. With milestones {100,
		/// 300}: 50 gives 1, 150 gives 2, and 300 or more gives 3.
		/// </summary>
		public int GetLevel(int xp)
		{
			if (xp >= Constants.LEVELMILESTONES[Constants.LEVELMILESTONES.Length - 1])
			{
				return Constants.LEVELMILESTONES.Length;
			}

			for (int i = 0; i < Constants.LEVELMILESTONES.Length; i++)
			{
				if (xp < Constants.LEVELMILESTONES[i])
				{
					return i + 1;
				}
			}

			return 1;
		}

		/// <summary>
		/// Runs initialDelay, then transitionOn, then tickUp, then orders. Every state before
		/// orders returns early, so base button input such as hover and clicks only works once the
		/// animation has finished.
		/// </summary>
		public override void UpdateInput(float elapsedTime, InputManager inputManager)
		{
			if (mercButtonState == MercButtonState.initialDelay)
			{
				stateTransition = Helpers.Transition(elapsedTime, stateTransition, INITIALDELAY);
				if (stateTransition >= 1f)
				{
					stateTransition = 0f;
					mercButtonState = MercButtonState.transitionOn;
				}
				return;
			}

			if (mercButtonState == MercButtonState.transitionOn)
			{
				stateTransition = Helpers.Transition(elapsedTime, stateTransition, TRANSITIONTIME);
				if (stateTransition >= 1f)
				{
					stateTransition = 0f;
					mercButtonState = MercButtonState.tickUp;
				}

				return;
			}

			if (mercButtonState == MercButtonState.tickUp)
			{
				stateTransition = Helpers.Transition(elapsedTime, stateTransition, TICKTIME);
				// curXp moves from start to target as the tick timer runs and is truncated to int
				// each frame, so the bar and number count up over TICKTIME.
				curXp = (int)Helpers.Lerp((float)startXp, (float)targetXp, stateTransition);

				if (stateTransition >= 1f)
				{
					stateTransition = 0f;
					mercButtonState = MercButtonState.orders;
				}
				return;
			}

			base.UpdateInput(elapsedTime, inputManager);
		}

		public void DrawMerc(Vector2 offset, ControlMode[] modes)
		{
			// The card is positioned by its centre, so its top-left corner is found by subtracting
			// half the width and half the height.
			Vector2 drawPos = new Vector2((float)(positionX - width / 2), (float)(positionY - height / 2));
			drawPos += offset;

			if (isHovering)
			{
				// The hover outline pulses between two greens and fades in with HoverTransition
				// while its thickness grows from 2 to 8.
				Color outcolor = Helpers.Lerp(new Color(64, 255, 64), new Color(0, 192, 0), 0.5f + Helpers.Pulse(0.49f, 8f));
				outcolor = Helpers.fadeColor(outcolor, HoverTransition);
				float outlinesize = Helpers.Lerp(2f, 8f, HoverTransition);
				// The blank sprite is drawn larger than the card by outlinesize and shifted back
				// by half of it, so the border shows evenly on all four sides.
				Assets.screenManager.drawmanager.Draw(Sprites.blank, drawPos + new Vector2(outlinesize / -2, outlinesize / -2), outcolor, 0f, new Vector2(0f, 0f), new Vector2(width + outlinesize, height + outlinesize));
			}

			// Only a hovered card pulses; an unhovered card uses the flat grey.
			Color btnColor = Helpers.Lerp(Color.White, new Color(224, 224, 224), 0.5f + Helpers.Pulse(0.49f, 8f));

			// Draw Button
			Assets.screenManager.drawmanager.Draw(Sprites.paper.paper448x96, drawPos, isHovering ? btnColor : new Color(224, 224, 224), 0f, new Vector2(0f, 0f), new Vector2(width, height));

			// Draw Icon
			Vector2 iconPosition = new Vector2((float)(positionX - width / 2), (float)(positionY - height / 2));
			// The icon and the text lines are laid out from this point, 10 px below the top-left
			// corner.
			iconPosition.Y += 10f;
			iconPosition += offset;
			Assets.screenManager.drawmanager.Draw(modes[associatedControlIndex].AssociatedGoodie.iconimage, iconPosition + new Vector2(36f, 20f), new Color(0, 0, 0, 192), 0f, 1f);

			// Draw Squad Name
			string squadName = modes[associatedControlIndex].SquadName;
			Assets.screenManager.drawmanager.DrawString(Assets.Fonts.share018, squadName, iconPosition + new Vector2(60f, 0f), new Color(0, 0, 0, 160), 0f, TextAlign.leftTop, 0.6f);

			// Draw Name
			string mercName = modes[associatedControlIndex].Name;
			Assets.screenManager.drawmanager.DrawString(Assets.Fonts.share018, mercName, iconPosition + new Vector2(60f, 18f), new Color(0, 0, 0, 128), 0f, TextAlign.leftTop, 0.6f);

			// Draw XP Earned
			string drawXP = string.Format("{0}: {1}", modes[associatedControlIndex].GetXPString(), earnedXp);
			// Right-aligned 20 px inside the card's right edge, on the same row as the merc name.
			Assets.screenManager.drawmanager.DrawString(Assets.Fonts.share018, drawXP, iconPosition + new Vector2((float)(width - 20), 18f), new Color(0, 0, 0, 128), 0f, TextAlign.RightTop, 0.6f);

			DrawBar(offset, modes);
		}

		/// <summary>
		/// Draws the XP progress bar along the bottom of the card for the current animated curXp,
		/// and shows the level-up banner when upgrades are available.
		/// </summary>
		void DrawBar(Vector2 offset, ControlMode[] modes)
		{
			int barWidth = width - 40;
			int barHeight = 24;

			// Draw position
			Vector2 drawPos = new Vector2((float)(positionX - barWidth / 2), (float)(positionY + height / 2 - barHeight - 15));
			drawPos += offset;

			// Draw Bar Body (Gradient)
			Assets.screenManager.drawmanager.Draw(Sprites.gradient, drawPos + new Vector2(-1, -1), new Color(0, 0, 0, 212), 0f, new Vector2(0f, 0f), new Vector2(barWidth + 2, barHeight + 2));

			// Draw Bar Filling (Gradient)
			int drawLevel = GetLevel(curXp);

			// Upper bound of the current level. Math.Max keeps the index at 0 or above.
			int drawMilestone = Constants.LEVELMILESTONES[Math.Max(drawLevel - 1, 0)];
			int drawLength = 0;

			// At level 1 the bar fills from 0 up to the first milestone.
			if (drawLevel <= 1)
			{
				float perc = (float)curXp / (float)drawMilestone;
				drawLength = (int)(barWidth * perc);
			}
			else
			{
				// At higher levels the bar shows progress between the previous milestone and the
				// current one. With milestones {100, 300} and curXp 150, that is 50/200, so a
				// quarter of barWidth.
				int leftMilestone = Constants.LEVELMILESTONES[Math.Max(drawLevel - 2, 0)];
				int adjustedXp = curXp - leftMilestone;
				int adjustedMilestone = drawMilestone - leftMilestone;
				float perc = (float)adjustedXp / (float)adjustedMilestone;
				drawLength = (int)(barWidth * perc);
			}

			if (drawLength > 0)
			{
				Color fillColor = new Color(255, 200, 0); // Default
				// The fill turns green while upgrades can be spent, and is amber otherwise.
				if (UpgradesAvailable(modes))
				{
					fillColor = Color.Green;
				}
				
				Assets.screenManager.drawmanager.Draw(Sprites.gradient, drawPos, fillColor, 0f, new Vector2(0f, 0f), new Vector2(drawLength, barHeight));
			}

			// Centre of the bar, moved up 4 px. The level and XP labels are placed 8 px in from
			// each end of this line.
			Vector2 barMiddle = drawPos + new Vector2((float)(barWidth / 2), (float)(barHeight / 2));
			barMiddle.Y -= 4f;

			// Draw Levels
			Color textColor = new Color(140, 110, 0);

			string drawText = string.Format("{0}/{1}", curXp, drawMilestone);
			// The extra (1, 1) offset appears on both labels, nudging them down and right.
			Assets.screenManager.drawmanager.DrawString(Assets.Fonts.din018, drawText, barMiddle + new Vector2(-8 + barWidth / 2, 0) + new Vector2( 1, 1 ), textColor, 0f, TextAlign.RightCenter, 0.6f);

			string drawLevelText = string.Format("LEVEL {0}", drawLevel);
			Assets.screenManager.drawmanager.DrawString(Assets.Fonts.din018, drawLevelText, barMiddle + new Vector2(8 + barWidth / -2, 0) + new Vector2(1, 1), textColor, 0f, TextAlign.leftCenter, 0.6f);
			
			// Draw Level Up text
			if (UpgradesAvailable(modes))
			{
				Color textColors;
				Vector2 textPos = barMiddle;
				textPos.Y += Helpers.Pulse(1f, 8f);
				// Switches between green and white each time worldTimer crosses a quarter unit,
				// which makes the text blink, while Pulse makes it bob up and down.
				if ((int)(Constants.worldTimer * 4f) % 2 == 0)
				{
					textColors = Color.Green;
				}
				else
				{
					textColors = Color.White;
				}
				Assets.screenManager.drawmanager.DrawStringOutline(Assets.Fonts.accid027, "UPGRADE AVAILABLE!", textPos, textColors, Color.Black, 0f, TextAlign.CenterCenter, 0.9f);
			}
		}

		/// <summary>
		/// Upgrades are never reported before orders. Before the player clicks the card, the points
		/// from this mission decide the answer; after the click, the mode's stored unspent points
		/// decide it.
		/// </summary>
		bool UpgradesAvailable(ControlMode[] modes)
		{
			if (mercButtonState != MercButtonState.orders) return false;

			if ((upgradePointsToGive > 0 && !hasClickedMercButton)
				|| (modes[associatedControlIndex].AvailableUpgradePoints > 0 && hasClickedMercButton )) // second check will only occur after you click the button
			{
				return true;
			}

			return false;
		}

		enum MercButtonState
		{
			initialDelay,
			transitionOn,
			tickUp,
			orders
		}
	}

	/// <summary>
	/// Holds the state of one queued message. position is where it is drawn now, originPosition is
	/// where its current scroll began, targetPosition is its slot, positionTransition is the scroll
	/// progress, transition is the fade amount and timer is the display time left.
	/// </summary>
	public class Message
	{
		public SpriteData image;
		public string text;
		public Color color;
		public Vector2 position;
		public Vector2 originPosition;
		public Vector2 targetPosition;
		public float positionTransition;
		public float transition;
		public MessageState state;
		public float timer;
	}

	/// <summary>
	/// Holds short on-screen notices. Each one fades in, stays for DISPLAYTIME, fades out and is
	/// removed, and its place in the list decides its vertical slot.
	/// </summary>
	public class MessageQueue
	{
		const int GAPSIZE = 26;
		const int LINESIZE = 32; // includes gapsize, so there's a 6px buffer between lines.

		const float DISPLAYTIME = 4.0f;
		const float FADETIME = 0.2f;
		const float FONTSIZE = 0.6f;

		const int BGHEIGHT = 20; // Height of drawn background
		const int BGBUFFER = 4; // Buffer around text in the drawn background

		const int MAXMESSAGES = 8;

		const float SCROLLTIME = 0.3f;

		List<Message> messages;

		public MessageQueue()
		{
			messages = new List<Message>();
		}

		/// <summary>
		/// The order matters here: the message is added and the list pruned before the slots are
		/// rebuilt, so the new message gets its final slot. Only then is it placed 52 px below that
		/// slot, so it scrolls up into place while the others move to their new slots.
		/// </summary>
		public void AddMessage(string txt, Color txtColor, SpriteData img)
		{
			Message newMessage = new Message();
			newMessage.state = MessageState.TransitionOn;
			newMessage.transition = 0f;

			newMessage.text = txt;
			newMessage.color = txtColor;
			newMessage.image = img;
			newMessage.timer = DISPLAYTIME;

			messages.Add(newMessage);
			PruneMessages();

			UpdateTargetPositions();
			newMessage.position = newMessage.targetPosition + new Vector2(0f, 52f);
			newMessage.originPosition = newMessage.position;
		}

		// Just deletes the oldest message if the max messages are past capacity
		void PruneMessages()
		{
			if (messages.Count < MAXMESSAGES) return;

			messages.RemoveAt(0);
		}

		/// <summary>
		/// Gives every message a slot based on its list position and restarts its scroll from where
		/// it is now, so changing the list moves entries smoothly rather than making them jump.
		/// With a video height of 720, index 2 gets Y = 288 + 52 = 340.
		/// </summary>
		void UpdateTargetPositions()
		{
			for (int i = 0; i < messages.Count; i++)
			{
				messages[i].targetPosition.X = 0;
				messages[i].targetPosition.Y = Constants.optionsData.VideoHeight / 2.5f + (GAPSIZE * messages.IndexOf(messages[i]));
				messages[i].originPosition.X = messages[i].position.X;
				messages[i].originPosition.Y = messages[i].position.Y;
				messages[i].positionTransition = 0f;
			}
		}

		public void ClearAll()
		{
			messages.Clear();
		}
	
		/// <summary>
		/// Advances each message's fade or display timer and its scroll. Entries that have finished
		/// fading out are removed at the end, and the slots are then rebuilt.
		/// </summary>
		public void Update(float elapsedTime)
		{
			if (messages.Count <= 0) return;

			List<int> messagesToRemove = new List<int>(messages.Count);

			for (int i = 0; i < messages.Count; i++)
			{
				if (messages[i].state == MessageState.TransitionOn)
				{
					// Fade-in takes FADETIME. Reaching full opacity starts the display countdown
					// on a later frame.
					messages[i].transition = Helpers.Clamp(messages[i].transition + Helpers.GetDelta(elapsedTime, FADETIME));	
				
					if (messages[i].transition >= 1f)
					{
						messages[i].state = MessageState.Active;
					}
				}
				else if (messages[i].state == MessageState.Active)
				{
					messages[i].timer -= elapsedTime;

					if (messages[i].timer <= 0f)
					{
						messages[i].state = MessageState.TransitionOff;
					}
				}
				else
				{
					// TransitionOff is the only remaining state: fade out, then mark the message
					// for removal once it is invisible.
					messages[i].transition = Helpers.Clamp(messages[i].transition - Helpers.GetDelta(elapsedTime, FADETIME));

					if (messages[i].transition <= 0f)
					{
						messagesToRemove.Add(i);
					}
				}

				// Move to new place
				messages[i].positionTransition = Helpers.Clamp(messages[i].positionTransition + Helpers.GetDelta(elapsedTime, SCROLLTIME));
				// smoothstep eases the scroll in and out instead of moving at a linear rate.
				float translerp = Helpers.smoothstep(messages[i].positionTransition);
				messages[i].position = Helpers.Lerp(messages[i].originPosition, messages[i].targetPosition, translerp);
			}
			
			if (messagesToRemove.Count > 0)
			{
				// Indices were collected in ascending order, so they are removed from the back;
				// earlier indices stay valid as later entries are removed.
				for (int i = messagesToRemove.Count - 1; i >= 0; i--)
				{
					messages.RemoveAt(messagesToRemove[i]);
				}
				UpdateTargetPositions();
			}
		}

		public void Draw()
		{
			for (int i = 0; i < messages.Count; i++)
			{
				// Draw messages
				Color textcolor = Helpers.fadeColor(new Color(255, 200, 0), messages[i].transition);

				Vector2 txtPosition = messages[i].position;
				// The text starts 26 px right of the message position, which is 4 px (BGBUFFER)
				// inside a background that starts at +22.
				txtPosition.X += GAPSIZE;

				// Draw Background
				Color bgcolor = Helpers.fadeColor(new Color(0, 0, 0, 160), messages[i].transition);
				float bgwidth = Assets.screenManager.drawmanager.GetStringWidth(messages[i].text, Assets.Fonts.share018, FONTSIZE);

				// The background is BGHEIGHT tall and starts 7 px above the text's centre line;
				// its width is the measured text plus a buffer on both sides.
				Assets.screenManager.drawmanager.Draw(Sprites.blank, messages[i].position + new Vector2(22f, -7f), bgcolor, 0f, new Vector2(0f, 0f), new Vector2(bgwidth  + BGBUFFER*2, BGHEIGHT));
				// The black copy 1 px down and to the right is drawn first so it sits under the
				// coloured text as a shadow.
				Assets.screenManager.drawmanager.DrawString(Assets.Fonts.share018, messages[i].text, txtPosition + new Vector2(1, 1), Helpers.fadeColor(Color.Black, messages[i].transition), 0f, TextAlign.leftCenter, FONTSIZE);
				Assets.screenManager.drawmanager.DrawString(Assets.Fonts.share018, messages[i].text, txtPosition, textcolor, 0f, TextAlign.leftCenter, FONTSIZE);		
			}
		}
		
	}

	/// <summary>
	/// Builds random names from word categories loaded from names.txt. nameDictionary maps each
	/// category name to its row in nameBank, and every generator method picks random entries by
	/// category.
	/// </summary>
	public class NameGenerator
	{
		const string NAMEFILE = "names.txt";

		Dictionary<string,int> nameDictionary;
		string[][] nameBank;

		public NameGenerator()
		{
			// For loading: parse the raw text file, create an array of names based on categories that are easily referenced for generation. duplicate categories will crash the program.
			// Empty lines and comments will be/can be ignored
			GenerateRawFileListing();
		}

		// Grabs the raw datafile, copies it in memory, and cleans it up for the Parse function
		void GenerateRawFileListing()
		{
			// If the file cannot be read, an error is logged to the console when a screen manager
			// exists, and nameBank and nameDictionary are left unset.
			string content = Helpers.io.GetFileContents(Helpers.ContentPath("content", "data", NAMEFILE));
			if (content == null || content.Length <= 0)
			{
				if (Assets.screenManager != null) Assets.screenManager.console.AddMessage("Error: cannot access content/data/names.txt");
				return;
			}
	
			content = Helpers.io.RemoveEmptyLines(content);
			// The trailing spaces are appended before the text is handed to the parser.
			content += "     ";

			nameBank = ParseNameCategories(content);
		}

		// Goes through a String, and creates a new entry when text comes across matched with a {} pair. All text within the brackets is then added as an entry in the name dictionary
		// Any inline comments or remainder newlines after the close of a bracket should be removed by the Helpers.io.Remove EmptyLInes function first
		// the opening bracket will count all characters as the command until a new line, so this parsing could be better.
		private string[][] ParseNameCategories(string fileContents)
		{
			List<string> names = new List<string>();
			List<string[]> gennames = new List<string[]>();

			bool loopit = true;
			while (loopit == true)
			{
				int idx = fileContents.IndexOf("{", StringComparison.CurrentCultureIgnoreCase);
				if (idx < 0)
				{
					loopit = false;
					break;
				}

				string commandstring = fileContents.Substring(0, idx);
				commandstring = commandstring.Trim();
				names.Add(commandstring);
				fileContents = fileContents.Remove(0, idx + 1);

				int endidx = fileContents.IndexOf("}", StringComparison.CurrentCultureIgnoreCase);
				if (endidx < 0)
				{
					// A missing "}" stops the parse, and only the blocks already read are kept.
					Assets.screenManager.console.AddMessage("Error: content/data/names.txt has a missing end bracket.");
					loopit = false;
					break;
				}

				string value = fileContents.Substring(0, endidx);
				string[] cleanedvalue = Helpers.CommentStrip(value);
				gennames.Add(cleanedvalue);

				fileContents = fileContents.Remove(0, endidx + 1);
			}

			// Check for duplicate commands
			for (int i = 0; i < names.Count; i++)
			{
				for (int j = 0; j < names.Count; j++)
				{
					if (i == j) { continue; }

					if (string.Compare(names[i], names[j], true) == 0)
					{
						Assets.screenManager.console.AddMessage("Error: content/data/names.txt has duplicate name categories.");
						return null;
					}
				}
			}

			// Assign the names to the dictionary, with a reference back towards the name array
			string[][] retValues = new string[names.Count][];

			// Copy the gennames list into our string array
			for (int i = 0; i < retValues.Length; i++)
			{
				retValues[i] = new string[gennames[i].Length];

				for (int j = 0; j < retValues[i].Length; j++)
				{
					retValues[i][j] = gennames[i][j];
				}
			}

			// Create the name dictionary
			nameDictionary = new Dictionary<string,int>();
			for (int i = 0; i < names.Count; i++)
			{
				// Category i in the dictionary refers to row i of the returned array, because both
				// were filled in parse order.
				nameDictionary.Add(names[i], i);
			}

			return retValues;
		}

		/// <summary>
		/// Picks a random entry from the given category. A missing or empty category logs an error
		/// and returns "ERROR" instead of throwing.
		/// </summary>
		string GetName(string category)
		{
			int dictIndex = Helpers.GetDictionaryIndex(category, nameDictionary);
			if (dictIndex < 0)
			{
				string s = string.Format("Error: name generator missing category \"{0}\"", category);
				Assets.screenManager.console.AddMessage(s);
				return "ERROR";
			}

			int catLength = nameBank[dictIndex].Length;
			if (catLength <= 0)
			{
				string s = string.Format("Error: name generator category \"{0}\" is empty.", category);
				Assets.screenManager.console.AddMessage(s);
				return "ERROR";
			}
			
			int select = Helpers.RandInt(0, catLength);
			return nameBank[dictIndex][select];
		}	

		/// <summary>
		/// Pluralises a random entry in its category with simple English rules, using its last two
		/// characters case-sensitively: "fox" gives "foxes", "pony" gives "ponies", "monkey" gives
		/// "monkeys", "wolf" gives "wolves", and "cat" gives "cats".
		/// </summary>
		string GetNamePlural(string category)
		{
			string word = GetName(category);

			// Removing all but the last two characters leaves lastcharsub[0] as the second-to-last
			// letter and lastcharsub[1] as the last.
			string lastcharsub = word.Remove(0, word.Length - 2);
			if(string.Compare(lastcharsub[1].ToString(), "s") == 0 
				|| string.Compare(lastcharsub[1].ToString(), "o") == 0 
				|| string.Compare(lastcharsub[1].ToString(), "x") == 0 
				|| string.Compare(lastcharsub[1].ToString(), "z") == 0)
			{
				return word + "es";
			}

			if (string.Compare(lastcharsub[1].ToString(), "y") == 0)
			{
				// A vowel before the final "y" leaves the word to the plain "s" rule at the end of
				// the method.
				if (string.Compare(lastcharsub[0].ToString(), "a") == 0
					|| string.Compare(lastcharsub[0].ToString(), "e") == 0
					|| string.Compare(lastcharsub[0].ToString(), "i") == 0
					|| string.Compare(lastcharsub[0].ToString(), "o") == 0
					|| string.Compare(lastcharsub[0].ToString(), "u") == 0)
				{

				}
				else
				{
					word = word.Remove(word.Length - 1, 1);
					return word + "ies";
				}	
			}

			if (string.Compare(lastcharsub[1].ToString(), "f") == 0)
			{
				word = word.Remove(word.Length - 1, 1);
				return word + "ves";
			}

			return word + "s";
		}

		// Retrieves a detail name for Operations (for mocklists),
		public string GenerateOperationName()
		{
			// The adjective and the animal are joined with no space between them.
			return GetName("adjective") + GetName("animal");
		}

		// Generates your zeppelin name
		public string GenerateZeppelinName()
		{
			// The random number is turned into its word form and sentence-cased, giving names in
			// the form "<Number> <adjective> Zeppelin".
			int numName = Helpers.RandInt(1, 10);
			string num = Helpers.GetNumeralString(numName);

			num = Helpers.GetSentenceCase(num);

			return string.Format("{0} {1} Zeppelin", num, GetName("adjective"));
		}

		/// <summary>
		/// Builds a name of the form "&lt;contract&gt; &lt;contracttype&gt; &lt;code&gt;". For
		/// example, choosing case 2 with 7 gives a code such as "42-7-1234".
		/// </summary>
		public string GenerateContractName()
		{
			string separator;
			switch (Helpers.RandInt(0, 3))
			{
				case 0:
					separator = "-";
					break;
				case 1:
					separator = ":";
					break;
				case 2:
					separator = "-" + Helpers.RandInt(0, 9) + "-";
					break;
				default:
					separator = string.Empty;
					break;
			}
			
			// The separator may be empty, in which case the two numbers run together.
			string numName = Helpers.RandInt(1, 99).ToString() + separator + Helpers.RandInt(100, 99999).ToString();
			return string.Format("{0} {1} {2}", GetName("contract"), GetName("contracttype"), numName);
		}

		public string GenerateSquadName()
		{
			// Cases 1 and 2 build the same format, so that format is picked twice as often as each
			// of the other two.
			switch (Helpers.RandInt(0, 4))
			{
				case 0:
					// Generate Format: {Person}'s {Animal Plural}
					return string.Format("{0}'s {1}", GetName("surname"), GetNamePlural("animal"));
				case 1:
					// {numberth} {adjective} {animalplural}
					return string.Format("{0} {1} {2}", GenerateSquadNumber(), GetName("adjective"), GetNamePlural("animal"));
				case 2:
					// {numberth} {adjective} {animalplural}
					return string.Format("{0} {1} {2}", GenerateSquadNumber(), GetName("adjective"), GetNamePlural("animal"));
				case 3:
					// {numberth} {animal} {adjective}s
					return string.Format("{0} {1} {2}", GenerateSquadNumber(), GetName("animal"), GetNamePlural("adjective"));
				default:
					break;
			}
			return GetName("animal"); // shouldn't ever enter here
		}

		/// <summary>
		/// Adds an English ordinal suffix based only on the last digit, so 342 becomes "342nd" and
		/// 217 becomes "217th".
		/// </summary>
		public string GenerateSquadNumber()
		{
			string num = Helpers.RandInt(100, 1000).ToString();
			char lastnum = num[num.Length - 1];
			
			// Numbers ending in 0, 4-9
			if (string.Compare(lastnum.ToString(), "0", true) == 0
				|| string.Compare(lastnum.ToString(), "4", true) == 0
				|| string.Compare(lastnum.ToString(), "5", true) == 0
				|| string.Compare(lastnum.ToString(), "6", true) == 0
				|| string.Compare(lastnum.ToString(), "7", true) == 0
				|| string.Compare(lastnum.ToString(), "8", true) == 0
				|| string.Compare(lastnum.ToString(), "9", true) == 0)
			{
				return num + "th";
			}
			else if (string.Compare(lastnum.ToString(), "1", true) == 0)
			{
				return num + "st";
			}
			else if (string.Compare(lastnum.ToString(), "2", true) == 0)
			{
				return num + "nd";
			}
			else if (string.Compare(lastnum.ToString(), "3", true) == 0)
			{
				return num + "rd";
			}

			return num;
		}

		public string GenerateCityName()
		{
			string prefix = string.Empty;

			// A prefix is added only when the roll comes out at 1 or less.
			if (Helpers.RandInt(0, 3) <= 1)
			{
				prefix = prefix + GetName("cityprefix") + " ";
			}

			// The city name is made from two random pieces joined together and then
			// sentence-cased.
			string cityName = GetName("cityname") + GetName("cityname");
			cityName = Helpers.GetSentenceCase(cityName);
			return prefix + cityName;
		}

		public string GeneratePersonName()
		{
			// The surname comes first, followed by the initial name.
			return string.Format("{0} {1}", GetName("surname"), GetName("initialname"));
		}

		public string GenerateCareer()
		{
			return GetName("career");
		}

		public string GenerateScienceCareer()
		{
			return GetName("scicareer");
		}

	}

	/// <summary>
	/// One reusable particle. Activate sets its start and end values, Update interpolates colour,
	/// size and position over its lifetime, and it switches itself off when that lifetime ends.
	/// </summary>
	class Particle
	{
		SpriteData image;

		float lifeMax;
		/// <summary>
		/// Runs from 0 to 1 over lifeMax. Colour, size and 3D position are all interpolated from
		/// it.
		/// </summary>
		float lifeTransition;
		Color color;
		Color startColor;
		Color endColor;
		int startSize;
		int endSize;
		int size;

		float rotation;
		float rotateSpeed;

		float positionX;
		float positionY;
		float positionZ;

		float originPositionX;
		float originPositionY;
		float originPositionZ;

		float targetPositionX;
		float targetPositionY;
		float targetPositionZ;

		bool isActive;

		public Particle()
		{

		}

		public bool isactive
		{
			get { return isActive; }
		}

		/// <summary>
		/// Restarts the particle with new settings. The current values are set to the start values
		/// so the first Draw is correct even before an Update.
		/// </summary>
		public void Activate(SpriteData img, float lifetime, Color startcolor, Color endcolor, int startsize, int endsize, float rot, float rotatespeed, float startX, float startY, float startZ, float endX, float endY, float endZ)
		{
			isActive = true;

			lifeTransition = 0f;
			image = img;
			lifeMax = lifetime;

			startColor = startcolor;
			endColor = endcolor;
			color = startcolor;

			startSize = startsize;
			endSize = endsize;
			size = startsize;

			rotation = rot;
			rotateSpeed = rotatespeed;

			positionX = startX;
			positionY = startY;
			positionZ = startZ;

			originPositionX = startX;
			originPositionY = startY;
			originPositionZ = startZ;

			targetPositionX = endX;
			targetPositionY = endY;
			targetPositionZ = endZ;
		}

		/// <summary>
		/// Stops the particle at once, leaving it ready for the next Activate.
		/// </summary>
		public void Reset()
		{
			isActive = false;
		}

		public void Update(float elapsedTime)
		{
			if (isActive == false) return;
		
			// Life progress is taken from elapsedTime and lifeMax, then clamped.
			lifeTransition = Helpers.Clamp(lifeTransition + Helpers.GetDelta(elapsedTime, lifeMax));
			color = Helpers.Lerp(startColor, endColor, lifeTransition);
			// Size is interpolated as a float and truncated, so it changes in whole pixel steps.
			size = (int)Helpers.Lerp((float)startSize, (float)endSize, lifeTransition);

			// Rotation is the only value that is not interpolated: it builds up at rotateSpeed per
			// unit of elapsed time for as long as the particle lives.
			rotation += rotateSpeed * elapsedTime;

			positionX = Helpers.Lerp(originPositionX, targetPositionX, lifeTransition);
			positionY = Helpers.Lerp(originPositionY, targetPositionY, lifeTransition);
			positionZ = Helpers.Lerp(originPositionZ, targetPositionZ, lifeTransition);

			// The frame that reaches full life still updates the particle's values before it is
			// switched off.
			if (lifeTransition >= 1f)
			{
				isActive = false;
			}

		}

		public void Draw()
		{
			if (isActive == false) return;

			// Drawn as a square polygon of the current size at the particle's 3D position, facing
			// north, in the current colour.
			Assets.screenManager.drawmanager.DrawPoly(positionX, positionY, positionZ, 0, 0, size, size, rotation, image, Cardinal.north, color);
		}

	}

}
