using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

using LongStory.App;
using LongStory.Configuration;
using LongStory.Constants;
using LongStory.Localization;
using LongStory.Serialization;
using LongStory.Utils;

namespace LongStory.UI
{
	/// <summary>
	/// Shows up to five choice buttons, filled from choiceNodes and the given text and emoji.
	/// </summary>
	public class UserChoiceDisplay : MonoBehaviour
	{
		#region properties

		[Header("Configuration")]
		[Tooltip("Text of choices that are currently active.")]
		public string[] choiceNodes;
		[Tooltip("Index of the currently selected choice.")]
		public int currentChoice;

		[Header("References")]
		[Tooltip("Parent of all the choices associated with this display.")]
		public GameObject userChoiceMenu;
		[Tooltip("All the choices associated with this display.")]
		public GameObject[] choiceToggles;
		[Tooltip("Secondary selection button, to support phone mode.")]
		public Button selectButton;
		[Tooltip("TODO Is this used?  It is not referenced by name in code or in the Unity YAML files.")]
		public GameObject gamepadAdvanceHelper;

		private GameObject _defaultSelection;
		#endregion

		#region initialization
		void Start()
		{
			userChoiceMenu.SetActive(false);
			// INVALID_VALUE means no choice is selected; the select handlers compare against it.
			currentChoice = InternalSignalling.INVALID_VALUE;
		}
		#endregion

		#region behaviors
		/// <summary>
		/// Show the specified in_choiceText and in_choiceEmoji.
		/// </summary>
		/// <param name="in_choiceText">In choice text.</param>
		/// <param name="in_choiceEmoji">In choice emoji.</param>
		public void Show(string[] in_choiceText, string[] in_choiceEmoji, GameController in_game)
		{
			// Phone mode shows choices in reverse order; otherwise a fifth choice text decides
			// whether a screen click is awaited.
			if(SaveFile.DisplayMode == "phone")
			{
				in_choiceText = SwapChoicesForBackwardsCompatibility(in_choiceText);
				in_choiceEmoji = SwapChoicesForBackwardsCompatibility(in_choiceEmoji);
			}
			else if (null != in_game)
			{
				// Requires at least five entries in in_choiceText.
				bool waitForScreenClick = !string.IsNullOrEmpty(in_choiceText[4]);
				in_game.SetDialogueSegments(null, "choice", waitForScreenClick);
			}
			
			ShowSelectButton();
			SetUpUI(in_choiceText, in_choiceEmoji);
			
			userChoiceMenu.SetActive(true);
			
			if (RuntimePlatformHelper.IsConsole())
			{
				// get the input module up and running for clicking
				EventSystem.current.SetSelectedGameObject(choiceToggles[0]);
			}
		}

		void ShowSelectButton()
		{
			// make the select button visible
			if(null != selectButton)
			{
				selectButton.transform.localScale = Vector3.one;
			}
		}

		void SetUpUI(string[] in_choiceText, string[] in_choiceEmoji)
		{
			float delay = 0;
			// Skipping shows every choice instantly, then toggles the skip flag back once.
			bool skipping = Settings.SkipConversations;
			for (int i = 0; i < choiceToggles.Length; i++)
			{
				SetButtonText(choiceToggles[i], in_choiceText[i]);
				SetButtonEmoji(choiceToggles[i], in_choiceEmoji[i]);

				if(skipping)
				{
					choiceToggles[i].transform.localScale = Vector3.one;
				}
				else
				{
					choiceToggles[i].transform.localScale = Vector3.zero;
					LeanTween.scale(choiceToggles[i],Vector3.one,ApplicationManager.instance.timing.secondsToScaleUI).setEase(LeanTweenType.easeInOutCubic).setDelay(delay);
				}
				choiceToggles[i].GetComponent<Toggle>().isOn = false;
				// deactivate (AKA - hide) choices that are not meaningful
				choiceToggles[i].SetActive(!string.IsNullOrEmpty(choiceNodes[i]));

				// Each choice starts its scale animation later than the previous one, producing a
				// staggered entrance.
				delay += ApplicationManager.instance.timing.secondsToTransitionChoiceSelectionsOnConsole;
			}

			if(skipping)
			{
				Settings.ToggleSkipConversations();
			}
		}

		/// <summary>
		/// Expects five entries; filled choices come first, then empty ones. With three filled,
		/// A,B,C becomes C,B,A,"","".
		/// </summary>
		static string[] SwapChoicesForBackwardsCompatibility(string[] in_choices)
		{
			string[] retval;
			// reverses the order of the filled choices, leaving the empty ones at the end.
			if (string.IsNullOrEmpty(in_choices[1]))
			{
				retval = new string[]{ in_choices[0], string.Empty, string.Empty, string.Empty, string.Empty };
			}
			else if (string.IsNullOrEmpty(in_choices[2]))
			{
				retval = new string[]{ in_choices[1],in_choices[0], string.Empty, string.Empty, string.Empty };
			} 
			else if(string.IsNullOrEmpty(in_choices[3]))
			{
				retval = new string[]{ in_choices[2],in_choices[1], in_choices[0], string.Empty, string.Empty };
			} 
			else if(string.IsNullOrEmpty(in_choices[4]))
			{
				retval = new string[]{ in_choices[3], in_choices[2], in_choices[1], in_choices[0], string.Empty };
			}
			else
			{
				retval = new string[]{ in_choices[4], in_choices[3], in_choices[2], in_choices[1], in_choices[0] };
			} 
			return retval; 
		}

		/// <summary>
		/// Sets the button text.
		/// </summary>
		/// <param name="in_button">In button.</param>
		/// <param name="in_text">In text.</param>
		public static void SetButtonText(GameObject in_button, string in_text)
		{
			// " />" is collapsed to "/>" before tag replacement so both spellings of a tag match.
			in_button.GetComponentInChildren<Text>().text = SharedUI.ReplaceTags(Localizer.GetString(in_text).Replace(" />","/>"));
		}

		/// <summary>
		/// Sets the button emoji.
		/// </summary>
		/// <param name="in_button">In button.</param>
		/// <param name="in_emojiName">In emoji name.</param>
		public static void SetButtonEmoji(GameObject in_button, string in_emojiName)
		{
			in_button.GetComponentInChildren<EmojiIcon>().DisplayEmoji(in_emojiName);
		}

		/// <summary>
		/// Sets the and select first selected, if the platform is a console.
		/// </summary>
		/// <param name="in_firstSelected">In first selected.</param>
		public void SetAndSelectFirstSelected(GameObject in_firstSelected)
		{
			if(RuntimePlatformHelper.IsConsole())
			{
				_defaultSelection = in_firstSelected;
				// A coroutine cannot start on an inactive object, so the selection is then made
				// immediately.
				if(gameObject.activeInHierarchy){
					StartCoroutine(SetSelectedOnNextFrame(_defaultSelection));
				} else {
					EventSystem.current.SetSelectedGameObject(in_firstSelected);
				}
			}
		}

		/// <summary>
		/// Resets to default selection.
		/// </summary>
		public void ResetToDefaultSelection()
		{
			// On non-console platforms the selection is cleared instead of restored.
			StartCoroutine(RuntimePlatformHelper.IsConsole() ? 
				SetSelectedOnNextFrame(_defaultSelection) :
				SetSelectedOnNextFrame(null));
        }

		public void ClearAllSelections()
		{
			for (int i = 0; i < choiceToggles.Length; i++)
			{
				choiceToggles[i].GetComponent<Toggle>().isOn = false;
			}
		}
		#endregion

		#region coroutines
		System.Collections.IEnumerator SetSelectedOnNextFrame(GameObject in_selection)
		{
			yield return null;
			EventSystem.current.SetSelectedGameObject(in_selection);
		}
		#endregion
	}
}
