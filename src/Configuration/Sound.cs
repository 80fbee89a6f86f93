/*
 * Audio configuration edited in the inspector: effect and music clip names, plus paths for the
 * message and choice sounds. NO_MUSIC is the name that makes AudioManager fade the music out
 * rather than load a clip.
 */
using System.Collections.Generic;

using UnityEngine;

using LongStory.App;

namespace LongStory.Configuration
{
	[CreateAssetMenu(fileName = "Sound", menuName = "Northwind VN Configuration/Sound")]
	public class Sound : ScriptableObject
	{
		[Tooltip("How long to spend fading between background music tracks.")]
		public float audioCrossfadeTime;
		[Tooltip("Path to the receiving-a-message sound effect audio clip.")]
		public string soundMessageReceived;
		[Tooltip("Path to the sending-a-message sound effect audio clip.")]
		public string soundMessageSent;
		[Tooltip("Path to the choice-selection sound effect audio clip.")]
		public string soundChoiceSelect;
		[Tooltip("Path to the choice-confirmation sound effect audio clip.")]
		public string soundChoiceConfirm;
		[Tooltip("Looping musical tracks.")]
		public List<string> soundFilesMusic;
		[Tooltip("Non-looping audio clips.")]
		public List<string> soundFilesEffects;
		
		public const string NO_MUSIC = "none";

		
		/// <summary>
		/// Lowercases the name but compares it with List.Contains exactly, so entries in
		/// soundFilesEffects must be lowercase to match.
		/// </summary>
		public static bool IsSoundFileSFX(string in_name)
		{
			in_name = string.IsNullOrEmpty(in_name) ? string.Empty : in_name.ToLower();
			return ApplicationManager.instance.sound.soundFilesEffects.Contains(in_name);
		}
	}
}
