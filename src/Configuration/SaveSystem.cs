/*
 * Save settings edited in the inspector. Settings.LoadOrReset checks the stored dataVersion
 * against gameDataVersion and supportedLegacyDataVersions; a version in neither causes all save
 * slots to be erased. Settings.Save always writes gameDataVersion.
 */
using System.Collections.Generic;

using UnityEngine;

namespace LongStory.Configuration
{
    [CreateAssetMenu(fileName = "SaveSystem", menuName = "Northwind VN Configuration/Save System")]
    public class SaveSystem : ScriptableObject
    {
		[Tooltip("How many save slots are supported.  Changing this requires code and UI updates.")]
		public int          numberOfSlots;
		[Tooltip("Tracks saved game versions that can be loaded at runtime.  Removind a string from this list will ERASE existing saves of the corresponding version when the game is run.")]
		public List<string> supportedLegacyDataVersions;
		[Tooltip("Tracks saved game version.  New saves will be written with this version.")]
		public string       gameDataVersion;
    }
}
