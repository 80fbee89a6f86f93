/*
 * Shows dialogue as a phone chat. A player line is typed out and waits for SendMessageButton;
 * another speaker's line is added after a delay, and the story then advances on its own. Each
 * added message slides the holder up by one message height, snaps it back, instantiates the sent
 * or received prefab, and records it both in _displayedMessages and in the save file. Delayed work
 * goes through LeanTween calls bound to this object. The GameController's PhoneHasPendingText flag
 * marks when the phone is waiting on the player.
 */
using System.Collections.Generic;
using LongStory.App;
using LongStory.Audio;
using LongStory.Serialization;
using LongStory.Testing;
using UnityEngine;
using UnityEngine.UI;

namespace LongStory.UI
{
	public class PhoneDisplay : DialogueDisplay
	{
        [Header("Phone Display References")]
        [Tooltip("Optional auxilllary confirm button.")]
        public Button sendButton;
        [Tooltip("The UserChoiceDisplay script associated with Phone Mode.")]
        public UserChoiceDisplay userChoice;
        [Tooltip("Text object for displaying the phone's status.")]
        public Text status;
        [Tooltip("LayoutGroup that contains the phone's messages.")]
        public GameObject messageHolder;

        [Header("Phone State")]
        [Tooltip("If this is true, the next incoming message should produce a sound effect.")]
        public bool firstMessageReceivedThisSession;

        [Header("Phone Behaviour")]
        [Tooltip("How many seconds to take to display a phone messsage.")]
        public float messageDisplaySpeed;
        [Tooltip("The height of text messages prefabs, for spacing when loading new ones.")]
        public int textMessageHeight;
        [Tooltip("The height of image messages prefabs, for spacing when loading new ones.")]
        public int imageMessageHeight;

        // Cached Components
        private GameController _game;
        private RectTransform _holderTransform;
        /// <summary>
        /// Resting position of the holder, captured in Awake before any tween moves it and restored
        /// after each scroll.
        /// </summary>
        private Vector2 _holderOrigin;
        private AudioClip _receivedMessage;

        /// <summary>
        /// Messages in the holder, oldest first; used for duplicate checks and for trimming.
        /// </summary>
        private readonly List<PhoneMessage> _displayedMessages = new List<PhoneMessage>();
        private bool _acceptingInput = false;

        private void Awake()
        {
            _game = FindObjectOfType<GameController>();
            _holderTransform = messageHolder.gameObject.GetComponent<RectTransform>();
            _holderOrigin = _holderTransform.anchoredPosition;
            _receivedMessage = Resources.Load<AudioClip>(ApplicationManager.instance.sound.soundMessageReceived);
        }

		private void Start ()
		{
            //Only the player's messages can have a Tap component
            sendButton.gameObject.SetActive(SaveFile.Speaker == "playerName");
        }

        public override void DisplayDialogue(string in_text)
        {
            status.text = string.Empty;

            if (SaveFile.Speaker == "playerName")
            {
                typer.SetString(in_text);
                // Cleared in SendMessageButton once the player sends the line.
                _game.PhoneHasPendingText = true;
                sendButton.gameObject.SetActive(true);
                _acceptingInput = true;
            }
            else
            {
                _acceptingInput = false;
                sendButton.gameObject.SetActive(false);

                // Captured now so the delayed call uses this line's speaker even if
                // SaveFile.Speaker changes first.
                string _messageSpeaker = SaveFile.Speaker;
                // The phone's delayed calls are tied to it, so none runs once the scene is gone.
                LeanTween.delayedCall(gameObject, messageDisplaySpeed, () =>
                {
                    if (firstMessageReceivedThisSession)
                    {
                        AudioManager.instance.sfx.PlayOneShot(_receivedMessage);
                        firstMessageReceivedThisSession = false;
                    }

                    AddTextMessage(in_text, _messageSpeaker);
                    // With messageDisplaySpeed 1, the message is queued at 1 s, the story advances
                    // at 2 s, and the bubble appears at 2 s plus the fudge factor.
                    LeanTween.delayedCall(gameObject, messageDisplaySpeed, _game.AdvanceStory);
                });
            }
        }

        public void AddTextMessage(string in_message, string in_speaker)
        {
            // Don't add the message if it's already displayed (protect against saving/loading)
            if (string.IsNullOrEmpty(in_message) || _displayedMessages.Exists(in_phoneMessage => in_phoneMessage.messageContents == in_message)) return;

            // The holder slides up by one text height, then is snapped back to its origin just
            // before the new message is added.
            LeanTween.moveY(_holderTransform, _holderOrigin.y + textMessageHeight, messageDisplaySpeed);
            LeanTween.delayedCall(gameObject, messageDisplaySpeed + ApplicationManager.instance.timing.timingFudgeFactor, () =>
            {
                //Reset to Origin
                 _holderTransform.anchoredPosition = _holderOrigin;

                //Load Message
                string _toLoad = (in_speaker == "playerName") ? (ApplicationManager.instance.projectLayout.phoneMessageSentPrefab) : (ApplicationManager.instance.projectLayout.phoneMessageReceivedPrefab);

                // The prefab is chosen by speaker: sent for the player, received for everyone
                // else.
                GameObject _loadedMessage = Instantiate(Resources.Load<GameObject>(_toLoad), _holderTransform);
                _loadedMessage.GetComponentInChildren<Text>().text = in_message;

                //Cache the message reference whether or not a Name component is present (but it will only display if there is)
                PhoneMessage _phoneMessage = _loadedMessage.GetComponent<PhoneMessage>();
                // The sender image comes from characters/<folder>/texting, where the folder is
                // GenderPresentation for the player and the speaker name otherwise.
                _phoneMessage.senderImage.texture = LoadSpeakerImage(in_speaker);
                _phoneMessage.messageContents = in_message;
                _displayedMessages.Add(_phoneMessage);

                //Save message contents
                SaveFile.AddPhoneMessage(in_message, in_speaker, "text");

                // Only the oldest entry is checked, so at most one message is trimmed per
                // addition.
                ClearOutMessagesNoLongerVisible();
            });
        }

        public void AddImageMessage(string in_imageFileName, string in_speaker)
        {
            // Don't add the message if it's already displayed (protect against saving/loading)
            if (string.IsNullOrEmpty(in_imageFileName) || _displayedMessages.Exists(in_phoneMessage => in_phoneMessage.messageContents == in_imageFileName)) return;

            // Unlike text messages, trimming here happens before the scroll.
            ClearOutMessagesNoLongerVisible();
            LeanTween.moveY(_holderTransform, _holderOrigin.y + imageMessageHeight, messageDisplaySpeed);
            LeanTween.delayedCall(gameObject, messageDisplaySpeed + ApplicationManager.instance.timing.timingFudgeFactor, () =>
            {
                //Reset to Origin
                 _holderTransform.anchoredPosition = _holderOrigin;

                //Load Message
                string _toLoad = (in_speaker == "playerName") ? (ApplicationManager.instance.projectLayout.phoneImageSentPrefab) : (ApplicationManager.instance.projectLayout.phoneImageReceivedPrefab);

                GameObject _loadedMessage = Instantiate(Resources.Load<GameObject>(_toLoad), messageHolder.transform);
                string _previewName = "phoneimg/" + in_imageFileName;
                Texture _preview = Resources.Load<Texture>(_previewName);
                // If the plain image is missing, a variant with the gender suffix is tried, e.g.
                // phoneimg/cafe and then phoneimg/cafe_ plus GenderPresentation.
                if (null == _preview)
                {
                    _previewName = _previewName + "_" + SaveFile.GenderPresentation;
                    _preview = Resources.Load<Texture>(_previewName);
                }
                _loadedMessage.GetComponentInChildren<RawImage>().texture = _preview;

                //Cache the message reference whether or not a Name component is present (but it will only display if there is)
                PhoneMessage _phoneMessage = _loadedMessage.GetComponent<PhoneMessage>();
                _phoneMessage.messageContents = in_imageFileName;
                _displayedMessages.Add(_phoneMessage);

                //Save message contents
                SaveFile.AddPhoneMessage(in_imageFileName, in_speaker, "photo");
            });
        }

        public void SetStatus(string in_text)
        {
            // Setting a status also raises the pending-text flag, just like a player line.
            _game.PhoneHasPendingText = true;
            status.text = in_text;
        }

        public void SendMessageButton()
        {
            // Ignored while no player line is pending or while the debug tool is active.
            if (_acceptingInput && !DebugSettings.debugToolActive)
            {
                // The line is sent only after the typer has finished typing.
                if (null == typer || typer.IsComplete)
                {
                    // Cleared at once so repeated presses during the delay cannot send the line
                    // twice.
                    _acceptingInput = false;
                    AddTextMessage(dialogueText.text, SaveFile.Speaker);
                    typer.Clear();
                    // After secondsBetweenTapsClicks, the pending flag is cleared and the story
                    // advances.
                    LeanTween.delayedCall(gameObject, ApplicationManager.instance.timing.secondsBetweenTapsClicks, () =>
                    {
                        _game.PhoneHasPendingText = false;
                        _game.AdvanceStory();
                    });
                }
            }
        }

        public void ClearAllMessages()
        {
            List<PhoneMessage> _displayedMessagesCopy = new List<PhoneMessage>(_displayedMessages);
            foreach (PhoneMessage _message in _displayedMessagesCopy)
            {
                RemoveMessage(_message);
            }
        }

        private void ClearOutMessagesNoLongerVisible()
        {
            //Remove the first message from our list if it's above the viewport
            if (_displayedMessages.Count > 0)
            {
                // A positive local y is treated as scrolled out of view.
                if (_displayedMessages[0].transform.localPosition.y > 0f)
                    RemoveMessage(_displayedMessages[0]);
            }
        }

        private void RemoveMessage(PhoneMessage in_message)
        {
            _displayedMessages.Remove(in_message);
            // Removal also deletes the entry from the save file by its contents.
            SaveFile.RemovePhoneMessage(in_message.messageContents);
            Destroy(in_message.gameObject);
        }

        private static Texture LoadSpeakerImage(string in_speaker)
        {
            return Resources.Load<Texture2D>("characters/" + ((in_speaker == "playerName") ? (SaveFile.GenderPresentation) : (in_speaker)) + "/texting");
        }
    }
}
