/*
 * Confirms the choice currently picked in UserChoiceDisplay when this button is clicked. It hides
 * the button and the choice toggles, plays the confirm sound and jumps the game to the chosen
 * node. After the configured delay, it posts the chosen text in phone mode, clears the choice
 * nodes and the current choice, and advances the story.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

using LongStory.Audio;
using LongStory.Utils;
using LongStory.App;
using LongStory.Constants;
using LongStory.Serialization;
using LongStory.Testing;
using LongStory.Localization;

namespace LongStory.UI
{
	public class UserChoiceSelectButton : MonoBehaviour, IPointerClickHandler
	{	
		#region properties
		[Header("References")]
		[Tooltip("The display associated with this choice.")]
		public UserChoiceDisplay userChoiceDisplay;
		[Tooltip("The display to post selected phone messages to.")]
		public PhoneDisplay phoneDisplay;
		// sound effects
		AudioClip _confirmChoice;

		GameController _game;
		/// <summary>
		/// False from a confirmed click until the delayed call finishes, so repeated clicks are
		/// ignored meanwhile.
		/// </summary>
		bool _interactable;
		#endregion

		#region initialization
		void Awake()
		{
			_game = FindObjectOfType<GameController>();
		}

		void Start()
		{
			_confirmChoice = Resources.Load<AudioClip>(ApplicationManager.instance.sound.soundChoiceConfirm);
			_interactable = true;
		}
		#endregion
		#region behaviors

		// confirms the currently selected choice
		public void OnPointerClick(PointerEventData in_eventData)
		{
			// select the appropriate message and allow the event to proceed
			if(_interactable && !_game.PhoneHasPendingText && 
				userChoiceDisplay.currentChoice!=InternalSignalling.INVALID_VALUE && 
				!string.IsNullOrEmpty(userChoiceDisplay.choiceNodes[userChoiceDisplay.currentChoice])&&
				!DebugSettings.debugToolActive)  {
				// prevent the user from selecting multiple choices by accident
				_interactable = false;
				DeselectCurrentChoiceUI();
				ResetUIForNextTime();
				AudioManager.instance.sfx.PlayOneShot(_confirmChoice);
				
				// record the target of the selected message
				string _message = userChoiceDisplay.choiceToggles[userChoiceDisplay.currentChoice].GetComponentInChildren<Text>().text;
				
				float delay = ApplicationManager.instance.timing.secondsToTransitionPhoneMode;
				// GoTo below runs before this delayed call, so the jump happens at once while the
				// message post, resets and AdvanceStory wait for the transition delay.
				LeanTween.delayedCall(delay, () => {
					HandlePhoneMode(_message);
					ResetTextForNextTime();
					userChoiceDisplay.currentChoice = InternalSignalling.INVALID_VALUE;
					_interactable = true;
					_game.AdvanceStory();
				});
				// currentChoice is still valid here because the delayed call that resets it has
				// not run yet.
				_game.GoTo(userChoiceDisplay.choiceNodes[userChoiceDisplay.currentChoice]);
			}
		}

		void DeselectCurrentChoiceUI()
		{
			userChoiceDisplay.choiceToggles[userChoiceDisplay.currentChoice].GetComponent<Toggle>().isOn = false;
		}

		void ResetUIForNextTime()
		{
			// Scaling to zero hides the button but keeps it active;
			// UserChoiceDisplay.ShowSelectButton scales it back to one.
			transform.localScale = Vector3.zero;
			userChoiceDisplay.ResetToDefaultSelection();
			
			// When skipping, the toggles vanish at once and the skip flag is flipped back.
			// Otherwise each toggle starts shrinking one step after the previous one; with 0.1 s
			// steps, the delays are 0, 0.1 and 0.2.
			if(Settings.SkipConversations)
			{
				foreach(GameObject toggle in userChoiceDisplay.choiceToggles)
				{
					toggle.transform.localScale = Vector3.zero;
				}
				Settings.ToggleSkipConversations();
			}
			else
			{
				float delay = 0;
				foreach(GameObject toggle in userChoiceDisplay.choiceToggles)
				{
					LeanTween.scale(toggle,Vector3.zero,ApplicationManager.instance.timing.secondsToScaleUI).setEase(LeanTweenType.easeInOutCubic).setDelay(delay);
					delay += ApplicationManager.instance.timing.secondsToTransitionChoiceSelectionsOnConsole;
				}
			}
		}

		void ResetTextForNextTime()
		{
			// reset for next time
			for(int i = 0; i < userChoiceDisplay.choiceNodes.Length; i++)
			{
				// Empty nodes make the click check above reject the old choice and make SetUpUI
				// hide those toggles.
				userChoiceDisplay.choiceNodes[i] = string.Empty;
			}
		}

		// when phone mode is active, post the chosen message to the phone display
		void HandlePhoneMode(string in_message)
		{
			if(SaveFile.DisplayMode == "phone") {
				SaveFile.Speaker = "playerName";
				_game.allowClickToAdvance = true;
				FindObjectOfType<PhoneDisplay>().AddTextMessage(in_message, SaveFile.Speaker);
			}
		}
		#endregion
	}
}
