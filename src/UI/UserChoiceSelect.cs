using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

using LongStory.Audio;
using LongStory.Utils;
using LongStory.App;
using LongStory.Constants;
using LongStory.Flow.Menus;
using LongStory.Serialization;
using LongStory.Testing;
using LongStory.Localization;

namespace LongStory.UI
{
	/// <summary>
	/// A choice button: the first click selects it, a second click on it confirms it, and submit
	/// confirms at once.
	/// </summary>
	public class UserChoiceSelect : MonoBehaviour, IPointerClickHandler, ISubmitHandler, ISelectHandler
	{	
		#region properties
		[Header("References")]
		[Tooltip("The display associated with this choice.")]
		public UserChoiceDisplay userChoiceDisplay;

		[Header("Configuration")]
		[Tooltip("The display associated with this choice.")]
		public int choiceIndex;
		// sound effects
		AudioClip _selectChoice;
		// sound effects
		[Tooltip("The sound effect to play at confirmation.")]
		AudioClip _confirmChoice;

		GameController _game;
		bool _interactable;
		#endregion

		#region initialization
		void Awake()
		{
			_game = FindObjectOfType<GameController>();
			// Subscribed here and removed in OnDestroy so destroyed buttons do not receive resets.
			GameMenu.ResetChoiceUI += ResetUIForNextTime;
		}

		void Start()
		{
			// INVALID_VALUE is reserved to mean no choice selected.
			if(choiceIndex == InternalSignalling.INVALID_VALUE)
			{
				Debug.LogError("UserChoiceSelection cannot be assigned the index of " + choiceIndex);
			}
			_interactable = true;

			_selectChoice = Resources.Load<AudioClip>(ApplicationManager.instance.sound.soundChoiceSelect);
			_confirmChoice = Resources.Load<AudioClip>(ApplicationManager.instance.sound.soundChoiceConfirm);
		}

		void OnDestroy()
		{
			GameMenu.ResetChoiceUI -= ResetUIForNextTime;
		}
		#endregion

		#region behaviors

		public void OnPointerClick(PointerEventData in_eventData)
		{
			// The choice node must be non-empty, so hidden choices cannot be confirmed.
			if(_interactable && !string.IsNullOrEmpty(userChoiceDisplay.choiceNodes[choiceIndex]) && !DebugSettings.debugToolActive &&
				!SelectChoiceOnFirstClick()) {
				ConfirmChoiceOnSecondClick();
			}
		}

		public void OnSelect(BaseEventData in_eventData)
		{
			AudioManager.instance.sfx.PlayOneShot(_selectChoice);
		}

		public void OnSubmit(BaseEventData in_eventData)
		{
			// Submit sets the current choice first so a gamepad confirms without a prior select.
			// As for a click, only a shown choice that is not being confirmed already.
			if(_interactable && !string.IsNullOrEmpty(userChoiceDisplay.choiceNodes[choiceIndex]))
			{
				userChoiceDisplay.currentChoice = choiceIndex;
				ConfirmChoiceOnSecondClick();
			}
			GetComponent<Toggle>().isOn = false;
		}

		// the first click on a choice selects it, a second click on the same choice confirms it

		bool SelectChoiceOnFirstClick()
		{
			bool retval = false;
			if(userChoiceDisplay.currentChoice != choiceIndex)
			{
				userChoiceDisplay.ClearAllSelections();
				GetComponent<Toggle>().isOn = true;
				AudioManager.instance.sfx.PlayOneShot(_selectChoice);
				userChoiceDisplay.currentChoice = choiceIndex;
				retval = true;
			}
			return retval;
		}

		void ConfirmChoiceOnSecondClick()
		{
			// prevent the user from selecting multiple choices by accident
			_interactable = false;
			ResetUIForNextTime(this, null);
			AudioManager.instance.sfx.PlayOneShot(_confirmChoice);

			// record the target of the selected message
			string _message = userChoiceDisplay.choiceToggles[choiceIndex].GetComponentInChildren<Text>().text;

			float delay = ApplicationManager.instance.timing.secondsToTransitionPhoneMode;
			LeanTween.delayedCall(delay, () => {
				HandlePhoneMode(_message);
				ResetTextForNextTime();
				userChoiceDisplay.currentChoice = InternalSignalling.INVALID_VALUE;
				_game.AdvanceStory();
				_interactable = true;
			});
			// GoTo runs before the delayed call fires, so the nodes are still filled when read
			// here.
			_game.GoTo(userChoiceDisplay.choiceNodes[choiceIndex]);
		}

		void ResetUIForNextTime(object in_sender, System.EventArgs in_eventArguments)
		{
			HideSelectButton();

			userChoiceDisplay.ResetToDefaultSelection();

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

		void HideSelectButton()
		{
			// scale the select button away rather than deactivating it
			if(null != userChoiceDisplay.selectButton)
			{
				userChoiceDisplay.selectButton.transform.localScale = Vector3.zero;
			}
		}
		#endregion
	}
}
