using System;
using System.Runtime.Serialization;

namespace TalnoNo
{
	/// <summary>
	/// Lets the options, profile and campaign files bring back only the types that the game writes into them.
	/// </summary>
	public class SaveFileBinder : SerializationBinder
	{
		static readonly Type[] SAVEDTYPES = { typeof(CampaignData), typeof(OptionsData), typeof(ProfileData), typeof(Territory), typeof(Player), typeof(Faction), typeof(Point) };

		public override Type BindToType(string assemblyName, string typeName)
		{
			foreach (Type savedType in SAVEDTYPES)
			{
				if (savedType.FullName == typeName)
				{
					return savedType;
				}
			}

			throw new SerializationException(string.Format("A save file holds a type that the game does not save: {0}", typeName));
		}
	}
}
