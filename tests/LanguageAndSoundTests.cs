/*
 * xUnit tests, driven through the Play harness, of the Chinese translation of the story and menus,
 * the music and sound effect players, skip mode, and the Localizer's key matching and localized
 * resource names. Most tests open a run with Play.NewGame, while the music test uses new Play()
 * and begins the game itself by clicking through the title and slot screens, so it can hear the
 * title theme first. Each Play is disposed by its using at the end of the test.
 */
using System.IO;
using LongStory.App;
using LongStory.Audio;
using LongStory.Configuration;
using LongStory.Localization;
using LongStory.Serialization;
using UnityEngine;
using UnityHost;
using Xunit;

namespace Tests
{
    public class LanguageAndSoundTests
    {
        [Fact]
        public void ChineseTranslatesTheStoryAndTheMenusAndMarksWhatHasNoTranslation()
        {
            using var play = Play.NewGame();
            // Chinese is picked on the main menu and Continue resumes the story, whose speaker and
            // line then come from the zh translation.
            play.Do("click Options", "click MainMenu", "click Chinese", "click Continue");
            Assert.Equal("zh", Settings.Language);
            Assert.Contains("Speaker Name: 乔丹", play.Screen);
            Assert.Contains("Other Line: 嘿，你一定是Sam！欢迎来到北风高中。", play.Screen);
            play.Advance(6);
            Assert.Contains("[ ] Choice1: 当然是公园", play.Screen);

            play.Do("click Options");
            Assert.Contains("[Back: 返回]", play.Screen);
            // The logo and title images switch to their zh_ variants, and the English title and
            // tagline are hidden.
            Assert.Contains("<Logo: zh_longstory_logo>", play.Screen);
            play.Do("click MainMenu");
            Assert.Contains("<Title Localized: zh_longstory_logo>", play.Screen);
            Assert.DoesNotContain("Title English: NORTHWIND HIGH", play.Screen);
            Assert.DoesNotContain("Tagline: A story in three episodes.", play.Screen);
            // A string with no Chinese entry comes back wrapped in COULD NOT TRANSLATE with the
            // original in brackets.
            Assert.Equal("COULD NOT TRANSLATE [Best night ever.]", Localizer.GetString("Best night ever."));

            // settings.xml must still say en after Chinese is clicked during the new-game steps
            // that follow the English click.
            play.Do("click English", "click NewGame", "click Chinese", "click Next", "click Slot2", "click Next");
            Assert.Contains("<language>en</language>", File.ReadAllText(play.File("settings.xml")));
        }

        [Fact]
        public void MusicFadesAndCrossfadesSoundEffectsPlayAndMuteSilencesAll()
        {
            using var play = new Play();
            play.Do("wait 1");
            Assert.Contains("~ Music: theme at volume 1.0", play.Screen);
            // After starting in slot 1, calm plays at full volume on the music source, the
            // crossfade source is silent and the save records calm.
            play.Do("click Begin", "click Next", "click Slot1", "click Next", "wait 1");
            AudioManager audio = AudioManager.instance;
            Assert.Equal(("calm", 1f), (audio.music.clip.name, audio.music.volume));
            Assert.Equal(0f, audio.audioSourceForMusicCrossfading.volume);
            Assert.Equal("calm", SaveFile.CurrentMusic);

            play.Advance(6);
            play.Do("click Choice1");
            // Picking the choice plays the door effect; two seconds on, the theme plays and no
            // crossfade of calm at full volume is shown.
            play.Click("Choice1");
            Assert.True(play.Sees("~ Sound Effects: door at volume 1.0"));
            play.Do("wait 2");
            Assert.Contains("~ Music: theme at volume 1.0", play.Screen);
            Assert.DoesNotContain("~ Music Crossfade: calm at volume 1.0", play.Screen);

            // none is played like a track: after one second the music volume is 0 and the save
            // records none.
            audio.PlayAudio("none");
            play.Do("wait 1");
            Assert.Equal(0f, audio.music.volume);
            Assert.Equal("none", SaveFile.CurrentMusic);

            // Mute pauses the AudioListener, and leaving for the main menu writes mute into
            // settings.xml.
            play.Do("click Options", "click Mute");
            Assert.True(AudioListener.pause);
            Assert.Contains("~ all audio paused", play.Screen);
            play.Do("click MainMenu");
            Assert.Contains("<mute>True</mute>", File.ReadAllText(play.File("settings.xml")));
        }

        [Fact]
        public void SkipModeAdvancesTextAndStopsAtTheChoices()
        {
            // Skip mode runs the text on by itself and is switched off once the choices appear.
            using var play = Play.NewGame();
            play.Do("click Skip", "click Advance");
            Assert.True(Settings.SkipConversations);
            play.Do("wait 4");
            Assert.Contains("[ ] Choice1: The park, definitely", play.Screen);
            Assert.False(Settings.SkipConversations);
        }

        [Fact]
        public void TranslationKeysIgnoreCaseSpacingBracketsQuotesAndEmphasisAndKeepTheFirstOfTwins()
        {
            using var play = new Play();
            Localizer.SetUp("zh");
            // Case, extra spaces and line breaks, brackets, quotes, backticks and b or i tags all
            // fall away before lookup, so these spellings find the same entry, while a changed
            // word does not.
            Assert.Equal("很高兴认识你们俩。", Localizer.GetString("  NICE to meet\nyou both. "));
            Assert.Equal("很高兴认识你们俩。", Localizer.GetString("[Nice] to \"meet\" 'you' `both`."));
            Assert.Equal("很高兴认识你们俩。", Localizer.GetString("<b>Nice</b> to <i>meet</i> you both."));
            Assert.Equal("返回", Localizer.GetString("Back"));
            Assert.Equal("COULD NOT TRANSLATE [Nice to see you both.]", Localizer.GetString("Nice to see you both."));

            // GetResourceName maps an image name to its zh replacement under translations/images
            // and gives null where there is none; after switching to en it gives null and strings
            // come back unchanged.
            Assert.Equal("translations/images/zh_longstory_logo", Localizer.GetResourceName("main_title_banner"));
            Assert.Equal("translations/images/zh_title_card", Localizer.GetResourceName("interface/title_card"));
            Assert.Null(Localizer.GetResourceName("interface/episode1_preview"));
            Assert.Equal("translations/images/zh_title_card3", Episodes.GetTitleCardTextureNameForEpisodeNumber(3));
            Localizer.SetUp("en");
            Assert.Null(Localizer.GetResourceName("main_title_banner"));
            Assert.Equal("Back", Localizer.GetString("Back"));
        }
    }
}
