using UnityEngine;
using UnityEngine.UI;

using LongStory.Localization;
using LongStory.Serialization;

namespace LongStory.UI
{
	/// <summary>
	/// Reveals text over time by hiding the untyped tail with a fully transparent colour tag, so
	/// the layout does not shift while typing.
	/// </summary>
	public class TextTyper : MonoBehaviour
	{
		#region constants

		/// <summary>
		/// At 7 ms per character, 1 second reveals 142 characters.
		/// </summary>
		const float MILLISECONDS_PER_CHARACTER = 7.0f;
		const string STATE_TYPING = "typing";
		const string STATE_COMPLETE = "complete";

		#endregion

		#region properties

		public AudioSource sound;

		private Text _display;
		private string _string;
		private string _state = STATE_COMPLETE;
		private float _beganTypingTime;
		private bool _jumpToEnd;

		#endregion
		#region initialization
		private void Awake()
		{
			_display = GetComponent<Text>();
		}

		private void Start()
		{
			if (null != _display)
			{
				if (!string.IsNullOrEmpty(_display.text))
				{
					// Text set in the editor is taken over and typed out from Start.
					SetString(_display.text);
					_display.text = string.Empty;
				}
			}
		}
		#endregion

		#region behaviors
		public void SetString(string in_string)
		{
			_string = in_string;
			_beganTypingTime = Time.time;
			_state = STATE_TYPING;

			if (null != sound)
			{
				sound.Play();
			}
		}

		public void SetDisplay(Text in_display)
		{
			_display = in_display;
		}

		public void JumpToEnd()
		{
			// Setting the flag makes the update show the full string and stop the sound. It is
			// cleared after, as that update does nothing when no string is typing.
			_jumpToEnd = true;
			UpdateDisplayText();
			_jumpToEnd = false;
			_state = STATE_COMPLETE;
		}

		public void Clear()
		{
			if(_display) {
				_display.text = string.Empty;
			}
			_string = string.Empty;
			_state = STATE_COMPLETE;
		}

		public bool IsComplete
		{
			get
			{
				return _state == STATE_COMPLETE;
			}
		}

		private void Update()
		{
			UpdateDisplayText();
		}

		private void UpdateDisplayText()
		{
			if(null != _display && !string.IsNullOrEmpty(_string) && _state != STATE_COMPLETE)
			{
				// calculate how many characters have been typed out of the current string
				// starting from the time stamp it began to type out the string.
				float elapsedMilliseconds = (Time.time - _beganTypingTime) * 1000.0f;
				// calculate the index of the string that indicates how much of the
				// string has actually been typed (roughly).
				int typedSoFar = (int)Mathf.Floor(elapsedMilliseconds / MILLISECONDS_PER_CHARACTER);

				typedSoFar = StopTypingAtEndOrOnCommand(typedSoFar);
				// typedSoFar is clamped to the string length first, so Substring never goes out of
				// range.
				_display.text = _string.Substring(0,typedSoFar) +
				"<color=#00000000>" + _string.Substring(typedSoFar) + "</color>";              
			}
		}

		int StopTypingAtEndOrOnCommand(int in_typedSoFarIndex)
		{
			// detect commands which require forcing the line to display instantly
			if (_jumpToEnd)
			{
				_jumpToEnd = false;
				_state = STATE_COMPLETE;
			}
			else if(in_typedSoFarIndex > _string.Length)
			{
				_state = STATE_COMPLETE;
			}

			if (_state == STATE_COMPLETE)
			{
				in_typedSoFarIndex = _string.Length;
				if(null != sound)
				{
					sound.Stop();
				}
			}
			return in_typedSoFarIndex;
		}
		#endregion
	}
}
