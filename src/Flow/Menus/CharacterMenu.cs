/*
 * Runs character creation. Choices are written into NewCharacterDetails as the player makes them.
 * Start loads defaults from ApplicationManager's character settings and installs a per-character
 * filter on the name field. The Select methods set presentation or pronoun, and each pronoun
 * change re-renders a localized preview sentence through PronounUtils. The typed name is copied
 * only when EnterName runs.
 */
using UnityEngine;
using UnityEngine.UI;

using LongStory.App;
using LongStory.Localization;
using LongStory.Utils;

namespace LongStory.Flow.Menus
{
    public class CharacterMenu : SceneBase
    {
        [Header("UI References")]
        [Tooltip("Button indicating that the player character has a feminine presentation.")]
        public Toggle lookFemmeToggle;
        [Tooltip("Button indicating that the player character uses feminine pronouns.")]
        public Toggle goBySheToggle;
        [Tooltip("Field for entering the player character's name.")]
        public InputFieldBloom nameEntry;
        [Tooltip("Represents in-game dialogue to demonstrate how pronouns are used.")]
        public Text previewText;

        [Header("Configuration")]
        [Tooltip("They text used in the preview dialogue.  Should include the pronoun tag <herhimthem/>.")]
        public string previewDialogueText;

        void Start()
        {
            SetDefaultDetails();

            androidBackButtonCallback = GoToMainMenu;

            // The filter swaps a character that fails the test for '_' rather than dropping it.
            // Symbols such as '$' are neither letters, digits, punctuation nor whitespace, so they
            // fail the first test. '\n', '\r', '\t' and '\v' count as whitespace, and '\\', '/'
            // and '&' count as punctuation, so each is listed again. For example, "A/B&C" becomes
            // "A_B_C".
            nameEntry.onValidateInput
                = delegate(string in_name, int in_charIndex, char in_charToValidate)
                {

                    // Don't allow CR or LF, tab, or symbols likely to cause trouble at the input stage.
                    if
                    (
                        (
                            !char.IsLetterOrDigit(in_charToValidate)
                            && !char.IsPunctuation(in_charToValidate)
                            && !char.IsWhiteSpace(in_charToValidate)
                        )
                        || in_charToValidate == '\n'
                        || in_charToValidate == '\r'
                        || in_charToValidate == '\t'
                        || in_charToValidate == '\v'
                        || in_charToValidate == '\\'
                        || in_charToValidate == '/' //~ These two might need to be configurable at some point,
                        || in_charToValidate == '&'  //~ but for now, at least, deny at the input level.
                    )
                    {
                        in_charToValidate = '_';
                    }

                    return in_charToValidate;
                };
        }

        void SetDefaultDetails()
        {
            // The default name is localized before being stored, so it follows the current
            // language.
            string newName = Localizer.GetString(ApplicationManager.instance.characters.defaultName);
            NewCharacterDetails.name = newName;
            nameEntry.text = newName;
            NewCharacterDetails.pronoun = ApplicationManager.instance.characters.defaultPronoun;

            // The preview must run after the pronoun is set, because it reads
            // NewCharacterDetails.pronoun.
            UpdatePreviewText();

            goBySheToggle.isOn = true;

            lookFemmeToggle.isOn = true;
            NewCharacterDetails.genderPresentation = ApplicationManager.instance.characters.defaultPresentation;
        }

        /// <summary>
        /// Applies the same first-run routing as FirstRunHandler, whereas the back-button callback
        /// set in Start is always GoToMainMenu.
        /// </summary>
        public void GoBack()
        {
            if(ApplicationManager.IsFirstRun())
            {
                GoToIntro();
            }
            else
            {
                GoToMainMenu();
            }
        }

        /// <summary>
        /// Presentation changes leave the preview alone, since the preview depends only on the
        /// pronoun.
        /// </summary>
        public void SelectFemme()
        {
            NewCharacterDetails.genderPresentation = Constants.Presentation.FEMME;
        }

        public void SelectMasc()
        {
            NewCharacterDetails.genderPresentation = Constants.Presentation.MASC;
        }

        public void SelectThey()
        {
            NewCharacterDetails.pronoun = Constants.Pronouns.THEY;
            UpdatePreviewText();
        }
        
        public void SelectShe()
        {
            NewCharacterDetails.pronoun = Constants.Pronouns.SHE;
            UpdatePreviewText();
        }
        
        public void SelectHe()
        {
            NewCharacterDetails.pronoun = Constants.Pronouns.HE;
            UpdatePreviewText();
        }

        /// <summary>
        /// The first Replace turns a spaced tag "&lt;herhimthem /&gt;" into the exact
        /// "&lt;herhimthem/&gt;" the second Replace looks for. Without it, a spaced tag would be
        /// shown literally instead of the lowercase pronoun.
        /// </summary>
        void UpdatePreviewText()
        {
            previewText.text
                = Localizer.GetString(previewDialogueText)
                    .Replace(" />", "/>") //~ Fixes a weird bug with the interpreter eating previous inline commands.
                    .Replace
                    (
                        "<herhimthem/>",
                        PronounUtils.ReplaceHerHimThem(NewCharacterDetails.pronoun, in_capitalize:false)
                    );
        }

        /// <summary>
        /// This is the only place the typed name reaches NewCharacterDetails; until it runs, the
        /// localized default stays stored.
        /// </summary>
        public void EnterName()
        {
            NewCharacterDetails.name = nameEntry.text;
        }
    }
}
