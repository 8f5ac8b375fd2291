/*
 * Checks that the content the loaded game reads matches what its code asks for. Every sound cue
 * resolves to a buffer, and every sprite rectangle fits inside its sheet. The name generator gives
 * no names carrying its "ERROR" marker, and every comic and Zedpedia page the game opens builds a
 * screen that does not turn straight to TransitionOff. The tests only read state of the
 * ScreenManager from GameHarness.Start. Being in the "Game" collection, xunit runs them one after
 * another with the other tests sharing that game.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using TalnoNo;
using Xunit;

namespace AtomZombieSmasher.Tests
{
    [Collection("Game")]
    public class ContentTests
    {
        // Every cue name src plays (PlaySound/GetSound), with WeatherManager's rain and wind loops.
        static readonly string[] CuesTheCodePlays = (
            "artyfire artyplace artyradio artyreload aww bark birds camzoomin camzoomout capture cashbeep cashregister " +
            "cheering chime click clickError clickerror clickselect clicktiny crickets demolition eisenhower elephantready " +
            "explosion fanfare fanfareitem foghorn footstep gore guns heliding1 heliding2 helileave heliload heliloop " +
            "helioverrun howl infantryradio klaxon klaxonshort lab llama llamatiny minedelete mineplace minetrigger modem " +
            "nectarloop nectarstart nectarstop nighttransition pageturn pause rain reloaddone researchcomplete rooster1 " +
            "scientistding signature sniper sniperconfirm sniperplace splat superzombie thunder timer transport trumpet " +
            "unpause upgrade whoosh wind write zepmove zepreturn zombie").Split(' ');

        // Pages a player starts with (Player), research pages (RI), mercenary pages (goodies) and help items.
        static readonly string[] ZedpediaPagesTheCodeOpens = (
            "zedpedia mercenaries research history his_references " +
            "zedhammer scorchedearth siegeartillery zedautopsy " +
            "dynamite landmines barricade nectar evacheli infantry snipers " +
            "welcome llamabomb missiontypes assaultmission rescuemission controls gaslines scientists victorytrack").Split(' ');

        /// <summary>
        /// xunit builds a new instance per test, so each test takes the ScreenManager that
        /// GameHarness.Start returns.
        /// </summary>
        readonly ScreenManager game = GameHarness.Start();

        [Fact]
        public void LoadingScreenLoadsEverySheetFontAndSoundCue()
        {
            // The asset checks below only hold once loading is over, which is when LoadScreen has
            // left the stack.
            Assert.False(game.IsScreenInStack("LoadScreen"));
            Assert.All(Assets.textures, Assert.NotNull);
            Assert.All(Assets.fonts, Assert.NotNull);
            foreach (string cue in CuesTheCodePlays)
            {
                SFML.Audio.Sound sound = game.audiomanager.GetSound(cue);
                // The cue name is the failure message, so a failing run names the cue that has no
                // buffer.
                Assert.True(sound != null && sound.SoundBuffer != null, cue);
            }
            // the end of loading makes the example mod from content/data/manifest.txt
            Assert.True(File.Exists(Path.Combine(StorageManager.GetModFullPath("example_mod"), StorageManager.MODFILE)));
        }

        [Fact]
        public void EverySpriteLiesInsideTheSheetLoadedForIt()
        {
            // Public nested types of Sprites plus Sprites itself; a public static field that is
            // not a SpriteData makes the cast below throw.
            foreach (Type group in typeof(Sprites).GetNestedTypes().Concat(new[] { typeof(Sprites) }))
            {
                foreach (FieldInfo field in group.GetFields(BindingFlags.Public | BindingFlags.Static))
                {
                    SpriteData sprite = (SpriteData)field.GetValue(null);
                    // The sprite's imageSheet value, cast to int, indexes Assets.textures.
                    SFML.Graphics.Image sheet = Assets.textures[(int)sprite.imageSheet];
                    // For example, X 480 and width 40 on a 512-wide sheet gives Right 520, which
                    // fails.
                    Assert.True(sprite.rectangle.X >= 0 && sprite.rectangle.Y >= 0 &&
                        sprite.rectangle.Right <= sheet.Width && sprite.rectangle.Bottom <= sheet.Height, group.Name + "." + field.Name);
                }
            }
            // DrawManager.DrawFramedButton cuts the frame's sides at the button's columns
            Assert.Equal(Sprites.menu.modebutton.rectangle.X, Sprites.menu.modeframe.rectangle.X);
            Assert.Equal(Sprites.menu.modebutton.rectangle.Width, Sprites.menu.modeframe.rectangle.Width);
        }

        [Fact]
        public void NameGeneratorMakesEveryKindOfNameFromNamesTxt()
        {
            NameGenerator names = game.namegenerator;
            // Runs the generators 100 times over, not just once.
            for (int i = 0; i < 100; i++)
            {
                string[] made = { names.GenerateOperationName(), names.GenerateCityName(), names.GenerateSquadName(),
                    names.GeneratePersonName(), names.GenerateContractName(), names.GenerateZeppelinName(),
                    names.GenerateCareer(), names.GenerateScienceCareer() };
                Assert.All(made, name => Assert.DoesNotContain("ERROR", name));
                // operation names become save file names
                Assert.Matches("^[A-Za-z0-9]+$", made[0]);
            }
        }

        [Fact]
        public void EveryComicTheGameOpensParses()
        {
            // Comment lines are stripped from comics.txt and each remaining entry is taken as a
            // comic name, joined to the three names the game opens directly.
            string list = Helpers.io.GetFileContents(Helpers.ContentPath("content", "data", "comics.txt"));
            foreach (string comic in new[] { "intro", "end", "superzombie" }.Concat(Helpers.CommentStrip(list)))
                Assert.True(new ComicScreen(comic, null).State != ScreenState.TransitionOff, comic);
        }

        [Fact]
        public void EveryZedpediaPageTheGameOpensParses()
        {
            foreach (string page in ZedpediaPagesTheCodeOpens.Concat(Constants.ZEDPEDIA_UNLOCKS))
            {
                Screen zedpedia = GameHarness.NewScreen("Zedpedia", new[] { page }, null);
                // Same test as for comics: the page's screen must not be in TransitionOff as soon
                // as it is made.
                Assert.True(zedpedia.State != ScreenState.TransitionOff, page);
            }
        }
    }
}
