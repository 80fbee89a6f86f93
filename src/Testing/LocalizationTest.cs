/*
 * These are editor-side localization checks. Each export sets up Localizer, walks the story script
 * XML files for one or more episodes, and reads their <en> elements. Each line is run through
 * Localizer.GetString, and a result beginning with "COULD NOT TRANSLATE [" counts as a failure.
 * The file list comes from the Resources folder on disk under Application.dataPath, and each file
 * is then loaded through Resources.Load by its name without extension. Every report is wrapped in
 * an XML document with a "strings" root and saved under the persistent data path.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;

using UnityEngine;

using LongStory.App;
using LongStory.Localization;
using LongStory.Utils;

namespace LongStory.Testing {

    // This class is used to test translation integrity throughout all source files.
    public class LocalizationTest : MonoBehaviour {
        
        /// <summary>
        /// Index 0 is the synthetic UI test file and the others are the configured episodes'
        /// folders, so each pass writes one file, episode0 to the last episode.
        /// </summary>
        public void TestLocalization() {
            Localizer.SetUp("zh"); // the story is written in English; this language produces the highest number of Localizer test failures currently
            for (int i = 0; i <= ApplicationManager.instance.episodes.lastEpisodeNumber; ++i) {
                // The returned text always starts with a header line, so a file is written for
                // every index even when nothing fails.
                var failures = FindTranslationErrors(i);

                var doc = new XmlDocument();
                doc.AppendChild(XmlUtils.CreateNode(doc, "strings"));
                doc.DocumentElement.AppendChild(XmlUtils.CreateNode(doc, "contents_broken", failures));
                doc.Save(Application.persistentDataPath + $"/episode{i}_translations.txt");
            }
        }

        public void ExportUnusedOrBrokenStrings() {
            Localizer.SetUp("zh");
            // this clones from the full list of defined translation string keys...
            var unusedTranslations = Localizer.GetTranslations();

            // ... the tests only remove defined, working translations from the unusedTranslations list, leaving the list of broken/unused translations
            for (int i = 0; i <= ApplicationManager.instance.episodes.lastEpisodeNumber; ++i) {
                // The same dictionary is trimmed across every pass. Index 0 removes the keys used
                // by the synthetic UI strings, so keys used only by the interface are not
                // reported.
                FindUnusedOrBrokenTranslations(i, ref unusedTranslations);
            }

            string output = string.Empty;
            foreach (var pair in unusedTranslations) {
                // Each key left over is written on its own tab-indented line. An empty dictionary
                // yields an empty element.
                output += "\t" + pair.Key + "\n";
            }
            
            var doc = new XmlDocument();
            doc.AppendChild(XmlUtils.CreateNode(doc, "strings"));
            doc.DocumentElement.AppendChild(XmlUtils.CreateNode(doc, "unused_strings", output));
            doc.Save(Application.persistentDataPath + "/unused_or_broken_translation_strings.txt");
        }

        public void ExportFlaggedLines() {
            Localizer.SetUp("zh"); // The story is stored in English, so system language doesn't matter for the episode content
            // Counting starts at 1, so the synthetic UI file is not exported. Each episode gets
            // its own file.
            for (int ii = 1; ii <= ApplicationManager.instance.episodes.lastEpisodeNumber; ++ii) {
                Debug.Log($"Exporting episode {ii}.");

                var resourcesPath = $"story scripts/episode{ii}/";
                var dataPath = Application.dataPath + "/Resources/" + resourcesPath;
                var output = $"Exporting {ii} files:\n";
                var chapterDirectoryFiles = Directory.GetFiles(dataPath);
                foreach (var file in chapterDirectoryFiles) {
                    // Unity .meta files sit beside assets in the folder listing and are not
                    // scripts.
                    if (file.Contains(".meta")) continue;

                    string fileBaseName = Path.GetFileNameWithoutExtension(file);
                    TextAsset scriptAsset = Resources.Load<TextAsset>(resourcesPath + fileBaseName);

                    // Pull script lines from XML doc...
                    var doc = new XmlDocument();
                    doc.LoadXml(scriptAsset.text);
                    var lines = doc.DocumentElement.GetElementsByTagName("en");
                    // A file with no <en> elements is left out of the export, header included.
                    if (lines.Count > 0) {
                        output += $"\n\n\"FILE: {fileBaseName}\",\n";
                        foreach (XmlElement line in lines) {
                            // Double quotes become backticks so each line stays a single quoted
                            // field. For example, He said "hi" is written as "He said `hi`", and
                            // then followed by "FAIL" or just a newline.
                            output += "\"" + line.InnerXml.Replace('"', '`') + "\",";
                            string result = Localizer.GetString(line.InnerXml);
                            // Only the failure prefix marks a line. Any other result passes, even
                            // one identical to the English.
                            if (result.StartsWith("COULD NOT TRANSLATE [")) {
                                output += "\"FAIL\"\n";
                            }
                            else {
                                output += "\n";
                            }
                        }
                    }
                }
                var contentsDoc = new XmlDocument();
                contentsDoc.AppendChild(XmlUtils.CreateNode(contentsDoc, "strings"));
                contentsDoc.DocumentElement.AppendChild(XmlUtils.CreateNode(contentsDoc, "dialogue", output));
                // FileIO.PersistentDataPath is joined directly to the file name, with no separator
                // added here.
                FileIO.SaveXml(contentsDoc, FileIO.PersistentDataPath + $"episode{ii}_exports.txt");

            }
        }

        public void ExportPairedLines() {
            Localizer.SetUp("zh"); // The story is stored in English, so system language doesn't matter for the episode content
            for (int ii = 1; ii <= ApplicationManager.instance.episodes.lastEpisodeNumber; ++ii) {
                Debug.Log($"Exporting episode {ii}.");

                var resourcesPath = $"story scripts/episode{ii}/";
                var dataPath = Application.dataPath + "/Resources/" + resourcesPath;
                var output = $"Exporting {ii} files:\n";
                var chapterDirectoryFiles = Directory.GetFiles(dataPath);
                foreach (var file in chapterDirectoryFiles) {
                    if (file.Contains(".meta")) continue;

                    string fileBaseName = Path.GetFileNameWithoutExtension(file);
                    TextAsset scriptAsset = Resources.Load<TextAsset>(resourcesPath + fileBaseName);

                    // Pull script lines from XML doc...
                    var doc = new XmlDocument();
                    doc.LoadXml(scriptAsset.text);
                    var lines = doc.DocumentElement.GetElementsByTagName("en");
                    if (lines.Count > 0) {
                        output += $"\n\n\"FILE: {fileBaseName}\",\n";
                        foreach (XmlElement line in lines) {
                            output += "\"" + line.InnerXml.Replace('"', '`') + "\",";
                            // The second field is whatever GetString returned, with the same quote
                            // replacement. A failed line therefore shows the failure text in this
                            // column instead of being flagged.
                            output += "\"" + Localizer.GetString(line.InnerXml).Replace('"', '`') + "\"\n";
                        }
                    }
                }
                var contentsDoc = new XmlDocument();
                contentsDoc.AppendChild(XmlUtils.CreateNode(contentsDoc, "strings"));
                contentsDoc.DocumentElement.AppendChild(XmlUtils.CreateNode(contentsDoc, "dialogue", output));
                FileIO.SaveXml(contentsDoc, FileIO.PersistentDataPath + $"episode{ii}_paired_exports.txt");

            }
        }

        public void ExportNameTags() {
            // Name tags are read from the raw XML and never go through GetString.
            Localizer.SetUp("en");

            var nameTags = new Dictionary<string, string>(); // key: name tag, value: type of tag (name/nickname)
            for (int i = 1; i <= ApplicationManager.instance.episodes.lastEpisodeNumber; ++i) {
                // Only episodes 1 to the last are scanned; the synthetic file has no name tags.
                FindNameTags(i, ref nameTags);
            }

            string output = string.Empty;
            foreach (var pair in nameTags) {
                // Each entry becomes a line such as "NICKNAME = tagtext", in the order the tags
                // were first found.
                output += pair.Value + " = " + pair.Key + "\n";
            }

            var doc = new XmlDocument();
            doc.AppendChild(XmlUtils.CreateNode(doc, "strings"));
            doc.DocumentElement.AppendChild(XmlUtils.CreateNode(doc, "name_and_nickname_tags", output));
            doc.Save(Application.persistentDataPath + $"/name_tags.txt");
        }

        /// <summary>
        /// For every line that translates, this removes its ID from the dictionary. Lines that fail
        /// leave their key in place. Remove ignores keys already gone, so a line repeated across
        /// files is harmless.
        /// </summary>
        private static void FindUnusedOrBrokenTranslations(int in_episodeNumber, ref Dictionary<string, string> ref_translations) {
            string resourcesPath;
            string[] directoryFiles;

            if (in_episodeNumber > 0) {
                Debug.Log($"Testing episode {in_episodeNumber}.");

                resourcesPath = $"story scripts/episode{in_episodeNumber}/";
                var dataPath = Application.dataPath + "/Resources/" + resourcesPath;
                directoryFiles = Directory.GetFiles(dataPath);
            }
            else {
                Debug.Log("Testing synthetic IO strings.");

                resourcesPath = $"story scripts/debug/";
                // The bare file name still passes the .meta check and the extension strip, and is
                // loaded from story scripts/debug/.
                directoryFiles = new[] {"ui_strings_for_localization_test.xml"};
            }

            foreach (string file in directoryFiles) {
                if (file.Contains(".meta")) continue;

                string fileBaseName = Path.GetFileNameWithoutExtension(file);
                TextAsset scriptAsset = Resources.Load<TextAsset>(resourcesPath + fileBaseName);

                // Pull script lines from XML doc...
                var doc = new XmlDocument();
                doc.LoadXml(scriptAsset.text);
                var lines = doc.DocumentElement.GetElementsByTagName("en");
                if (lines.Count > 0) {
                    foreach (XmlElement line in lines) {
                        string result = Localizer.GetString(line.InnerXml);
                        if (result.StartsWith("COULD NOT TRANSLATE [") == false) {
                            // The table is keyed by the normalized text, so the line is removed by its key.
                            ref_translations.Remove(Localizer.GetTranslationIDFromEnglishText(line.InnerXml));
                        }
                    }
                }
            }
        }

        // logs each translation failure to output log...
        private static string FindTranslationErrors(int in_episodeNumber) {
            string resourcesPath;
            string output;
            string[] directoryFiles;

            // The header names the episode, or the interface test for index 0, so each report says
            // which input it covers.
            if (in_episodeNumber > 0) {
                Debug.Log($"Testing episode {in_episodeNumber}.");

                resourcesPath = $"story scripts/episode{in_episodeNumber}/";
                var dataPath = Application.dataPath + "/Resources/" + resourcesPath;
                directoryFiles = Directory.GetFiles(dataPath);
                output = $"Translating episode {in_episodeNumber} files:\n";
            }
            else {
                Debug.Log("Testing synthetic IO strings.");

                resourcesPath = $"story scripts/debug/";
                directoryFiles = new[] {"ui_strings_for_localization_test.xml"};
                output = $"Translating interface test strings.\n";
            }

            foreach (var file in directoryFiles) {
                if (file.Contains(".meta")) continue;
                
                var fileBaseName = Path.GetFileNameWithoutExtension(file);
                TextAsset scriptAsset = Resources.Load<TextAsset>(resourcesPath + fileBaseName);

                // Pull script lines from XML doc...
                var doc = new XmlDocument();
                doc.LoadXml(scriptAsset.text);
                var lines = doc.DocumentElement.GetElementsByTagName("en");
                // Every failing occurrence is listed, so a line repeated in several places appears
                // once per occurrence.
                foreach (XmlElement line in lines) {
                    var result = Localizer.GetString(line.InnerXml);
                    if (result.StartsWith("COULD NOT TRANSLATE [")) {
                        output += $"    Failed to translate `{line.InnerXml}`\n";
                    }
                }
            }
            
            return output;
        }

        /// <summary>
        /// The first tag type seen for a text wins. Within a file, names are scanned before
        /// nicknames, so text used as both in one file is recorded as NAME.
        /// </summary>
        private void FindNameTags(int in_episodeNumber, ref Dictionary<string, string> ref_nameTags) {
            Debug.Log($"Scaning episode {in_episodeNumber}.");

            var resourcesPath = $"story scripts/episode{in_episodeNumber}/";
            var dataPath = Application.dataPath + "/Resources/" + resourcesPath;
            var chapterDirectoryFiles = Directory.GetFiles(dataPath);
            foreach (var file in chapterDirectoryFiles) {
                if (file.Contains(".meta")) continue;

                string fileBaseName = Path.GetFileNameWithoutExtension(file);
                TextAsset scriptAsset = Resources.Load<TextAsset>(resourcesPath + fileBaseName);

                var doc = new XmlDocument();
                doc.LoadXml(scriptAsset.text);
                var lines = doc.DocumentElement.GetElementsByTagName("name");
                foreach (XmlElement node in lines) {
                    // InnerText drops any inner markup, unlike the InnerXml used for dialogue
                    // lines.
                    if (!ref_nameTags.ContainsKey(node.InnerText)) {
                        ref_nameTags.Add(node.InnerText, "NAME");
                    }
                }
                lines = doc.DocumentElement.GetElementsByTagName("nickname");
                foreach (XmlElement node in lines) {
                    if (!ref_nameTags.ContainsKey(node.InnerText)) {
                        ref_nameTags.Add(node.InnerText, "NICKNAME");
                    }
                }
            }
        }

        public void OptimizeFile() {
            Debug.Log("Optimizing translation file...");
            // All the work happens in Localizer.OptimizeFile; this method only logs before and
            // after it.
            Localizer.OptimizeFile();
            Debug.Log("Done!");
        }
    }
}
