/*
 * A floating "+amount" label that pops up over a territory's capital, waits, then glides to a
 * fixed screen point and reports its amount. It is driven from outside: Activate starts the
 * pop-up, which ends by itself in the pause state. StartMoving starts the glide, and when the
 * glide finishes the done callback receives the amount, truncated to an int, in GenericArgs.int01.
 * Draw hides the label before activation and after arrival.
 */
using System;
using SFML.Graphics;
using SFML.Window;
using SFML.Audio;

namespace TalnoNo
{
	class SupplyDisplay
	{
		/// <summary>
		/// Begins as inactive, the enum default. Update does nothing in inactive, pause and done,
		/// so pause lasts until StartMoving is called.
		/// </summary>
		private enum SupplyDisplayState
		{
			inactive,
			tickingup,
			pause,
			moving,
			done,
		}
		private const float TICKUPTIME = 0.3f;
		/// <summary>
		/// Equal to TICKUPTIME, so the scale pop and the upward tick finish together.
		/// </summary>
		private const float SPAWNANIMTIME = 0.3f;
		private const float MOVETIME = 0.5f;
		private const float PAUSETIME = 0.3f;

		private event EventHandler<GenericArgs> onAddSupply;

		private SFML.Graphics.Vector2 destinationPosition;
		private int tileX;
		private int tileY;
		private float displayValue;
		private float tickTransition;
		private float spawnTransition;
		private float stateTransition;
		private float moveTransition;
		private Color fontColor;
		private SupplyDisplayState supplyDisplayState;

		public SupplyDisplay(int posX, int posY, SFML.Graphics.Vector2 endPos, float supplyAmount, Color color, EventHandler<GenericArgs> doneEvent)
		{
			this.tileX = posX;
			this.tileY = posY;
			this.displayValue = supplyAmount;
			this.destinationPosition = endPos;
			this.onAddSupply = doneEvent;
			this.fontColor = color;
		}

		public float DisplayValue
		{
			get { return this.displayValue; }
		}

		public void Activate()
		{
			this.supplyDisplayState = SupplyDisplayState.tickingup;
		}

		public void StartMoving()
		{
			// Jumps to moving from any state. A display that never finished ticking up keeps its
			// partial spawn and tick values while it moves.
			this.supplyDisplayState = SupplyDisplayState.moving;
		}

		public void Update(float elapsedTime)
		{
			if (this.supplyDisplayState == SupplyDisplayState.tickingup)
			{
				this.spawnTransition = Helpers.Clamp(this.spawnTransition + Helpers.GetDelta(elapsedTime, SupplyDisplay.SPAWNANIMTIME));
				this.stateTransition = Helpers.Clamp(this.stateTransition + Helpers.GetDelta(elapsedTime, SupplyDisplay.TICKUPTIME));
				this.tickTransition = Helpers.Clamp(this.tickTransition + Helpers.GetDelta(elapsedTime, SupplyDisplay.TICKUPTIME));
				if (stateTransition >= 1f)
				{
					this.supplyDisplayState = SupplyDisplayState.pause;
					stateTransition = 0f;
				}
			}
			if (this.supplyDisplayState == SupplyDisplayState.moving)
			{
				// stateTransition times the move and moveTransition positions the label.
				// moveTransition is not reset, but the label is hidden once done.
				this.stateTransition = Helpers.Clamp(this.stateTransition + Helpers.GetDelta(elapsedTime, SupplyDisplay.MOVETIME));
				this.moveTransition = Helpers.Clamp(this.moveTransition + Helpers.GetDelta(elapsedTime, SupplyDisplay.MOVETIME));
				if (stateTransition >= 1f)
				{
					this.supplyDisplayState = SupplyDisplayState.done;
					this.stateTransition = 0f;

					if (onAddSupply != null)
					{
						GenericArgs ga = new GenericArgs();
						// The cast truncates the amount. SupplyMode passes whole numbers, so the
						// value reported matches the one shown.
						ga.int01 = (int)this.displayValue;
						this.onAddSupply(this, ga);
					}
				}
			}
		}

		public void Draw()
		{
			if (this.supplyDisplayState == SupplyDisplayState.inactive || this.supplyDisplayState == SupplyDisplayState.done)
			{
				return;
			}

			float scale = Helpers.PopLerp(0f, 1.2f, 0.9f, spawnTransition);
			// Tile coordinates times TILESIZE give world pixels, which GetCoordsFromWorld converts
			// on every draw. destinationPosition is used as it is.
			Vector2 startPos = Helpers.GetCoordsFromWorld(this.tileX * Constants.TILESIZE, this.tileY * Constants.TILESIZE);
			startPos.Y += Helpers.PopLerp(50f, -20f, 0f, tickTransition);

			// The eased value picks the point on the line: at 0 the label is at startPos and at 1
			// it is at destinationPosition.
			float moveScale = Helpers.smoothstep(this.moveTransition);
			Vector2 currentPos = Helpers.Lerp(startPos, this.destinationPosition, moveScale);

			float glowScale = Helpers.PopLerp(0f, 6f, 5f, spawnTransition);
			glowScale += Helpers.Pulse(0.3f, 16f);
			Assets.screenManager.drawmanager.Draw(Sprites.particles.glow16, currentPos, Color.White, 0f, glowScale);
			Assets.screenManager.drawmanager.DrawString(Assets.Fonts.din027, "+" + this.displayValue, currentPos + new Vector2(0f, -3f), this.fontColor, 0f, TextAlign.CenterCenter, scale);
		}
	}
}
