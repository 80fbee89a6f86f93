/*
 * For the chapter folder chosen in the dropdown, this dumps every readable string from each story
 * script into one text report saved in persistent data. For each non-.meta file, it writes a FILE
 * header and then the InnerXml of every <en>, <choicetext> and <thought> element, in that order.
 */
using System.IO;
using System.Xml;

using UnityEngine;
using UnityEngine.UI;

using LongStory.Utils;

namespace LongStory.Testing {

    public class StringExtractor : MonoBehaviour {
        
        [Header("References")]
        public Dropdown chapterSelector;

        public void ExtractStringsFromChapter() {
            // This logs where the report will be saved.
            Debug.Log(Application.persistentDataPath);

            var output = string.Empty;

            var fileToSearch = chapterSelector.captionText.text;

            var directoryPath = Application.dataPath + "/Resources/story scripts/" + fileToSearch;
            Debug.Log("directoryPath: " + directoryPath);
            var chapterDirectoryFiles = Directory.GetFiles(directoryPath);
            foreach (var file in chapterDirectoryFiles) {
                if (file.Contains(".meta")) continue;

                var fileBaseName = Path.GetFileNameWithoutExtension(file);

                // Every file gets a header, even one that contains none of the three element
                // types.
                output += $"FILE: {fileBaseName}\n";

                Debug.Log($"Parsing file: {fileBaseName}");

                TextAsset scriptAsset = Resources.Load<TextAsset>("story scripts/" + fileToSearch + "/" + fileBaseName);

                // Pull '<en>' dialogue lines from XML doc... do this first so they display before dialogue choice text
                var doc = new XmlDocument();
                doc.LoadXml(scriptAsset.text); 
                var lines = doc.DocumentElement.GetElementsByTagName("en");
                foreach (XmlElement line in lines) {
                    // InnerXml keeps inner markup and entities as they appear in the script.
                    output += line.InnerXml + "\n";
                }

                // Pull '<choicetext>' dialogue lines from XML doc
                var choicetexts = doc.DocumentElement.GetElementsByTagName("choicetext");
                foreach (XmlElement line in choicetexts) {
                    output += line.InnerXml + "\n";
                }

                // Thought lines come after the choice text of the same file.
                var thoughts = doc.DocumentElement.GetElementsByTagName("thought");
                foreach (XmlElement line in thoughts) {
                    output += line.InnerXml + "\n";
                }
            }

            var contentsDoc = new XmlDocument();
            contentsDoc.AppendChild(XmlUtils.CreateNode(contentsDoc, "strings"));
            contentsDoc.DocumentElement.AppendChild(XmlUtils.CreateNode(contentsDoc, "contents", output));
            // The report file name is the caption followed by "_strings.txt".
            FileIO.SaveXml(contentsDoc, FileIO.PersistentDataPath + fileToSearch + "_strings.txt");
        }
    }
}
