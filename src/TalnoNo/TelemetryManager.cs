using System;
using System.Net;
using System.ComponentModel;

namespace TalnoNo
{
	public static class TelemetryManager
	{
		public static bool Playtime()
		{
			int seconds = (int)(Constants.worldTimer / 1f);
			TimeSpan t = new TimeSpan(0, 0, seconds);
			return Send("playtime", t.ToString());
		}
		
		public static bool Newgame(int amount, bool isMod, bool[] modifiers)
		{
			string computedString = string.Format("newgame_points={0}&newgame_mod={1}", amount, isMod ? 1 : 0);
			
			int totalEnum = Enum.GetValues(typeof(CampaignModifier)).Length;
			bool firstFlag = false;
			for (int i = 0; i < totalEnum; ++i)
			{	
				if (modifiers[i])
				{
					if (!firstFlag)
					{
						firstFlag = true;
						computedString += "&newgame_flags=";
					}
					
					computedString += i + ",";
				}
			}
			computedString = computedString.TrimEnd(new char[]{','});
			
			return Send(computedString);
		}
		
		public static bool Endgame(int months, int humscore, int zedscore)
		{
			int delta = humscore - zedscore;
			string computedString = string.Format("endgame_missions={0}&endgame_humscore={1}&endgame_zedscore={2}&endgame_delta={3}", months, humscore, zedscore, delta);
			return Send(computedString);
		}
		
		public static bool Init()
		{
			return Send("init", "-1");
		}
		public static bool Generic(string keyname)
		{
			return Send(keyname, "1");
		}
		
		/// <summary>
		/// Asynchronously sends gathered data as a query string.
		/// </summary>
		static bool Send(string key, string value)
		{
			return Send(string.Format("{0}={1}", key, value));
		}
		
		/// <summary>
		/// Asynchronously sends gathered data as a query string.
		/// </summary>
		static bool Send(string data)
		{
			if (!Constants.telemetry) return false;
			if (!Helpers.IsNetworkAvailable()) return false;
			
			try {
				string address = "http://game.example/atomzombiesmasher/telemetry.php";
				int fullversion = 1;
				#if DEMO
					fullversion = 0;
				#endif
				int platform = 1;
				#if WINDOWS
					platform = 3;
				#endif
				
				string versionString = Resources.version.ToString();
				versionString = versionString.Replace(",", ".");
				
				address = string.Format("{0}?version={1}&full={2}&platform={3}&{4}", address, versionString, fullversion, platform, data);
				
				var client = new WebClient();
				client.DownloadStringAsync(new Uri(address));
				client.DownloadStringCompleted += TelemetryDone;
			}
			catch
			{
			}
			
			return false;
		}
		
		static void TelemetryDone(object sender, DownloadStringCompletedEventArgs e) {}
		static void client_SendCompleted(object sender, AsyncCompletedEventArgs e) {}
	}
}
