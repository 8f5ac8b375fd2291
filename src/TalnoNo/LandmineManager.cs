/*
 * A class with no state and only an empty constructor.
 */
using TalnoNo;
using Tao.OpenGl;

using SFML.Graphics;

namespace TalnoNo
{
	class LandmineManager
	{
		public LandmineManager()
		{

		}
	}
}
