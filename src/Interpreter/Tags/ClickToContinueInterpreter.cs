/*
 * Pauses at a click-to-continue point by hiding the speaker and dialogue. It advances by itself
 * only in skip mode, after a configured delay.
 */
using System.Xml;
using UnityEngine;
using UnityEngine.UI;
using LongStory.App;
using LongStory.Utils;

namespace LongStory.Interpreter.Tags
{
    public class ClickToContinueInterpreter : MonoBehaviour
    {
        public static void InterpretTag(XmlNode in_node)
        {
            var gameController = FindObjectOfType<GameController>();
            SharedUI.HideSpeaker(gameController);
            gameController.HideDialogue();

            if (Settings.SkipConversations)
                LeanTween.delayedCall(ApplicationManager.instance.timing.secondsToDelayAdvanceOnSkipMode, gameController.AdvanceStory);
        }
    }
}
