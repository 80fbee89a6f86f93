using System.Globalization;
using System.IO;
using LongStory.App;
using LongStory.Constants;
using UnityEngine;

namespace LongStory.Testing
{
    public class DebugExportScripts : MonoBehaviour
    {
        public void ExportScripts()
        {
            // Before we export, create the directory structure we'll need to organize the files.
            string parentDirectory = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Desktop) + "/Story-Scripts-Exported-" +
                                     System.DateTime.Now.ToString(CultureInfo.InvariantCulture).Replace(" ", "-").Replace("/", "-").Replace(":", string.Empty) + "/";

            // The episode subfolders are created only with a new parent folder.
            if (!Directory.Exists(parentDirectory))
            {
                Directory.CreateDirectory(parentDirectory);
                for (int i = ApplicationManager.instance.episodes.firstEpisodeNumber; i <= ApplicationManager.instance.episodes.lastEpisodeNumber; i++)
                    Directory.CreateDirectory(parentDirectory + "episode" + i);
            }

            // Loading every story script at once would generate lag spikes, so the script URLs are stored as a list.
            string url = Application.dataPath + "/Resources/" + GeneratedFiles.DYNAMIC_SCRIPTS_FILENAME + GeneratedFiles.TEXT_EXTENSION;
            string[] filenames = File.ReadAllLines(url);

            foreach(var filename in filenames)
            {
                // Spacer entries are not scripts.
                if (filename.Contains("Scroll View Spacer"))
                    continue;

                var scriptFile = Resources.Load<TextAsset>(filename);

                // Every listed entry other than a spacer must load as a TextAsset, or scriptFile
                // is null here.
                File.WriteAllText(parentDirectory + filename.Replace("story scripts/", string.Empty) + ".xml", scriptFile.text);
            }
        }
    }
}
