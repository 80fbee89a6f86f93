/*
 * Switches the scene background for a background tag. When the named image differs from the
 * current one, it cross-fades to it and saves. It always clears the background characters and
 * resumes the story after the audio crossfade time. Names are resource paths under backgrounds/,
 * with a gendered variant ending in an underscore plus the save file's gender presentation.
 */
using System.Xml;
using LongStory.Utils;
using LongStory.App;
using LongStory.Audio;
using LongStory.Serialization;
using UnityEngine;
using UnityEngine.UI;

namespace LongStory.Interpreter.Tags
{
    public class BackgroundInterpreter : MonoBehaviour
    {
        public static void InterpretTag(XmlNode in_node)
        {
            var gameController = FindObjectOfType<GameController>();

            // The current path is rebuilt from the texture name, so with no background or no
            // texture it is empty and every new background counts as a change.
            var currentBackground = (null != gameController.background && null != gameController.background.texture) ?
                "backgrounds/" + gameController.background.texture.name : string.Empty;

            string newBackground = "backgrounds/" + in_node.InnerText;
            string newBackgroundGendered = newBackground + "_" + SaveFile.GenderPresentation;

            // Example: for text park and presentation g, a current path of either backgrounds/park
            // or backgrounds/park_g counts as already shown, so no fade runs.
            if (currentBackground != newBackground && currentBackground != newBackgroundGendered)
            {
                Texture newBackgroundTexture = LoadCorrectBackgroundTexture(newBackground, newBackgroundGendered);
                FadeInNewBackground(newBackgroundTexture, gameController);
            }
            SharedUI.RemoveAllCharactersFromBackground(gameController);
            // The story advances only after the crossfade delay, even when the background was
            // unchanged.
            LeanTween.delayedCall(gameController.gameObject,
                ApplicationManager.instance.sound.audioCrossfadeTime, gameController.AdvanceStory);
        }

        /// <summary>
        /// Prefers the plain resource and falls back to the gendered one; the save file records the
        /// gendered path whether or not that second load succeeds.
        /// </summary>
        private static Texture LoadCorrectBackgroundTexture(string in_newBackgroundName, string in_newBackgroundGenderedName)
        {
            Texture texture = Resources.Load<Texture>(in_newBackgroundName);
            if (null != texture)
                SaveFile.Background = in_newBackgroundName;
            else
            {
                texture = Resources.Load<Texture>(in_newBackgroundGenderedName);
                SaveFile.Background = in_newBackgroundGenderedName;
            }
            return texture;
        }

        private static void FadeInNewBackground(Texture in_newBackgroundTexture, GameController in_game)
        {
            // The old texture must be copied to the fader before the swap; the opaque fader then
            // tweens to zero alpha, revealing the new image underneath.
            in_game.backgroundFader.texture = in_game.background.texture;
            in_game.backgroundFader.color = Color.white;
            in_game.background.texture = in_newBackgroundTexture;
            LeanTween.alpha(in_game.backgroundFader.rectTransform, 0f, ApplicationManager.instance.sound.audioCrossfadeTime);
            SaveFile.Autosave();
        }
    }
}
