/*
 * Handles a tag whose inner text names a jump target. If the parser recognises that text as a
 * node, the game controller goes there and advances straight away. Otherwise the game UI is
 * cleared and the text is still handed to GoTo, which the log treats as reaching the end of the
 * file.
 */
using System.Xml;
using UnityEngine;
using LongStory.App;
using LongStory.Utils;

namespace LongStory.Interpreter.Tags
{
    public class AdvanceStoryInterpreter : MonoBehaviour
    {
        public static void InterpretTag(XmlNode in_node)
        {
            Debug.Log("[AdvanceStoryInterpreter] handling node: " + in_node.InnerXml);

            var gameController = FindObjectOfType<GameController>();
            var parser = FindObjectOfType<XMLStoryParser>();

            var willGoToAnotherNode = parser.IsNode(in_node.InnerText);

            if (willGoToAnotherNode)
            {
                gameController.GoTo(in_node.InnerText);
                // Only this branch calls AdvanceStory; the else branch stops after GoTo.
                gameController.AdvanceStory();
            }
            else
            {
                SharedUI.CleanGameUI(gameController);
                Debug.Log("[AdvanceStoryInterpreter] End of file reached, jumping to next file.");
                gameController.GoTo(in_node.InnerText);
            }
        }
    }
}
