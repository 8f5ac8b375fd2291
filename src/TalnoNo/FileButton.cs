/*
 * Adds fields for a file's full path, date, time, completion amount and timestamp to a menu
 * button, passing construction straight to the base class.
 */
using System;
using SFML.Graphics;
using SFML.Window;

namespace TalnoNo
{
	sealed class FileButton : MenuButton
	{
		public string fullpath;
		public string date;
		public string time;
		public string completionAmount;
		public DateTime datetime;

		public FileButton(int posX, int posY, int Width, int Height, EventHandler<EventArgs> clickEvent)
			: base(posX, posY, Width, Height, clickEvent)
		{

		}
	}
}
