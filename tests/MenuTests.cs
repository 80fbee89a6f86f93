/*
 * xUnit tests of the menus driven through the Play harness: save slots, the options screen, the
 * episodes menu and its store, ad-unlocked discounts, episode endings, and the settings and save
 * files read from disk. Some tests write a settings.xml or save by hand into a folder from
 * Play.NewFolder, start a Play on it and delete the folder afterwards; one folder is reused across
 * two Plays to check what survives a quit. Purchases go through UnityPurchasing, whose catalogue a
 * before callback fills, and each payment is expected to be declined.
 */
using System.IO;
using LongStory.App;
using LongStory.Configuration;
using LongStory.Flow.Menus;
using LongStory.IAP;
using LongStory.Serialization;
using LongStory.Utils;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityHost;
using Xunit;

namespace Tests
{
    public class MenuTests
    {
        [Fact]
        public void SaveSlotsSaveOverwriteLoadEraseAndMarkTheCurrentSlot()
        {
            using var play = Play.NewGame();
            // Saving to slot 2 from a new game shows Saved! and a preview of that slot marked as
            // current.
            play.Do("click SaveSlots", "click Save2");
            Assert.Contains("Message: Saved!", play.Screen);
            Assert.Contains("Slot2 Episode: Episode 1", play.Screen);
            Assert.Contains("Slot2 Name: Sam's Story", play.Screen);
            Assert.Contains("Slot2 Current: <- current", play.Screen);

            // Saving over slot 1 asks first; after confirming, loading slot 2 sets
            // Settings.SaveSlot to 1, so the buttons count from one and the setting from zero.
            play.Do("click OK", "click Save1");
            Assert.Contains("Message: Overwrite this slot with / your current game?", play.Screen);
            play.Do("click OK", "click OK", "click Load2", "click OK");
            Assert.Equal(("Game", 1), (Host.SceneName, Settings.SaveSlot));
            play.Do("click SaveSlots", "click LoadAutosave", "click OK");
            Assert.Equal("Game", Host.SceneName);

            // Erasing the current slot 2 falls back to slot 1, index 0; erasing that last one
            // sends the player to the Character scene with no save left in either.
            play.Do("click SaveSlots", "click Erase2", "click OK");
            Assert.Contains("Message: Loading from previous save slot!", play.Screen);
            Assert.Equal(0, Settings.SaveSlot);
            play.Do("click OK", "click Erase1", "click OK");
            Assert.Contains("Message: Last save slot erased, / Please start a new game!", play.Screen);
            play.Do("click OK");
            Assert.Equal("Character", Host.SceneName);
            Assert.False(SaveFile.SaveExistsForSlot(0) || SaveFile.SaveExistsForSlot(1));
        }

        [Fact]
        public void OptionsKeepMuteRestartTheEpisodeAfterAskingAndGoBackByTheSave()
        {
            // The same data folder serves two runs, so the second sees what the first wrote on
            // quitting.
            string data = Play.NewFolder();
            using (var play = Play.NewGame(data))
            {
                play.Advance(2);
                // RestartEpisode asks first; confirming and going Back returns to the Game scene
                // at position 0, the episode's first line, with mute still on.
                play.Do("click Options", "click Mute", "click RestartEpisode");
                Assert.Contains("Message: Are you sure you want / to restart this episode?", play.Screen);
                play.Do("click OK", "click Back");
                Assert.Equal(("Game", "0"), (Host.SceneName, SaveFile.PositionInFile));
                Assert.Contains("Other Line: Hey, you must be Sam! Welcome to Northwind High.", play.Screen);
                Assert.Contains("~ all audio paused", play.Screen);
                play.Do("quit");
            }
            // Quitting must have written mute to settings.xml, and the second run reads it back.
            Assert.Contains("<mute>True</mute>", File.ReadAllText(Path.Combine(data, "settings.xml")));
            using (var again = new Play(data: data))
            {
                Assert.True(Settings.Mute);
                // After ClearSaves empties the slot, RestartEpisode reports an empty slot instead,
                // and Back leads to MainMenu.
                again.Do("click Continue", "click DebugToggle", "click ClearSaves", "click Options", "click RestartEpisode");
                Assert.Contains("Message: Current save slot is empty.", again.Screen);
                again.Do("click OK", "click Back");
                Assert.Equal("MainMenu", Host.SceneName);
            }
            Directory.Delete(data, true);
        }

        [Fact]
        public void EpisodesMenuPreviewsRestoresSwitchesTabsAndPlaysAnotherEpisodeFromItsStart()
        {
            using var play = Play.NewGame();
            // Episode 1 is selected at first, with its preview text, image and an unlocked Play
            // button.
            play.Do("click Options", "click MainMenu", "click Episodes");
            Assert.Contains("Preview: First day at Northwind High.", play.Screen);
            Assert.Contains("<Preview Image: episode1_preview>", play.Screen);
            Assert.Contains("[Play: Play]", play.Screen);
            Assert.DoesNotContain("Lock: [locked]", play.Screen);

            play.Do("click Episode2");
            Assert.Contains("Preview: A text from Riley changes everything.", play.Screen);
            Assert.Contains("<Preview Image: episode2_preview>", play.Screen);
            // Restore Purchases answers with the restored-on-install message.
            play.Do("click RestorePurchases");
            Assert.Contains("Message: Purchases were restored on install.", play.Screen);
            // The Specials tab lists episode 3 as a special and hides the regular episode 2.
            play.Do("click OK", "click SpecialsTab");
            Assert.Contains("[Episode3: Special: Episode 3]", play.Screen);
            Assert.DoesNotContain("[Episode2: Episode 2]", play.Screen);

            // Playing episode 2 from the menu opens its start file at position 0.
            play.Do("click EpisodesTab", "click Episode2", "click Play");
            Assert.Equal(("episode2", "start", "0"), (SaveFile.BaseURL, SaveFile.Filename, SaveFile.PositionInFile));
            Assert.Contains("<Background: hallway_femme>", play.Screen);
        }

        [Fact]
        public void EndOfAnEpisodeIsLoggedAndGoesOnToTheNextOrToTheEndOfTheGame()
        {
            using var play = Play.NewGame();
            play.Do("click Options", "click MainMenu", "click Episodes", "click Episode2", "click Play", "wait 1");
            play.Advance(1);
            play.Do("click Choice1", "click Choice1", "wait 1");
            play.Advance(1);
            // Finishing episode 2 moves to EndEpisode, sets completedEpisode2 and leaves the save
            // at the start of the next file, with the episode 3 title card shown.
            Assert.Equal("EndEpisode", Host.SceneName);
            Assert.Equal("true", SaveFile.variables["completedEpisode2"]);
            Assert.Equal(("start", "0"), (SaveFile.Filename, SaveFile.PositionInFile));
            Assert.Contains("<Title Card: title_card3>", play.Screen);
            Assert.Contains("ToBeContinued: TO BE CONTINUED IN / EPISODE 3!", play.Screen);

            // Dismiss goes on to episode 3; after its last line the end screen thanks the player
            // instead of naming a next episode.
            play.Do("click Dismiss", "wait 1");
            Assert.Equal(("Game", "episode3"), (Host.SceneName, SaveFile.BaseURL));
            play.Advance(1);
            play.Do("click Choice1", "click Choice1", "wait 1");
            play.Advance(2);
            play.Do("click Dismiss");
            Assert.Contains("The End: That was the last episode. Thank you for playing!", play.Screen);
        }

        [Fact]
        public void PurchasesReachTheStoreAndAreAnsweredUnpaid()
        {
            // The before callback gives chapterTwoUnlocked a price in the catalogue, so episode 2
            // shows $3.49; chapterFourUnlocked has none and is reported unavailable.
            using var play = Play.NewGame(before: () => UnityPurchasing.catalogue["chapterTwoUnlocked"] = ("Episode 2", "$3.49"));
            play.Do("click Options", "click MainMenu", "click Episodes", "click Episode2");
            Assert.Equal("$3.49", Episodes.GetPriceForEpisode(2));
            Assert.Contains("chapterFourUnlocked", IAPManager.instance.unavailableItems);
            Assert.DoesNotContain("[BuyEpisode: Buy]", play.Screen);

            // The Buy button is not on screen, so the test calls BuyEpisode and BuyBundle on the
            // menu directly.
            var menu = Object.FindObjectOfType<EpisodesMenu>();
            menu.BuyEpisode();
            play.Do("wait 1");
            Assert.Contains("Message: Purchase Longtory / Episode 2?", play.Screen);
            play.Do("click OK");
            Assert.Contains("Message: Unable to complete purchase. / PaymentDeclined", play.Screen);
            play.Do("click OK");
            menu.BuyBundle();
            play.Do("click OK");
            Assert.Contains("Message: Unable to complete purchase. / PaymentDeclined", play.Screen);
            // Both purchases are declined, so neither episode 2 nor the bundle is unlocked.
            Assert.False(Settings.EpisodeTwoUnlocked || Settings.BundleUnlocked);
        }

        [Fact]
        public void WatchingAnAdLeadsToTheDiscountedPurchaseAndUnavailableAdsSaySo()
        {
            using (var play = Play.NewGame())
            {
                // Watching a video opens Episodes on episode 2; two seconds later the discounted
                // price appears, its purchase is declined and the sale offer is gone.
                play.Do("click Options", "click MainMenu", "click WatchVideo");
                Assert.Equal("Episodes", Host.SceneName);
                Assert.Contains("Preview: A text from Riley changes everything.", play.Screen);
                play.Do("wait 2");
                Assert.Contains("Episode2 Price: $1.49", play.Screen);
                Assert.Contains("Message: Unable to complete purchase. / PaymentDeclined", play.Screen);
                Assert.DoesNotContain("[Sale: Half price: watch a video]", play.Screen);
            }
            using (var play = Play.NewGame())
            {
                // With the ad network unreachable, WatchVideo stays on MainMenu and says no videos
                // are available.
                ChartboostSDK.Chartboost.networkReachable = false;
                play.Do("click Options", "click MainMenu", "click WatchVideo");
                Assert.Equal("MainMenu", Host.SceneName);
                Assert.Contains("Message: No videos are available right now. Please try again later.", play.Screen);
            }
        }

        [Theory]
        [InlineData("2", true, "zh", true)]
        [InlineData("1", true, "en", true)]
        [InlineData("9", false, "en", false)]
        public void SettingsAreKeptUpgradedOrResetByTheirDataVersion(string version, bool mute, string language, bool slotKept)
        {
            string data = Play.NewFolder();
            // Each row writes settings with mute on, zh and slot 0, plus a user save in slot 0:
            // version 2 keeps them all, version 1 keeps mute and the slot but language becomes en,
            // and version 9 resets to no mute, en and no save; each row ends with dataVersion 2 on
            // disk.
            File.WriteAllText(Path.Combine(data, "settings.xml"),
                "<settings><dataVersion>" + version + "</dataVersion><mute>True</mute><language>zh</language><currentSaveSlot>0</currentSaveSlot></settings>");
            File.WriteAllText(Path.Combine(data, "0_usersave.xml"), "<autosave><player>Kim</player></autosave>");
            using (new Play(data: data))
            {
                Assert.Equal((mute, language, slotKept), (Settings.Mute, Settings.Language, SaveFile.SaveExistsForSlot(0)));
                Assert.Contains("<dataVersion>2</dataVersion>", File.ReadAllText(Path.Combine(data, "settings.xml")));
            }
            Directory.Delete(data, true);
        }

        [Fact]
        public void SlotPreviewsShowThePlayerTheEpisodeAndTheDatingOfThatEpisode()
        {
            using var play = Play.NewGame();
            // With BaseURL at episode 1 Dating is empty; episode5 gives jordan from ep4_d1_date,
            // and episode3 gives riley from ep3_d1_dateromance set to rileyfriend.
            SaveFile.variables["ep3_d1_dateromance"] = "rileyfriend";
            SaveFile.variables["ep4_d1_date"] = "jordan";
            Assert.Equal(string.Empty, SaveFile.Dating);
            SaveFile.BaseURL = "episode5";
            Assert.Equal("jordan", SaveFile.Dating);
            SaveFile.BaseURL = "episode3";
            Assert.Equal("riley", SaveFile.Dating);

            SaveFile.SaveToSlot();
            // The slot 0 preview carries player, episode, dating and a timestamp; slot 2 was never
            // written, so its preview is null.
            SaveMetadata saved = SaveFile.PreviewFromFile(0, true);
            Assert.Equal(("Sam", "Episode 3", "riley"), (saved.playerName, saved.episode, saved.dating));
            Assert.False(string.IsNullOrEmpty(saved.timestamp));
            Assert.Null(SaveFile.PreviewFromFile(2, true));
        }

        [Theory]
        [InlineData("<gender>female</gender>", "femme")]
        [InlineData("<genderPresentation>male</genderPresentation>", "masc")]
        [InlineData("<genderPresentation>masc</genderPresentation><gender>female</gender>", "masc")]
        public void LegacyPresentationValuesAreReadAsTheCurrentOnes(string presentation, string expected)
        {
            using var play = Play.NewGame();
            // Old values are mapped, female to femme and male to masc, and genderPresentation wins
            // over gender when both tags are given.
            File.WriteAllText(play.File("0_autosave.xml"), "<autosave><player>Kim</player>" + presentation + "</autosave>");
            Assert.True(SaveFile.LoadAutoSaveOnly());
            Assert.Equal(expected, SaveFile.GenderPresentation);
        }

        [Fact]
        public void EveryEpisodeIsPlayableAndUnlockedAndPurchasesSetTheirOwnFlag()
        {
            using var play = new Play();
            // Episode 3, and all episodes with it, count as playable and unlocked with no purchase
            // made.
            Assert.True(SaveFile.IsEpisodePlayable(3) && IAPUtils.IsEpisodeUnlockedByNumber(3) && IAPUtils.AreAllEpisodesUnlocked());

            // Each product id sets its own flag: the discounted id sets episode two, chapterSeven
            // and bonusChapter1 set theirs, unknownItem sets none seen here, episode three and the
            // bundle stay locked, and false clears the flag again.
            IAPUtils.SetUnlockStatusForEpisode("chapterTwoDiscountedUnlocked", true);
            IAPUtils.SetUnlockStatusForEpisode("chapterSevenUnlocked", true);
            IAPUtils.SetUnlockStatusForEpisode("bonusChapter1Unlocked", true);
            IAPUtils.SetUnlockStatusForEpisode("unknownItem", true);
            Assert.Equal((true, false, true, true, false),
                (Settings.EpisodeTwoUnlocked, Settings.EpisodeThreeUnlocked, Settings.EpisodeSevenUnlocked, Settings.BonusEpisode1Unlocked, Settings.BundleUnlocked));
            IAPUtils.SetUnlockStatusForEpisode("chapterTwoUnlocked", false);
            Assert.False(Settings.EpisodeTwoUnlocked);
        }
    }
}
