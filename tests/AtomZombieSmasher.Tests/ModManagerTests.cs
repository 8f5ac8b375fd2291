using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using TalnoNo;
using SFML.Window;
using TeltavelGameSDK;
using Xunit;
using static AtomZombieSmasher.Tests.GameHarness;

namespace AtomZombieSmasher.Tests
{
    // The game keeps its state in statics (Assets.screenManager, Constants), so these run one at a time.
    [Collection("Game")]
    public class ModManagerTests : IDisposable
    {

        readonly string configHome;
        readonly string oldConfigHome;
        /// <summary>
        /// Saved here so Dispose can put back whatever isDemo was before the test.
        /// </summary>
        readonly bool oldIsDemo;

        public ModManagerTests()
        {
            // StorageManager keeps the mods under the user's settings folder; under Mono that is XDG_CONFIG_HOME.
            oldConfigHome = Environment.GetEnvironmentVariable("XDG_CONFIG_HOME");
            oldIsDemo = Helpers.isDemo;
            configHome = Path.Combine(Path.GetTempPath(), "azs-modmanager-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(configHome);
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", configHome);
        }

        public void Dispose()
        {
            // Clears the mod name and path first, then reads the manifest with no mod and sets the
            // constants again from it, so a mod loaded by one test leaves none of its values to
            // the next.
            Constants.loadedModName = null;
            Constants.loadedModPath = null;
            Constants.GetManifestDictionary(null);
            Constants.InitializeVariables();
            Store.SetOwnedForTest(false);
            Helpers.isDemo = oldIsDemo;
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", oldConfigHome);
            Directory.Delete(configHome, true);
        }

        [Fact]
        public void ModMadeInTheManagerIsListedAndLoadsItsManifest()
        {
            object manager = ClickModsOnTitle(true);
            Assert.Equal("ModManager", manager.GetType().Name);

            // NEW MOD, and the name typed into the NameCustomizer it opens.
            Call(manager, "OnClickNew", null, null);
            // The NameCustomizer that OnClickNew opened is now on top and is passed in as the
            // sender.
            Call(manager, "OnNewModName", Top(), new GenericArgs { string01 = "testmod" });

            string modPath = StorageManager.GetModFullPath("testmod");
            ModEntry[] entries = (ModEntry[])Field(manager, "modEntries");
            // The entry is found by its full path, because the listed name may differ from the
            // folder name.
            int listed = Array.FindIndex(entries, entry => entry.fullPath == modPath);
            Assert.True(listed >= 0);
            Assert.Equal(listed, (int)Field(manager, "selectedMod"));

            // The modder changes a value in the manifest copied from the base one.
            string manifest = Path.Combine(modPath, StorageManager.MODFILE);
            // Removes any START_YEAR line already there, so the added line is the only one.
            List<string> lines = File.ReadAllLines(manifest).Where(line => !line.Trim().StartsWith("START_YEAR")).ToList();
            lines.Add("START_YEAR 1999");
            File.WriteAllLines(manifest, lines);

            Call(manager, "OnClickLoad", null, null);
            Assert.Equal(1999, Constants.START_YEAR);
            Assert.Equal("testmod", Constants.loadedModName);
            Assert.Equal(modPath, Constants.loadedModPath);
            // The F12 reload and the save games find the mod again by its loaded name.
            Assert.True(Constants.GetManifestDictionary(Constants.loadedModName));

            Call(manager, "OnClickUnload", null, null);
            Assert.Null(Constants.loadedModName);
            // 1961 is the start year of the base manifest, back in force once the mod is unloaded.
            Assert.Equal(1961, Constants.START_YEAR);
        }

        [Fact]
        public void NewModTakesTheTypedNameAndTheSameNameAgainIsRefused()
        {
            object manager = ClickModsOnTitle(true);
            MenuButton newMod = ((MenuButton[])Field(manager, "menuButtons")).First(button => button.name == "NEW MOD");

            Click(newMod);
            // A name with a space; its folder becomes Year_Mod while the list shows "Year Mod".
            Play.Type("Year Mod");
            Press(KeyCode.Return);
            Assert.Equal("MOD CREATED", Field(Top(), "displayTitle"));
            Press(KeyCode.Return);

            // Listed, selected and shown in its info popup under the name typed.
            ModEntry made = ((ModEntry[])Field(manager, "modEntries"))[(int)Field(manager, "selectedMod")];
            Assert.Equal("Year Mod", made.name);
            Assert.Equal(StorageManager.GetModFullPath("Year_Mod"), made.fullPath);
            Press(KeyCode.Space);
            Assert.Equal("Year Mod", Field(Top(), "displayTitle"));
            Press(KeyCode.Return);

            // The same name again makes nothing and leaves the mod as it is.
            string manifest = Path.Combine(made.fullPath, StorageManager.MODFILE);
            // Changes the manifest first, so if the refused second NEW MOD had rewritten it, the
            // text would no longer match.
            File.AppendAllText(manifest, "START_YEAR 1999\n");
            string before = File.ReadAllText(manifest);
            Click(newMod);
            Play.Type("Year Mod");
            Press(KeyCode.Return);
            Assert.Equal("MOD ERROR", Field(Top(), "displayTitle"));
            Assert.Equal(before, File.ReadAllText(manifest));
            Assert.Single((ModEntry[])Field(manager, "modEntries"), entry => entry.fullPath == made.fullPath);
        }

        [Fact]
        public void TheDemoOffersTheFullGameInsteadOfTheMods()
        {
            object screen = ClickModsOnTitle(false);
            Assert.Equal("YesNoPopup", screen.GetType().Name);
        }

        // Starts the game as Program.Go and LoadScreen do, opens the title screen and clicks its Mods button.
        static object ClickModsOnTitle(bool owned)
        {
            GameHarness.Start();
            Store.SetOwnedForTest(owned);
            // isDemo is a stored value, so it is worked out again after every change of ownership.
            Helpers.isDemo = Helpers.isDemoCheck();
            Constants.InitializeVariables();
            Constants.optionsData = StorageManager.LoadOptions();
            Constants.profileData = new ProfileData { name = "Tester" };


            Type titleType = typeof(ScreenManager).Assembly.GetType("TalnoNo.TitleScreen");
            // TitleScreen's constructor is not public, so Activator is told to accept non-public
            // constructors.
            Screen title = (Screen)Activator.CreateInstance(titleType, true);
            Assets.screenManager.AddScreen(title);

            MenuButton[] buttons = (MenuButton[])Field(title, "menuButtons");
            // DoClick runs the button's action directly, without a mouse event.
            buttons.First(button => button.name == "Mods").DoClick();
            return Top();
        }
    }
}
