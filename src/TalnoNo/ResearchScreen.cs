/*
 * Shows a paper-style popup that lists research items with their progress and estimated time, and
 * lets the player tick one and sign to confirm it. Input goes through UpdateOrders, which tracks
 * the hovered row and passes clicks to OnClickItem, OnSignature or OnCancel. Signing moves the
 * state through signing and signDelay in UpdateSignature. At the end, the chosen index is passed
 * to the caller's callback in GenericArgs.int01 and the screen exits. Draw positions each row from
 * its item button, shifted by the popup's slide-in offset.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SFML.Audio;
using SFML.Graphics;
using SFML.Window;

namespace TalnoNo
{
	class ResearchScreen : Screen
	{
		/// <summary>
		/// The screen starts at orders, the enum default, so a new screen accepts input. Each later
		/// state is entered only from the one before it, and done leaves both update paths idle.
		/// </summary>
		enum ResearchScreenState
		{
			orders,
			signing,
			signDelay,
			done,
		}

		private const float SIGNDELAYTIME = 0.2f;
		private const int WIDTH = 900;
		private const int HEIGHT = 600;
		private const int ITEMWIDTH = 800;
		private const int PROGRESSOFFSET = 160;
		private const int TIMEREMAININGOFFSET = 300;

		private ResearchScreenState researchScreenState;
		/// <summary>
		/// Drives the drawn signature line. It rises together with stateTransition during signing
		/// but is never reset, so the line stays fully drawn through signDelay.
		/// </summary>
		private float signTransition;
		private float stateTransition;
		private MenuButton[] itemButtons;
		private MenuButton[] bottomButtons;
		/// <summary>
		/// The value -1 means no row. selectedItem starts from the caller's current item. Both
		/// fields index researchItems and itemButtons in parallel.
		/// </summary>
		private int hoverItem = -1;
		private int selectedItem = -1;
		private ResearchItem[] researchItems;
		private float researchSpeed;

		private event EventHandler<GenericArgs> onSelectItem;
		// PUBLIC FUNCTIONS
		#region PUBLIC FUNCTIONS
		public ResearchScreen(List<ResearchItem> researchableItems, int curItem, float researchspeed, EventHandler<GenericArgs> onSelect)
		{			
			researchSpeed = researchspeed;
			this.onSelectItem = onSelect;
			this.selectedItem = curItem;
			this.researchItems = researchableItems.ToArray();

			Vector2 screenCenter = Helpers.GetScreenCenter();
			Vector2 buttonStart = screenCenter + new Vector2(0f, -120f);
			// Rows are placed 30 pixels apart but are 40 tall, so neighbouring rows overlap by 10.
			// Row 0 sits 120 above the center and row 3 sits 120 - 90 = 30 above it.
			this.itemButtons = new MenuButton[researchableItems.Count];
			for (int i = 0; i < this.itemButtons.Length; i++)
			{
				this.itemButtons[i] = new MenuButton((int)buttonStart.X, (int)buttonStart.Y, ResearchScreen.ITEMWIDTH, 40, OnClickItem);
				buttonStart.Y += 30f;
			}

			this.bottomButtons = new MenuButton[2];
			// Index 0 is the signature area and index 1 is the close box. Draw reads these two
			// indices directly.
			this.bottomButtons[0] = new MenuButton((int)screenCenter.X+130, (int)screenCenter.Y+210, 280, 60, OnSignature);
			this.bottomButtons[1] = new MenuButton((int)screenCenter.X+475, (int)screenCenter.Y-290, 32, 32, OnCancel);
		}


		#endregion



		#region CLICK HANDLERS

		private void OnSignature(object sender, EventArgs e)
		{
			// Signing is refused only while no row is ticked and there are rows to choose from.
			// With an empty list it goes ahead, and the callback later receives selectedItem as it
			// stands.
			if (selectedItem < 0 && researchItems != null && researchItems.Length > 0)
			{
				return;
			}

			Assets.screenManager.audiomanager.PlaySound("signature");

			researchScreenState = ResearchScreenState.signing;
			// Clearing the hover removes the row highlight, because UpdateOrders stops refreshing
			// hoverItem once the state leaves orders.
			hoverItem = -1;
		}

		private void OnCancel(object sender, EventArgs e)
		{
			// Cancelling exits without raising onSelectItem, which is raised only from
			// UpdateSignature.
			selectedItem = -1;
			ExitScreen();
		}

		private void OnClickItem(object sender, EventArgs e)
		{			
			// The row is taken from hoverItem, not from the sender, so a click without a valid
			// hover is ignored. Clicking the row that is already ticked does nothing and plays no
			// sound.
			if (hoverItem < 0 || hoverItem > itemButtons.Length-1)
			{
				return;
			}
			if(hoverItem == selectedItem)
			{
				return;
			}
				
			selectedItem = hoverItem;
			Assets.screenManager.audiomanager.PlaySound("write", Helpers.RandFloat(0.9f, 1.1f));
		}

		#endregion

		// UPDATE / DRAW
		#region UPDATE / DRAW
		public override void UpdateInput(float elapsedTime, InputManager inputManager)
		{			
			// Orders run first, so a signature click handled this frame gets its first signing
			// step from UpdateSignature in the same frame.
			UpdateOrders(elapsedTime, inputManager);
			UpdateSignature(elapsedTime);
		}

		private void UpdateSignature(float elapsedTime)
		{
			//UPDATE SIGNATURE
			if (researchScreenState == ResearchScreenState.signing)
			{
				// Both values advance over GAME_SIGNATURETIME. stateTransition times the phase and
				// is reset when the phase completes, so the separate signDelay block below starts
				// from zero and already advances in that same frame.
				this.signTransition = Helpers.Clamp(this.signTransition + Helpers.GetDelta(elapsedTime, Constants.GAME_SIGNATURETIME));
				this.stateTransition = Helpers.Clamp(this.stateTransition + Helpers.GetDelta(elapsedTime, Constants.GAME_SIGNATURETIME));
				if (stateTransition >= 1f)
				{
					stateTransition = 0f;
					this.researchScreenState = ResearchScreenState.signDelay;
				}
			}

			//UPDATE SIGNATURE DELAY
			if (researchScreenState == ResearchScreenState.signDelay)
			{
				this.stateTransition = Helpers.Clamp(stateTransition + Helpers.GetDelta(elapsedTime, SIGNDELAYTIME));
				if (stateTransition >= 1f)
				{					
					// Switching to done before raising the callback stops both blocks above from
					// firing it again on a later frame.
					researchScreenState = ResearchScreenState.done;

					if (this.onSelectItem != null)
					{
						GenericArgs ga = new GenericArgs();
						ga.int01 = this.selectedItem;
						onSelectItem(this, ga);
					}

					this.ExitScreen();
					Assets.screenManager.audiomanager.PlaySound("whoosh");
				}
			}
		}

		private void UpdateOrders(float elapsedTime, InputManager inputManager)
		{
			if (researchScreenState != ResearchScreenState.orders)
			{
				return;
			}

			int newHoverItem = -1;
			// Every button is updated so its own hover and click handling run. The last hovering
			// index wins, which settles the 10-pixel overlap in favour of the lower row.
			for (int i = 0; i < this.itemButtons.Length; i++)
			{
				this.itemButtons[i].UpdateInput(elapsedTime, inputManager);
				if (this.itemButtons[i].IsHovering)
				{
					newHoverItem = i;
				}
			}
			hoverItem = newHoverItem;

			for (int i = 0; i < this.bottomButtons.Length; i++)
			{
				bottomButtons[i].UpdateInput(elapsedTime, inputManager);
			}
		}

		public override void Draw(float elapsedTime)
		{
			ScreenManager.drawmanager.DrawFade(Helpers.fadeColor(new Color(0, 0, 0, 224), Transition));

			//PAPER CONTAINER
			Vector2 screenCenter = Helpers.GetScreenCenter();
			// verticalShift is the starting value passed to PopLerp for the slide-in. For example,
			// with a 720-high window and a center Y of 360, the shift is 720 - (360 - 300) = 660.
			int verticalShift = Constants.optionsData.VideoHeight - ((int)screenCenter.Y - TIMEREMAININGOFFSET);
			Vector2 shiftInPopup = new Vector2(0f, Helpers.PopLerp(verticalShift, -40f, 0f, Transition));
			screenCenter += shiftInPopup;
			Color mainColor = Helpers.fadeColor(Color.White, Transition);
			Color darkColor = Helpers.fadeColor(Color.Black, Transition);
			this.ScreenManager.drawmanager.DrawPaper(screenCenter.X-(WIDTH*0.5f), screenCenter.Y-(HEIGHT*0.5f), WIDTH, HEIGHT, Constants.PAPERCOLOR);

			/*LOGO	*/
			Vector2 logoPosition = new Vector2(screenCenter.X, screenCenter.Y-(HEIGHT*0.5f));
			logoPosition.Y += 40;
			this.ScreenManager.drawmanager.Draw(Sprites.menu.nuevosCrest, logoPosition, mainColor, 0f, 0.6f);
			logoPosition.Y += 32;
			this.ScreenManager.drawmanager.DrawString(Assets.Fonts.din018, "NUEVOS AIRES RESEARCH & DEVELOPMENT", logoPosition, darkColor, 0f, TextAlign.CenterBottom, 0.6f);
			logoPosition.Y += 15;
			this.ScreenManager.drawmanager.DrawString(Assets.Fonts.din015, "DEPARTMENT OF RETRIBUTION", logoPosition, darkColor, 0f, TextAlign.CenterBottom, 0.5f);

			logoPosition.Y += 40;
			this.ScreenManager.drawmanager.DrawString(Assets.Fonts.veteran018, "Select one (1) research proposal:", logoPosition, darkColor, 0f, TextAlign.CenterBottom, 0.6f);
			// The column headers use the same PROGRESSOFFSET and TIMEREMAININGOFFSET as
			// DrawResearchItem, so the values line up under them.
			this.ScreenManager.drawmanager.DrawString(Assets.Fonts.veteran018, "PROGRESS", new Vector2(screenCenter.X + PROGRESSOFFSET, logoPosition.Y + 40), darkColor, 
				0f, TextAlign.CenterBottom, 0.6f);
			this.ScreenManager.drawmanager.DrawString(Assets.Fonts.veteran018, "EST. TIME", new Vector2(screenCenter.X + TIMEREMAININGOFFSET, logoPosition.Y + 40), darkColor, 
				0f, TextAlign.CenterBottom, 0.6f);

			logoPosition.Y = screenCenter.Y+(HEIGHT/2)-120;
			this.ScreenManager.drawmanager.DrawString(Assets.Fonts.veteran018, "Sign here to confirm selection:", logoPosition, darkColor, 0f, TextAlign.leftBottom, 0.6f);

			logoPosition.Y += 5;
			this.ScreenManager.drawmanager.DrawSignatureLine(logoPosition, this.bottomButtons[0].IsHovering, this.signTransition, Transition);

			this.ScreenManager.drawmanager.DrawCloseButton(new Vector2((float)this.bottomButtons[1].PositionX, (float)this.bottomButtons[1].PositionY),
				this.bottomButtons[1].IsHovering, this.bottomButtons[1].HoverTransition, Transition);

			for (int i = 0; i < this.itemButtons.Length; i++)
			{
				// The row buttons were placed from the unshifted center, so each row gets
				// shiftInPopup to move with the paper.
				DrawResearchItem(i, shiftInPopup);
			}
		}

		private void DrawResearchItem(int index, Vector2 offset)
		{
			Vector2 screenCenter = Helpers.GetScreenCenter();
			Color fontColor = index == this.hoverItem ? Constants.RESEARCHCOLOR : Color.Black;

			//we modify it here for popup display
			fontColor = Helpers.fadeColor(fontColor, Transition);

			Vector2 drawPosition = new Vector2((float)this.itemButtons[index].PositionX, (float)this.itemButtons[index].PositionY);
			drawPosition += offset;

			// Starts at the row's left edge, half of ITEMWIDTH (400) left of the button's X, then
			// steps right for the checkbox, contract name and item name.
			Vector2 iconPos = drawPosition + new Vector2(-ResearchScreen.ITEMWIDTH * 0.5f, 0f);
			
			//DRAW CHECKBOX
			iconPos.X += 24;
			Assets.screenManager.drawmanager.Draw(Sprites.menu.checkbox32, iconPos, fontColor, 0f, 0.7f);

			// DRAW THE XON THE CHECKBOX
			if (index == this.selectedItem)
			{
				Color xColor = Helpers.fadeColor(new Color(0, 0, 192), Transition);
				Assets.screenManager.drawmanager.Draw(Sprites.menu.xmark24, iconPos, xColor, 0f, 1.2f);
			}

			// DRAW THE OBJECT NAME
			iconPos.X += 20;
			Assets.screenManager.drawmanager.DrawString(Assets.Fonts.veteran018, this.researchItems[index].ContractName, iconPos, fontColor, 0f, TextAlign.leftCenter, 0.6f);

			// DRAW THE RESEARCH ITEM NAME ()
			iconPos.X += 230;
			Assets.screenManager.drawmanager.DrawString(Assets.Fonts.veteran018, this.researchItems[index].Name, iconPos, fontColor, 0f, TextAlign.leftCenter, 0.6f);

			// DRAW THE % COMPLETED
			iconPos.X += 230;
			int percentDone = Helpers.GetPercentile(researchItems[index].Progress, researchItems[index].TimeRequired);
			// The percent and time columns ignore iconPos.X and use fixed offsets from the screen
			// center. Only iconPos.Y, which already includes the popup offset, sets their height.
			Assets.screenManager.drawmanager.DrawString(Assets.Fonts.veteran018, percentDone + "%", new Vector2(screenCenter.X + PROGRESSOFFSET, iconPos.Y), fontColor, 0f, TextAlign.CenterCenter, 0.6f);

			// DRAW ESTIMATED TIME REMAINING
			iconPos.X += 130;
			string timeRemaining = Helpers.GetTimeRemaining(researchSpeed, researchItems[index].Progress, researchItems[index].TimeRequired);
			// The suffix is added only once some progress exists, so an untouched item shows the
			// bare estimate.
			if (percentDone > 0)
			{
				timeRemaining += " remaining";
			}
			Assets.screenManager.drawmanager.DrawString(Assets.Fonts.veteran018, timeRemaining, new Vector2(screenCenter.X + TIMEREMAININGOFFSET, iconPos.Y), fontColor, 0f, TextAlign.CenterCenter, 0.6f);
		}

		#endregion

	}
}
