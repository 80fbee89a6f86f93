/*
 * Plays the audio named by the tag's inner text through the shared AudioManager, then immediately
 * asks the game controller to advance the story.
 */
using System.Xml;
using LongStory.Audio;
using LongStory.App;
using UnityEngine;
using UnityEngine.UI;
using LongStory.Utils;

namespace LongStory.Interpreter.Tags
{
    public class AudioInterpreter : MonoBehaviour
    {
        public static void InterpretTag(XmlNode in_node)
        {
            AudioManager.instance.PlayAudio(in_node.InnerText);
            var gameController = FindObjectOfType<GameController>();
            gameController.AdvanceStory();
        }

    }
}
