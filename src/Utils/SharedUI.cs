/*
 * Static helpers that drive the game screen's shared UI through a GameController: the speaker
 * portrait and name label, the phone display, dialogue routing, pronoun tag substitution,
 * background character images and error dialogs. State lives in SaveFile rather than in this
 * class. DisplayMode ("normal" or "phone") is set by ShowPhone and HidePhone and read when routing
 * dialogue and showing the speaker. BackgroundCharacters holds one "name|x|y" entry per character
 * image, and each image is found by the object name "<name>_bgCharacter", so the add, remove and
 * restore methods keep the saved list and the scene in step.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using InControl;
using LongStory.App;
using LongStory.Configuration;
using LongStory.Constants;
using LongStory.Localization;
using LongStory.Serialization;
using LongStory.UI;
using LongStory.UI.Dialogues;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace LongStory.Utils
{
    public class SharedUI : MonoBehaviour
    {
        /// <summary>
        /// Anchored positions of the speaker name label, one for the player and one for everyone
        /// else.
        /// </summary>
        private static readonly Vector2 LABEL_POSITION_PLAYER = new Vector2(358f, 272f);
        public static readonly Vector2 LABEL_POSITION_PLAYER_EXTRA_SPACE = new Vector2(358f, 329f);
        private static readonly Vector2 LABEL_POSITION_OTHERS = new Vector2(370f, 180f);

        /// <summary>
        /// Seconds for the console rumble: first pulse, gap, then second pulse, about 0.41 s in
        /// all.
        /// </summary>
        private static readonly float PHONE_VIBRATE_ONE = 0.1f;
        private static readonly float PHONE_VIBRATE_PAUSE = .2f;
        private static readonly float PHONE_VIBRATE_TWO = .11f;

        /// <summary>
        /// Scratch list used only inside InstantiateSavedBackgroundCharacters to skip repeated
        /// names. It is cleared at the end of each call.
        /// </summary>
        private static readonly List<string> LOADED_BACKGROUND_CHARACTERS = new List<string>();
        /// <summary>
        /// Seconds over which a debug status message fades out.
        /// </summary>
        private const float UI_FADE_TIME = 5;
        /// <summary>
        /// Local Y of the phone when it is slid off screen and on screen.
        /// </summary>
        private const float PHONE_OFF_SCREEN_Y = -800f;
        private const float PHONE_ON_SCREEN_Y = -20f;
        /// <summary>
        /// Offset subtracted from a Flash-style X to get a Unity anchored X, so an X of 512 lands
        /// at 0.
        /// </summary>
        private const float FLASH_UNITY_VIEWPORT_DIFFERENCE = 512f;

        /// <summary>
        /// Hides all four speaker elements. The phone-mode step of SetSpeaker can turn them back
        /// on.
        /// </summary>
        public static void HideSpeaker(GameController in_game)
        {
            in_game.speakerName.gameObject.SetActive(false);
            in_game.speakerBackground.gameObject.SetActive(false);
            in_game.speakerNameBackground.gameObject.SetActive(false);
            in_game.speaker.gameObject.SetActive(false);
        }

        /// <summary>
        /// Normalises the speaker id and stores speaker, mood and nickname in SaveFile so they can
        /// be restored. It then updates the portrait, the label colour and position, visibility,
        /// and the name text. Ids are lower-cased except the "playerName" marker, which the later
        /// steps compare exactly. Null becomes empty, which hides the speaker.
        /// </summary>
        public static void SetSpeaker(string in_speaker, string in_mood, string in_nickname, GameController in_game)
        {
            if (!string.IsNullOrEmpty(in_speaker))
            {
                if (in_speaker != "playerName")
                {
                    in_speaker = in_speaker.ToLower();
                }
            }
            else
            {
                in_speaker = string.Empty;
            }

            Debug.Log(string.Concat("[SharedUI.SetSpeaker] in_speaker: ", in_speaker, " in_mood: ", in_mood, " in_nickname: ", in_nickname) );
            SaveFile.Speaker = in_speaker;
            SaveFile.SpeakerMood = !string.IsNullOrEmpty(in_mood) ? in_mood : string.Empty;
            SaveFile.SpeakerNickname = !string.IsNullOrEmpty(in_nickname) ? in_nickname : string.Empty;

            SetSpeakerHandlePortrait(in_speaker, in_mood, in_game);
            SetSpeakerHandleLabelAndBackground(in_speaker, in_game);
            SetSpeakerHandlePhoneMode(in_speaker, in_game);
            SetSpeakerHandleSpeakerNameText(in_speaker, in_nickname, in_game);
        }

        private static void SetSpeakerHandleSpeakerNameText(string in_speaker, string in_nickname, GameController in_game)
        {
            // The player shows the saved player name. Others show the localized nickname if one
            // was given, otherwise the localized speaker id, and the result is then capitalized.
            in_speaker = in_speaker == "playerName" ? SaveFile.PlayerName : Localizer.GetString(!String.IsNullOrEmpty(in_nickname) ? in_nickname : in_speaker);
            in_game.speakerName.text = SharedUtils.CapitalizeName(in_speaker);
        }

        private static void SetSpeakerHandlePortrait(string speaker, string mood, GameController in_game)
        {
            // The path is characters/<speaker>/<mood>, and the player's portrait comes from the
            // folder of the saved gender presentation. A missing resource loads as null, which
            // leaves the image without a texture.
            var path = "characters/" + (speaker == "playerName" ? SaveFile.GenderPresentation : speaker) + "/" + mood;
            var tex = Resources.Load<Texture>(path);
            in_game.speaker.texture = tex;
            in_game.speaker.SetNativeSize();
        }

        private static void SetSpeakerHandlePhoneMode(string speaker, GameController in_game)
        {
            // The speaker is hidden when there is none, and also in phone mode unless the thought
            // display is the active display and is enabled. Otherwise it is shown.
            if (string.IsNullOrEmpty(speaker) || (SaveFile.DisplayMode == "phone" && (in_game.ActiveDisplay != in_game.thoughtDisplay || !in_game.thoughtDisplay.isActiveAndEnabled)))
            {
                in_game.speakerName.gameObject.SetActive(false);
                in_game.speakerBackground.gameObject.SetActive(false);
                in_game.speakerNameBackground.gameObject.SetActive(false);
                in_game.speaker.gameObject.SetActive(false);
            }
            else
            {
                in_game.speakerName.gameObject.SetActive(true);
                in_game.speakerBackground.gameObject.SetActive(true);
                in_game.speakerNameBackground.gameObject.SetActive(true);
                in_game.speaker.gameObject.SetActive(true);
            }
        }

        private static void SetSpeakerHandleLabelAndBackground(string in_speaker, GameController in_game)
        {
            // The label colour comes from Characters. The player gets its own label position and
            // profile background.
            in_game.speakerNameBackground.GetComponent<RawImage>().color = Characters.GetLabelColorForSpeaker(in_speaker);

            if (in_speaker == "playerName")
            {
                in_game.speakerNameBackground.rectTransform.anchoredPosition = LABEL_POSITION_PLAYER;
                in_game.speakerBackground.GetComponent<RawImage>().texture = Resources.Load<Texture>("interface/game_player_profile_background");
            }
            else
            {
                in_game.speakerNameBackground.rectTransform.anchoredPosition = LABEL_POSITION_OTHERS;
                in_game.speakerBackground.GetComponent<RawImage>().texture = Resources.Load<Texture>("interface/game_other_profile_background");
            }
        }

        /// <summary>
        /// Sets phone mode first, so later dialogue is routed to the phone, then hides the speaker
        /// and dialogue and brings the phone in. With animation, the phone jumps to the off-screen
        /// Y and slides to -20 over secondsToScaleUI. Without animation, it snaps to scale one and
        /// Y 0.
        /// </summary>
        public static void ShowPhone(GameController in_game, bool in_showAnimation = true)
        {
            SaveFile.DisplayMode = "phone";

            HideSpeaker(in_game);
            in_game.HideDialogue();
            in_game.SetDialogueSegments(null, "phone");
            
            GameObject gameObject = in_game.phoneDisplay.gameObject;
            if ( in_showAnimation )
            {
                gameObject.transform.localPosition = new Vector3(gameObject.transform.localPosition.x, PHONE_OFF_SCREEN_Y, gameObject.transform.localPosition.z);
                LeanTween.moveLocalY(gameObject, PHONE_ON_SCREEN_Y, ApplicationManager.instance.timing.secondsToScaleUI).setEase(LeanTweenType.easeInOutCubic);
            }
            else
            {
                gameObject.transform.localScale = Vector3.one;
                gameObject.transform.localPosition = new Vector3(gameObject.transform.localPosition.x, 0, gameObject.transform.localPosition.z);
            }

            // Controller rumble runs only on consoles, as a coroutine on the GameController, which
            // must be active for the coroutine to start.
            if ( RuntimePlatformHelper.IsConsole() )
            {
                in_game.StartCoroutine(VibratePhone());
            }
        }

        /// <summary>
        /// Switches back to normal mode, empties the phone, slides it off screen, and deactivates
        /// it once the slide time has passed.
        /// </summary>
        public static void HidePhone(PhoneDisplay in_phone)
        {
            SaveFile.DisplayMode = "normal";

            in_phone.ClearAllMessages();
            LeanTween.moveLocalY(in_phone.gameObject, PHONE_OFF_SCREEN_Y, ApplicationManager.instance.timing.secondsToScaleUI).setEase(LeanTweenType.easeInOutCubic);
            LeanTween.delayedCall(ApplicationManager.instance.timing.secondsToScaleUI, delegate ()
            {
                // Unity objects compare equal to null once destroyed, so this skips a phone that
                // was destroyed during the delay.
                if (!in_phone.Equals(null))
                {
                    in_phone.gameObject.SetActive(false);
                }
                
            });
        }

        /// <summary>
        /// Message contents already added during the current call.
        /// </summary>
        private static readonly List<string> LOADED_PHONE_MESSAGES = new List<string>();
        /// <summary>
        /// Rebuilds the phone from the messages saved in SaveFile. Messages are keyed by their
        /// contents, so a repeated text or photo is added only once per call. Types other than text
        /// and photo are skipped.
        /// </summary>
        public static void InstantiateSavedPhoneMessages(PhoneDisplay in_phone)
        {
            List<PhoneMessageSave> phoneMessages = SaveFile.GetPhoneMessages();
           
            foreach( PhoneMessageSave phoneMessage in phoneMessages )
            {
                if (LOADED_PHONE_MESSAGES.Contains(phoneMessage.messageContents))
                {
                    continue;
                }
                LOADED_PHONE_MESSAGES.Add(phoneMessage.messageContents);

                switch ( phoneMessage.messageType )
                {
                    case "text":
                        in_phone.AddTextMessage( phoneMessage.messageContents, phoneMessage.speaker );
                        break;

                    case "photo":
                        in_phone.AddImageMessage( phoneMessage.messageContents, phoneMessage.speaker );
                        break;
                }
            }

            LOADED_PHONE_MESSAGES.Clear();
        }

        /// <summary>
        /// Two rumble pulses with a pause between them, on the currently active controller.
        /// </summary>
        private static IEnumerator VibratePhone()
        {
            InputManager.ActiveDevice.Vibrate(5);
            yield return new WaitForSeconds(PHONE_VIBRATE_ONE);
            InputManager.ActiveDevice.StopVibration();
            yield return new WaitForSeconds(PHONE_VIBRATE_PAUSE);
            InputManager.ActiveDevice.Vibrate(5);
            yield return new WaitForSeconds(PHONE_VIBRATE_TWO);
            InputManager.ActiveDevice.StopVibration();
        }

        /// <summary>
        /// Normal mode styles dialogue by speaker: "player" for the player and "other" for everyone
        /// else. Phone mode always uses "phone". Any other mode logs an error and sets no dialogue.
        /// </summary>
        public static void SetDialogueOnActiveDisplay(List<string> in_dialogue, GameController in_game)
        {
            switch ( SaveFile.DisplayMode )
            {
                case "normal":
                    in_game.SetDialogueSegments(in_dialogue, SaveFile.Speaker == "playerName" ? "player" : "other");
                    break;
                case "phone":
                    in_game.SetDialogueSegments(in_dialogue, "phone");
                    break;
                default:
                    Debug.LogError("Mode not supported: " + SaveFile.DisplayMode);
                    break;
            }
        }

        public static string ReplaceTags( string in_taggedText )
        {
            string parsedtext = string.Empty;
            try
            {
                // Turning " />" into "/>" first lets tags match whether or not they have a space
                // before the slash. The capitalized tags must carry exactly capitalize="true".
                // Each pronoun form is looked up even when its tag is absent.
                parsedtext = in_taggedText.Replace(" />", "/>")
                .Replace("<key>playerName</key>", SaveFile.PlayerName)
                .Replace("<herhimthem/>", PronounUtils.ReplaceHerHimThem(SaveFile.Pronoun, false))
                .Replace("<herhimthem capitalize=\"true\"/>", PronounUtils.ReplaceHerHimThem(SaveFile.Pronoun, true))
                .Replace("<hershistheirs/>", PronounUtils.ReplaceHersHisTheirs(SaveFile.Pronoun, false))
                .Replace("<hershistheirs capitalize=\"true\"/>", PronounUtils.ReplaceHersHisTheirs(SaveFile.Pronoun, true))
                .Replace("<singulartheir/>", PronounUtils.ReplaceSingularTheir(SaveFile.Pronoun, false))
                .Replace("<singulartheir capitalize=\"true\"/>", PronounUtils.ReplaceSingularTheir(SaveFile.Pronoun, true))
                .Replace("<shehethey/>", PronounUtils.ReplaceSheHeThey(SaveFile.Pronoun, false))
                .Replace("<shehethey capitalize=\"true\"/>", PronounUtils.ReplaceSheHeThey(SaveFile.Pronoun, true))
                ;
            }
            catch
            {
                // A null input, or any exception during the lookups, shows the fatal error dialog,
                // and the method then returns an empty string.
                DisplayFatalError("Could not parse pronoun tags in line " + in_taggedText + ".");
            }

            return parsedtext;
        }

        #region Flash-like characters on background
        /// <summary>
        /// Places a character image on the background at a Flash-style X, with the Y taken from
        /// Characters. A new image is created, positioned, and recorded when in_saveNewCharacter is
        /// true. "fade in" starts it transparent and fades it up, an empty transition shows it at
        /// once, and any other value logs an error but still shows it. An image already on screen
        /// is moved instead.
        /// </summary>
        public static void AddCharacterToBackground(string in_name, int in_newX, string in_transition, bool in_saveNewCharacter = true)
        {
            int yPosition = Characters.GetYPositionOfBackgroundCharacter(in_name);
            
            string name = in_name + "_bgCharacter";
            GameObject holder = GameObject.Find("Background Character Holder");
            GameObject existingCharacter = GameObject.Find(name);

            if ( existingCharacter == null )
            {
                RawImage _characterImage = InstantiateCharacterImage(in_name, holder);
                _characterImage.rectTransform.anchoredPosition = NormalizeFlashCharacterPositionForUnity(in_newX, yPosition, _characterImage.rectTransform);
                if ( in_saveNewCharacter)
                {
                    // Entry format "name|x|y". InstantiateSavedBackgroundCharacters reads it back,
                    // and removal matches it by name.
                    SaveFile.BackgroundCharacters.Add(in_name + "|" + in_newX + "|" + yPosition);
                }

                if (in_transition == "fade in")
                {
                    _characterImage.color = SharedUtils.MakeTransparent(_characterImage.color);
                    LeanTween.alpha(_characterImage.rectTransform, 1f, ApplicationManager.instance.timing.secondsToTransitionBackgroundCharacters);
                }
                else if ( !string.IsNullOrEmpty(in_transition))
                {
                    Debug.LogError("MISSING TRANSITION EFFECT: " + in_transition);
                }
            }
            else
            {
                // Stops any fade and any delayed destroy tied to this object, and the next lines
                // make it fully opaque, so a fade-out in progress is reversed.
                LeanTween.cancel(existingCharacter);

                RawImage characterRawImage = existingCharacter.GetComponent<RawImage>();
                characterRawImage.color = SharedUtils.MakeOpaque(characterRawImage.color);

                RectTransform characterRect = existingCharacter.GetComponent<RectTransform>();
                Vector2 newPosition = NormalizeFlashCharacterPositionForUnity(in_newX, yPosition, characterRect);

                // Its saved entry takes the new X, and comes back if a fade-out had dropped it.
                if ( in_saveNewCharacter )
                {
                    SaveFile.BackgroundCharacters.RemoveAll(entry => entry.Split('|')[0] == in_name);
                    SaveFile.BackgroundCharacters.Add(in_name + "|" + in_newX + "|" + yPosition);
                }

                LeanTween.move(characterRect, newPosition, ApplicationManager.instance.timing.secondsToTransitionBackgroundCharacters).setEase(LeanTweenType.easeOutQuad);
            }
         
        }

        /// <summary>
        /// Removes the saved entries of that name and the on-screen image.
        /// </summary>
        public static void RemoveCharacterFromBackground(string in_name, string in_transition)
        {
            for (int i = 0; i < SaveFile.BackgroundCharacters.Count; i++)
            {
                if (SaveFile.BackgroundCharacters[i].Split('|')[0] == in_name)
                {
                    SaveFile.BackgroundCharacters.RemoveAt(i);
                    i--; //We need to check this index again, since we deleted something.
                }
            }

            GameObject _rawImageOfCharacter = GameObject.Find(in_name + "_bgCharacter");
            if (null != _rawImageOfCharacter)
            {
                // Only "fade out" animates. An empty transition destroys the image at once, and
                // any other value logs an error without touching the image.
                if (in_transition == "fade out")
                {
                    RawImage _characterImage = _rawImageOfCharacter.GetComponent<RawImage>();
                    // Alpha is reset to full before fading, so the fade always starts from opaque.
                    _characterImage.color = Color.white;
                    LeanTween.alpha(_characterImage.rectTransform, 0f, ApplicationManager.instance.timing.secondsToTransitionBackgroundCharacters);
                    // Destroyed after the fade plus the fudge factor, so the object is not removed
                    // while the tween is still running. The call is tied to the character, so adding
                    // it again cancels the destroy.
                    LeanTween.delayedCall(_rawImageOfCharacter, ApplicationManager.instance.timing.secondsToTransitionBackgroundCharacters + ApplicationManager.instance.timing.timingFudgeFactor, () =>
                    {
                        Destroy(_rawImageOfCharacter);
                    });
                }
                else if ( string.IsNullOrEmpty(in_transition) )
                {
                    Destroy(_rawImageOfCharacter);
                }
                else
                {
                    Debug.LogError("MISSING TRANSITION EFFECT: " + in_transition);
                }
            }
        }

        /// <summary>
        /// Fades every child image of the holder out over the audio crossfade time and destroys
        /// each one a fudge factor later. The saved list is emptied at once. Children without a
        /// RawImage are skipped.
        /// </summary>
        public static void RemoveAllCharactersFromBackground(GameController in_game)
        {
            foreach ( Transform character in in_game.backgroundCharacterHolder.transform )
            {
                if ( null == character )
                {
                    continue;
                }

                RawImage _characterImage = character.gameObject.GetComponent<RawImage>();

                if ( null == _characterImage )
                {
                    continue;
                }

                LeanTween.alpha(_characterImage.rectTransform, 0f, ApplicationManager.instance.sound.audioCrossfadeTime);
                LeanTween.delayedCall(_characterImage.gameObject, ApplicationManager.instance.sound.audioCrossfadeTime + ApplicationManager.instance.timing.timingFudgeFactor, () => 
                {
                    Destroy(_characterImage.gameObject);
                });
            }

            SaveFile.BackgroundCharacters.Clear();
        }

        /// <summary>
        /// Creates the image from the RawImagePrefab resource under the holder and names it so
        /// GameObject.Find can locate it. It uses the character's standing texture at native size
        /// and ignores raycasts, so clicks pass through to the UI.
        /// </summary>
        private static RawImage InstantiateCharacterImage(string in_name, GameObject in_holder)
        {
            GameObject characterHolder = Instantiate(Resources.Load<GameObject>("RawImagePrefab"), in_holder.transform);
            characterHolder.name = in_name + "_bgCharacter";
            RawImage _characterImage = characterHolder.GetComponent<RawImage>();
            _characterImage.texture = Resources.Load<Texture2D>("characters/" + in_name + "/standing");
            _characterImage.SetNativeSize();
            _characterImage.raycastTarget = false;

            return _characterImage;
        }

        /// <summary>
        /// X is shifted by the viewport offset and Y by half the image height. Example: X 700, Y
        /// 400 and height 300 give (188, 250).
        /// </summary>
        public static Vector2 NormalizeFlashCharacterPositionForUnity(float in_x, float in_y, RectTransform in_transform)
        {
            return new Vector2(in_x - FLASH_UNITY_VIEWPORT_DIFFERENCE,
                in_y - (in_transform.rect.height * .5f)
                );
        }

        /// <summary>
        /// Recreates images for saved entries without saving them again. Passing false also keeps
        /// the list unchanged while it is being enumerated, which foreach requires.
        /// </summary>
        public static void InstantiateSavedBackgroundCharacters()
        {
            foreach ( string background in SaveFile.BackgroundCharacters )
            {
                string[] components = background.Split(new string[] { "|" }, StringSplitOptions.None);

                // Entries with fewer than three parts are skipped, as are later entries for a name
                // already restored. An X that cannot be parsed becomes 0, and the saved Y is not
                // used because AddCharacterToBackground looks it up again.
                if (components.Length < 3)
                {
                    continue;
                }
                else if ( LOADED_BACKGROUND_CHARACTERS.Contains(components[0]) )
                {
                    continue;
                }

                int.TryParse(components[1], out int x);
                AddCharacterToBackground(components[0], x, string.Empty, false);
                LOADED_BACKGROUND_CHARACTERS.Add(components[0]);
            }

            LOADED_BACKGROUND_CHARACTERS.Clear();
        }
        #endregion

        /// <summary>
        /// Shows a localized message at full alpha, fades it out over UI_FADE_TIME, then clears the
        /// text. The clear is tied to the display object.
        /// </summary>
        public static void DisplayDebugStatus (string in_message, Text in_display)
        {
            in_display.text = Localizer.GetString(in_message);
            in_display.color = new Color(in_display.color.r, in_display.color.g, in_display.color.b, 1);
            LeanTween.alphaText(in_display.rectTransform, 0, UI_FADE_TIME);
            LeanTween.delayedCall(in_display.gameObject, UI_FADE_TIME, () =>
            {
                in_display.text = string.Empty;
            });
        }

        /// <summary>
        /// Logs the message and shows an alert whose localized Main Menu button loads the MainMenu
        /// scene.
        /// </summary>
        public static void DisplayError(string in_errorMessage)
        {
            Debug.Log ("[on screen] Main menu redirect: " + in_errorMessage);
            AlertBox.Show(in_errorMessage, delegate() {
                SceneManager.LoadScene("MainMenu");
            }, Localizer.GetString("Main Menu") );
        }

        /// <summary>
        /// The alert's button quits the application, and its label is not localized.
        /// </summary>
        public static void DisplayFatalError(string in_errorMessage)
        {
            Debug.Log ("[on screen] Fatal error: " + in_errorMessage);
            AlertBox.Show(in_errorMessage, Application.Quit, "Quit");
        }

        /// <summary>
        /// Clears background characters, old dialogue and phone messages, then hides the phone,
        /// which also sets normal mode.
        /// </summary>
        public static void CleanGameUI(GameController in_game)
        {
            RemoveAllCharactersFromBackground(in_game);
            in_game.ClearOldDialogueDisplay();
            in_game.phoneDisplay.ClearAllMessages();
            HidePhone(in_game.phoneDisplay);
        }

        /// <summary>
        /// True when an event system exists and has a selected object. Unity's object-to-bool
        /// conversion treats destroyed objects as false.
        /// </summary>
        public static bool IsInteractingWithUI()
        {
            return EventSystem.current && EventSystem.current.currentSelectedGameObject;
        }
    }
}
