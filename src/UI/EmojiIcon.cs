/*
 * Shows a named emoji texture from the emoji folder, or hides the image when no name is given.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace LongStory.UI
{
    public class EmojiIcon : MonoBehaviour
    {
        private string _currentResource = null;

        [Header("References")]
        [Tooltip("The graphical component used to display the emoji.")]
        public RawImage emojiImage;

        public void DisplayEmoji(string in_emojiName)
        {
            if (string.IsNullOrEmpty(in_emojiName))
            {
                emojiImage.color = Color.clear;
                // Resetting the cache means the next non-empty name always reloads its texture.
                _currentResource = string.Empty;
            }
            else
            {
                string _emojiPath = "emoji/" + in_emojiName.ToLower();
                // Names are lowercased, and an unchanged path skips the reload; only the colour is
                // set again.
                if (_currentResource != _emojiPath)
                {
                    emojiImage.texture = Resources.Load<Texture>(_emojiPath);
                    _currentResource = _emojiPath;
                }

                emojiImage.color = Color.white;
            }
        }
    }
}
