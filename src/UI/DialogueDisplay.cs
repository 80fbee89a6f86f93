/*
 * This decodes four XML entities in dialogue text before handing it to the TextTyper for the
 * typing effect. The method is virtual so subclasses can change how dialogue is shown.
 */
using UnityEngine;
using UnityEngine.UI;

namespace LongStory.UI {

    public class DialogueDisplay : MonoBehaviour {
        
        [Header("Dialogue Display References")]
        [Tooltip("The Text element in which the dialogue will be typed.")]
        public Text dialogueText;
        [Tooltip("The component that manages the typing effect.")]
        public TextTyper typer;
        
        /// <summary>
        /// Only these four entities are decoded; others, such as numeric references, reach the
        /// typer unchanged.
        /// </summary>
        public virtual void DisplayDialogue(string in_text) {
            // &amp; is decoded last, so text like "&amp;lt;" shows as "&lt;".
            typer.SetString(in_text
                .Replace("&gt;", ">")
                .Replace("&lt;", "<")
                .Replace("&quot;", "\"")
                .Replace("&amp;", "&"));
        }
    }
}
