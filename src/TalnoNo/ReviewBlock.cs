/*
 * Wraps the quote once, at construction, to WIDTH. It stores the wrapped text's height plus
 * SOURCEHEIGHT in blockHeight, so callers can stack several blocks.
 */
using System;
using SFML.Graphics;

namespace TalnoNo
{
	/// <summary>
	/// A review quote on the demo splash, word-wrapped, with its source under it.
	/// </summary>
	internal class ReviewBlock
	{
		private const int WIDTH = 460;

		private const int SOURCEHEIGHT = 24;

		public float blockHeight;

		private string quote;

		private string source;

		public ReviewBlock(string quote, string source)
		{
			this.quote = Assets.screenManager.drawmanager.StringWrap(quote, WIDTH, Assets.Fonts.share018, 0.6f);
			this.source = source;

			blockHeight = Assets.screenManager.drawmanager.GetStringHeight(this.quote, Assets.Fonts.share018, 0.6f) + SOURCEHEIGHT;
		}

		public void Draw(Vector2 position)
		{
			Assets.screenManager.drawmanager.DrawString(Assets.Fonts.share018, quote, position, Color.Black, 0f, TextAlign.leftTop, 0.6f);

			// Since blockHeight - SOURCEHEIGHT is the quote's height, the source lands 4 below the
			// quote, right-aligned at the wrap width's right edge.
			Vector2 sourcePos = position + new Vector2(WIDTH, blockHeight - SOURCEHEIGHT + 4f);
			Assets.screenManager.drawmanager.DrawString(Assets.Fonts.dustismoi018, source, sourcePos, new Color(140, 10, 10), 0f, TextAlign.RightTop, 0.7f);
		}
	}
}
