using System.Xml;
using LongStory.Utils;
using LongStory.App;

namespace LongStory.Interpreter.Tags
{
    public class CharacterInterpreter : UnityEngine.MonoBehaviour
    {
        public static void InterpretTag(XmlNode in_node)
        {
            // The first child's text is the speaker, with the name attribute as the fallback when
            // the tag has no child or its text is empty.
            string speakerName = in_node.FirstChild?.InnerText;
            if (string.IsNullOrEmpty(speakerName))
                speakerName = XmlUtils.GetStringValue(in_node, "name");

            string speakerNickname = XmlUtils.GetStringValue(in_node, "nickname");
            string speakerMood = XmlUtils.GetStringValue(in_node, "mood");

            var gameController = UnityEngine.Object.FindObjectOfType<GameController>();
            SharedUI.SetSpeaker(speakerName, speakerMood, speakerNickname, gameController);
            gameController.AdvanceStory();
        }
    }
}
