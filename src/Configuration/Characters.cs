/*
 * Character data edited in the inspector, with static lookups that read the instance held by
 * ApplicationManager rather than the asset they are called on. The lookups lowercase the name and
 * fall back to a default when the key is absent.
 */
using UnityEngine;

using LongStory.App;
using LongStory.Dictionaries;

namespace LongStory.Configuration
{
    [CreateAssetMenu(fileName = "Characters", menuName = "Northwind VN Configuration/Characters")]
    public class Characters : ScriptableObject
    {
        [Header("Player Character Defaults")]
        [Tooltip("The name assigned to the player character by the game's writers.")]
        public string                   defaultName;

        [Tooltip("A pronoun suggested to the player by the game's writers.")]
        public string                   defaultPronoun;

        [Tooltip("A gender presentation offered to the player by the game's artists.")]
        public string                   defaultPresentation;

        [Header("General Character Details")]
        [Tooltip("Character imgae offsets.")]
        public StringIntDictionary      backgroundCharacterOffsets;

        [Tooltip("A color associated with each character, used in customizing the UI.")]
        public StringColorDictionary    characterLabelColours;
        

        /// <summary>
        /// Names are lowercased, except the exact key "playerName", which keeps its case; a null or
        /// empty name becomes the empty key. Example: "Alex" looks up "alex", and a name with no
        /// entry gets Color.grey.
        /// </summary>
        public static Color GetLabelColorForSpeaker(string in_characterName)
        {
            in_characterName = string.IsNullOrEmpty(in_characterName)
                ? string.Empty
                : in_characterName == "playerName"
                    ? in_characterName
                    : in_characterName.ToLower();

            return ApplicationManager.instance.characters.characterLabelColours.ContainsKey(in_characterName)
                ? ApplicationManager.instance.characters.characterLabelColours[in_characterName]
                : Color.grey;
        }

        /// <summary>
        /// Unlisted or empty names give an offset of 0.
        /// </summary>
        public static int GetYPositionOfBackgroundCharacter(string in_characterName)
        {
            in_characterName = string.IsNullOrEmpty(in_characterName)
                ? string.Empty
                : in_characterName.ToLower();

            return ApplicationManager.instance.characters.backgroundCharacterOffsets.ContainsKey(in_characterName)
                ? ApplicationManager.instance.characters.backgroundCharacterOffsets[in_characterName]
                : 0;
        }
    }
}
