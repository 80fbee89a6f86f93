/*
 * Adds or removes one background character from a tag's attributes, passing the optional
 * transition attribute either way, then advances the story.
 */
using System.Xml;

using UnityEngine;
using LongStory.App;
using LongStory.Utils;

namespace LongStory.Interpreter.Tags
{
    public class BackgroundCharacterInterpreter : MonoBehaviour
    {

        public static void InterpretTag(XmlNode in_node)
        {
            string transition = XmlUtils.GetStringValue(in_node, "transition");

            string characterName = XmlUtils.GetStringValue(in_node, "name");
            // A missing or empty name attribute makes the tag a removal, with the removebg
            // attribute naming the character to take out.
            if (string.IsNullOrEmpty(characterName))
            {
                characterName = XmlUtils.GetStringValue(in_node, "removebg").ToLower();
                SharedUI.RemoveCharacterFromBackground(characterName, transition);
            }
            else
            {
                // Both branches lower-case the name before handing it to SharedUI.
                characterName = characterName.ToLower();
                // The x attribute supplies the horizontal position.
                int xPos = XmlUtils.GetIntValue(in_node, "x");
                SharedUI.AddCharacterToBackground(characterName, xPos, transition);
            }

            var gameController = FindObjectOfType<GameController>();
            gameController.AdvanceStory();
        }
    }
}
