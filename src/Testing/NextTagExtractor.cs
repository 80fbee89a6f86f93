/*
 * For the episode folder chosen in the dropdown, this lists each story script's <next> targets
 * that are not made up entirely of digits. The report is saved as a "strings" XML file named after
 * the episode in persistent data. The dropdown caption is used as is as the folder name under
 * Resources/story scripts, for both the directory listing and Resources.Load.
 */
using System.IO;
using System.Linq;
using System.Xml;

using UnityEngine;
using UnityEngine.UI;

using LongStory.Utils;

namespace LongStory.Testing {

    public class NextTagExtractor : MonoBehaviour {
        
        [Header("References")]
        public Dropdown episodeSelector;

        public void ExtractStoryScriptFilenamesFromEpisode() {

            var episodeToSearch = episodeSelector.captionText.text;

            var output = $"Story script files referenced in episode {episodeToSearch}:\n";

            // The caption must match a folder name exactly, for example "episode3".
            var directoryPath = Application.dataPath + "/Resources/story scripts/" + episodeToSearch;
            var chapterDirectoryFiles = Directory.GetFiles(directoryPath);
            foreach (var file in chapterDirectoryFiles) {
                if (file.Contains(".meta")) continue;

                var fileBaseName = Path.GetFileNameWithoutExtension(file);

                Debug.Log($"Parsing file: {fileBaseName}");

                TextAsset scriptAsset = Resources.Load<TextAsset>("story scripts/" + episodeToSearch + "/" + fileBaseName);

                // Pull script lines from XML doc...
                var doc = new XmlDocument();
                doc.LoadXml(scriptAsset.text);
                var lines = doc.DocumentElement.GetElementsByTagName("next");
                if (lines.Count > 0) {
                    // A file gets a header whenever it has any <next> element, even if all of its
                    // targets are numeric and none get listed.
                    output += $"\nFILE: {fileBaseName}\n";
                    foreach (XmlElement line in lines) {
                        var id = line.InnerText; // track IDs are all digits, so we have to filter them out
                        // All returns true for an empty string, so an empty <next> element is
                        // treated as numeric and left out.
                        if (id.All(char.IsDigit) == false) {
                            output += $"    {line.InnerText}\n";
                        }
                    }
                }
            }

            var contentsDoc = new XmlDocument();
            contentsDoc.AppendChild(XmlUtils.CreateNode(contentsDoc, "strings"));
            contentsDoc.DocumentElement.AppendChild(XmlUtils.CreateNode(contentsDoc, "contents_next_storyfile", output));
            FileIO.SaveXml(contentsDoc, FileIO.PersistentDataPath + episodeToSearch + "_storyfiles.txt");
        }
    }
}
