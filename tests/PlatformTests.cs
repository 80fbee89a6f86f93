/*
 * Drives the game on console, desktop and Android through Play's console commands, then checks the
 * printed screen lines, the selected object's name, the scene name and the save state. Each Play
 * resets the game's statics and runs in its own data folder. Its Dispose fails the test if the
 * host recorded any exception, so every test opens its run with using. The two theories skip Play:
 * they only reset the host to a platform, then query the platform helper or a DisplayForPlatform
 * component directly.
 */
using System;
using System.IO;
using System.Reflection;
using DeadMosquito.AndroidGoodies;
using InControl;
using LongStory.App;
using LongStory.Constants;
using LongStory.Demo;
using LongStory.Serialization;
using LongStory.UI;
using LongStory.Utils;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityHost;
using Xunit;

namespace Tests
{
    public class PlatformTests
    {
        /// <summary>
        /// Name of the object the EventSystem has selected; gamepad navigation is checked through
        /// this rather than through clicks.
        /// </summary>
        static string Selected => EventSystem.current.currentSelectedGameObject.name;

        [Fact]
        public void GamepadActionsDriveTheStoryTheChoicesTheSlotsAndThePopups()
        {
            // On Switch the new-game setup is driven by select and press, as a gamepad would, and
            // ends in the Game scene.
            using var play = new Play(RuntimePlatform.Switch);
            play.Do("click Begin", "click Next", "select Slot1", "press Submit");
            Assert.Equal("Game", Host.SceneName);
            // Seven story advances reach the first choice, where selection jumps to Choice1 and
            // the Advance button is disabled.
            for (int i = 0; i < 7; i++)
                play.Do("press AdvanceStory");
            Assert.Equal("Choice1", Selected);
            Assert.Contains("[Advance] (disabled)", play.Screen);
            // Submit on a choice behaves like the two clicks in the story tests: the first marks
            // it, then, with Choice1 selected again, the second takes its branch, and wait 2 lets
            // the branch's line appear.
            Host.Press("Submit");
            Host.Select(Host.Find("Choice1"));
            Host.Press("Submit");
            play.Do("wait 2");
            Assert.Contains("Other Line: Nice spot! I'll text Riley to come over.", play.Screen);
            // Advancing past that line loads the park file and leaves the vibration values checked
            // below.
            play.Do("press AdvanceStory");
            Assert.Equal("park", SaveFile.Filename);
            Assert.Equal(new[] { 5f, 0f, 5f, 0f }, InputManager.ActiveDevice.vibrations);

            // Saving into Slot2 parks selection on SaveCursor while the message shows. After eight
            // seconds the Saved! popup selects OK, and dismissing it returns selection to Slot2.
            play.Do("press OpenSaveSlots", "select Slot2", "press SaveGame");
            Assert.Contains("Message: Saving", play.Screen);
            Assert.Equal("SaveCursor", Selected);
            play.Do("wait 8");
            Assert.Contains("Message: Saved!", play.Screen);
            Assert.Equal("OK", Selected);
            play.Do("press Submit");
            Assert.Equal("Slot2", Selected);
            // Slot numbers are zero-based, so deleting Slot2 clears slot 1.
            play.Do("press DeleteGame", "press Submit");
            Assert.False(SaveFile.SaveExistsForSlot(1));

            // Loading the autosave needs a Submit to confirm; Escape in the Game scene then opens
            // Options.
            play.Do("select Autosave", "press LoadGame", "press Submit");
            Assert.Equal("Game", Host.SceneName);
            play.Do("key Escape");
            Assert.Equal("Options", Host.SceneName);
        }

        [Fact]
        public void SelectionHelpersActWhenTheirObjectIsSelected()
        {
            using var play = new Play(RuntimePlatform.Switch);
            // Selecting a pronoun option ticks it and updates the preview line without a Submit;
            // selecting the Pronouns group then hands selection to the ticked option.
            play.Do("click Begin", "select He");
            Assert.Contains("[x] He: he/him", play.Screen);
            Assert.Contains("Preview: Jordan: Have you met the new kid? Everyone likes him.", play.Screen);
            play.Do("select Pronouns");
            Assert.Equal("He", Selected);

            // On the main menu only the selected button carries a highlight.
            play.Do("click Next", "click Slot1", "click Next", "click Options", "click MainMenu", "select Gallery");
            Assert.Contains("<Gallery Highlight>", play.Screen);
            Assert.DoesNotContain("<Continue Highlight>", play.Screen);

            // Selecting an episode shows its preview and moves the glow cursor to that entry's
            // position.
            play.Do("click Episodes", "select Episode2");
            Assert.Contains("Preview: A text from Riley changes everything.", play.Screen);
            Assert.Equal(new Vector3(0, -200, 0), GameObject.Find("Glow Cursor").transform.position);
            // Switching to the specials tab selects its first entry, Episode3.
            play.Do("click SpecialsTab");
            Assert.Equal("Episode3", Selected);
            Assert.Contains("Preview: Special: the rooftop party.", play.Screen);
        }

        [Fact]
        public void DemoTimerEndsTheDemoWhenItsTimeIsUpAndErasesTheSlots()
        {
            using var play = Play.NewGame(demo: 1);
            play.Do("wait 10");
            // The private end time is read by reflection. With a one-minute demo and ten seconds
            // already waited, it lies between half a minute and a minute ahead.
            var stopsAt = (DateTime)typeof(DemoTimer).GetField("_timerStopsAt", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
            Assert.Equal(1, ApplicationManager.instance.timing.minutesPerDemoPlay);
            Assert.InRange(stopsAt - DateTime.Now, TimeSpan.FromSeconds(30), TimeSpan.FromMinutes(1));
            Assert.DoesNotContain("Message: The demo is over. Thank you for playing!", play.Screen);

            // Restarting the timer with zero minutes ends the demo at once: the message shows and
            // slot 0, where NewGame saved, is erased, so after OK Continue is disabled.
            DemoTimer.StartDemoTimer(0);
            Assert.Contains("Message: The demo is over. Thank you for playing!", play.Screen);
            Assert.False(SaveFile.SaveExistsForSlot(0));
            play.Do("click OK");
            Assert.Contains("[Continue: Continue] (disabled)", play.Screen);
        }

        [Fact]
        public void DesktopGetsItsWindowSizeScreenshotsScrollingCreditsAndQuit()
        {
            using var play = Play.NewGame();
            // Desktop runs open at 1280 by 720. F12 writes a numbered screenshot to the Desktop
            // folder under Play.Home, starting at index 1.
            Assert.Equal((1280, 720), (UnityEngine.Screen.width, UnityEngine.Screen.height));
            play.Do("key F12");
            Assert.True(File.Exists(Path.Combine(Play.Home, "Desktop", "NorthwindHighScreenShot_1.png")));

            play.Do("click Options", "click MainMenu");
            Assert.Contains("[Quit: Quit]", play.Screen);
            play.Do("click Gallery");
            // The credits start scrolled to 0.80 and reach -0.00 after five seconds.
            Assert.Contains("Credits: scrolled to 0.80", play.Screen);
            play.Do("wait 5");
            Assert.Contains("Credits: scrolled to -0.00", play.Screen);

            // Pausing during play writes bookmark.xml to the data folder; quitting from Options
            // removes it and quits the host.
            play.Do("click Back", "click Continue", "pause");
            Assert.True(File.Exists(play.File("bookmark.xml")));
            play.Do("click Options", "click Quit");
            Assert.True(Host.HasQuit);
            Assert.False(File.Exists(play.File("bookmark.xml")));
        }

        [Fact]
        public void AndroidGoesOnToLaunchOnlyWithTheStoragePermission()
        {
            // Three launches. With permission already granted the game goes straight to the intro.
            // The default answer shows the Allow prompt. A permanent refusal leaves only the
            // denied message with Quit and Settings, and Settings quits the app. The before action
            // runs after setup and before the first console command.
            using (new Play(RuntimePlatform.Android, before: () => AGPermissions.answer = AGPermissions.HostAnswer.Granted))
                Assert.Equal("IntroDialogue", Host.SceneName);
            using (var play = new Play(RuntimePlatform.Android))
            {
                Assert.Contains("[Allow: Allow saving your game]", play.Screen);
                play.Do("click Allow");
                Assert.Equal("IntroDialogue", Host.SceneName);
            }
            using (var play = new Play(RuntimePlatform.Android, before: () => AGPermissions.answer = AGPermissions.HostAnswer.RefuseForGood))
            {
                play.Do("click Allow");
                Assert.Equal(new[] { "Denied: Without storage the game can't save. Allow it in the settings.", "[Quit: Quit]", "[Settings: Settings]" }, play.Screen);
                play.Do("click Settings");
                Assert.True(Host.HasQuit);
            }
        }

        [Theory]
        [InlineData(RuntimePlatform.Switch, true, false, false, SupportedPlatforms.Switch)]
        [InlineData(RuntimePlatform.PS4, true, false, false, SupportedPlatforms.None)]
        [InlineData(RuntimePlatform.Android, false, true, false, SupportedPlatforms.Android)]
        [InlineData(RuntimePlatform.IPhonePlayer, false, true, false, SupportedPlatforms.iOS)]
        [InlineData(RuntimePlatform.tvOS, false, true, false, SupportedPlatforms.None)]
        [InlineData(RuntimePlatform.WindowsEditor, false, false, true, SupportedPlatforms.Windows)]
        [InlineData(RuntimePlatform.OSXPlayer, false, false, true, SupportedPlatforms.OSX)]
        [InlineData(RuntimePlatform.LinuxPlayer, false, false, false, SupportedPlatforms.None)]
        public void PlatformsFallIntoTheirGroups(RuntimePlatform platform, bool console, bool mobile, bool desktop, SupportedPlatforms family)
        {
            // Only the host is reset to the platform. The table shows that PS4 and tvOS count as
            // console or mobile yet map to no supported platform, and that Linux falls into no
            // group.
            Host.Reset(string.Empty, string.Empty, platform, TextWriter.Null);
            Assert.Equal((console, mobile, desktop, family),
                (RuntimePlatformHelper.IsConsole(), RuntimePlatformHelper.IsMobile(), RuntimePlatformHelper.IsDesktop(), RuntimePlatformHelper.GetCurrentPlatform()));
        }

        [Theory]
        [InlineData(RuntimePlatform.WindowsPlayer, false)]
        [InlineData(RuntimePlatform.Android, true)]
        public void DisplayForPlatformShowsOnlyOnThePlatformsOfItsMask(RuntimePlatform platform, bool shown)
        {
            Host.Reset(string.Empty, string.Empty, platform, TextWriter.Null);
            DisplayForPlatform display = null;
            // The mask names Switch and Android, so the Hint shows on Android and stays hidden on
            // Windows.
            Host.AddScene("Test", () =>
            {
                display = new GameObject("Hint").AddComponent<DisplayForPlatform>();
                display.showOnPlatform = SupportedPlatforms.Switch | SupportedPlatforms.Android;
            });
            Host.Start("Test");
            // One frame lets the component apply its mask after the scene starts.
            Host.Frame();
            Assert.Equal(shown, display.gameObject.activeSelf);
            // Setting the object inactive and active again does not override the mask.
            display.SetActive(false);
            display.SetActive(true);
            Assert.Equal(shown, display.gameObject.activeSelf);
        }
    }
}
