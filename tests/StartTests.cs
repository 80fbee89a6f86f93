/*
 * Covers the first and later launches and the new-game flow. One data folder is shared between two
 * Play runs, so the second launch can see what the first saved.
 */
using System.IO;
using LongStory.App;
using LongStory.Serialization;
using UnityHost;
using Xunit;

namespace Tests
{
    public class StartTests
    {
        [Fact]
        public void FirstRunGoesToTheIntroAndLaterRunsToTheMainMenuWithTheSlotLoaded()
        {
            // Neither Play deletes a folder passed in as data, so both runs share this one and the
            // test deletes it at the end.
            string data = Path.Combine(Play.Home, "first-run");
            using (var first = new Play(data: data))
            {
                // The first launch writes settings.xml before any game is started.
                Assert.Equal("IntroDialogue", Host.SceneName);
                Assert.True(File.Exists(first.File("settings.xml")));
                first.Do("click Begin", "type NameEntry Kim", "click Next", "click Slot2", "click Next", "quit");
            }
            using (var again = new Play(data: data))
            {
                Assert.Equal("MainMenu", Host.SceneName);
                // Slot2 is stored as slot 1 because slot numbers are zero-based.
                Assert.Equal(1, Settings.SaveSlot);
                Assert.Equal("Kim", SaveFile.PlayerName);
                Assert.Contains("[Continue: Continue]", again.Screen);
            }
            Directory.Delete(data, true);
        }

        [Fact]
        public void NewGameTakesTheCharacterAndTheSlotIntoEpisodeOne()
        {
            using var play = new Play();
            play.Do("click Begin", "type NameEntry Al/ex", "click They", "click Masc");
            // The slash in the typed name comes back as an underscore, and the They and Masc
            // choices change the preview.
            Assert.Contains("NameEntry Text: Al_ex", play.Screen);
            Assert.Contains("Preview: Jordan: Have you met the new kid? Everyone likes them.", play.Screen);

            play.Do("click Next", "click Slot2", "click Next");
            Assert.Contains("Other Line: Hey, you must be Al_ex! Welcome to Northwind High.", play.Screen);
            Assert.Equal(("Al_ex", "theyThemTheirs", "masc", 1), (SaveFile.PlayerName, SaveFile.Pronoun, SaveFile.GenderPresentation, Settings.SaveSlot));

            // Picking an occupied slot for a new game asks for confirmation; after OK the game
            // starts with the default name Sam.
            play.Do("click Options", "click MainMenu", "click NewGame", "click Next", "click Slot2", "click Next");
            Assert.Contains("Message: Select this slot for your new game?  Saved play will be lost.", play.Screen);
            play.Do("click OK");
            Assert.Equal(("Game", "Sam"), (Host.SceneName, SaveFile.PlayerName));
        }
    }
}
