using UnityEngine;
using UnityEngine.UI;

namespace LongStory.UI {

    public class DialogueDisplay : MonoBehaviour {
        
        [Header("Dialogue Display References")]
        [Tooltip("The Text element in which the dialogue will be typed.")]
        public Text dialogueText;
        [Tooltip("The component that manages the typing effect.")]
        public TextTyper typer;
        
        public virtual void DisplayDialogue(string in_text) {
            // Decoding &amp; first means text like "&amp;lt;" ends up as "<", because the decoded
            // "&lt;" is replaced by the later step.
            typer.SetString(in_text
                .Replace("&amp;", "&")
                .Replace("&gt;", ">")
                .Replace("&lt;", "<")
                .Replace("&quot;", "\""));
        }
    }
}
