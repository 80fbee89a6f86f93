/*
 * Holds the app-wide settings in static fields and loads them from, or writes them to, an XML file
 * under the persistent data path. It also wipes saves when the stored data version is not
 * supported. Public setters change a field only when the value differs, then set _dirty so that
 * the next Save writes the file; Save does nothing while _dirty is false. LoadOrReset is the
 * startup entry point: it either reads every tag into the fields or, for a missing or unsupported
 * file, erases all save slots and writes fresh defaults. Mute has no field of its own and reads
 * and writes AudioListener.pause directly.
 */
using System;
using System.Xml;

using UnityEngine;

using LongStory.Configuration;
using LongStory.Localization;
using LongStory.Serialization;
using LongStory.Utils;

namespace LongStory.App
{
	public static class Settings
	{
		#region Const Strings
		/// <summary>
		/// Element names inside the XML root; renaming one means existing files no longer supply
		/// that value under the new name.
		/// </summary>
		const string DATA_VERSION_TAG = "dataVersion";
		const string MUTE_TAG = "mute";
		const string LANGUAGE_TAG = "language";
		const string CURRENT_SAVE_SLOT_TAG = "currentSaveSlot";
		const string EPISODE_TWO_UNLOCKED_TAG = "episodeTwoUnlocked";
		const string EPISODE_THREE_UNLOCKED_TAG = "episodeThreeUnlocked";
		const string EPISODE_FOUR_UNLOCKED_TAG = "episodeFourUnlocked";
		const string EPISODE_FIVE_UNLOCKED_TAG = "episodeFiveUnlocked";
		const string EPISODE_SIX_UNLOCKED_TAG = "episodeSixUnlocked";
		const string EPISODE_SEVEN_UNLOCKED_TAG = "episodeSevenUnlocked";
		const string BONUS_EPISODE_UNLOCKED_TAG = "bonusEpisode1Unlocked";
		const string BUNDLE_UNLOCKED_TAG = "bundleUnlocked";

		/// <summary>
		/// Appended directly to FileIO.PersistentDataPath; no path separator is added here.
		/// </summary>
		const string FILENAME = "settings.xml";
		#endregion
		#region Actions
		/// <summary>
		/// Raised by the SaveSlot setter after the new slot is stored, so handlers read the new
		/// value; not raised when LoadOrReset or Reset assign the slot field directly.
		/// </summary>
		public static Action onSaveSlotUpdated;
		/// <summary>
		/// Raised only by the EpisodeTwoUnlocked setter on a real change; LoadOrReset and Reset
		/// assign the field without raising it.
		/// </summary>
		public static Action onEpisodeTwoStatusChanged;
		#endregion
		#region Member Vars
		private static string 	_currentMusic;
		/// <summary>
		/// This default also applies when a loaded file has an empty language or an older data
		/// version.
		/// </summary>
		private static string   _language					= "en";
		private static bool 	_skipConversations;
		private static int 		_saveSlot;
		/// <summary>
		/// Version string read from the file; once a legacy file is accepted it is replaced by the
		/// current gameDataVersion.
		/// </summary>
		private static string   _savedDataVersion;
		private static bool		_episodeTwoUnlocked			= false;
		private static bool		_episodeThreeUnlocked		= false;
		private static bool		_episodeFourUnlocked		= false;
		private static bool		_episodeFiveUnlocked		= false;
		private static bool     _episodeSixUnlocked 		= false;
		private static bool     _episodeSevenUnlocked 		= false;
		private static bool     _bonusEpisode1Unlocked 		= false;
		private static bool     _bundleUnlocked 			= false;
		/// <summary>
		/// Set by every setter that changes a persisted value, and by Reset and LoadOrReset; Save
		/// writes nothing while it is false.
		/// </summary>
		private static bool		_dirty						= false;
		#endregion
		public static bool Mute
		{
			get
			{
				return AudioListener.pause;
			}
			set
			{
				// Because the state lives in AudioListener.pause, the value loaded by LoadOrReset
				// is what this getter and Save report.
				if(AudioListener.pause != value)
				{
					AudioListener.pause = value;
					_dirty = true;
				}
			}
		}

		public static string Language
		{
			get
			{
				return _language;
			}
			set
			{
				if(_language != value)
				{
					_language = value;
					// Reloads localized text for the new code; it runs only on a real change, so
					// assigning the same code twice does not reload.
					Localizer.SetUp(value);
					_dirty = true;
				}
			}
		}

        public static int SaveSlot
        {
            get
            {
                return _saveSlot;
            }
            set
            {
                if(_saveSlot != value)
                {
                    _saveSlot = value;
                    onSaveSlotUpdated?.Invoke();
 
                    _dirty = true;
                }
            }
        }

		public static bool EpisodeTwoUnlocked
		{
			get
			{
				return _episodeTwoUnlocked;
			}
			set
			{
				if(_episodeTwoUnlocked != value)
				{
					_episodeTwoUnlocked = value;
					onEpisodeTwoStatusChanged?.Invoke();
					_dirty = true;
				}
			}
		}

		public static bool EpisodeThreeUnlocked
		{
			get
			{
				return _episodeThreeUnlocked;
			}
			set
			{
				if(_episodeThreeUnlocked != value)
				{
					_episodeThreeUnlocked = value;
					_dirty = true;
				}
			}
		}

		public static bool EpisodeFourUnlocked
		{
			get
			{
				return _episodeFourUnlocked;
			}
			set
			{
				if(_episodeFourUnlocked != value)
				{
					_episodeFourUnlocked = value;
					_dirty = true;
				}
			}
		}

		public static bool EpisodeFiveUnlocked
		{
			get	{return _episodeFiveUnlocked;}
			set
			{
				if(_episodeFiveUnlocked != value)
				{
					_episodeFiveUnlocked = value;
					_dirty = true;
				}
			}
		}

		public static bool EpisodeSixUnlocked
		{
			get	{return _episodeSixUnlocked;}
			set
			{
				if(_episodeSixUnlocked != value)
				{
					_episodeSixUnlocked = value;
					_dirty = true;
				}
			}
		}

		public static bool EpisodeSevenUnlocked
		{
			get	{return _episodeSevenUnlocked;}
			set
			{
				if(_episodeSevenUnlocked != value)
				{
					_episodeSevenUnlocked = value;
					_dirty = true;
				}
			}
		}

		public static bool BonusEpisode1Unlocked
		{
			get	{return _bonusEpisode1Unlocked;}
			set
			{
				if(_bonusEpisode1Unlocked != value)
				{
					_bonusEpisode1Unlocked = value;
					_dirty = true;
				}
			}
		}

		public static bool BundleUnlocked
		{
			get { return _bundleUnlocked; }
			set
			{
				if(_bundleUnlocked != value)
				{
					_bundleUnlocked = value;
					_dirty = true;
				}
			}
		}

		/// <summary>
		/// Session-only flag: its setter does not set _dirty and Save does not write it, so it
		/// starts as false on each launch.
		/// </summary>
		public static bool SkipConversations
		{
			get
			{
				return _skipConversations;
			}
			private set
			{
				_skipConversations = value;

				string message = value
								? "Skipping conversations."
								: "Not skipping conversations.";

	        	Debug.Log(message);
			}
		}

        /// <summary>
        /// The only way to change SkipConversations from outside, since its setter is private; each
        /// call flips it and logs the new state.
        /// </summary>
        public static void ToggleSkipConversations()
        {
            SkipConversations = !SkipConversations;
        }

		/// <summary>
		/// Example: if the file version equals gameDataVersion and the language is "fr", the fields
		/// load and nothing is written. If the file version is a listed legacy version, the fields
		/// load, then the language is forced to "en", the current version is stamped and the file
		/// is rewritten. If the version is not listed at all, all save slots are erased and
		/// defaults are written.
		/// </summary>
		public static void LoadOrReset()
		{
			string savepath = FileIO.PersistentDataPath + FILENAME;
			if (!FileIO.Exists(savepath))
			{
				CreateNewData();
				return;
			}

			XmlDocument doc = FileIO.LoadXml(savepath);

			// Read first because the version decides whether the rest of the file is used at all.
			_savedDataVersion                   = XmlUtils.GetStringValue(doc.DocumentElement, DATA_VERSION_TAG, false);
			if (_savedDataVersion != ApplicationManager.instance.saveSystem.gameDataVersion &&
				!ApplicationManager.instance.saveSystem.supportedLegacyDataVersions.Contains(_savedDataVersion))
			{
				CreateNewData();
				return;
			}

			// Fields are assigned directly, bypassing the setters, so no change events fire,
			// Localizer.SetUp is not called and _dirty is not set.
			AudioListener.pause 				= XmlUtils.GetBooleanValue(doc.DocumentElement, MUTE_TAG);
			_saveSlot                           = XmlUtils.GetIntValue(doc.DocumentElement, CURRENT_SAVE_SLOT_TAG);
			_episodeTwoUnlocked                 = XmlUtils.GetBooleanValue(doc.DocumentElement, EPISODE_TWO_UNLOCKED_TAG);
			_episodeThreeUnlocked               = XmlUtils.GetBooleanValue(doc.DocumentElement, EPISODE_THREE_UNLOCKED_TAG);
			_episodeFourUnlocked                = XmlUtils.GetBooleanValue(doc.DocumentElement, EPISODE_FOUR_UNLOCKED_TAG);
			_episodeFiveUnlocked                = XmlUtils.GetBooleanValue(doc.DocumentElement, EPISODE_FIVE_UNLOCKED_TAG);
			_episodeSixUnlocked                 = XmlUtils.GetBooleanValue(doc.DocumentElement, EPISODE_SIX_UNLOCKED_TAG);
			_episodeSevenUnlocked               = XmlUtils.GetBooleanValue(doc.DocumentElement, EPISODE_SEVEN_UNLOCKED_TAG);
			_bonusEpisode1Unlocked              = XmlUtils.GetBooleanValue(doc.DocumentElement, BONUS_EPISODE_UNLOCKED_TAG);
			_bundleUnlocked                     = XmlUtils.GetBooleanValue(doc.DocumentElement, BUNDLE_UNLOCKED_TAG);
			_language                           = XmlUtils.GetStringValue(doc.DocumentElement, LANGUAGE_TAG, false);
			// A legacy version also lands here, so any language stored by an older version is
			// replaced by "en" while the file is upgraded.
			if(string.IsNullOrEmpty(_language) || _savedDataVersion != ApplicationManager.instance.saveSystem.gameDataVersion)
			{
				_language                           = "en";
				_savedDataVersion                   = ApplicationManager.instance.saveSystem.gameDataVersion;
				// Must be set before the call, because Save returns early while _dirty is false.
				_dirty                              = true;
				Save();
			}
		}

		/// <summary>
		/// Reset marks the restored defaults dirty, so the Save that follows is not skipped and
		/// writes a complete default file.
		/// </summary>
		private static void CreateNewData()
		{
			SaveFile.EraseAllSaveSlots();

			DeleteSettingsFile();
			Reset();
			Save();
		}

		/// <summary>
		/// Deletes the settings file at the concatenated path; save slots are not touched here.
		/// </summary>
		public static void DeleteSettingsFile()
		{
			string path = FileIO.PersistentDataPath + FILENAME;
			if (FileIO.Exists(path))
			{
				FileIO.Delete(path);
			}
		}

		/// <summary>
		/// Writes the current gameDataVersion, not the version read from the file, and writes
		/// booleans as bool.ToString text ("True" or "False"). Mute is taken from
		/// AudioListener.pause at the moment of saving.
		/// </summary>
		public static void Save()
		{
			if (_dirty == false)
			{
				return;
			}

			XmlDocument doc = new XmlDocument();
			doc.AppendChild(XmlUtils.CreateNode(doc, "settings", string.Empty));
			doc.DocumentElement.AppendChild(XmlUtils.CreateNode(doc, DATA_VERSION_TAG, ApplicationManager.instance.saveSystem.gameDataVersion));
			doc.DocumentElement.AppendChild(XmlUtils.CreateNode(doc, MUTE_TAG, Mute.ToString()));
			doc.DocumentElement.AppendChild(XmlUtils.CreateNode(doc, LANGUAGE_TAG, _language));
			doc.DocumentElement.AppendChild(XmlUtils.CreateNode(doc, CURRENT_SAVE_SLOT_TAG, SaveSlot.ToString()));
			doc.DocumentElement.AppendChild(XmlUtils.CreateNode(doc, EPISODE_TWO_UNLOCKED_TAG, EpisodeTwoUnlocked.ToString()));
			doc.DocumentElement.AppendChild(XmlUtils.CreateNode(doc, EPISODE_THREE_UNLOCKED_TAG, EpisodeThreeUnlocked.ToString()));
			doc.DocumentElement.AppendChild(XmlUtils.CreateNode(doc, EPISODE_FOUR_UNLOCKED_TAG, EpisodeFourUnlocked.ToString()));
			doc.DocumentElement.AppendChild(XmlUtils.CreateNode(doc, EPISODE_FIVE_UNLOCKED_TAG, EpisodeFiveUnlocked.ToString()));
			doc.DocumentElement.AppendChild(XmlUtils.CreateNode(doc, EPISODE_SIX_UNLOCKED_TAG, EpisodeSixUnlocked.ToString()));
			doc.DocumentElement.AppendChild(XmlUtils.CreateNode(doc, EPISODE_SEVEN_UNLOCKED_TAG, EpisodeSevenUnlocked.ToString()));
			doc.DocumentElement.AppendChild(XmlUtils.CreateNode(doc, BONUS_EPISODE_UNLOCKED_TAG, BonusEpisode1Unlocked.ToString()));
			doc.DocumentElement.AppendChild(XmlUtils.CreateNode(doc, BUNDLE_UNLOCKED_TAG, BundleUnlocked.ToString()));

			FileIO.SaveXml(doc, FileIO.PersistentDataPath + FILENAME);
		}

		/// <summary>
		/// Restores defaults in memory and marks them dirty; the file changes only on a later Save.
		/// The language changes only when a non-empty code is passed, and it is assigned without
		/// calling Localizer.SetUp. PlayerPrefs.DeleteAll clears every PlayerPrefs key.
		/// </summary>
		public static void Reset(string in_targetLanguage = null)
		{
			_episodeTwoUnlocked = false;
			_episodeThreeUnlocked = false;
			_episodeFourUnlocked = false;
			_episodeFiveUnlocked = false;
			_episodeSixUnlocked = false;
			_episodeSevenUnlocked = false;
			_bonusEpisode1Unlocked = false;
			_bundleUnlocked = false;

			AudioListener.pause = false;

			_saveSlot = 0;
			
			_currentMusic = Sound.NO_MUSIC;
			
			if(string.IsNullOrEmpty(in_targetLanguage) == false)
			{
				_language = in_targetLanguage;
			}

			PlayerPrefs.DeleteAll();

			_dirty = true;
		}

		/// <summary>
		/// Returns true when the file is absent.
		/// </summary>
		public static bool SettingsFileIsMissing()
		{
			string dataPath = FileIO.PersistentDataPath;
			return !FileIO.Exists(dataPath + FILENAME);
		}
	}
}
