/*
 * xUnit tests that drive the game through the Play harness. Play.NewGame opens a run, Do feeds it
 * clicks, typing, drags and waits as text commands, Advance moves the story on, and the Screen
 * text is searched after each step. The tests cover the debug overlay editing and watching story
 * variables, the exporters writing reports to the run's data folder and the harness Desktop, the
 * switches that stop saving and load from a file's start, and cheat codes traced by dragging
 * across the screen's quadrants. Each test opens its Play in a using, so it is disposed at the
 * end.
 */
using System.IO;
using System.Linq;
using LongStory.App;
using LongStory.Serialization;
using LongStory.Testing;
using UnityEngine;
using UnityHost;
using Xunit;

namespace Tests
{
    public class DebugTests
    {
        [Fact]
        public void DebugToolBlocksTheStoryAndListsEditsAndFollowsVariables()
        {
            using var play = Play.NewGame();
            play.Advance(2);
            // Turning the debug tool on and advancing shows the next line and lists met_jordan as
            // an editable variable; assigning no through that field must reach SaveFile.variables
            // and the shown value.
            play.Do("click DebugToggle", "click Advance");
            Assert.True(DebugSettings.debugToolActive);
            Assert.Contains("Other Line: ...Hi.", play.Screen);
            Assert.Contains("[Debug Var Field(Clone): met_jordan]", play.Screen);
            play.Do("click Debug Var Field(Clone)", "type NewValue no", "click Assign");
            Assert.Equal("no", SaveFile.variables["met_jordan"]);
            Assert.Contains("Var Value: no", play.Screen);

            // With the tool closed again, its buttons, ClearSaves among them, must no longer be on
            // screen.
            play.Do("click DebugToggle");
            Assert.DoesNotContain("[ClearSaves: Clear saves]", play.Screen);
            play.Advance(4);
            // After the two choices, lunch_spot appears among the variables and the status line
            // reports its change from undefined to park.
            play.Do("click Choice1", "click Choice1", "click DebugToggle");
            Assert.Contains("[Debug Var Field(Clone): lunch_spot]", play.Screen);
            Assert.Contains("Debug Status: lunch_spot = park (was undefined)", play.Screen);

            // DebugSkip turns skipping on; with saving disabled, the autosave deleted just before
            // must not come back when Options is opened.
            play.Do("click DebugSkip", "click DisableSaving");
            Assert.True(Settings.SkipConversations);
            Assert.Contains("Debug Status: Saving disabled", play.Screen);
            File.Delete(play.File("0_autosave.xml"));
            play.Do("click DebugToggle", "click Options");
            Assert.False(File.Exists(play.File("0_autosave.xml")));

            // TestScripts loads the debug/dx_main script, and the Debug menu's episode2/start
            // entry opens the Game scene at that file.
            play.Do("click MainMenu", "click TestScripts");
            Assert.Equal(("debug", "dx_main"), (SaveFile.BaseURL, SaveFile.Filename));
            play.Do("click Options", "click MainMenu", "click Debug", "click episode2/start");
            Assert.Equal(("Game", "episode2", "start"), (Host.SceneName, SaveFile.BaseURL, SaveFile.Filename));

            // ClearSettings deletes settings.xml and sends the player back to MainMenu.
            play.Do("click DebugToggle", "click ClearSettings");
            Assert.Equal("MainMenu", Host.SceneName);
            Assert.False(File.Exists(play.File("settings.xml")));
        }

        [Fact]
        public void ExportersWriteTheirReportsAndTheScriptExportCopiesEveryListedScript()
        {
            using var play = Play.NewGame();
            // One pass through the Debug menu runs each exporter; the reports land in the run's
            // data folder, named by episode.
            play.Do("click Options", "click MainMenu", "click Debug", "click ExtractNextFiles", "click ExtractVariables", "click ExtractStrings",
                "click TestLocalization", "click OptimizeTranslations", "click UnusedTranslations", "click FlaggedLines", "click NameTags", "click ExportScripts");
            string Report(string name) => File.ReadAllText(play.File(name));
            Assert.Contains("    cafeteria", Report("episode1_storyfiles.txt"));
            Assert.Contains("    lunch_spotpark", Report("episode1_variables.txt"));
            Assert.Contains("Nice to meet you both.", Report("episode1_strings.txt"));
            // Episode 3 holds a line with no Chinese translation, so its report names it and its
            // CSV marks it FAIL, while episode 1 has no failure.
            Assert.Contains("Failed to translate `Best night ever.`", Report("episode3_translations.txt"));
            Assert.DoesNotContain("Failed", Report("episode1_translations.txt"));
            Assert.Contains("\"Best night ever.\",\"FAIL\"", Report("episode3_exports.txt"));
            Assert.Contains("NICKNAME = The quiet one", Report("name_tags.txt"));
            // Ids in this report are written after a tab and end a line: back must be listed and
            // ok must not.
            string unused = Report("unused_or_broken_translation_strings.txt");
            Assert.Contains("\tback\n", unused);
            Assert.DoesNotContain("\tok\n", unused);
            // Counts entries as split parts minus one: a file with three <string elements splits
            // into four parts, giving 3.
            int Entries(string file) => File.ReadAllText(file).Split("<string ").Length - 1;
            string shipped = Path.Combine(Application.dataPath, "Resources", "translations", "zh_translation.xml");
            // The optimized copy in the data folder holds one entry fewer than the shipped
            // zh_translation.xml, and the back entry survives in it.
            Assert.Equal(Entries(shipped) - 1, Entries(play.File("zh_translation.xml")));
            string optimized = Report("zh_translation.xml");
            Assert.Contains("<string id=\"back\">返回</string>", optimized);

            // The script export goes to a Story-Scripts-Exported-* folder on the harness Desktop;
            // the four scripts must all be there, compared by relative path in ordinal order.
            string export = Directory.GetDirectories(Path.Combine(Play.Home, "Desktop"), "Story-Scripts-Exported-*").Last();
            Assert.Equal(new[] { "episode1/park.xml", "episode1/start.xml", "episode2/start.xml", "episode3/start.xml" },
                Directory.GetFiles(export, "*.xml", SearchOption.AllDirectories).Select(f => Path.GetRelativePath(export, f)).OrderBy(f => f, System.StringComparer.Ordinal));

            // Typing episode2 into the picker retargets the string extractor; PairedLines pairs
            // each English line with its Chinese text in a CSV.
            play.Do("type EpisodePicker episode2", "click ExtractStrings", "click PairedLines");
            Assert.Contains("Parties aren't my thing", Report("episode2_strings.txt"));
            Assert.Contains("\"Nice to meet you both.\",\"很高兴认识你们俩。\"", Report("episode1_paired_exports.txt"));
        }

        [Fact]
        public void DebugSettingsStopSavingAndLoadFilesFromTheirStart()
        {
            using var play = Play.NewGame();
            play.Advance(2);
            // The autosave written while advancing is deleted so that only files written below can
            // be seen.
            File.Delete(play.File("0_autosave.xml"));
            // ToggleDisableSaving flips the switch: this call turns saving off, so SaveToSlot
            // leaves no 0_ file, and the second call turns it back on.
            DebugSettings.ToggleDisableSaving();
            SaveFile.SaveToSlot();
            Assert.Empty(Directory.GetFiles(play.Data, "0_*"));

            DebugSettings.ToggleDisableSaving();
            SaveFile.SaveToSlot();
            // A normal load restores position 1; with load-from-start toggled on, the same save
            // loads at position 0.
            Assert.True(SaveFile.LoadAutoOrUserSavePreferUser());
            Assert.Equal("1", SaveFile.PositionInFile);
            DebugSettings.ToggleLoadStoryFromStart();
            Assert.True(SaveFile.LoadAutoOrUserSavePreferUser());
            Assert.Equal("0", SaveFile.PositionInFile);
        }

        [Fact]
        public void CheatsMatchAnywhereInTheDraggedQuadrantsAndTheReservedPatternIsRefused()
        {
            using var play = Play.NewGame();
            play.Do("click Options", "click MainMenu", "click Debug");
            var cheats = Object.FindObjectOfType<CheatMaster>();
            // Codes are strings of quadrant digits, and Q0 to Q3 are points the test uses for
            // quadrants 0 to 3.
            int hits = 0;
            cheats.AddCommand("0123", () => hits++, "Test");
            const string Q0 = "100,100", Q1 = "1180,100", Q2 = "100,600", Q3 = "1180,600";
            // Dragging through 0, 1, 2 covers only part of 0123, so nothing fires; the drag 3, 0,
            // 1, 2, 3 holds 0123 inside it and fires once.
            play.Do("drag " + string.Join(" ", Q0, Q1, Q2));
            Assert.Equal(0, hits);
            play.Do("drag " + string.Join(" ", Q3, Q0, Q1, Q2, Q3));
            Assert.Equal(1, hits);

            // 231023102310 is taken by the reserved Show all commands entry, so adding it logs one
            // error and dragging 2310 three times never calls the new action; the list on screen
            // shows the reserved entry and Test.
            int errors = Host.Errors;
            cheats.AddCommand("231023102310", () => hits++, "Taken");
            Assert.Equal(errors + 1, Host.Errors);
            play.Do("drag " + string.Join(" ", Q2, Q3, Q1, Q0, Q2, Q3, Q1, Q0, Q2, Q3, Q1, Q0));
            Assert.Equal(1, hits);
            Assert.Contains("GUI: Show all commands [Reserved] ", play.Screen);
            Assert.Contains("GUI: Test", play.Screen);
        }
    }
}
