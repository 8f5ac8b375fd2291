/*
 * A mod-sharing screen that downloads a server listing of user mods, shows them as a scrollable,
 * sortable list, and lets the player download, inspect or upload mods. Loading runs as a chain of
 * async callbacks: Initialize calls GetFileListing, its response goes to DownloadFileInfoDone,
 * which builds entries and rows and then calls StartGettingRatings, whose response (or any
 * failure) ends in FinalInformationCleanup, which enables sorting. modEntries and modButtons are
 * parallel arrays of equal length, and selectedIndex indexes both. Each frame UpdateInput handles
 * keys, timers, row clicks, sort headers and the scrollbar drag, and Draw renders row i from
 * modButtons[i] and modEntries[i].
 */
using System;
using System.Net;
using System.Collections.Generic;
using System.Globalization;
using SFML.Window;
using SFML.Graphics;
using Tao.OpenGl;
namespace TalnoNo
{
	class FileShare : Screen
	{
		/// <summary>
		/// Size of the paper panel; list and scroll geometry is measured from its centered top-left
		/// corner.
		/// </summary>
		const int HEIGHT = 720;
		const int WIDTH = 1024;
		/// <summary>
		/// Each list row is 22 pixels tall and 944 wide, which is also the width of the white list
		/// box.
		/// </summary>
		const int BUTTONHEIGHT = 22;
		const int BUTTONWIDTH = 944;
		const int BUFFERSPACE = 40;
		/// <summary>
		/// Maximum characters kept in the truncated display copies of name, author and description
		/// before "..." is appended.
		/// </summary>
		const int MODNAMELENGTH = 21;
		const int AUTHORLENGTH = 16;
		const int DESCRIPTIONLENGTH = 55;
		/// <summary>
		/// Height of the visible list area, 605 pixels; 605 / 22 is 27 in integer division, and
		/// scrolling uses (int)(27 * 0.99) = 26 as the count of rows that fit.
		/// </summary>
		int BOXHEIGHT { get { return 585+20; } } //Only reason why this is like that, is because I didn't account for this stupid banner thing.

		/// <summary>
		/// One button per entry, built in the same order as modEntries, so the button at index i is
		/// the hit area and screen position for modEntries[i].
		/// </summary>
		MenuButton[] modButtons;
		MenuButton[] menuButtons;
		ModEntry[] modEntries; //holds the file list info
		MenuButton[] sortButtons;
		/// <summary>
		/// Scroll offset in rows; -1 places the first row at the top of the box, and larger values
		/// push earlier rows above it.
		/// </summary>
		int listoffset = 0;
		int selectedIndex = -1;
		/// <summary>
		/// Restarted at 0 on each row click and advanced every frame; a second click on the same
		/// row while it is still below 1 counts as a double click.
		/// </summary>
		float clickTimer = 1.0f;
		/// <summary>
		/// Opacity of the loading spinner; it stays at 1 until the screen reaches the Orders state,
		/// then fades out.
		/// </summary>
		float circleTransition = 1.0f;
		FileShareState fileShareState;
		string[] installedMods;
		/// <summary>
		/// Drives the centered loading circle; cleared once the first listing response arrives,
		/// success or not.
		/// </summary>
		bool showGettingListingMessage = true;

		event EventHandler<EventArgs> onDoneEvent;
		WebClient client; //this only exists because we want to be able to cancel async stuff mid-punch
		/// <summary>
		/// Orders marks the end of the load chain, after which the spinner fades and "No mods
		/// found." may be shown.
		/// </summary>
		enum FileShareState
		{
			GettingListings, GettingDates, GettingFileInfo,
			Orders
		}
		bool canSort = false; //becomes true at end of initial communications
		/// <summary>
		/// Each flag is flipped after its sort, so alternate clicks on one header switch between
		/// ascending and descending; the flags are independent per column.
		/// </summary>
		bool nameReverse = false;
		bool authReverse = false;
		bool dateReverse = false;
		bool ratingReverse = false;

		public FileShare(string[] installedmods, EventHandler<EventArgs> doneevent)
		{
			transitionOffTime = 0.15f;
			this.onDoneEvent = doneevent;
			this.installedMods = installedmods;

			//whoosh sound!
			Assets.screenManager.audiomanager.PlaySound("whoosh");

			//sort index window box stuffs
			Point center = new Point(Constants.optionsData.VideoWidth / 2, Constants.optionsData.VideoHeight / 2);

			// Bottom button row sits 320 pixels below screen center, but never lower than 30
			// pixels above the screen bottom; at 768 pixels high that is y = 704, at 600 high it
			// is clamped to 570.
			int topDown = center.Y + 360 - BUFFERSPACE;
			//keep the whole thing onscreen if it was pushed offscreen
			topDown = Math.Min(Constants.optionsData.VideoHeight - 30, topDown);

			#region bottom
			// Horizontal positions are offsets from center.X - 512, the left edge of the 1024-wide
			// panel.
			MenuButton infoButton = new MenuButton(center.X - 512 + 210, topDown, 50, 50, OnClickInfo);
			infoButton.SetTooltip("Mod info.", "[Spacebar]");

			MenuButton done = new MenuButton(center.X - 512 + 110, topDown, 140, 50, OnClickDone);
			done.name = "BACK";
			done.SetTooltip("[Esc]");

			MenuButton upload = new MenuButton(center.X - 100, topDown, 230, 50, OnClickUpload);
			upload.name = "UPLOAD MOD";
			upload.SetTooltip("Share your mod with", "everyone. [U]");

			MenuButton download = new MenuButton(center.X + 250, topDown, 450, 50, OnClickDownload);
			download.name = "DOWNLOAD MOD";
			download.SetTooltip("Save this mod to your", "hard drive. [Enter]");

			// The info button must stay at index 0, because DrawTinyButton(0, ...) draws the
			// question icon on menuButtons[0].
			menuButtons = new MenuButton[] { infoButton, upload, done, download };
			#endregion

			#region top
			// Column headers sit 333 pixels above center, kept at least 10 pixels from the top of
			// the screen.
			int topUp = center.Y - 333;
			topUp = Math.Max(topUp, 10);

			MenuButton sortname = new MenuButton(center.X - 410, topUp , 120, 20, OnSortName);
			sortname.name = "NAME";
			MenuButton sortauth = new MenuButton(center.X + 253, topUp, 120, 20, OnSortAuth);
			sortauth.name = "AUTHOR";
			MenuButton sortdate = new MenuButton(center.X + 367, topUp, 80, 20, OnSortDate);
			sortdate.name = "DATE";
			MenuButton sortrating = new MenuButton(center.X + 440, topUp, 64, 20, SortRating);
			sortrating.name = "RATING";
			sortButtons = new MenuButton[] { sortname, sortauth, sortdate, sortrating };
			#endregion
		}



		/// <summary>
		/// Sorts entries only, not buttons, so after sorting row i simply displays whatever entry
		/// now sits at modEntries[i].
		/// </summary>
		void OnSortName(object sender, EventArgs e)
		{
			if (!ModEntrySanityCheck())
				return;

			Array.Sort(modEntries, delegate(ModEntry user1, ModEntry user2)
			{
				return user1.name.CompareTo(user2.name);
			});

			// First click leaves the ascending order, the next reverses it, and so on.
			if (nameReverse)
				Array.Reverse(modEntries);

			nameReverse = !nameReverse;

			Assets.screenManager.audiomanager.PlaySound("clicktiny");
		}
		void OnSortAuth(object sender, EventArgs e)
		{
			if (!ModEntrySanityCheck())
				return;

			Array.Sort(modEntries, delegate(ModEntry user1, ModEntry user2)
			{
				return user1.author.CompareTo(user2.author);
			});

			if (authReverse)
				Array.Reverse(modEntries);

			authReverse = !authReverse;

			Assets.screenManager.audiomanager.PlaySound("clicktiny");
		}
		void OnSortDate(object sender, EventArgs e)
		{
			if (!ModEntrySanityCheck())
				return;

			Array.Sort(modEntries, delegate(ModEntry user1, ModEntry user2)
			{
				return user1.dateRaw.CompareTo(user2.dateRaw);
			});

			if (dateReverse)
				Array.Reverse(modEntries);

			dateReverse = !dateReverse;

			Assets.screenManager.audiomanager.PlaySound("clicktiny");
		}
		/// <summary>
		/// Sorts by up votes ascending, breaking ties with down votes descending; the flag is
		/// flipped before the reverse, so the first click yields most up votes first, with fewer
		/// down votes first among ties.
		/// </summary>
		void SortRating(object sender, EventArgs e)
		{
			if (!ModEntrySanityCheck())
				return;
			if (modEntries == null)
				return;

			//CANNOT SORT NULL ARRAYS (STUPID)

			Assets.screenManager.audiomanager.PlaySound("clicktiny");

			// The click sound plays even when the list is empty, unlike the other sort handlers
			// which stay silent when the sanity check fails.
			if (modEntries.Length <= 0)
				return;

			Array.Sort(modEntries, delegate(ModEntry user1, ModEntry user2)
			{
				return user1.ratingsUp.CompareTo(user2.ratingsUp) != 0 ?
					user1.ratingsUp.CompareTo(user2.ratingsUp) :
					user2.ratingsDown.CompareTo(user1.ratingsDown);
			});
			ratingReverse = !ratingReverse;
			if (ratingReverse)
				Array.Reverse(modEntries);
		}
		/// <summary>
		/// Sorting is allowed only after FinalInformationCleanup has set canSort and while at least
		/// one row exists; rows and entries have the same count because the rows are built from the
		/// entries.
		/// </summary>
		bool ModEntrySanityCheck()
		{
			if (!canSort)
				return false;
			if (modButtons == null)
				return false;
			if (modButtons.Length <= 0)
				return false;

			return true;
		}



		/// <summary>
		/// Flags each listed entry whose cleaned name matches an installed mod; installed names
		/// with no match in the listing are ignored.
		/// </summary>
		void MarkInitialDownloadFlags(string[] modlist)
		{
			if (modlist == null || modlist.Length <= 0)
				return;

			for (int i = 0; i < modlist.Length; i++)
			{
				int index = GetItemIndex(modlist[i]);
				if (index >= 0)
				{
					modEntries[index].isDownloaded = true;
				}
			}
		}
		void MarkDownloadFlag(string modname)
		{
			if (String.IsNullOrEmpty(modname))
				return;

			int index = GetItemIndex(modname);
			if (index >= 0)
			{
				modEntries[index].isDownloaded = true;
			}
		}
		/// <summary>
		/// Linear search comparing both names after Helpers.GetCleanModName, ignoring case; returns
		/// the first matching index, or -1 when there are no entries or no match.
		/// </summary>
		int GetItemIndex(string modname)
		{
			if (modEntries == null)
				return -1;
			for (int i = 0; i < modEntries.Length; i++)
			{
				if (String.Compare(Helpers.GetCleanModName(modEntries[i].name), Helpers.GetCleanModName(modname), true) == 0)
				{
					return i;
				}
			}
			return -1;
		}
		/// <summary>
		/// Enter, the download button and a double click all land here; the network and selection
		/// checks come before anything touches modEntries.
		/// </summary>
		void OnClickDownload(object sender, EventArgs e)
		{
			if (!Helpers.IsNetworkAvailable())
			{
				Assets.screenManager.audiomanager.PlaySound("clickerror");
				Assets.screenManager.AddScreen(new Popup(Resources.networkproblemtitle, Resources.networkproblemtext));
				return;
			}
			if (selectedIndex < 0)
			{
				Assets.screenManager.audiomanager.PlaySound("clickerror");
				Assets.screenManager.AddScreen(new Popup(Resources.nomodselecttitle, Resources.nomodselecttext));
				return;
			}
			string rawname = modEntries[selectedIndex].name;

			// StorageManager.DownloadMod reports whether the download was started; the result
			// arrives later in ModDownloadComplete.
			if (StorageManager.DownloadMod(rawname, ModDownloadComplete))
			{
				Assets.screenManager.audiomanager.PlaySound("cashbeep");
				return;  //EARLY RETURN!
			}
			else
			{
				Assets.screenManager.audiomanager.PlaySound("clickerror");
				return; //EARLY RETURN!
			}
		}
		void ModDownloadComplete(object sender, DownloadStringCompletedEventArgs e)
		{
			// e.Result is read before e.Error is checked, and reading Result of a failed or
			// cancelled WebClient download throws, so the catch routes that case to the error
			// popup too.
			try
			{
				if (e == null || String.IsNullOrEmpty(e.Result) || e.Error != null)
				{
					ModDownloadError(null);
					return;
				}
			}
			catch
			{
				ModDownloadError(null);
				return;
			}

			string rawname, description, author;
			// The name used to save and to flag the row comes from the downloaded content, not
			// from the selected entry.
			if (!Helpers.LoadModDataRaw(e.Result, out description, out rawname, out author))
			{
				ModDownloadError(null);
				return;
			}
			if (String.IsNullOrEmpty(rawname))
			{
				ModDownloadError(rawname);
				return;
			}

			// On a successful save the matching row gets the checkmark and its flash is restarted
			// at 0, which HandleEntries advances back toward 1.
			if (StorageManager.SaveModFile(rawname, e.Result))
			{
				//SUCCESS!
				MarkDownloadFlag(rawname);
				int index = GetItemIndex(rawname);
				if (index >= 0)
				{
					modEntries[index].flashTransition = 0.0f; //light up effect
				}
			}
			else
			{
				ModDownloadError(rawname);
				return;
			}
		}
		/// <summary>
		/// An empty or null name gives the generic message; otherwise the mod name is quoted in it.
		/// </summary>
		void ModDownloadError(string modname)
		{
			Assets.screenManager.audiomanager.PlaySound("clickerror");
			string text = (String.IsNullOrEmpty(modname) ?
				"Problem saving mod to hard drive." :
				String.Format("Problem saving mod \"{0}\" to hard drive.", modname));
			Assets.screenManager.AddScreen(new Popup("FILE ERROR", text));
		}
		/// <summary>
		/// Every row button shares this handler, so the row is found from hover state rather than
		/// from sender.
		/// </summary>
		void OnClickMod(object sender, EventArgs e)
		{
			int hoverfile = GetHoverFile();
			if (hoverfile < 0)
				return;

			//that stupid double click thing!
			if (selectedIndex == hoverfile && clickTimer < 1.0f)
			{
				OnClickDownload(null, null);
				return;
			}

			Assets.screenManager.audiomanager.PlaySound("clicktiny");
			this.clickTimer = 0;
			this.selectedIndex = hoverfile;
		}
		/// <summary>
		/// Any pending listing or ratings request is cancelled before the upload screen opens; when
		/// that screen finishes, OnDoneUpload reloads the whole listing.
		/// </summary>
		void OnClickUpload(object sender, EventArgs e)
		{
			if (!Helpers.IsNetworkAvailable())
			{
				Assets.screenManager.audiomanager.PlaySound("clickerror");
				Assets.screenManager.AddScreen(new Popup(Resources.networkproblemtitle, Resources.networkproblemtext));
				return;
			}
			CancelClientAsync();
			Assets.screenManager.AddScreen(new UploadManager(OnDoneUpload));
		}
		void OnDoneUpload(object sender, EventArgs e)
		{
			//update mod list
			GetFileListing();
		}
		void OnClickDone(object sender, EventArgs e)
		{
			ExitScreen();
		}
		/// <summary>
		/// Shows author and full description of the selected entry in an 800-wide popup titled with
		/// the mod name.
		/// </summary>
		void OnClickInfo(object sender, EventArgs e)
		{
			if (selectedIndex < 0)
			{
				NoModSelected();
				return;
			}

			Assets.screenManager.audiomanager.PlaySound("cashbeep");

			string infotext = String.Format("Author: {0}\n\nDescription:\n{1}",
				modEntries[selectedIndex].author,
				modEntries[selectedIndex].description);
			Assets.screenManager.AddScreen(new Popup(modEntries[selectedIndex].name, infotext, 800));
		}
		void NoModSelected()
		{
			Assets.screenManager.audiomanager.PlaySound("clickerror");
			Assets.screenManager.AddScreen(new Popup(Resources.nomodselecttitle, Resources.nomodselecttext));
		}
		/// <summary>
		/// Clearing both arrays makes input and drawing treat the list as empty and the spinner
		/// opaque again until the new response rebuilds them.
		/// </summary>
		void GetFileListing()
		{
			CancelClientAsync();

			this.modEntries = null;
			this.modButtons = null;
			selectedIndex = -1;
			this.circleTransition = 1.0f;
			this.fileShareState = FileShareState.GettingListings;

			Uri target = new Uri("http://modserver.example/atomzombiesmasher/fileinfoall.php");
			try
			{
				// A fresh client is stored in the field so CancelClientAsync can stop this request
				// if the screen exits or an upload starts.
				client = new WebClient();
				client.DownloadStringAsync(target);
				client.DownloadStringCompleted += new DownloadStringCompletedEventHandler(DownloadFileInfoDone);
			}
			catch (Exception exc)
			{
				Assets.screenManager.audiomanager.PlaySound("clickerror");
				string error = String.Format("There was a problem accessing the mod database.\n\nError:\n{0}", exc.Message);
				Assets.screenManager.AddScreen(new Popup("NETWORK PROBLEM", error));
				// If the request cannot even be started, the ratings request still runs so the
				// chain reaches FinalInformationCleanup.
				StartGettingRatings();
			}
		}
		/// <summary>
		/// Builds one row per entry; X is the list left edge plus 472, half of the 944 width, so
		/// the centered button spans the box. The Y set here is replaced right away by
		/// InitializeListPosition.
		/// </summary>
		void GenerateModButtons()
		{
			Vector2 start = GetListTop();
			start.Y += 20;
			List<MenuButton> tempbuttons = new List<MenuButton>();
			for (int i = 0; i < modEntries.Length; i++)
			{
				MenuButton add = new MenuButton((int)start.X + 472, (int)start.Y + i * BUTTONHEIGHT, BUTTONWIDTH, BUTTONHEIGHT, OnClickMod);

				tempbuttons.Add(add);
			}
			modButtons = tempbuttons.ToArray();
		}
		public override void Initialize()
		{
			GetFileListing();
		}
		/// <summary>
		/// Second step of the load chain; a failure to start the request skips straight to
		/// FinalInformationCleanup.
		/// </summary>
		void StartGettingRatings()
		{
			Uri target = new Uri("http://modserver.example/atomzombiesmasher/getratings.php");
			try
			{
				client = new WebClient();
				client.DownloadStringAsync(target);
				client.DownloadStringCompleted += new DownloadStringCompletedEventHandler(GetRatingsComplete);
			}
			catch { FinalInformationCleanup(); }
		}
		/// <summary>
		/// Every failure path still calls FinalInformationCleanup, so the screen always leaves the
		/// loading state even without ratings.
		/// </summary>
		void GetRatingsComplete(object sender, DownloadStringCompletedEventArgs e)
		{
			if (e == null || e.Error != null)
			{
				FinalInformationCleanup();
				return;
			}

			try
			{
				if (e.Result == null)
				{
					FinalInformationCleanup();
					return;
				}
			}
			catch
			{
				FinalInformationCleanup();
				return;
			}

			if (e.Result.Length <= 0)
			{
				FinalInformationCleanup();
				return;
			}

			// Helpers.ParseModRatings receives the current entries and returns the array that
			// replaces them.
			this.modEntries = Helpers.ParseModRatings(e.Result, this.modEntries);
			FinalInformationCleanup();
		}
		/// <summary>
		/// Handles the listing response: splits it into chunks, fills one entry per chunk, then
		/// continues to the ratings request. Error and empty results end the chain early without
		/// rows.
		/// </summary>
		void DownloadFileInfoDone(object sender, DownloadStringCompletedEventArgs e)
		{
			showGettingListingMessage = false;
			try
			{
				if (e.Error != null)
				{
					FinalInformationCleanup();
					return;
				}
				if (String.IsNullOrEmpty(e.Result))
				{
					FinalInformationCleanup();
					return;
				}
			}
			catch
			{
				FinalInformationCleanup();
				return;
			}

			// Chunks are separated by the split marker; empty pieces are dropped, so a trailing
			// marker adds no blank entry.
			string[] files = e.Result.Split(new string[] { "<<.split.>>" }, StringSplitOptions.RemoveEmptyEntries);
			// Entries and rows are created for every chunk before parsing, so a chunk that fails
			// to parse still keeps a blank entry and row; FinalInformationCleanup later gives it
			// placeholder text.
			this.modEntries = new ModEntry[files.Length];
			for (int i = 0; i < files.Length; i++)
			{
				modEntries[i] = new ModEntry();
			}

			GenerateModButtons();
			InitializeListPosition();

			for (int i = 0; i < modEntries.Length; i++)
			{
				string thisname, thisdescription, thisauthor, thisdate;
				try
				{
					if (!ParseDownloadedInfo(files[i], out thisname, out thisdescription, out thisauthor, out thisdate))
					{
						continue; //shitty file
					}
				}
				catch
				{
					continue;
				}

				//check for bad file, with no comma (probably an error)
				if (thisdate.IndexOf(",") < 0)
					continue;

				modEntries[i].name = thisname;
				modEntries[i].nameDisplay = StringCheapTruncate(thisname, MODNAMELENGTH);
				modEntries[i].author = thisauthor;
				modEntries[i].authorDisplay = StringCheapTruncate(thisauthor, AUTHORLENGTH);
				modEntries[i].description = thisdescription;
				modEntries[i].descriptionDisplay = StringCheapTruncate(thisdescription, DESCRIPTIONLENGTH);
				modEntries[i].date = thisdate;
				try
				{
					// Parsed with the invariant culture so results do not depend on the player's
					// locale; an unparsable date sorts as today.
					modEntries[i].dateRaw = DateTime.Parse(thisdate, CultureInfo.InvariantCulture);
				}
				catch
				{
					modEntries[i].dateRaw = DateTime.Today;
				}
			}
			MarkInitialDownloadFlags(installedMods);
			StartGettingRatings();
		}
		/// <summary>
		/// Trims, turns line breaks into spaces, and cuts to charAmt characters plus "...". A
		/// 25-character name with limit 21 becomes 21 characters plus "...", 24 in all; running it
		/// again on that result gives the same string back.
		/// </summary>
		string StringCheapTruncate(string baseStr, int charAmt)
		{
			//cleanup
			baseStr = baseStr.Trim();
			baseStr = baseStr.Replace("\r\n", " ");
			baseStr = baseStr.Replace("\n", " ");

			if (baseStr.Length <= charAmt)
				return baseStr;

			return baseStr.Substring(0, charAmt) + "...";
		}
		/// <summary>
		/// Expects
		/// name&lt;&lt;.desc.&gt;&gt;description&lt;&lt;.author.&gt;&gt;author&lt;&lt;.date.&gt;&gt;date;
		/// for "A&lt;&lt;.desc.&gt;&gt;B&lt;&lt;.author.&gt;&gt;C&lt;&lt;.date.&gt;&gt;D" it yields
		/// A, B, C and D. A missing marker makes IndexOf return -1, Substring throws, and the
		/// method returns false with whatever fields were filled so far.
		/// </summary>
		bool ParseDownloadedInfo(string raw, out string name, out string description, out string author, out string date)
		{
			date = author = description = name = string.Empty;
			int i;
			try
			{
				//Grab mod "name".
				i = raw.IndexOf("<<.desc.>>");
				name = raw.Substring(0, i);
				//remove it so we don't keep relooking at it
				i = raw.IndexOf("<<.desc.>>");
				// Remove drops everything before the marker, then Replace deletes every occurrence
				// of that marker, including any later in the text.
				raw = raw.Remove(0, i);
				//remove the split marker
				raw = raw.Replace("<<.desc.>>", string.Empty);

				//Grab the description.
				i = raw.IndexOf("<<.author.>>");
				description = raw.Substring(0, i);
				//remove it so we don't keep relooking at it
				i = raw.IndexOf("<<.author.>>");
				raw = raw.Remove(0, i);
				//remove the split marker
				raw = raw.Replace("<<.author.>>", string.Empty);

				//Grab the author.
				i = raw.IndexOf("<<.date.>>");
				author = raw.Substring(0, i);
				//remove it so we don't keep relooking at it
				i = raw.IndexOf("<<.date.>>");
				raw = raw.Remove(0, i);
				//remove the split marker
				raw = raw.Replace("<<.date.>>", string.Empty);

				raw = raw.Trim(); //ugly shit
				date = raw;
			}
			catch
			{
				return false;
			}
			return true;
		}
		/// <summary>
		/// Last step of the load chain; it can be reached from any success or failure path. It
		/// fills empty name, author, description and date with placeholders, re-truncates existing
		/// display copies, and enables sorting.
		/// </summary>
		void FinalInformationCleanup()
		{
			fileShareState = FileShareState.Orders;

			if (modEntries != null)
			{
				for (int i = 0; i < modEntries.Length; i++)
				{
					//check for empty entries
					if (String.IsNullOrEmpty(modEntries[i].description))
						modEntries[i].description = "<No description>";
					if (String.IsNullOrEmpty(modEntries[i].author))
						modEntries[i].author = "<Unknown author>";
					if (String.IsNullOrEmpty(modEntries[i].name))
						modEntries[i].name = "<Unnamed mod>";
					if (String.IsNullOrEmpty(modEntries[i].date))
						modEntries[i].date = "<Unknown>";

					//make display copies
					if (!String.IsNullOrEmpty(modEntries[i].nameDisplay))
						modEntries[i].nameDisplay = StringCheapTruncate(modEntries[i].nameDisplay, MODNAMELENGTH);
					if (!String.IsNullOrEmpty(modEntries[i].authorDisplay))
						modEntries[i].authorDisplay = StringCheapTruncate(modEntries[i].authorDisplay, AUTHORLENGTH);
					if (!String.IsNullOrEmpty(modEntries[i].descriptionDisplay))
						modEntries[i].descriptionDisplay = StringCheapTruncate(modEntries[i].descriptionDisplay, DESCRIPTIONLENGTH);
				}
			}

			//This is the only place I can think of that is not redundantly called because of this mess.
			canSort = true; //allow sorting onscreen
		}
		void InitializeListPosition()
		{
			UpdateListPosition(-1);
		}
		/// <summary>
		/// Top-left of the list box: with a 1024x768 screen, the center (512, 384) gives (40, 64);
		/// Y never goes above 40.
		/// </summary>
		Vector2 GetListTop()
		{
			Vector2 toppest = Helpers.GetScreenCenter() + new Vector2(-WIDTH / 2, -HEIGHT / 2) + new Vector2(BUFFERSPACE, BUFFERSPACE);
			//check overshoot
			toppest.Y = Math.Max(toppest.Y, BUFFERSPACE);
			return toppest;
		}
		/// <summary>
		/// Positions every row for a scroll offset: row i gets Y = top - 22 * index - 11 + 22 * i,
		/// so row index + 1 lands at top + 11 and its upper edge meets the box top. Rows above the
		/// top or below top + 594 are made inactive, which hides them and stops their input.
		/// </summary>
		void UpdateListPosition(int index)
		{
			if (modButtons == null)
			{
				return;
			}
			if (modButtons.Length <= 0)
				return;

			Vector2 start = GetListTop();
			start.Y -= BUTTONHEIGHT * index + (BUTTONHEIGHT / 2);

			int buttonMinHeight = (int)GetListTop().Y;
			for (int i = 0; i < modButtons.Length; i++)
			{
				if (modButtons[i] == null)
					continue;

				modButtons[i].SetPosition(modButtons[i].PositionX, (int)start.Y);
				start.Y += BUTTONHEIGHT;

				if (modButtons[i].PositionY < buttonMinHeight)
					modButtons[i].active = false;
				else if (modButtons[i].PositionY > buttonMinHeight + BOXHEIGHT - (BUTTONHEIGHT / 2))
					modButtons[i].active = false;
				else
					modButtons[i].active = true;
			}
		}
		/// <summary>
		/// Moves the offset by dir rows and clamps it to the range from -1 to max(-1, rowCount -
		/// 26); with 40 rows the maximum is 14, which shows rows 15 through 39.
		/// </summary>
		void ScrollList(int dir)
		{
			listoffset += dir;
			if (listoffset < -1)
				listoffset = -1;

			int visibleamt = (int)((BOXHEIGHT / BUTTONHEIGHT) * 0.99f);
			int optioncount = 0;
			if (modButtons != null && modButtons.Length > 0)
			{
				optioncount = modButtons.Length;
			}
			if (listoffset > optioncount - visibleamt)
				listoffset = Math.Max(-1, optioncount - visibleamt);

			UpdateListPosition(listoffset);
		}
		/// <summary>
		/// Returns the first row reporting hover, or -1 when there are no rows or none is hovered.
		/// </summary>
		int GetHoverFile()
		{
			if (modButtons == null)
				return -1;

			for (int i = 0; i < modButtons.Length; i++)
			{
				if (modButtons[i].IsHovering)
					return i;
			}
			return -1;
		}
		/// <summary>
		/// The done callback fires before the pending request is cancelled and the client dropped.
		/// </summary>
		public override void ExitScreen()
		{
			if (onDoneEvent != null)
			{
				onDoneEvent(null, null);
			}
			CancelClientAsync();
			client = null;
			Assets.screenManager.audiomanager.PlaySound("whoosh");
			base.ExitScreen();
		}

		/// <summary>
		/// Exceptions from cancelling are swallowed so closing or uploading cannot fail here.
		/// </summary>
		void CancelClientAsync()
		{
			try
			{
				if (client != null)
				{
					client.CancelAsync();
				}
			}
			catch { }
		}
		#region interaction

		bool ScrollbarActive = false;
		/// <summary>
		/// Keys and timers are handled before row and menu buttons, then sort headers, then the
		/// scrollbar drag.
		/// </summary>
		public override void UpdateInput(float elapsedTime, InputManager inputManager)
		{
			HandleKeys(inputManager);
			HandleEntries(elapsedTime);
			HandleButtons(elapsedTime, inputManager);

			for (int i = 0; i < sortButtons.Length; i++)
			{
				sortButtons[i].UpdateInput(elapsedTime, inputManager);
			}

			// A left click in the strip along the panel's right edge, between 320 pixels above and
			// 285 below screen center, starts a drag; it continues while the button is held and
			// only once sorting is enabled.
			if (inputManager.MouseLeftClick && canSort &&
				inputManager.MousePos.X > Constants.optionsData.VideoWidth / 2 + 512 - (BUTTONHEIGHT+16) &&
				Constants.optionsData.VideoHeight / 2 - 320 < inputManager.MousePos.Y &&
				inputManager.MousePos.Y < Constants.optionsData.VideoHeight / 2 + 285)
			{
				ScrollbarActive = true;
			}
			else
				if (!inputManager.MouseLeftHeld && ScrollbarActive)
				{
					ScrollbarActive = false;
				}

			//active
			if (ScrollbarActive)
			{
				scrollbarPos = GetScrollPos((float)inputManager.MousePos.Y);
				ScrollToPosition(scrollbarPos);
			}
		}

		/// <summary>
		/// Maps a 0 to 1 fraction onto the same offset range ScrollList allows, truncating the
		/// interpolated value to a whole row.
		/// </summary>
		void ScrollToPosition(float position)
		{
			position = Helpers.Clamp(position, 0, 1);
			int visibleamt = (int)((BOXHEIGHT / BUTTONHEIGHT) * 0.99f);
			int optioncount = 0;
			if (modButtons != null && modButtons.Length > 0)
			{
				optioncount = modButtons.Length;
			}
			this.listoffset = (int)Helpers.Lerp(-1, Math.Max(-1, optioncount - visibleamt), position);
			UpdateListPosition(listoffset);
		}
		float scrollbarPos = 0;
		/// <summary>
		/// Converts a mouse Y into a fraction of the 605-pixel track starting 320 pixels above
		/// center; a mouse 302 pixels into the track gives about 0.5. Values up to 0.005 snap to 0,
		/// and values past 1 are not clamped here.
		/// </summary>
		float GetScrollPos(float y)
		{
			y -= Constants.optionsData.VideoHeight / 2 - 320;
			int starty = Constants.optionsData.VideoHeight / 2 - 320;

			y /= (Constants.optionsData.VideoHeight / 2 + 285) - starty;
			if (y <= 0.005f)
				y = 0;

			return y;
		}

		/// <summary>
		/// The spinner fades only once loading is finished; flashes still below 1 are advanced
		/// toward 1 and then left alone.
		/// </summary>
		void HandleEntries(float elapsedTime)
		{
			if (fileShareState == FileShareState.Orders)
				circleTransition = Helpers.Transition(elapsedTime, circleTransition, -1);

			clickTimer = Helpers.Transition(elapsedTime, clickTimer, Constants.DOUBLECLICKTIMER);

			if (modEntries == null)
				return;

			if (modEntries.Length <= 0)
				return;

			for (int i = 0; i < modEntries.Length; i++)
			{
				if (modEntries[i] == null)
					continue;

				if (modEntries[i].flashTransition >= 1)
					continue;

				modEntries[i].flashTransition = Helpers.Transition(elapsedTime, modEntries[i].flashTransition, .5f); //half second
			}
		}
		/// <summary>
		/// Inactive, scrolled-out rows receive no input, so they cannot be hovered or clicked.
		/// </summary>
		void HandleButtons(float elapsedTime, InputManager inputManager)
		{
			if (modButtons != null)
			{
				for (int i = 0; i < modButtons.Length; i++)
				{
					if (!modButtons[i].active)
						continue;
					modButtons[i].UpdateInput(elapsedTime, inputManager);
				}
			}

			if (menuButtons != null)
			{
				for (int i = 0; i < menuButtons.Length; i++)
				{
					menuButtons[i].UpdateInput(elapsedTime, inputManager);
				}
			}
		}
		/// <summary>
		/// Several keys can act in one frame. Home scrolls by -1 - listoffset, landing exactly on
		/// -1; End scrolls by the row count and relies on ScrollList's clamp to stop at the last
		/// page.
		/// </summary>
		void HandleKeys(InputManager inputManager)
		{
			if (inputManager.PressPgdn)
			{
				ScrollList(20);
			}
			if (inputManager.PressPgup)
			{
				ScrollList(-20);
			}
			if (inputManager.MouseWheelDown)
			{
				ScrollList(1);
			}
			if (inputManager.MouseWheelUp)
			{
				ScrollList(-1);
			}
			if (inputManager.PressHome)
			{
				ScrollList(-1 - listoffset);
			}
			if (inputManager.PressEnd)
			{
				ScrollList(modButtons == null ? 0 : modButtons.Length);
			}
			if (inputManager.PressU)
			{
				OnClickUpload(null, null);
			}
			if (inputManager.PressEsc)
			{
				OnClickDone(null, null);
			}
			if (inputManager.PressEnter)
			{
				OnClickDownload(null, null);
			}
			if (inputManager.PressSpacebar)
			{
				OnClickInfo(null, null);
			}
			if (inputManager.PressUp)
			{
				PressArrowKey(-1);
			}
			if (inputManager.PressDown)
			{
				PressArrowKey(1);
			}
		}
		/// <summary>
		/// Moves the selection one row without scrolling the list; from no selection both Up and
		/// Down select row 0, and the ends of the list hold the selection in place.
		/// </summary>
		void PressArrowKey(int dir)
		{
			if (modButtons == null || modButtons.Length <= 0)
			{
				selectedIndex = -1;
				return;
			}
			Assets.screenManager.audiomanager.PlaySound("clicktiny");
			if (dir < 0)
			{
				if (selectedIndex >= 1)
				{
					selectedIndex--;
				}
				if (selectedIndex < 0)
					selectedIndex = 0;
			}
			if (dir > 0)
			{
				if (selectedIndex < modButtons.Length - 1)
					selectedIndex++;
			}
		}
		#endregion


		/// <summary>
		/// Draws the backdrop fade, panel, title, rows, spinner, menu buttons and, once fully
		/// shown, scrollbar, tooltips and sort labels.
		/// </summary>
		public override void Draw(float elapsedTime)
		{
			Assets.screenManager.drawmanager.DrawFade(Helpers.fadeColor(Color.Black, Transition));
			#region manager box
			Vector2 screenCenter = Helpers.GetScreenCenter();
			Vector2 screenoffset = new Vector2(0, 0);
			// Slides the panel in from the right edge as Transition rises; rows and menu buttons
			// add this offset, while the scrollbar and sort labels, drawn only at full Transition,
			// do not.
			screenoffset.X += Helpers.PopLerp(Constants.optionsData.VideoWidth - (screenCenter.X - WIDTH / 2), BUFFERSPACE*-1, 0, Transition);
			screenCenter.X += screenoffset.X;
			Assets.screenManager.drawmanager.DrawPaper(screenCenter.X - WIDTH / 2, screenCenter.Y - HEIGHT / 2 - 25, WIDTH, HEIGHT + 25, Constants.PAPERCOLOR);
			#region titling
			Vector2 topleft = Helpers.GetScreenCenter() + new Vector2(-WIDTH / 2, -HEIGHT / 2) + new Vector2(BUFFERSPACE, BUFFERSPACE)+ screenoffset;

			// A black rectangle one pixel larger on each side forms the border behind the white
			// list box.
			Assets.screenManager.drawmanager.Draw(Sprites.blank, topleft+new Vector2(-1,-1), Color.Black, 0, new Vector2(0, 0), new Vector2(BUTTONWIDTH + 2, BOXHEIGHT + 2));
			Assets.screenManager.drawmanager.Draw(Sprites.blank, topleft, Color.White, 0, new Vector2(0, 0), new Vector2(BUTTONWIDTH, BOXHEIGHT));

			Assets.screenManager.drawmanager.DrawString(Assets.Fonts.fette036, "FILE SHARE",
				topleft + new Vector2(0, -67) + new Vector2(2, 2),
				 Color.Black, 0, TextAlign.leftTop, 1.2f);
			Assets.screenManager.drawmanager.DrawStringOutline(Assets.Fonts.fette036, "FILE SHARE",
				topleft + new Vector2(0, -67),
				Constants.UICOLOR, Color.Black, 0, TextAlign.leftTop, 1.2f);

			int modAmt = 0;
			if (modButtons != null)
			{
				modAmt = modButtons.Length;
			}
			// The count shown is the number of rows, including rows whose chunk failed to parse.
			string modAmtStr = String.Format("{0} USER-MADE MODS AVAILABLE TO DOWNLOAD", modAmt);
			Assets.screenManager.drawmanager.DrawString(Assets.Fonts.din027, modAmtStr,
				topleft + new Vector2(335, -58),
				 new Color(0, 0, 0, 192), 0, TextAlign.leftTop, 0.66f);
			#endregion

			#region list
			if (modButtons != null)
			{
				for (int i = 0; i < modButtons.Length; i++)
				{
					// Only active, on-screen rows are drawn; text is placed from the row's
					// top-left corner, so columns sit at fixed X offsets of 0, 200, 660, 795 and
					// 935.
					if (!modButtons[i].active)
						continue;

					float shift = 0;
					Color basecolor = (modButtons[i].IsHovering ? Constants.UI_BUTTONIDLEGLOW : Color.Black);
					Color auxcolor = (modButtons[i].IsHovering ? Constants.UI_BUTTONIDLEGLOW : new Color(140,140,140));
					if (selectedIndex == i)
					{
						modButtons[i].DrawDebug(Constants.UI_BUTTONIDLEGLOW, screenoffset);
						basecolor = Constants.UICOLOR;
						auxcolor = Constants.UICOLOR;
					}
					if (modButtons[i].IsHovering)
					{
						shift += 6; //offset text when hovering
					}

					Vector2 drawtext = new Vector2(modButtons[i].PositionX - modButtons[i].Width / 2 + 5, modButtons[i].PositionY - modButtons[i].Height / 2 - 1) + screenoffset;

					Assets.screenManager.drawmanager.DrawString(Assets.Fonts.share018, modEntries[i].nameDisplay,
						drawtext + new Vector2(shift, 0),
						basecolor,
						0, TextAlign.leftTop, 0.60f);

					if (!String.IsNullOrEmpty(modEntries[i].descriptionDisplay))
					Assets.screenManager.drawmanager.DrawString(Assets.Fonts.share018, modEntries[i].descriptionDisplay,
						drawtext + new Vector2(200, 0),
						auxcolor,
						0, TextAlign.leftTop, 0.60f);
					if (!String.IsNullOrEmpty(modEntries[i].authorDisplay))
						Assets.screenManager.drawmanager.DrawString(Assets.Fonts.share018, modEntries[i].authorDisplay,
							drawtext + new Vector2(660, 0),
							basecolor,
							0, TextAlign.leftTop, 0.60f);
					if (!String.IsNullOrEmpty(modEntries[i].date))
						Assets.screenManager.drawmanager.DrawString(Assets.Fonts.share018, modEntries[i].date,
							drawtext + new Vector2(795, 0),
							basecolor,
							0, TextAlign.leftTop, 0.60f);

					// Only up votes are shown; zero or fewer displays "--" in light gray.
					Color ratingColor = (modEntries[i].ratingsUp > 0 ? new Color(0, 160, 0) : 
						new Color(212,212,212));
					string ratingText = (modEntries[i].ratingsUp > 0) ? 
						modEntries[i].ratingsUp.ToString() :
						"--";

					if (selectedIndex == i)
					{
						ratingColor = Constants.UICOLOR;
					}
					//Rating As Text
					Assets.screenManager.drawmanager.DrawString(Assets.Fonts.share018, 
						ratingText,
						drawtext + new Vector2(935, 0),
						ratingColor,
						0, TextAlign.RightTop, 0.60f);

					if (modEntries[i].isDownloaded)
					{
						// The checkmark grows in and a glow fades over the flash that restarts
						// when a download is saved.
						float size = Helpers.PopLerp(0,1.3f, 0.9f,modEntries[i].flashTransition);
						Vector2 drawpos = drawtext + new Vector2(-24, 12);
						Assets.screenManager.drawmanager.Draw(Sprites.menu.checkmark, drawpos, Constants.UICOLOR,
							0, size);
						if (modEntries[i].flashTransition < 1)
						{
							Color temp = Helpers.Lerp(Constants.UICOLOR, Helpers.fadeColor(Constants.UICOLOR), modEntries[i].flashTransition);
							float templerp = Helpers.Lerp(0, 3, modEntries[i].flashTransition);

							Assets.screenManager.drawmanager.Draw(Sprites.particles.lightdonut64, drawpos, temp,
								0, templerp, BlendMode.Add);
						}
					}
					else
					{
						Assets.screenManager.drawmanager.Draw(Sprites.particles.circle16, drawtext + new Vector2(-24, 12), new Color(0, 0, 0, 72),
							0, 1);
					}
				}
				//Draw tooltips after everything has shown up.
				for (int i = 0; i < modButtons.Length; i++)
				{
					Vector2 drawtext = new Vector2(modButtons[i].PositionX - modButtons[i].Width / 2 + 5, modButtons[i].PositionY - modButtons[i].Height / 2 - 1) + screenoffset;
					Vector2 drawpos = drawtext + new Vector2(-24, 12);
					if (modEntries[i].isDownloaded)
					if (Helpers.GetDistanceCheap((int)drawpos.X, (int)drawpos.Y,
						Assets.screenManager.inputmanager.MousePos.X, Assets.screenManager.inputmanager.MousePos.Y, 8))
					if (Assets.screenManager.IsTopScreen(this))
					{
						//"you have this mod installed"
						Assets.screenManager.drawmanager.DrawTooltip("You have this", "mod installed.");
					}
				}
				// This corner spinner is inside the row block, so it appears only once rows exist;
				// before the first response the centered loading circle is drawn instead.
				if (circleTransition > 0)
				{
					Color spinnerColor = Helpers.fadeColor(new Color(0, 0, 0, 192), circleTransition);
					Vector2 drawpos = topleft + new Vector2(-18, -18);
					Assets.screenManager.drawmanager.Draw(Sprites.helicopter.selector, drawpos, spinnerColor, Constants.worldTimer * -6, 1.5f);
					if (circleTransition >= 1)
					{
						if (Helpers.GetDistanceCheap((int)drawpos.X, (int)drawpos.Y,
						Assets.screenManager.inputmanager.MousePos.X, Assets.screenManager.inputmanager.MousePos.Y, 12))
							if (Assets.screenManager.IsTopScreen(this))
							{
								Assets.screenManager.drawmanager.DrawTooltip("Retrieving data", "from server...");
							}
					}
						
				}
			}
			#endregion

			// "No mods found." appears only when the panel is fully shown, there are no rows, and
			// loading has finished.
			if (Transition >= 1)
			if (modButtons == null || modButtons.Length <= 0)
			{
					if (fileShareState == FileShareState.Orders)
					{
						Assets.screenManager.drawmanager.DrawString(Assets.Fonts.dustismo036, "No mods found.",
							topleft + new Vector2(BUTTONWIDTH / 2, 288),
							Color.Black, 0, TextAlign.CenterCenter, 1.2f);
					}
			}

			for (int i = 0; i < menuButtons.Length; i++)
			{
				menuButtons[i].Draw(screenoffset, 1);
			}

			//question hovering over
			DrawTinyButton(0, Sprites.question,screenoffset);

			// Scrollbar, tooltips and sort labels wait for the slide-in to finish because they use
			// unshifted positions.
			if (Transition >= 1.0f)
			{
				DrawScrollBar();

				//Draw tooltips on top!
				for (int i = 0; i < menuButtons.Length; i++)
				{
					menuButtons[i].DrawTooltip();
				}

				if (canSort)
				{
					for (int i = 0; i < sortButtons.Length; i++)
					{
						Assets.screenManager.drawmanager.DrawString(Assets.Fonts.din015, sortButtons[i].name,
							new Vector2(sortButtons[i].PositionX - sortButtons[i].Width/2,sortButtons[i].PositionY - sortButtons[i].Height/2),
							(sortButtons[i].IsHovering ? Color.Black : new Color(0,0,0,96)),
							0, TextAlign.leftTop, 0.5f);
					}
				}

				if (showGettingListingMessage)
				{
					Assets.screenManager.drawmanager.Draw(Sprites.menu.hoverCircle, Helpers.GetScreenCenter(), new Color(0, 0, 0, 128),
						Constants.worldTimer * -3, 1.5f);
				}
			}
			#endregion
		}
		#region scrollbars
		/// <summary>
		/// The handle's Y is interpolated with scrollbarPos between 316 pixels above and 285 below
		/// screen center, beside a 600-pixel translucent track; nothing is drawn before sorting is
		/// enabled.
		/// </summary>
		void DrawScrollBar()
		{
			if (!canSort)
				return;

			//Draw the bar itself.
			Vector2 barpos = new Vector2(Constants.optionsData.VideoWidth / 2 + WIDTH / 2 - 20, 0);
			barpos.Y = Helpers.Lerp(Constants.optionsData.VideoHeight / 2 - 316, Constants.optionsData.VideoHeight / 2 + 285, scrollbarPos);

			//Backdrop
			Assets.screenManager.drawmanager.Draw(Sprites.blank,
				new Vector2(Constants.optionsData.VideoWidth / 2 + WIDTH / 2 - (BUTTONHEIGHT), Constants.optionsData.VideoHeight / 2 - 316),
				new Color(135, 120, 70, 128), 0, new Vector2(0, 0), new Vector2(4.5f, 600));

			Assets.screenManager.drawmanager.Draw(Sprites.menu.checkbox28Button, barpos, new Color(135, 120, 70), 0, 1);
		}
		#endregion
		/// <summary>
		/// Draws an icon over the menu button at that index, tinted differently while hovered; it
		/// is called with index 0 to put the question icon on the info button.
		/// </summary>
		void DrawTinyButton(int index, SpriteData image, Vector2 offset)
		{
			Assets.screenManager.drawmanager.Draw(image, new Vector2(menuButtons[index].PositionX, menuButtons[index].PositionY) + offset,
				menuButtons[index].IsHovering ? Constants.UI_BUTTONIDLE : Constants.UICOLOR,
				0, 1);
		}
		/// <summary>
		/// Draws the text centered on a dark 650x60 panel in the middle of the screen.
		/// </summary>
		void DrawBanner(string text)
		{
			int w = 650;
			int h = 60;
			Assets.screenManager.drawmanager.Draw(Sprites.tutorialBG, Helpers.GetScreenCenter()+new Vector2(w/-2,h/-2), new Color(0, 0, 0, 192),
				0, new Vector2(0, 0), new Vector2(w, h));
			Assets.screenManager.drawmanager.DrawString(Assets.Fonts.accid045, text,
				Helpers.GetScreenCenter() + new Vector2(0, -7),
				Constants.UICOLOR, 0, TextAlign.CenterCenter, 1.5f);
		}
	}
}
