using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Net;
using SFML.Graphics;
using SFML.Window;

namespace TalnoNo
{
	/// <summary>
	/// Saves and load Game Options.
	/// </summary>
	static public class StorageManager
	{
		// filenames
		static readonly string OPTIONSFILE = "settings.dat";
		static readonly string PROFILEFILENAME = "profile.dat";
		
		// directory names
		public static readonly string PROFILEDIR = "profiles";
		public static readonly string SAVESUFFIX = ".sav";
		public static readonly string AUTOSAVEPREFIX = "autosave";
		
		
		public static readonly string MODDIR = "mods";
		public static readonly string MODFILE = "manifest.txt";
		
		
		static string SETTINGSDIRECTORY // the name of the settings directory in local applications data
		{
			get
			{
				if (Helpers.isDemo) return "AtomZombieDemoData";
				
				return "AtomZombieData";
			}
		}

		/// <summary>
		/// write CampaignData object to a file. This will overwrite any file with the same name.
		/// </summary>
		public static bool SaveCampaignData(CampaignData data, string filename)
		{
			filename += SAVESUFFIX;
			return SerializeObject(Path.Combine(PROFILEDIR, Constants.profileData.name), filename, data);
		}

		/// <summary>
		/// Load and return a CampaignData object. If file doesn't exist then return null.
		/// </summary>
		public static CampaignData LoadCampaignData(string filename)
		{
			if (string.IsNullOrEmpty(filename)) return null;
			
			var data = DeSerializeObject(Path.Combine(PROFILEDIR, Constants.profileData.name), filename);
			
			return (CampaignData)data;
		}
	
		/// <summary>
		/// Go thru all files in a directory and find the last one that isn't corrupt. Returns null if none found.
		/// </summary>
		public static string LoadLatestCampaignData(string profileName)
		{
			string[] array = GetCampaignArray(profileName);
			if (array == null) return null;
			if (array.Length <= 0) return null;
			
			for (int i = array.Length-1; i >= 0; --i)
			{
				var data = LoadCampaignData(array[i]);
				if (data == null) continue;
				
				return array[i];
			}
			
			return null;
		}
		
		/// <summary>
		/// Get a list of campaign saves. Used for the save / load menu.
		/// </summary>
		public static string[] GetCampaignArray(string profileName)
		{
			string directoryName = Path.Combine(Path.Combine(GetSettingsDirectory(), PROFILEDIR), profileName);
			string[] array;
			
			try {
				array = Directory.GetFiles(directoryName, "*" + SAVESUFFIX);
			}
			catch
			{
				return null;
			}
			
			// get array of DateTimes
			var lastDates = new DateTime[array.Length];
			
			for (int i = 0; i < array.Length; ++i)
			{
				lastDates[i] = new FileInfo(array[i]).LastWriteTime;
			}
			
			Array.Sort(lastDates, array);
			
			return array;
		}
		
		/// <summary>
		/// Delete a file in the settings directory given a full path. Returns wether the file existed or not.
		/// </summary>
		public static bool DeleteFile(string fullpath)
		{
			try
			{
				if (System.IO.File.Exists(fullpath))
				{
					System.IO.File.Delete(fullpath);
					return true;
				}
				return false;
			}
			catch{}
			return false;
		}
		
		/// <summary>
		/// Deletes a folder within the data directory. Returns whether the directory existed.
		/// </summary>
		public static bool DeleteFolder(string directoryName)
		{
			string pathname = Path.Combine(GetSettingsDirectory(), directoryName);
			
			if (!Directory.Exists(pathname)) return false;
			
			try
			{
				Directory.Delete(pathname, true);
				return true;
			}
			catch{}
			return true;
		}
		
		public static string[] GetFileCreationDates(string[] fileNames)
		{
			string[] strings = new string[fileNames.Length];
			for (int i = 0; i < fileNames.Length; ++i)
			{
				try
				{
					FileInfo fi = new FileInfo(fileNames[i]);
					strings[i] = string.Format("{0} {1}, {2}", Helpers.GetMonthNameShort(fi.CreationTime.Month), fi.CreationTime.Day, fi.CreationTime.Year);
				}
				catch
				{
					strings[i] = string.Empty;
				}
			}
			
			return strings;
		}
		
		public static string[] GetFileDates(string[] fileNames)
		{
			string[] strings = new string[fileNames.Length];
			for (int i = 0; i < fileNames.Length; ++i)
			{
				try
				{
					FileInfo fi = new FileInfo(fileNames[i]);
					strings[i] = string.Format("{0} {1}, {2}", Helpers.GetMonthNameShort(fi.LastWriteTime.Month), fi.LastWriteTime.Day, fi.LastWriteTime.Year);
				}
				catch
				{
					strings[i] = string.Empty;
				}
			}
			
			return strings;
		}
		
		public static DateTime[] GetFileDateTime(string[] fileNames)
		{
			var date = new DateTime[fileNames.Length];
			for (int i = 0; i < fileNames.Length; ++i)
			{
				try
				{
					var fi = new FileInfo(fileNames[i]);
					date[i] = fi.LastWriteTime;
				}
				catch{}
			}
			return date;
		}
		
		public static string GetFileDateRaw(string filename)
		{
			try
			{
				FileInfo fi = new FileInfo(filename);
				return fi.LastWriteTime.ToShortDateString();
			}
			catch{}
			
			return string.Empty;
		}
		
		public static string[] GetFileTimes(string[] fileNames)
		{
			string[] strings = new string[fileNames.Length];
			for (int i = 0; i < fileNames.Length; ++i)
			{
				FileInfo fi = new FileInfo(fileNames[i]);
				strings[i] = fi.LastWriteTime.ToShortTimeString();
			}
			
			return strings;
		}

		public static string[] GetCleanCampaignNames(string[] fileNames, string profileName)
		{
			// Given a set of filenames, this will give you a clean array that you can show on the GUI.
			string[] array = new string[fileNames.Length];
			
			for (int i = 0; i < fileNames.Length; ++i)
			{
				array[i] = fileNames[i];
			}
			
			for (int i = 0; i < fileNames.Length; ++i)
			{
				array[i] = Path.GetFileName(array[i]);
				array[i] = array[i].Remove(array[i].Length - SAVESUFFIX.Length, SAVESUFFIX.Length);
			}
			
			return array;
		}
		
		public static string GetAvailableSaveName(string profileName)
		{
			string directoryName = Path.Combine(Path.Combine(GetSettingsDirectory(), PROFILEDIR), profileName);
			string[] array;
			
			try {
				array = Directory.GetFiles(directoryName, "*" + SAVESUFFIX);
				
				for (int i = 0; i < array.Length; ++i)
				{
					array[i] = Path.GetFileName(array[i]);
					array[i] = array[i].Remove(array[i].Length - SAVESUFFIX.Length, SAVESUFFIX.Length);
				}
				
				for (int i = 0; i < 999; ++i)
				{
					string candidate = GenerateRandomSaveName();
					
					if (SaveFileExists(array, candidate))
					{
						continue;
					}
					else
					{
						return candidate;
					}
				}
			}
			catch{}
			
			return GenerateRandomSaveName();
		}
		
		static string GenerateRandomSaveName()
		{
			return string.Format("Operation{0}{1}", Assets.screenManager.namegenerator.GenerateOperationName(), Helpers.RandInt(1, 1000));
		}
		
		static bool SaveFileExists(string[] fileArray, string candidateName)
		{
			for (int i = 0; i < fileArray.Length; ++i)
			{
				if (string.Compare(fileArray[i], candidateName, true) == 0) return true;
			}
			
			return false;
		}
		
		public static void ContinueCampaign(string saveStr)
		{
			Assets.screenManager.KillAllScreens();
			
			if (CheckCampaignMod(saveStr)) return;
			StartCampaign(LoadCampaignData(saveStr));
		}
		
		static bool CheckCampaignMod(string saveStr)
		{
			CampaignData data = LoadCampaignData(saveStr);
			// no mod name? don't do anything
			if (string.IsNullOrEmpty(data.modName)) return false;
			
			// mod already active? don't do anything
			if (string.Compare(Constants.loadedModName, data.modName) == 0) return false;
			
			Assets.screenManager.audiomanager.PlaySound("chime");
			
			// ask the player to turn the mod on
			var popup = new YesNoPopup("MODDED SAVEGAME", string.Format("This campaign is associated with the \"{0}\" mod.\n\nDo you want to load this mod?", data.modName), NoLoadCampaignMod, LoadCampaignMod);
			popup.paramStr1 = data.modName;
			popup.paramStr2 = saveStr;
			popup.campaignData1 = data;
			Assets.screenManager.AddScreen(popup);
			return true;
		}
		
		public static void NoLoadCampaignMod(object sender, EventArgs e)
		{
			if (sender == null) return;
			if (sender.GetType() != typeof(YesNoPopup)) return;
			
			StartCampaign(((YesNoPopup)sender).campaignData1);
		}
		
		public static void StartCampaign(CampaignData saveData)
		{
			Assets.screenManager.AddScreen(new GeoScape(saveData, 0, null));
		}
		
		public static void LoadCampaignMod(object sender, EventArgs e)
		{
			if (sender == null) return;
			if (sender.GetType() != typeof(YesNoPopup)) return;
			string modName = ((YesNoPopup)sender).paramStr1;
			
			// verify the manifest file exists
			// verify the mod file can be loaded
			if (Constants.GetManifestDictionary(modName) && !string.IsNullOrEmpty(modName))
			{
				string loadedname;
				string loadedauthor;
				string loadeddescription;
				
				string modpath = GetModFullPath(modName);
				if (Helpers.LoadModDataFile(modpath, out loadedauthor, out loadedname, out loadeddescription))
				{
					// these values are used to indicate that mods are in use and return to default for jsondata
					Assets.screenManager.audiomanager.PlaySound("elephantready");
					Constants.InitializeVariables();
					Constants.loadedModName = modName;
					Constants.loadedModPath = modpath;
					
					// start the game
					StartCampaign(LoadCampaignData(((YesNoPopup)sender).paramStr2));
					return;
				}	
			}
			
			Assets.screenManager.AddScreen(new Popup("MOD ERROR", string.Format("Couldn't load \"{0}\" mod.", modName)));
			StartCampaign(((YesNoPopup)sender).campaignData1);
		}
		
		/// <summary>
		/// write OptionsData object to a file. This will overwrite any file with the same name.
		/// </summary>
		public static bool SaveOptions(OptionsData data)
		{
			return SerializeObject(null, OPTIONSFILE, data);
		}
		
		/// <summary>
		/// Load and return an OptionsData object. If file doesn't exist then return a blank data object.
		/// </summary>
		public static OptionsData LoadOptions()
		{
			var data = DeSerializeObject(null, OPTIONSFILE);

			// return defaults
			if (data == null) return new OptionsData();
			
			return (OptionsData)data;
		}
		
		/// <summary>
		/// Check if an options file exists in AppData.
		/// </summary>
		public static bool OptionsFileExists()
		{
			string baseDirectory = GetSettingsDirectory();
			
			if (File.Exists(Path.Combine(baseDirectory, OPTIONSFILE))) return true;
			
			return false;
		}
		
		public static bool SaveProfile(ProfileData data)
		{
			return SerializeObject(Path.Combine(PROFILEDIR, data.name), PROFILEFILENAME, data);
		}
		
		public static ProfileData LoadProfile(string profileName)
		{
			var data = DeSerializeObject(Path.Combine(PROFILEDIR, profileName), PROFILEFILENAME);
			// return defaults
			if (data == null) return null;
			
			return (ProfileData)data;
		}
		
		public static ProfileData LoadLatestProfile()
		{
			CreateSettingsDirectory(PROFILEDIR);
			string[] array = GetProfileArray();
			
			if (array == null) return null;
			if (array.Length <= 0) return null;
			
			// go backwards through the list
			for (int i = array.Length-1; i >= 0; --i)
			{
				var data = LoadProfile(array[i]);
				if (data == null) continue;
				
				return data;
			}
			
			return null;
		}
		
		public static string[] GetProfileArray()
		{
			string[] files;
			
			try {
				files = Directory.GetDirectories(Path.Combine(GetSettingsDirectory(), PROFILEDIR));
			}
			catch
			{
				return null;
			}
			
			var list = new List<string>();
			for (int i = 0; i < files.Length; ++i)
			{
				list.Add(files[i]);
			}
			
			// don't add a profile that doesn't have a profile file
			for (int i = list.Count-1; i >= 0; --i)
			{
				string fullpath = Path.Combine(list[i], PROFILEFILENAME);
				if (!System.IO.File.Exists(fullpath))
				{
					list.RemoveAt(i); continue;
				}
			}
			 
			files = list.ToArray();
			if (files.Length <= 0) return null;
			
			var dates = new DateTime[files.Length];
			for (int i = 0; i < files.Length; ++i)
			{
				dates[i] = new FileInfo(files[i]).LastWriteTime;
			}
			
			Array.Sort(dates, files);
			
			for (int i = 0; i < files.Length; ++i)
			{
				files[i] = Path.GetFileName(files[i]);
			}
			
			return files;
		}
		
		/// <summary>
		/// Create a subdirectory with this name if it doesn't exist.
		/// </summary>
		public static bool CreateModDir(string modName)
		{
			try {
				CreateSettingsDirectory(MODDIR);
				string modPath = Path.Combine(Path.Combine(GetSettingsDirectory(), MODDIR), modName);
				
				if (!Directory.Exists(modPath))
				{
					Directory.CreateDirectory(modPath);
				}
			}
			catch
			{
				return false;
			}
			return true; // success
		}
		
		public static bool CopyBaseModFile(string modName)
		{
			try {
				// copy base manifest file into the new path if it doesn't exist
				string basepath = Helpers.ContentPath("content", "data", MODFILE);
				string filepath = Helpers.ContentPath(GetSettingsDirectory(), MODDIR, modName, MODFILE);
				if (!File.Exists(basepath)) return false;
				if (!File.Exists(filepath)) File.Copy(basepath, filepath);
			} catch
			{
				return false;
			}
			return true;
		}
		
		public static void CreateExampleMod()
		{
			CreateSettingsDirectory(MODDIR);
			string modPath = Path.Combine(Path.Combine(GetSettingsDirectory(), MODDIR), "example_mod");
			
			// Create a directory for the example mod
			try {
				if (!Directory.Exists(modPath))
				{
					Directory.CreateDirectory(modPath);
				}
			}
			catch{}
			
			
			try {
				// copy base manifest file into the example mod path if it doesn't exist
				var basepath = Helpers.ContentPath("content", "data", MODFILE);
				var filepath = Path.Combine(modPath, MODFILE);
				if (!File.Exists(basepath)) return;
				if (!File.Exists(filepath)) File.Copy(basepath, filepath);
			} catch{}
			
		}
		
		/// <summary>
		/// Get an array of folders in the mods directory
		/// </summary>
		public static string[] GetModArray()
		{
			CreateSettingsDirectory(MODDIR);
			string modPath = Path.Combine(GetSettingsDirectory(), MODDIR);
			var folders = Directory.GetDirectories(modPath);
			
			var list = new List<string>();
			for (int i = 0; i < folders.Length; ++i)
			{
				list.Add(folders[i]);
			}
			
			// don't add a folder that doesn't have a manifest file
			for (int i = list.Count-1; i >= 0; --i)
			{
				string fullpath = Path.Combine(list[i], MODFILE);
				if (!System.IO.File.Exists(fullpath))
				{
					list.RemoveAt(i); continue;
				}
			}
			
			list.Sort();
			
			return list.ToArray();
		}
		
		public static string GetModFullPath(string modName)
		{
			return Path.Combine(GetSettingsDirectory(), Path.Combine(MODDIR, modName));
		}
		
		public static bool DownloadMod(string modName, DownloadStringCompletedEventHandler doneEvent)
		{
			string url = string.Format("http://game.example/atomzombiesmasher/mods/{0}.txt", modName);
			System.Uri address = new System.Uri(url);
			
			try {
				var client = new WebClient();
				client.DownloadStringAsync(address);
				client.DownloadStringCompleted += doneEvent.Invoke;
				return true;
			}
			catch
			{
			}
			
			return false;
		}
		
		public static string DownloadMod(string modName)
		{
			string url = string.Format("http://game.example/atomzombiesmasher/mods/{0}.txt", modName);
			System.Uri address = new System.Uri(url);
			
			try {
				var client = new WebClient();
				return client.DownloadString(address);
			}
			catch
			{
			}
			
			return null;
		}
		
		/// <summary>
		/// Save a mod .txt file to the mods directory. This is what gets written into the mod's directory.
		/// </summary>
		public static bool SaveModFile(string modName, string rawContent)
		{
			if (!Directory.Exists(GetSettingsDirectory())) CreateSettingsDirectory(null);
			string modPath = Path.Combine(GetSettingsDirectory(), MODDIR);
			if (!Directory.Exists(modPath)) CreateSettingsDirectory(modPath);
			
			modName = Helpers.GetCleanModName(modName);
			string subDir = Path.Combine(modPath, modName);
			if (!Directory.Exists(subDir)) CreateSettingsDirectory(subDir);
			
			string pathname = Path.Combine(subDir, MODFILE);
			
			if (Helpers.WriteTextFile(rawContent, pathname))
			{
				return true;
			}
			
			return false; // fail
		}
		
		/// <summary>
		/// Create the settings directory now. Can be removed if needed.
		/// </summary>
		public static bool CreateSettingsDirectory(string subdirectory)
		{
			string directoryName = GetSettingsDirectory();
			if (subdirectory != null)
			{
				try {
					directoryName = Path.Combine(directoryName, subdirectory);
				}
				catch (Exception e)
				{
					string s = string.Format("Folder name has invalid characters: {0}\n\n{1}", subdirectory, e.Message);
					Helpers.ErrorReport(s);
					
					return false;
				}
			}
			
			if (!Directory.Exists(directoryName))
			{
				try {
					Directory.CreateDirectory(directoryName);
				}
				catch
				{
					string str = string.Format("Failed to create save folder: {0}", directoryName);
					Helpers.ErrorReport(str);
					
					return false;
				}
			}
			
			return true;
		}
	
		/// <summary>
		/// Get path to the settings directory in the file system. Same name as the game. WindowsXP: C:\Documents and Settings\[user name]\Application Data\AtomZombieData
		/// </summary>
		public static string GetSettingsDirectory()
		{
			// ~/home/user/.config/AtomZombieSmasher/data/AtomSmasherData/file.dat // Unix-like systems
			// C:\Documents and Settings\[user name]\Local Settings\Application Data\AtomZombieData // Windows XP
			// C:\Users\[user name]\AppData\Roaming\AtomZombieData // Windows 7
			// /Users/[user name]/Library/Application Support/AtomZombieSmasher/data/blah.dat  // OSX

			string appDataPath = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
			return Path.Combine(appDataPath, SETTINGSDIRECTORY);
		}
			
		static bool SerializeObject(string subdirectory, string filename, DataFormat objectToSerialize)
		{
			CreateSettingsDirectory(subdirectory);
			
			if (subdirectory != null)
			{
				try {
					filename = Path.Combine(subdirectory, filename);
				}
				catch (Exception e)
				{
					string s = string.Format("Folder name has invalid characters: {0}\n\n{1}", subdirectory, e.Message);
					Helpers.ErrorReport(s);
					
					return false;
				}
			}
			
			string fullpath = Path.Combine(GetSettingsDirectory(), filename);
			
			try {
				using (FileStream s = File.Open(fullpath, FileMode.OpenOrCreate))
				{
					var formatter = new BinaryFormatter();
					formatter.Serialize(s, objectToSerialize);
				}
			}
			catch
			{
				return false;
			}
			
			return true;
		}

		static DataFormat DeSerializeObject(string subdirectory, string filename)
		{
			CreateSettingsDirectory(subdirectory);

			// Opens a file and deserializes the object from it.
			if (subdirectory != null)
			{
				filename = Path.Combine(subdirectory, filename);
			}
			
			string fullpath = Path.Combine(GetSettingsDirectory(), filename);
			
			if (!File.Exists(fullpath))
			{
				return null;
			}
			
			DataFormat returnValue = null;
			try {
				using (FileStream s = File.Open(fullpath, FileMode.OpenOrCreate, FileAccess.Read))
				{
					var formatter = new BinaryFormatter();
					formatter.Binder = new SaveFileBinder();
					returnValue = (DataFormat)(formatter.Deserialize(s));
				}
			}
			catch
			{
				return null;
			}
			
			return returnValue;
		}
	}
}
