/*
 * Error-handling data edited in the inspector. It holds a map from the story file loaded when a
 * load fails to the story file to fall back to, plus three messages: one for a recovered load
 * failure, one for an unrecoverable one, and one for when ads are unavailable.
 */
using System;

using LongStory.Dictionaries;

using UnityEngine;

namespace LongStory.Configuration
{
	[CreateAssetMenu(fileName = "Characters", menuName = "Northwind VN Configuration/Error Handling")]
	public class ErrorHandling : ScriptableObject
	{
		[Tooltip("Story file to fall back to if a story file cannot be loaded at runtime.  The first string is the storyfile currently loaded when the error occurs.  The second string is the storyfile to fallback to, if any.")]
		public StringStringDictionary       fallbackTargets;
		
		[Header("Error Messages")]
		[Tooltip("Message to display when the game fails to load a story file but can recover.")]
		public String               recoveredLoadingStoryFileMessage;
		[Tooltip("Message to display when the game fails to load a story file and cannot recover.")]
		public String               failedLoadingStoryFileMessage;
		[Tooltip("Message to display when in-game ads are not available.")]
		public String               adsUnavailableMessage;
	}
}
