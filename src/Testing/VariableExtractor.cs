/*
 * For the episode folder chosen in the dropdown, this reports the text of every <set> element,
 * grouped by story script. It also keeps a second list of the scripts that contain none. Both
 * lists are saved as sibling elements in one "strings" XML file named after the episode in
 * persistent data.
 */
using System;
using System.IO;
using System.Xml;

using UnityEngine;
using UnityEngine.UI;

using LongStory.Utils;

namespace LongStory.Testing {

    public class VariableExtractor : MonoBehaviour {
        
        [Header("References")]
        public Dropdown episodeSelector;

        public void ExtractVariablesFromEpisode() {

            var episodeToSearch = episodeSelector.captionText.text;

            var directoryPath = Application.dataPath + "/Resources/story scripts/" + episodeToSearch;
            var episodeOutput = $"Variables set in episode {episodeToSearch}:\n";
            // This second section collects the names of files without any <set> element. It keeps
            // just its header if every file sets something.
            var noVarsOutput = $"* No variables set in these files:\n";

            var chapterDirectoryFiles = Directory.GetFiles(directoryPath);
            foreach (var file in chapterDirectoryFiles) {
                if (file.Contains(".meta")) continue;

                var fileBaseName = Path.GetFileNameWithoutExtension(file);

                Debug.Log($"Parsing file: {fileBaseName}");

                TextAsset scriptAsset = Resources.Load<TextAsset>("story scripts/" + episodeToSearch + "/" + fileBaseName);

                // Pull '<set>' dialogue lines from XML doc...
                var doc = new XmlDocument();
                doc.LoadXml(scriptAsset.text);
                var lines = doc.DocumentElement.GetElementsByTagName("set");
                if (lines.Count > 0) {
                    episodeOutput += $"\nFILE: {fileBaseName}\n";
                    foreach (XmlElement line in lines) {
                        // InnerText drops any inner markup, leaving only the element's text.
                        episodeOutput += $"    {line.InnerText}\n";
                    }
                }
                else {
                    noVarsOutput += $"    {fileBaseName}\n";
                }
            }

            var contentsDoc = new XmlDocument();
            contentsDoc.AppendChild(XmlUtils.CreateNode(contentsDoc, "strings"));
            contentsDoc.DocumentElement.AppendChild(XmlUtils.CreateNode(contentsDoc, "contents_vars", episodeOutput));
            // This element is always written, header only when every file sets a variable.
            contentsDoc.DocumentElement.AppendChild(XmlUtils.CreateNode(contentsDoc, "contents_none", noVarsOutput));
            FileIO.SaveXml(contentsDoc, FileIO.PersistentDataPath + episodeToSearch + "_variables.txt");
        }
    }
}
