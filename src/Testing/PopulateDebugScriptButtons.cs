/*
 * On Start, this reads the EpisodeScriptFiles text asset line by line and adds one child under
 * this object per line, in listing order. A line beginning with "Scroll View Spacer" adds a spacer
 * image. Any other line adds a button labelled with the path minus "story scripts/".
 */
using UnityEngine;
using UnityEngine.UI;

using LongStory.UI;

namespace LongStory.Testing {
    public class PopulateDebugScriptButtons : MonoBehaviour {
        private const string BUTTON_PREFAB_NAME = "Debug Scripts Button";

        private void Start() {
            // Split on both line endings, leaving out empty lines.
            TextAsset list = Resources.Load<TextAsset>("EpisodeScriptFiles");
            // A "\r\n" pair yields an empty entry that is dropped, so both line-ending styles give
            // one entry per line.
            string[] scriptFiles = list.text.Split(new[] { '\r', '\n' }, System.StringSplitOptions.RemoveEmptyEntries);

            Button prefab = Resources.Load<Button>(BUTTON_PREFAB_NAME);
            foreach (string file in scriptFiles) {
                if (file.StartsWith("Scroll View Spacer")) {
                    var imagePrefab = Resources.Load<Image>("Scroll View Spacer");
                    Instantiate(imagePrefab, this.gameObject.transform, false);
                }
                else {
                    // No click listener is attached here; the button carries only what its prefab
                    // provides.
                    var instantiation = Instantiate(prefab, this.gameObject.transform, false);
                    // Replace removes every occurrence, so "story scripts/episode1/intro" becomes
                    // "episode1/intro".
                    instantiation.GetComponentInChildren<Text>().text = file.Replace("story scripts/", string.Empty);
                }
            }
        }
    }
}
