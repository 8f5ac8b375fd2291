/*
 * A line of the demo's feature list that stays hidden until active is set; then Update moves a
 * 0..1 transition over POPTIME seconds, and Draw uses it to pop a checkmark and slide and fade its
 * text in at position plus offset.
 */
using System;
using SFML.Graphics;

namespace TalnoNo
{
	/// <summary>
	/// One line of the demo splash's feature list. It pops in once it is made active.
	/// </summary>
	internal class DemoBlock
	{
		private const float POPTIME = 0.2f;

		public Vector2 position;

		public bool active;

		private string text;

		private float transition;

		public DemoBlock(string text)
		{
			this.text = text;
		}

		public void Update(float elapsedTime)
		{
			if (!active)
				return;

			transition = Helpers.Transition(elapsedTime, transition, POPTIME);
		}

		public void Draw(Vector2 offset)
		{
			if (!active)
				return;

			Vector2 pos = position + offset;

			// The checkmark grows from 0 to 1.4 at transition 0.7, then settles to 1.
			float size = Helpers.PopLerp(0f, 1.4f, 1f, transition);
			Assets.screenManager.drawmanager.Draw(Sprites.menu.checkmark, pos + new Vector2(-20f, 16f), new Color(140, 10, 10), 0f, size);

			// The text starts 40 px right, overshoots 6 px left, then rests at its position.
			Vector2 slide = new Vector2(Helpers.PopLerp(40f, -6f, 0f, transition), 0f);
			Assets.screenManager.drawmanager.DrawString(Assets.Fonts.accid036, text, pos + slide, Helpers.fadeColor(Color.Black, transition), 0f, TextAlign.leftTop, 0.9f);
		}
	}
}
