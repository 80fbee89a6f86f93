using System.Xml;
using System.Collections.Generic;
using LongStory.Interpreter;
using LongStory.Interpreter.Tags;
using LongStory.UI;
using LongStory.UI.Dialogues;
using LongStory.Serialization;
using LongStory.Utils;
using LongStory.Testing;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace LongStory.App
{
	///<summary>
	///GameController handles loading of story files and passing story commands 
	/// to their respective UI components.
	///</summary>
	public class GameController : MonoBehaviour
	{
		[HeaderAttribute("Debug")]

		public bool debug;

		public bool allowClickToAdvance;

		[HeaderAttribute("Configuration")]

		public float promptDestination;

		public float activeDisplayExtraY;

		public int promptFontSizeStandard,
		promptFontSizeForMoreThanThreeChoiceOptions;

		public float secondsToTransitionPrompt;

		public UnityEngine.UI.Selectable firstSelected;

		[HeaderAttribute("References")]

		public UnityEngine.UI.Text speakerName;

		public RawImage background, 
						backgroundFader;

		public GameObject backgroundCharacterHolder;

		public RawImage speakerBackground,
						speakerNameBackground, 
						speaker;

		public UserChoiceDisplay userChoice;

		public DebugTool debugTool;

		[HeaderAttribute("Referencs - Dialogue Displays")]

		public DialogueDisplay playerDisplay;			

		public DialogueDisplay otherDisplay;

		public DialogueDisplay thoughtDisplay;

		public PhoneDisplay phoneDisplay;
		

		public DialogueDisplay ActiveDisplay { get; private set;}

		public bool PhoneHasPendingText { get; set; }

		private Vector3 _activeDisplayOrigin = Vector3.zero;

		////Dependencies
		private XMLStoryParser _parser;
		private float _lastClickAt;

		private DialogueDisplay _promptDisplay;
		private Vector3 _promptDisplayOrigin;

		//player interactivity
		private List<string> _dialogueQueue = new List<string>();

		//GameController can execute various commands to interpret the story that is 
		//	loaded into the parser at runtime.
		public readonly Dictionary<string, System.Action<XmlNode>> storyCommands = 
											new Dictionary<string, System.Action<XmlNode>>();
		public readonly Dictionary<string, bool> allowClickToAdvanceWithStoryCommand = 
											new Dictionary<string, bool>();

		//used to determine which file to use for fallback from
		//	an invalid load state.
		static string _previouslyLoadedFilename;

		void Start()
		{
			InitScene();
			InitParser();
			ResetScene();

			// Both choice displays, the main one and the phone's, get the same first-selected
			// object for controller or keyboard focus.
			userChoice.SetAndSelectFirstSelected(firstSelected.gameObject);
			phoneDisplay.GetComponentInChildren<UserChoiceDisplay>(true)
				.SetAndSelectFirstSelected(firstSelected.gameObject);
		}

		void ResetScene()
		{
			// 06/14/2023:  auto-saves don't always save the previous filename. 
			//	just wipe it for a fresh start.
			_previouslyLoadedFilename = string.Empty;

			//set everything to their default state
			ResetBackground();
			ResetSpeaker();
			HideDialogue();

			//load the storyfile, then start the story (since loading storyfiles is a 
			//	post-app-load command - see SettingsPanel.cs)
			if(LoadStoryFile())
			{
				AdvanceStory();
			}
		}

		void InitScene()
		{
			playerDisplay.gameObject.SetActive(false);
			thoughtDisplay.gameObject.SetActive(false);
			otherDisplay.gameObject.SetActive(false);
			phoneDisplay.gameObject.SetActive(false);

			ActiveDisplay = playerDisplay;//default
		}

		///<summary>
		///Loads the xml parser witht the available tags in the book
		///</summary>
		void InitParser()
		{
			_parser = GetComponent<XMLStoryParser>();

			storyCommands.Clear();
			allowClickToAdvanceWithStoryCommand.Clear();

			AddParserCommand("clickToContinue",
				ClickToContinueInterpreter.InterpretTag,
				true);

			AddParserCommand(
				"text", 
				TextInterpreter.InterpretTag,
				true);

			AddParserCommand(
				"thought", 
				ThoughtInterpreter.InterpretTag,
				true);

			AddParserCommand(
				"audio", 
				AudioInterpreter.InterpretTag,
				false);

			AddParserCommand(
				"background",
				BackgroundInterpreter.InterpretTag,
				false);

			AddParserCommand(
				"bgcharacter",
				BackgroundCharacterInterpreter.InterpretTag,
				false
			);//no click required

			AddParserCommand(
				"character", 
				CharacterInterpreter.InterpretTag,
				false);

			AddParserCommand(
				"endChapter",
				EndEpisodeInterpreter.InterpretTag,
				false
			);//no click required

			AddParserCommand(
				"ifblock", 
				IfInterpreter.InterpretTag,
				false);//no click required

			// "music" shares the audio interpreter with "audio"; the tag name stays in the node
			// for the interpreter to read.
			AddParserCommand(
				"music", 
				AudioInterpreter.InterpretTag,
				false);//no click required

			AddParserCommand(
				"next", 
				AdvanceStoryInterpreter.InterpretTag,
				false);

			AddParserCommand(
				"endphone", 
				PhoneEndInterpreter.InterpretTag,
				false);

			AddParserCommand(
				"phoneimg", 
				PhoneImageInterpreter.InterpretTag,
				false
			);//no click required

			AddParserCommand(
				"phonestatus", 
				PhoneStatusInterpreter.InterpretTag,
				false
			);//no click required

			AddParserCommand(
				"startphone", 
				PhoneStartInterpreter.InterpretTag,
				false
			);//no click required

			AddParserCommand(
				"set", 
				SetInterpreter.InterpretTag,
				false);

			AddParserCommand(
				"userchoice", 
				UserChoiceInterpreter.InterpretTag,
				false);

			AddParserCommand(
				"wait", 
				WaitInterpreter.InterpretTag,
				false
			);

		}

		void ResetBackground()
		{
			// The background comes from the saved path under Resources, then an autosave is
			// written straight away.
			background.texture = Resources.Load<Texture>(SaveFile.Background);
			SaveFile.Autosave();

			if(debug)
			{
				Debug.Log("<color=green>Loading background: " +SaveFile.Background+ "</color>");
			}
		}

		void ResetSpeaker()
		{
			// The speaker and display state are rebuilt only when a speaker was saved. The speaker
			// is then hidden either way, leaving it set up but not visible.
			if(!string.IsNullOrEmpty(SaveFile.Speaker))
			{
				if(debug)
				{
					Debug.Log("<color=green>Loading display mode: " +SaveFile.DisplayMode+ "</color>");
				}

				//switch between phone and other types of dialogue displays
				if(SaveFile.DisplayMode == "phone")
				{
					SharedUI.ShowPhone(this, false);
					SharedUI.InstantiateSavedPhoneMessages(phoneDisplay);
				}
				
				SharedUI.InstantiateSavedBackgroundCharacters();

				if(debug)
				{
					Debug.Log("<color=green>Loading speaker: " +SaveFile.Speaker+ 
							"," +SaveFile.SpeakerMood+ "," +SaveFile.SpeakerNickname+ "</color>");
				}

				//load the speaker
				SharedUI.SetSpeaker(SaveFile.Speaker, SaveFile.SpeakerMood, SaveFile.SpeakerNickname, this);

				//sets an empty display box ready 
				SharedUI.SetDialogueOnActiveDisplay(null, this);
			}

			//Hide the speaker on the screne (but do not erase it from memory for now)
			SharedUI.HideSpeaker(this);
		}
		
		///<summary>
		///False when the story file could not be loaded. A file that fails to load goes the
		///	way of an empty GoTo target: the fallback, else the bookmark, else the error.
		///</summary>
		bool LoadStoryFile()
		{
			if(debug)
			{
				Debug.Log("<color=green>Loading Story File: " +SaveFile.Filename+
						" from episode " +SaveFile.BaseURL+ " at position " +
						SaveFile.PositionInFile+ "</color>");
			}

			string __location = "story scripts/" +SaveFile.BaseURL+ "/" +SaveFile.Filename;

			// Both parts must be set. Otherwise the path would be incomplete, so an error is shown
			// and the parser is left as it was.
			if(!string.IsNullOrEmpty(SaveFile.BaseURL) && 
				!string.IsNullOrEmpty(SaveFile.Filename))
			{
				if(_parser.LoadFile(__location))
				{
					_parser.GoToNode(SaveFile.PositionInFile);
					return true;
				}

				GoTo(string.Empty);
			}
			else
			{
				SharedUI.DisplayError(ApplicationManager.instance.errorHandling.failedLoadingStoryFileMessage);
			}
			return false;
		}

		///<summary>
		///Gotos can occur from any interpreter.  Usually done by migrating between
		///	story files.
		///This method has two modes: 1) goto story file, and 2) goto position in
		///	current story file
		///</summary>
		public void GoTo(string in_target)
		{
			bool __bypassForFallback = false;

			//This mode happens when the target passed is not valid.
			// This generally results in an error when trying to load the next
			// storyfile, for example typographical error in the XML.
			if(string.IsNullOrEmpty(in_target))
			{
				Debug.LogWarning((string.IsNullOrEmpty(_previouslyLoadedFilename)) ?
								"Forced to load fallback but no record exists of current story file." :
								"Forced to load fallback from story file " +_previouslyLoadedFilename);

				// With an empty target, the fallback table is keyed by the file loaded before the
				// current one. _previouslyLoadedFilename is wiped in ResetScene, so right after a
				// scene load no fallback is found.
				string __fallback = LookUpFallBackTargetForStoryFile(_previouslyLoadedFilename);

				//normal, default fallback target
				if(!string.IsNullOrEmpty(__fallback))
				{
					//load the target and let the method flow naturally
					in_target = __fallback;
				}
				else
				{
					//Absolute Fallback since we cannot read the content.  
					//Attemtp to reload the last checkpoint exists and get the user out
					//	of the bad story file
					//If that fails, show an error.

					//Check if we have any save data
					if(SaveFile.SaveExistsForBookmark())
					{
						// Input is blocked while the recovery alert shows. It is re-enabled only
						// when the bookmark loads and the Game scene is reloaded from the restored
						// save.
						allowClickToAdvance = false;

						AlertBox.Show(ApplicationManager.instance.errorHandling.recoveredLoadingStoryFileMessage,
								null,
								"OK"
						);

						if(SaveFile.LoadAndEraseBookmark())
						{
							allowClickToAdvance = true;
							SceneManager.LoadScene("Game");
						}
						else
						{
							Debug.LogWarning("Error loading bookmark during fallback.  Could not recover.");
							SharedUI.DisplayError(ApplicationManager.instance.errorHandling.failedLoadingStoryFileMessage);
						}

					}
					//No recovery options, show the error
					else
					{
						Debug.LogWarning("Fallback not found and bookmark does not exist." +
							"  Could not recover.");
						SharedUI.DisplayError(ApplicationManager.instance.errorHandling.failedLoadingStoryFileMessage);
					}

					// After any recovery attempt the normal goto below is skipped, because
					// in_target is still empty.
					__bypassForFallback = true;
				}
			}

		
			if(!__bypassForFallback)
			{
				// This mode happens if the target can be found in the current open story file.
				if(_parser.IsNode(in_target))
				{
					if(debug)
					{
						Debug.Log("<color=green>GoTo - moving to new position: " +in_target+ "</color>");
					}

					_parser.GoToNode(in_target);

					SaveFile.PositionInFile = in_target;
				}
				// This mode happens if the target is a new story file.
				else
				{
					if(debug)
					{
						Debug.Log("<color=green>GoTo - moving to new file: " +in_target+ "</color>");
					}

					//store this for later if we need to create a fallback state
					_previouslyLoadedFilename = SaveFile.Filename;

					SaveFile.Filename = in_target;
					// A new file always starts from position "0".
					SaveFile.PositionInFile = "0";

					if(LoadStoryFile())
					{
						AdvanceStory();
					}
				}
			}

		}

		///<summary>
		///Moves the story to the next tag in the story file.
		//Any type of key presses / buttons / taps call this to increment the story.
		///</summary>
		public void AdvanceStory()
		{

			if(SceneManager.GetActiveScene().name != "Game")
			{
				return;
			}

			if(debug)
			{
				Debug.Log("<color=green>[AdvanceStory] at " + Time.time+ "</color>");
			}

			//Type out the text in the speaker box using the text typer component
			//	if text is caught mid-type, advance the state and allow the user 
			//	to continue reading
			TextTyper __would_be_active_typer = FindObjectOfType<TextTyper>();

			if(null != __would_be_active_typer && !__would_be_active_typer.IsComplete)
			{
				AdvanceStoryFinishTyping(__would_be_active_typer);
			}
			else
			if(null != _dialogueQueue && _dialogueQueue.Count > 0)
			{
				AdvanceStoryShowQueuedDialogue();
			}
			else
			{
				AdvanceStoryGetNextTag();
			}//logical brancihng for AdvanceStory
		}

		string LookUpFallBackTargetForStoryFile(string in_currentFile)
		{
			string __returnValue = string.Empty;

			if(!string.IsNullOrEmpty(in_currentFile) && 
			ApplicationManager.instance.errorHandling.fallbackTargets.ContainsKey(in_currentFile))
			{

				//NOTE this can return a null value
				__returnValue = ApplicationManager.instance.errorHandling.fallbackTargets[in_currentFile];
			}

			return __returnValue;
		}
  
		//AdvanceStory() helper method
		void AdvanceStoryShowQueuedDialogue()
		{
			if(debug)
			{
				Debug.Log("<color=green>AdvanceStory - Showing next queued dialogue</color>");
			}
			//Player and Other type go into special text boxes for choices
			ActiveDisplay.DisplayDialogue(_dialogueQueue[0]);

			_dialogueQueue.RemoveAt(0);

			//Skip mode can advance texts in smaller chunks:
			if(Settings.SkipConversations && allowClickToAdvance)
			{
				_lastClickAt = Time.time;
				LeanTween.delayedCall(ApplicationManager.instance.timing.secondsToDelayAdvanceOnSkipMode, AdvanceStory);
			}
				
		}

		//AdvanceStory() helper method
		void AdvanceStoryFinishTyping(TextTyper in_typer)
		{
			if(debug)
			{
				Debug.Log("<color=green>AdvanceStory - Quick completing text typer: " +in_typer+ " child of " 
					+in_typer.transform.parent+  "</color>");
			}
			
			//finish out the current text and stop
			//	the story from advancing so the user can finish the current
			//	typing chain.
			in_typer.JumpToEnd();

			//Skip mode can advance texts in smaller chunks:
			if(Settings.SkipConversations && allowClickToAdvance)
			{
				_lastClickAt = Time.time;
				LeanTween.delayedCall(ApplicationManager.instance.timing.secondsToDelayAdvanceOnSkipMode, AdvanceStory);
			}

		}

		//AdvanceStory() helper method
		void AdvanceStoryGetNextTag()
		{
			if(debug)
			{
				Debug.Log("<color=green>AdvanceStory - getting next tag from xml parser</color>");
			}

			//get the next xml tag to parse
			XmlNode __current_tag_being_interpreted = _parser.GetNextTag();

			//Reached END of file.  Don't update any state and return gracefully:
			if(null != __current_tag_being_interpreted)
			{
				AdvanceStorySaveNewPosition(__current_tag_being_interpreted);

				//Perform the commands using delegate methods cached to operate
				//	against the 
				if(storyCommands.ContainsKey(__current_tag_being_interpreted.Name))
				{
					AdvanceStoryInvokeCommand(__current_tag_being_interpreted);
				}
				//Command not found, ignore and try another tag
				else
				{
					// Unknown tags are skipped by advancing again at once. A long run of
					// unregistered tags deepens the call stack by one AdvanceStory per tag.
					AdvanceStoryRecurse();
				}
			}
		}

		//AdvanceStory() helper method
		void AdvanceStorySaveNewPosition(XmlNode in_node)
		{
			//store the state of the new node.	
			if(null != in_node.Attributes &&
				null != in_node.Attributes.GetNamedItem("id"))
			{
				SaveFile.PositionInFile = in_node.Attributes.GetNamedItem("id").Value;

				if(debug)
				{
					Debug.Log("<color=green>AdvanceStory(b) - saving new story position: "
						+SaveFile.PositionInFile+ "</color>");
				}
			}
		}

		//AdvanceStory() helper method
		void AdvanceStoryInvokeCommand(XmlNode in_node)
		{
			//Allow the story command to override the default (universal) allow click
			//	advance for this running story command
			allowClickToAdvance = allowClickToAdvanceWithStoryCommand[in_node.Name];

			if(debug)
			{
				Debug.Log("<color=green>AdvanceStory(c) - allowClickToAdvance:" +allowClickToAdvance+ "</color>");
			}

			//Perform the commands using delegate methods cached to operate
			//	against the gamecontroller method pointers.
			if(null != storyCommands[in_node.Name])
			{
				if(debug)
				{
					Debug.Log("<color=green>AdvanceStory(c) - Parsing story node: " +in_node.Name+ "</color>");
				}
				storyCommands[in_node.Name](in_node);
			}
		}

		//AdvanceStory() helper method
		void AdvanceStoryRecurse()
		{
			if(debug)
			{
				Debug.Log("<color=green>AdvanceStory(d) - advancing story</color>");
			}
			AdvanceStory();
		}


		#region PUBLIC GAMECONTROLLER METHODS
		///<summary>
		///Hides the active dialogue display unless it is the phone
		///</summary>
		public void HideDialogue()
		{
			if(debug)
			{
				Debug.Log("<color=green>Hiding dialogue box</color>");
			}

			// The phone display is never hidden here. It stays up until phone mode ends.
			if(null != ActiveDisplay && ActiveDisplay != phoneDisplay)
			{
				ActiveDisplay.gameObject.SetActive(false);
			}
		}

		public void SetDialogueSegments(
			List<string> in_queuedDialogue, 
			string in_displayCategory,
			bool in_extraSpaceNeeded = false
		)
		{
			// The list is kept by reference, not copied. AdvanceStoryShowQueuedDialogue removes
			// from it, so the caller's list empties as the story advances.
			_dialogueQueue = in_queuedDialogue;

			// Order matters. The old prompt must be released before SetPromptAndClearOldDisplay
			// may store a new one, and the speaker check must see the previous ActiveDisplay
			// before SelectCurrentActiveDisplay replaces it.
			HidePromptWhenNeeded();
			SetPromptAndClearOldDisplay(in_displayCategory);
			HideSpeakerWhenSwitchingFromThoughtToPhone(in_displayCategory);
			SelectCurrentActiveDisplay(in_displayCategory);
			AccommodatePlayerChoices(in_extraSpaceNeeded);

			// Shown before the prompt tween starts so the new box appears while the old one slides
			// out.
			ActiveDisplay.gameObject.SetActive(true);

			ShowPromptWhenNeeded(in_extraSpaceNeeded);
			
		}

		///<summary>
		///Clears the user choice, player and narrator dialogue boxes
		///</summary>
		public void ClearOldDialogueDisplay()
		{
			if(null != ActiveDisplay)
			{
				ActiveDisplay.typer.Clear();
				ActiveDisplay.gameObject.SetActive(false);
			}

			//If we're currently animating out a prompt from a previous choice, clear that too:
			if(null != _promptDisplay)
			{
				_promptDisplay.typer.Clear();
				_promptDisplay.gameObject.SetActive(false);
			}
		}
		#endregion PUBLIC GAMECONTROLLER METHODS

		#region MISC HELPER METHODS
		private void HideSpeakerWhenSwitchingFromThoughtToPhone(string in_displayCategory)
		{
			//special case:
			//	player is switch from the thought type to the phone type,
			//	in this case, we need to hide the speaker in the self.
			//	we don't do this from phone to thought.
			if(ActiveDisplay == thoughtDisplay && in_displayCategory == "phone")
			{
				SharedUI.HideSpeaker(this);
			}
		}

		private void SelectCurrentActiveDisplay(string in_displayCategory)
		{
			// An unknown category leaves ActiveDisplay unchanged, so the new segments go into
			// whichever box was last active.
			switch(in_displayCategory)
			{
				case "thought":
					ActiveDisplay = thoughtDisplay;
					break;
				case "choice":
					ActiveDisplay = playerDisplay;
					break;
				case "player":
					ActiveDisplay = playerDisplay;
					break;
				case "other":
					ActiveDisplay = otherDisplay;
					break;
				case "phone":
					ActiveDisplay = phoneDisplay;
					break;
			}

		}

		private void SetPromptAndClearOldDisplay(string in_displayCategory)
		{
			
			//clear the old display that was still around
			if(null != ActiveDisplay)
			{
				//By default, wipe out the historical dialogue
				//	unless we're coming directly before a choice and we're not stacking text in a block
				//SAME (but inverted) logic in the fadeout special case in ShowPromptWhenNeeded
				if((SaveFile.DisplayMode == "normal") || 
				(SaveFile.DisplayMode == "phone") && in_displayCategory != "thought")
				{
					//choice displays animate themselves 
					//	however they do not wipe away their text
					//	the assumption here is that if the choice are animating they've been read.
					//if caught in mid animation (a stack of texts), wipe away any partial-transitions to 
					//	display the statement display fresh.
					//choice, not player refers to tapping dialogue box count
					//SAME (but inverted) logic in the fadeout special case in ShowPromptWhenNeeded
					if(in_displayCategory == "choice" && ActiveDisplay != playerDisplay)
					{
						// A non-player display read just before a choice is kept on screen as the
						// prompt instead of being cleared. Its position is saved so
						// HidePromptWhenNeeded can slide it back later.
						_promptDisplay = ActiveDisplay;
						_promptDisplayOrigin = _promptDisplay.gameObject.transform.localPosition;
					}
					//all other displays need a fade down to clear them off screen
					else
					{
						ClearOldDialogueDisplay();
					}
				}
			}

		}

		void AccommodatePlayerChoices(bool in_extraSpaceNeeded)
		{
			if(in_extraSpaceNeeded)
			{
				// Record where the box sits before raising it to activeDisplayExtraY, so a later
				// segment without extra space can tween it back. A box raised already keeps the
				// origin recorded before.
				if(ActiveDisplay.gameObject.transform.localPosition.y != activeDisplayExtraY)
				{
					_activeDisplayOrigin = ActiveDisplay.gameObject.transform.localPosition;
				}

				speakerNameBackground.rectTransform.anchoredPosition =
					SharedUI.LABEL_POSITION_PLAYER_EXTRA_SPACE;

				LeanTween.moveLocalY(ActiveDisplay.gameObject, 
										activeDisplayExtraY, 
										secondsToTransitionPrompt)
										.setEase(LeanTweenType.easeInOutCubic);
			}
			//ensure origin is >0 so we don't affect changes every single cycle.
			else if((ActiveDisplay.GetComponent<RectTransform>().anchoredPosition.y > _activeDisplayOrigin.y) 
					&& (_activeDisplayOrigin != Vector3.zero))
			{

				LeanTween.moveLocalY(ActiveDisplay.gameObject, 
										_activeDisplayOrigin.y, 
										secondsToTransitionPrompt)
										.setEase(LeanTweenType.easeInOutCubic);
			}
		}
		#endregion MISC HELPER METHODS

		#region parser setup methods
		private void AddParserCommand(string in_tag, System.Action<XmlNode> in_parser, bool in_allowClickToAdvanceWithCommand)
		{
			// Dictionary.Add throws on a duplicate tag, so each tag may be registered once.
			// InitParser clears both maps first so it can be re-run.
			storyCommands.Add(in_tag, in_parser);
			allowClickToAdvanceWithStoryCommand.Add(in_tag, in_allowClickToAdvanceWithCommand);
		}
		#endregion parser setup methods

		#region FadePrompt helper methods
		void ShowPromptWhenNeeded(bool in_extraSpaceNeeded)
		{
			if(null != _promptDisplay)
			{
				if(in_extraSpaceNeeded)
				{
					_promptDisplay.dialogueText.fontSize = promptFontSizeForMoreThanThreeChoiceOptions;
					_promptDisplay.dialogueText.resizeTextMaxSize = promptFontSizeForMoreThanThreeChoiceOptions;
				}

				LeanTween.moveLocalY(_promptDisplay.gameObject, 
											promptDestination, 
											secondsToTransitionPrompt)
											.setEase(LeanTweenType.easeInOutCubic);
			}
		}

		void HidePromptWhenNeeded()
		{
			if(null != _promptDisplay)
			{
				// Load these onto the stack since _promptDisplay is about to be reassigned
				DialogueDisplay __display = _promptDisplay;
				Vector3 __origin = _promptDisplayOrigin;

				__display.dialogueText.fontSize = promptFontSizeStandard;
				__display.dialogueText.resizeTextMaxSize = promptFontSizeStandard;

				// Slide the old prompt back to the origin captured when it became the prompt, and
				// restore the standard font size in case it was shrunk for more than three
				// choices.
				LeanTween.moveLocalY(__display.gameObject, 
										__origin.y,
										secondsToTransitionPrompt)
										.setEase(LeanTweenType.easeInOutCubic);

				// The deactivation runs only after the slide finishes. If this display has
				// meanwhile become ActiveDisplay again, it is left on screen with its text, so a
				// display reused as the speaker box isn't wiped.
				LeanTween.delayedCall(__display.gameObject, secondsToTransitionPrompt, 
					()=>
					{	
						//Covers the special case the table fade has now been repurposed to be the speaker.
						if(__display != ActiveDisplay)
						{
							__display.typer.Clear();
							__display.gameObject.SetActive(false);
						}
					}
				);

				// Cleared after the tween and delayed call were queued on the local copies, so the
				// next SetDialogueSegments can assign a new prompt without touching this one.
				_promptDisplay = null;//dereference 
			}
		}
		#endregion FadePrompt helper methods

		#region USER INPUT METHODS
		public void RequestAdvanceStoryViaUI()
		{
			if(CanAdvanceStoryViaUI())
			{
				if(debug)
				{
					Debug.Log("<color=green>User click to advance ["
						+SaveFile.DisplayMode+ "] at: " +Time.time+ "</color>");
				}
				_lastClickAt = Time.time;
				AdvanceStory();
			}
		}

		public bool CanAdvanceStoryViaUI()
		{
			return (EnoughTimeSinceLastInput() && 
				UIReadyToReceiveInput() && 
				GameIsInProperMode());
		}

		bool EnoughTimeSinceLastInput()
		{
			Debug.Log($"Attempting advancing at {Time.time}. last advanced at {_lastClickAt}. Delta is {Time.time - _lastClickAt} and must be greater than {ApplicationManager.instance.timing.secondsBetweenTapsClicks}");

			// The gap must be strictly greater than secondsBetweenTapsClicks. A tap exactly at the
			// limit is rejected.
			return ((Time.time - _lastClickAt) > ApplicationManager.instance.timing.secondsBetweenTapsClicks);
		}

		bool UIReadyToReceiveInput()
		{
			return (
					
					!PhoneHasPendingText && 
					
					!DebugSettings.debugToolActive &&
					
					(
						null == EventSystem.current.currentSelectedGameObject ||
						
							"home" != 
								EventSystem.current.currentSelectedGameObject.name.ToLower()
					)
			);
		}

		bool GameIsInProperMode()
		{
			// In phone mode taps only advance while the thought box is active, and then regardless
			// of allowClickToAdvance. Other phone messages advance through their own flow.
			return (
					SaveFile.DisplayMode == "normal" && allowClickToAdvance ||
						SaveFile.DisplayMode == "phone" && ActiveDisplay == thoughtDisplay
			);
		}
		#endregion USER INPUT METHODS
	}
}
