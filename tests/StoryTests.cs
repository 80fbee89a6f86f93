/*
 * Plays the example story through Play and checks what its tags put on screen and into SaveFile:
 * text reveal, choices, phone messages, autosaves, bookmarks and background characters. Several
 * tests call the interpreters, XmlUtils, SharedUI and Episodes directly on hand-built XML or
 * values, then read SaveFile or Host.Errors. Tests that need a second launch make their own folder
 * with Play.NewFolder, pass it to both runs and delete it at the end.
 */
using System.Collections.Generic;
using System.IO;
using System.Xml;
using LongStory.App;
using LongStory.Configuration;
using LongStory.Interpreter.Tags;
using LongStory.Serialization;
using LongStory.Utils;
using UnityEngine;
using UnityHost;
using Xunit;

namespace Tests
{
    public class StoryTests
    {
        /// <summary>
        /// The whole second segment, which only appears once the reveal has finished or been cut
        /// short.
        /// </summary>
        const string FULL_SECOND_SEGMENT = "Other Line: I'm Jordan, and the quiet one by the window is Riley. Riley, say hi to her.";

        [Fact]
        public void StoryPlaysItsTagsFromTheFirstLineToTheFallbackFile()
        {
            using var play = Play.NewGame();
            Assert.Contains("<Background: classroom>", play.Screen);
            Assert.Contains("<riley_bgCharacter: standing>", play.Screen);
            Assert.Contains("Speaker Name: Jordan", play.Screen);
            Assert.Contains("Other Line: Hey, you must be Sam! Welcome to Northwind High.", play.Screen);

            // Play.Click runs no time, so after 0.3 seconds the segment is still being revealed; a
            // second click and one frame then show all of it.
            play.Click("Advance");
            Host.Run(0.3f);
            Assert.DoesNotContain(FULL_SECOND_SEGMENT, play.Screen);
            play.Click("Advance");
            Host.Frame();
            Assert.Contains(FULL_SECOND_SEGMENT, play.Screen);

            // Finishing the segment and advancing sets met_jordan and moves to position 1, whose
            // speaker shows as The Quiet One.
            play.Do("wait 1", "click Advance");
            Assert.Equal("yes", SaveFile.variables["met_jordan"]);
            Assert.Equal("1", SaveFile.PositionInFile);
            Assert.Contains("Speaker Name: The Quiet One", play.Screen);
            play.Advance(1);
            Assert.Contains("Speaker Name: Sam", play.Screen);
            play.Advance(3);
            // The first click on Choice2 only marks it and the second takes the branch. The two
            // seconds let the scene change to the cafeteria background without Riley.
            play.Do("click Choice2", "click Choice2", "wait 2");
            Assert.Equal("cafeteria", SaveFile.variables["lunch_spot"]);
            Assert.DoesNotContain("<riley_bgCharacter: standing>", play.Screen);
            Assert.Contains("<Background: cafe_femme>", play.Screen);

            // One more advance loads the park file.
            play.Advance(1);
            Assert.Equal("park", SaveFile.Filename);
            Assert.Contains("<Background: park>", play.Screen);
            Assert.Contains("<jordan_bgCharacter: standing>", play.Screen);
        }

        [Fact]
        public void ChoicesShowWithTheirEmojiAndTheSecondClickBranches()
        {
            using var play = Play.NewGame();
            // Six advances reach the choice, where a bookmark save already exists.
            play.Advance(6);
            Assert.Contains("[ ] Choice1: The park, definitely", play.Screen);
            Assert.Contains("<Choice1 Emoji: sun>", play.Screen);
            Assert.Contains("<Choice2 Emoji: happy>", play.Screen);
            Assert.True(SaveFile.SaveExistsForBookmark());

            // Until the second click the story stays in the start file.
            play.Do("click Choice1");
            Assert.Contains("[x] Choice1: The park, definitely", play.Screen);
            Assert.Equal("start", SaveFile.Filename);
            play.Do("click Choice1");
            Assert.Equal(("park", "park"), (SaveFile.Filename, SaveFile.variables["lunch_spot"]));
        }

        [Fact]
        public void PhoneModeShowsStatusMessagesAndChoicesAndKeepsThemInTheSave()
        {
            // The test makes its own folder so the second Play can continue the phone conversation
            // saved by the first.
            string data = Play.NewFolder();
            using (var play = Play.NewGame(data))
            {
                play.Advance(6);
                play.Do("click Choice1", "click Choice1", "wait 2");
                play.Click("Advance");
                // Sees runs frame by frame, up to three seconds each time, because the typing
                // status, the text and the photo arrive over time.
                Assert.True(play.Sees("Phone Status: Riley is typing..."));
                Assert.True(play.Sees("Received Text: On my way. Save me a seat?"));
                Assert.True(play.Sees("<Received Photo: park_selfie>"));
                play.Do("click Advance");
                Assert.Contains("Phone Typing: Sure thing!", play.Screen);
                // Sending the typed reply stores it as the third phone message, alongside the
                // received text and photo.
                play.Do("click Send");
                Assert.Contains("Sent Text: Sure thing!", play.Screen);
                Assert.Contains("[ ] PhoneChoice1: Bring snacks!", play.Screen);
                Assert.Equal(3, SaveFile.GetPhoneMessages().Count);
                play.Do("quit");
            }
            using (var again = new Play(data: data))
            {
                again.Do("click Continue");
                Assert.Contains("Received Text: On my way. Save me a seat?", again.Screen);
                Assert.Contains("Sent Text: Sure thing!", again.Screen);
                // A lone userchoice tag is fed to the interpreter directly; after a second only
                // PhoneChoice1 is offered, not PhoneChoice2.
                var single = new XmlDocument();
                single.LoadXml("<userchoice>10</userchoice>");
                UserChoiceInterpreter.InterpretTag(single.DocumentElement);
                Host.Run(1);
                Assert.Contains("[ ] PhoneChoice1: Bring snacks!", again.Screen);
                Assert.DoesNotContain("[ ] PhoneChoice2: Hurry up!", again.Screen);
                again.Do("click PhoneChoice1", "click PhoneChoice1");
                Assert.Contains("Sent Text: Bring snacks!", again.Screen);
                Assert.True(again.Sees("<Sent Photo: outfit_femme>"));
                // After the photo the story leaves the phone: within eight seconds the thought
                // line shows, the sent text is gone and the display mode is normal.
                Assert.True(again.Sees("Thought Line: My first day, and I already have two friends.", 8));
                Assert.DoesNotContain("Sent Text: Bring snacks!", again.Screen);
                Assert.Equal("normal", SaveFile.DisplayMode);
            }
            Directory.Delete(data, true);
        }

        [Fact]
        public void ContinueResumesTheSavedNodeAndAutosavesOnClosePauseAndQuit()
        {
            string data = Play.NewFolder();
            using (var play = Play.NewGame(data))
            {
                // Opening Options autosaves, and the file holds position 1 and speaker riley.
                // Deleting the file before pause and again before quit shows that each of those
                // writes it again.
                play.Advance(2);
                play.Do("click Options");
                string save = File.ReadAllText(play.File("0_autosave.xml"));
                Assert.Contains("<positionInFile>1</positionInFile>", save);
                Assert.Contains("<speaker>riley</speaker>", save);
                play.Do("click Back");
                File.Delete(play.File("0_autosave.xml"));
                play.Do("pause");
                Assert.True(File.Exists(play.File("0_autosave.xml")));
                File.Delete(play.File("0_autosave.xml"));
                play.Do("quit");
                Assert.True(File.Exists(play.File("0_autosave.xml")));
            }
            using (var again = new Play(data: data))
            {
                // Continue restores the background, character, speaker, line and music from the
                // autosave.
                again.Do("click Continue");
                Assert.Contains("<Background: classroom>", again.Screen);
                Assert.Contains("<riley_bgCharacter: standing>", again.Screen);
                Assert.Contains("Speaker Name: The Quiet One", again.Screen);
                Assert.Contains("Other Line: ...Hi.", again.Screen);
                Assert.Contains("~ Music Crossfade: calm at volume 1.0", again.Screen);
                again.Advance(4);
                // After the branch, quitting saves the music that is playing.
                again.Do("click Choice2", "click Choice2", "quit");
                Assert.Contains("<currentMusic>calm</currentMusic>", File.ReadAllText(again.File("0_autosave.xml")));
            }
            Directory.Delete(data, true);
        }

        [Fact]
        public void BookmarkReturnsToTheLastChoiceAndRecoversAFileThatFails()
        {
            using var play = Play.NewGame();
            play.Advance(6);
            // Bookmark returns to start at position 1 and replays that node's music crossfade.
            play.Do("click Choice1", "click Choice1", "wait 2", "click Bookmark");
            Assert.Equal(("start", "1"), (SaveFile.Filename, SaveFile.PositionInFile));
            Assert.Contains("Other Line: ...Hi.", play.Screen);
            Assert.True(play.Sees("~ Music Crossfade: calm at volume 1.0"));

            // The test-scripts menu starts dx_main; taking Choice3 there leaves no bookmark save.
            play.Do("click Options", "click MainMenu", "click TestScripts", "click Advance", "click Choice3", "click Choice3", "wait 2");
            Assert.Equal(("dx_main", "0"), (SaveFile.Filename, SaveFile.PositionInFile));
            Assert.Contains("Other Line: Debug script. Pick a test.", play.Screen);
            Assert.False(SaveFile.SaveExistsForBookmark());

            // With Filename pointing at a file that does not exist, leaving Options reloads the
            // story and shows the failure message, and OK returns to the main menu.
            SaveFile.Filename = "missing_file";
            play.Do("click Options", "click Back");
            Assert.Contains("Message: The story could not be loaded.", play.Screen);
            play.Do("click OK");
            Assert.Equal("MainMenu", Host.SceneName);
        }

        [Fact]
        public void BackgroundCharactersKeepTheirSavedEntryWhenMovedOrBroughtBackFromAFadeOut()
        {
            using var play = Play.NewGame();
            // Entries are name|x|y. Adding a character already present replaces its entry with the
            // new x and keeps y at 300 instead of adding a second entry.
            Assert.Equal(new List<string> { "riley|700|300" }, SaveFile.BackgroundCharacters);
            SharedUI.AddCharacterToBackground("riley", 600, string.Empty);
            Assert.Equal(new List<string> { "riley|600|300" }, SaveFile.BackgroundCharacters);

            // Removing all characters empties the list; adding one back shows it after a second
            // with a fresh entry.
            SharedUI.RemoveAllCharactersFromBackground(Object.FindObjectOfType<GameController>());
            Assert.Empty(SaveFile.BackgroundCharacters);
            SharedUI.AddCharacterToBackground("riley", 500, string.Empty);
            play.Do("wait 1");
            Assert.Contains("<riley_bgCharacter: standing>", play.Screen);
            Assert.Equal(new List<string> { "riley|500|300" }, SaveFile.BackgroundCharacters);

            // Adding the character right after starting its fade out leaves it shown once the
            // second has passed.
            SharedUI.RemoveCharacterFromBackground("riley", "fade out");
            SharedUI.AddCharacterToBackground("riley", 400, string.Empty);
            play.Do("wait 1");
            Assert.Contains("<riley_bgCharacter: standing>", play.Screen);
        }

        [Fact]
        public void XmlValuesComeFromTheAttributeThenTheChildsInnerXmlElseEmpty()
        {
            using var play = new Play();
            var doc = new XmlDocument();
            doc.LoadXml("<node mood='happy' x='12'><mood>sad</mood><en>Hi <key>playerName</key></en><flag>True</flag><list>a,b</list><empty/></node>");
            XmlNode node = doc.DocumentElement;

            // An attribute takes precedence over a child of the same name, and a child's inner XML
            // keeps its markup.
            Assert.Equal("happy", XmlUtils.GetStringValue(node, "mood"));
            Assert.Equal("Hi <key>playerName</key>", XmlUtils.GetStringValue(node, "en"));
            // For mood, GetIntValue gets happy, which is not a number, and returns 0; a missing
            // boolean is false.
            Assert.Equal((12, true, 0, false), (XmlUtils.GetIntValue(node, "x"), XmlUtils.GetBooleanValue(node, "flag"), XmlUtils.GetIntValue(node, "mood"), XmlUtils.GetBooleanValue(node, "none")));
            Assert.Equal(new List<string> { "a", "b" }, XmlUtils.GetMultipleStringValues(node, "list", ","));
            // An empty element gives an empty list rather than a list holding one empty string.
            Assert.Empty(XmlUtils.GetMultipleStringValues(node, "empty", ","));
            // HandleEmpty turns null, the empty string and the word empty into the empty string,
            // and leaves other text as it is.
            Assert.Equal((string.Empty, string.Empty, string.Empty, "no"), (XmlUtils.HandleEmpty(null), XmlUtils.HandleEmpty("empty"), XmlUtils.HandleEmpty(""), XmlUtils.HandleEmpty("no")));

            // A missing key is logged as an error only when mandatory is set; either way the value
            // is empty.
            int errors = Host.Errors;
            Assert.Equal(string.Empty, XmlUtils.GetStringValue(node, "missing"));
            Assert.Equal(errors, Host.Errors);
            Assert.Equal(string.Empty, XmlUtils.GetStringValue(node, "missing", mandatory: true));
            Assert.Equal(errors + 1, Host.Errors);
        }

        [Theory]
        [InlineData("sheHerHers", "She said her friend saw her. Hers is red, Her bag.")]
        [InlineData("heHimHis", "He said his friend saw him. His is red, His bag.")]
        [InlineData("theyThemTheirs", "They said their friend saw them. Theirs is red, Their bag.")]
        public void PronounTagsAreReplacedForEachPronounSet(string pronoun, string expected)
        {
            using var play = new Play();
            SaveFile.Pronoun = pronoun;
            // capitalize upper-cases the first letter of each replacement. singulartheir gives the
            // possessive used before a noun, and hershistheirs gives the standalone one.
            Assert.Equal(expected, SharedUI.ReplaceTags(
                "<shehethey capitalize=\"true\" /> said <singulartheir/> friend saw <herhimthem/>. <hershistheirs capitalize=\"true\"/> is red, <singulartheir capitalize=\"true\"/> bag."));
        }

        [Fact]
        public void IfBlocksTakeTheMatchingBranchAndStopOnAnUnknownOperator()
        {
            using var play = Play.NewGame();
            play.Advance(2);
            XmlNode If(string op, string expected, string branches)
            {
                var doc = new XmlDocument();
                doc.LoadXml("<ifblock><condition><key>mood</key><operator>" + op + "</operator><value>" + expected + "</value></condition>" + branches + "</ifblock>");
                return doc.DocumentElement;
            }
            const string BRANCHES = "<iftrue><next>2</next></iftrue><ifelse><set><key>took</key><value>else</value></set><next>1</next></ifelse>";

            // A match takes iftrue, whose next sets position 2; a mismatch takes ifelse, which
            // sets took before its next.
            SaveFile.variables["mood"] = "Happy";
            IfInterpreter.InterpretTag(If("equals", "Happy", BRANCHES));
            Assert.Equal("2", SaveFile.PositionInFile);

            IfInterpreter.InterpretTag(If("equals", "sad", BRANCHES));
            Assert.Equal(("else", "1"), (SaveFile.variables["took"], SaveFile.PositionInFile));

            // A variable that is not set matches the value empty.
            SaveFile.variables.Remove("mood");
            IfInterpreter.InterpretTag(If("equals", "empty", BRANCHES));
            Assert.Equal("2", SaveFile.PositionInFile);

            // An unknown operator logs one error, and the position still reads 2.
            int errors = Host.Errors;
            IfInterpreter.InterpretTag(If("greater", "sad", BRANCHES));
            Assert.Equal(("2", errors + 1), (SaveFile.PositionInFile, Host.Errors));
        }

        [Fact]
        public void VariablesAndPhoneMessagesComeBackFromASaveFile()
        {
            using var play = Play.NewGame();
            SaveFile.variables["met_jordan"] = "yes";
            SaveFile.variables["lunch_spot"] = "park";
            SaveFile.AddPhoneMessage("Hi, it's me", "riley", "text");
            // Markup in a message, such as the color tag, is gone when the message comes back from
            // the save.
            SaveFile.AddPhoneMessage("<color=#00000000>selfie</color>", "playerName", "photo");
            SaveFile.SaveToSlot();

            SaveFile.variables.Clear();
            // Clearing the variables and then loading brings back both variables and the two
            // messages in order.
            Assert.True(SaveFile.LoadAutoOrUserSavePreferUser());
            Assert.Equal(new Dictionary<string, string> { { "met_jordan", "yes" }, { "lunch_spot", "park" } }, SaveFile.variables);
            List<PhoneMessageSave> messages = SaveFile.GetPhoneMessages();
            Assert.Equal(new[] { ("Hi, it's me", "riley", "text"), ("selfie", "playerName", "photo") },
                messages.ConvertAll(m => (m.messageContents, m.speaker, m.messageType)));
        }

        [Fact]
        public void EpisodeNumbersComeFromTheirNamesAndBaseUrls()
        {
            using var play = new Play();
            // The number is taken from the text after episode, whatever its case, and null gives
            // 1; a suffix that is not a number throws FormatException.
            Assert.Equal((3, 2, 1), (Episodes.GetNumberForEpisode("Episode3"), Episodes.GetNumberForEpisode("episode2"), Episodes.GetNumberForEpisode(null)));
            Assert.Throws<System.FormatException>(() => Episodes.GetNumberForEpisode("episode3x"));
            // GetEpisodeNumberFromBaseURL gives 1 for an empty URL. For episodeX it returns 0 and
            // shows a message with the name in lower case.
            Assert.Equal((3, 1), (Episodes.GetEpisodeNumberFromBaseURL("Episode3"), Episodes.GetEpisodeNumberFromBaseURL(string.Empty)));
            Assert.Equal(0, Episodes.GetEpisodeNumberFromBaseURL("episodeX"));
            Assert.Contains("Message: Could not extract number from episode episodex", play.Screen);
        }
    }
}
