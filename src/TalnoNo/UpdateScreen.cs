/*
 * Checks once, on the first input update, whether the server's version file names a build newer
 * than Resources.version, and offers it to the player. The file is fetched and split into lines.
 * The first line is the version, and the rest are notes shown in a yes/no popup. Yes opens the
 * help page in a browser, or a fallback popup, and closes the app. No, or no newer version, or no
 * patcher file on the server, goes to SkipUpdate, which loads the latest profile and opens the
 * title or new-game screen. Progress handlers, a cancel timeout and a progress panel share fields
 * that matter only while the state is downloading.
 */
using System;
using System.Globalization;
using System.IO;
using System.Net;
using System.Diagnostics;
using System.Windows.Forms;

using SFML.Graphics;


namespace TalnoNo {
	class UpdateScreen : Screen {

		enum UpdateScreenState {
			dormant,
			downloading
		}

		/// <summary>
		/// Seconds without a download progress event before Esc may cancel; the progress handler
		/// resets timeoutTimer to this value.
		/// </summary>
		const float TIMEOUTMAX = 10f;
		float timeoutTimer = TIMEOUTMAX;
		string patcherFullPath;
		string patcherFileName;
		float totalProgress;
		bool canCancel;
		UpdateScreen.UpdateScreenState updateScreenState;
		bool hasChecked;
		/// <summary>
		/// Trimmed text of the server's first line, kept so the patcher name can use its exact
		/// digits rather than the float's rendering of them.
		/// </summary>
		string latestVersionText;

		public UpdateScreen() {
		}

		/// <summary>
		/// Returns true only when a newer version exists and its patcher file is on the server. In
		/// that case the popup is already queued and both patcher fields are set, so the caller
		/// must not also call SkipUpdate.
		/// </summary>
		bool IsNewVersionAvailable() {
			string[] results = GetLatestVersionData();

			if (results == null || results.Length <= 0) {
				return false;
			}

			float latestversion = GetLatestVersionNumber(results);
			float localversion = Resources.version;
			if (latestversion > localversion) {
				if (!PatcherExistsOnServer(latestversion)) {
					return false;
				}
				
				DoUpdatePopup(results);
				
				patcherFullPath = GetPatcherFullPath(latestversion);
				patcherFileName = GetPatcherFilename(latestversion);
				
				return true;
			}

			return false;
		}

		private string GetPatcherFullPath(float versionNumber) {
			string patchFileName = GetPatcherFilename(versionNumber);
			
			return String.Format("http://www.gamestudio.example/files/{0}", patchFileName);
		}

		private string GetPatcherFilename(float versionNumber) {
			int majorVersion = (int)versionNumber;
			
			// The part after the decimal point is in "patchList" number format (i.e. "12" === "v0.12")
			string versionText = versionNumber.ToString(CultureInfo.InvariantCulture);
			// Float formatting drops trailing zeros: server text "1.10" parses to 1.1, which
			// prints as "1.1" and would give minor 1. Reusing the stored text when it parses to
			// the same value gives minor 10, so the name ends "_v1_10_linux.tar".
			if (latestVersionText != null && (float)Convert.ToDouble(latestVersionText, CultureInfo.InvariantCulture) == versionNumber) {
				versionText = latestVersionText;
			}
			string[] versionParts = versionText.Split('.');
			// With no decimal point the minor part is 0, so version 2 gives "_v2_0".
			int minorVersion = versionParts.Length > 1 ? int.Parse(versionParts[1], CultureInfo.InvariantCulture) : 0;
			
			return String.Format("atomzombiepatch_v{0}_{1}_linux.tar", majorVersion, minorVersion);
		}
		
		private bool PatcherExistsOnServer(float versionNumber) {
			return Helpers.FileExistsOnServer(GetPatcherFullPath(versionNumber));
		}

		/// <summary>
		/// Falls back to the local version when the list is empty or the first line fails to parse,
		/// which makes the caller's newer-than test false. latestVersionText changes only after a
		/// successful parse.
		/// </summary>
		float GetLatestVersionNumber(string[] result) {
			if (result == null || result.Length <= 0) {
				return Resources.version;
			}

			float floatvalue = Resources.version;
			try {
				floatvalue = (float)Convert.ToDouble(result[0], CultureInfo.InvariantCulture);
				latestVersionText = result[0].Trim();
			} catch {
			}

			return floatvalue;
		}

		void DoUpdatePopup(string[] results) {
			string message = string.Empty;

			for (int i = 0; i < results.Length; i++) {
				if (i <= 0) {
					// Include version number at top.
					message += string.Format("Your version: v{0}\nNew version: v{1}\n\n", Resources.version, results[0]);
				} else {
					message += results[i];
					message += System.Environment.NewLine;
				}
			}

			message += "\nDownload and install the update now?";

			// No goes to SkipUpdate; Yes goes to DownloadPatcher.
			Popup confirmpopup = new YesNoPopup("NEW UPDATE AVAILABLE!", message,
			                                    OnClickNo, OnClickYes);
			confirmpopup.transitionOffTime = 0.1f;
			Assets.screenManager.AddScreen(confirmpopup);
		}

		private void OnClickNo(object sender, System.EventArgs e) {
			SkipUpdate();
		}

		private void OnClickYes(object sender, System.EventArgs e) {
			DownloadPatcher();
		}

		/// <summary>
		/// Returns null when the network check fails or the download throws. Otherwise it returns
		/// the nonempty lines of the file, split on line feeds only.
		/// </summary>
		string[] GetLatestVersionData() {
			if (!Helpers.IsNetworkAvailable()) {
				return null;
			}

			string url = "http://www.gamestudio.example/atomzombiesmasher/version.txt";
			string webpage = null;
			try {
				WebClient c = new WebClient();
				webpage = c.DownloadString(url);
				
				return webpage.Split(new string[]{"\n"}, StringSplitOptions.RemoveEmptyEntries);
			} catch {
			}

			return null;
		}

		/// <summary>
		/// Starts telemetry and closes this screen. It then opens the title screen for the most
		/// recent profile, or, when none loads, a new-game screen with default victory points and
		/// every modifier flag false.
		/// </summary>
		public void SkipUpdate() {
			TelemetryManager.Init();
			ExitScreen();

			ProfileData profileData = StorageManager.LoadLatestProfile();
			if (profileData != null) {
				Constants.profileData = profileData;
				Assets.screenManager.AddScreen(new TitleScreen());
			} else {
				this.ScreenManager.AddScreen(new NewGameScreen(Constants.DEFAULTVICTORYPOINTS, new bool[Constants.MAXMODIFIERS]));
			}
		}

		/// <summary>
		/// The first call does the whole check: demo builds skip it, a newer version leaves this
		/// screen open under the popup, and anything else skips. hasChecked is set first so the
		/// check and its network calls run once.
		/// </summary>
		public override void UpdateInput(float elapsedTime, InputManager inputManager) {
			if (!hasChecked) {
				hasChecked = true;

				if (Helpers.isDemo) {
					SkipUpdate();
					return;
				}

				if (IsNewVersionAvailable()) {
					return;
				}

				SkipUpdate();
			}

			// While downloading, Esc cancels only after TIMEOUTMAX seconds pass with no progress
			// event.
			if (updateScreenState == UpdateScreen.UpdateScreenState.downloading) {
				timeoutTimer -= elapsedTime;
				if (timeoutTimer <= 0f) {
					canCancel = true;
				}

				if (inputManager.PressEsc && canCancel) {
					SkipUpdate();
				}
			}

		}
		
		/// <summary>
		/// Runs when the fallback popup is dismissed: closes the app, then opens the help page.
		/// </summary>
		void OnPatchPopupDone(object sender, EventArgs e) {
			this.ScreenManager.App.Close();

			Helpers.OpenBrowser("http://gamestudio.example/atomzombiesmasher/help.htm#versions");
		}

		/// <summary>
		/// If the network is up and a browser opens, the app closes at once. Otherwise a popup
		/// points the player to the site, and dismissing it runs OnPatchPopupDone.
		/// </summary>
		void DownloadPatcher() {
			if (Helpers.IsNetworkAvailable()) {
				if (Helpers.OpenBrowser("http://gamestudio.example/atomzombiesmasher/help.htm#versions")) {
					this.ScreenManager.App.Close();
					return;
				}
			}

			Assets.screenManager.audiomanager.PlaySound("chime");

			Popup p = new Popup("GAMESTUDIO.EXAMPLE", "Please visit gamestudio.example to download the patch.");
			p.doneEvent += OnPatchPopupDone;
			Assets.screenManager.AddScreen(p);

Console.WriteLine(patcherFullPath);
Console.WriteLine(updateScreenState);
		}

		void client_DownloadFileProgress(object sender, System.Net.DownloadProgressChangedEventArgs e) {
			// Maps a 0–100 percent to 0–1, so 45 becomes 0.45; each event also restarts the cancel
			// timeout.
			totalProgress = Helpers.Clamp(((float)e.ProgressPercentage / 100f), 0f, 1f);
			timeoutTimer = TIMEOUTMAX;
		}

		void client_DownloadFileCompleted(object sender, EventArgs e) {
			Popup popup = new Popup("READY TO INSTALL PATCH", "Click OK to install the patch.");
			popup.doneEvent += new EventHandler<EventArgs>(OnPressInstall);
			Assets.screenManager.AddScreen(popup);
		}

		/// <summary>
		/// Closes the app first, then launches the downloaded patcher from the settings directory.
		/// If that throws, it asks through a message box and retries once on Yes. A second failure
		/// shows the path to run by hand.
		/// </summary>
		void OnPressInstall(object sender, EventArgs e) {
			this.ScreenManager.App.Close();
			
			string patcherPath = Path.Combine(StorageManager.GetSettingsDirectory(), patcherFileName);
			
			// First try launching the patcher directly.
			try {
				Process proc = new Process { StartInfo = { FileName = patcherPath }};
				proc.Start();

				return;
			} catch (Exception ex) {
				Console.WriteLine(ex.Message);
			}
			
			string msg = String.Format("Patcher has been downloaded: {0}\n\nDo you want to run the patcher now?", patcherPath);
			if (MessageBox.Show(msg, "Patcher", MessageBoxButtons.YesNo) == DialogResult.Yes) {
				try {
					Process proc = new Process { StartInfo = { FileName = patcherPath }};
					proc.Start();

					return;
				} catch {
				}
				
				
				MessageBox.Show(String.Format("There was a problem running the patcher.\n\nPlease close this window and manually run the patcher: {0}", patcherPath), "Patcher");
			}
		}

		/// <summary>
		/// Draws nothing unless downloading. The panel is 400 by 200, with a title, the file name,
		/// an icon spun by the world timer, and a progress bar.
		/// </summary>
		public override void Draw(float elapsedTime) {
			if (updateScreenState != UpdateScreen.UpdateScreenState.downloading) {
				return;
			}

			Vector2 center = Helpers.GetScreenCenter();
			int paperWidth = 400;
			int paperHeight = 200;
			int progressBarWidth = 350;
			int progressBarHeight = 16;

			Assets.screenManager.drawmanager.DrawPaper(center.X - paperWidth/2, center.Y - paperHeight/2, paperWidth, paperHeight, Constants.PAPERCOLOR);

			Assets.screenManager.drawmanager.DrawString(Assets.Fonts.din018, "DOWNLOADING PATCH", center + new Vector2(0, -80), new Color(0, 0, 0, 192), 0f, TextAlign.CenterCenter, 0.6f);
			Assets.screenManager.drawmanager.DrawString(Assets.Fonts.share018, patcherFileName.ToUpper(), center + new Vector2(0, -58), new Color(0, 0, 0, 128), 0f, TextAlign.CenterCenter, 0.6f);

			Assets.screenManager.drawmanager.Draw(Sprites.menu.reloadIcon, center + new Vector2(0, -20), new Color(0, 0, 0, 96), Constants.worldTimer*-8f, 1f);

			Vector2 barOffset = center + new Vector2(0, 16);

			// Black frame one pixel larger on each side than the 350 by 16 bar.
			Assets.screenManager.drawmanager.Draw(Sprites.blank, barOffset + new Vector2(-progressBarWidth/2, -progressBarHeight/2) + new Vector2(-1, -1), Color.Black, 0f, new Vector2(0, 0), new Vector2(progressBarWidth+2, progressBarHeight+2));

			if (totalProgress > 0) {
				// Fill width scales with progress, so 0.5 fills 175 of 350 pixels; zero progress
				// draws only the frame.
				float progressBarLength = progressBarWidth * totalProgress;
				Assets.screenManager.drawmanager.Draw(Sprites.blank, barOffset + new Vector2(-progressBarWidth/2, -progressBarHeight/2), Constants.UICOLOR, 0f, new Vector2(0, 0), new Vector2(progressBarLength, progressBarHeight));
			}

			if (canCancel) {
				Assets.screenManager.drawmanager.DrawString(Assets.Fonts.share018, "Press ESC to cancel", center + new Vector2(0, 60), new Color(0, 0, 0, 96), 0f, TextAlign.CenterCenter, 0.6f);
			}
		}

	}
}
