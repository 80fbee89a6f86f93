/*
 * Keeps the whole save state in static fields: the player's identity, a dictionary of string story
 * variables, and one EpisodeSave record per episode keyed by base URL, with _episodeSave pointing
 * at the current one. Setting BaseURL selects or creates that current record, and most episode
 * properties read and write through it. SaveToXml turns everything into one XML document, which
 * goes to a per-slot autosave or user save file or is held in memory as the bookmark.
 * LoadStateFromXML wipes memory and rebuilds it from such a document. SaveToFile, the path every
 * file write here goes through, does nothing while DebugSettings.DisableSaving or
 * suppressSaveDuringLoad is set.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;
using LongStory.App;
using LongStory.Configuration;
using LongStory.Testing;
using LongStory.Utils;
using UnityEngine;

namespace LongStory.Serialization
{
    public class SaveFile
    {
        #region Variables
        /// <summary>
        /// When true, SaveToFile logs a message each time it skips a write.
        /// </summary>
        public static bool debug;
        /// <summary>
        /// While true, SaveToFile skips every write and AddPhoneMessage drops new messages.
        /// </summary>
        public static bool suppressSaveDuringLoad;

        /// <summary>
        /// These read ApplicationManager.instance at type initialization; a touch before it exists
        /// (quitting from the permission scene) leaves them empty.
        /// </summary>
        private static string _playerName = ApplicationManager.instance?.characters.defaultName;
        private static string _pronoun = ApplicationManager.instance?.characters.defaultPronoun;
        private static string _genderPresentation = ApplicationManager.instance?.characters.defaultPresentation;
        private static string _currentEpisode = string.Empty;

        /// <summary>
        /// Story flags as string pairs, persisted through VariablesToString and StringToVariables.
        /// </summary>
        public static Dictionary<string, string> variables = new Dictionary<string, string>();
        /// <summary>
        /// Every known episode record, keyed by its baseURL; all of them go into one save document,
        /// and _episodeSave is the current one or null.
        /// </summary>
        private static readonly Dictionary<string, EpisodeSave> EPISODE_SAVES = new Dictionary<string, EpisodeSave>();
        private static EpisodeSave _episodeSave;
        /// <summary>
        /// SaveToBookmark fills this, FlushBookmarkToFile writes it to disk, and EraseBookmark
        /// clears it together with its file.
        /// </summary>
        private static XmlDocument _bookmark;

        /// <summary>
        /// Raised with true when a bookmark is taken and false when it is erased.
        /// </summary>
        public static event Action<bool> BookmarkExistanceEvent;

        #region Properties

        /// <summary>
        /// Reads the date choice from an episode-specific variable: none for episodes 1 and 2,
        /// ep3_d1_dateromance for 3, ep4_d1_date for any other number. A missing variable gives an
        /// empty string. The word friend is removed, so a stored "xfriend" yields "x".
        /// </summary>
        public static string Dating
        {
            get
            {
                string dating = string.Empty;
                var selectedEpisodeNumber = Episodes.GetNumberForEpisode(CurrentEpisode);

                switch (selectedEpisodeNumber)
                {
                    case 1:
                    case 2:
                        break;

                    case 3:
                        if (variables.ContainsKey("ep3_d1_dateromance"))
                            dating = variables["ep3_d1_dateromance"];

                        break;

                    default: //case 4-last:
                        if (variables.ContainsKey("ep4_d1_date"))
                            dating = variables["ep4_d1_date"];

                        break;
                }

                return dating.Replace("friend", string.Empty);
            }
        }

        public static string CurrentEpisode
        {
            get => _currentEpisode;
            set => _currentEpisode = value;
        }

        public static string PlayerName
        {
            get => _playerName;
            set => _playerName = value;
        }

        public static string Pronoun
        {
            get => _pronoun;
            set => _pronoun = value;
        }

        public static string GenderPresentation
        {
            get => _genderPresentation;
            set => _genderPresentation = value;
        }

        /// <summary>
        /// The getter is null until a record is selected. The setter makes the record for that URL
        /// current, creating and registering an empty one if none exists, and also sets
        /// CurrentEpisode to the URL.
        /// </summary>
        public static string BaseURL
        {
            get => _episodeSave == null ? null : _episodeSave.baseURL;
            set
            {
                if (EPISODE_SAVES.ContainsKey(value))
                    _episodeSave = EPISODE_SAVES[value];
                else
                {
                    _episodeSave = new EpisodeSave
                    {
                        baseURL = value,
                    };
                    EPISODE_SAVES.Add(value, _episodeSave);
                }

                _currentEpisode = _episodeSave.baseURL;
            }
        }

        /// <summary>
        /// This setter and the others below write through _episodeSave, so BaseURL must be set or a
        /// save loaded first.
        /// </summary>
        public static string Filename
        {
            get => _episodeSave == null ? null : _episodeSave.filename;
            set => _episodeSave.filename = value;
        }

        public static string PositionInFile
        {
            get => _episodeSave == null ? null : _episodeSave.positionInFile;
            set => _episodeSave.positionInFile = value;
        }

        public static string Speaker
        {
            get => _episodeSave == null ? null : _episodeSave.speaker;
            set => _episodeSave.speaker = value;
        }

        /// <summary>
        /// Reads "none" while no episode is selected. The setter ignores a value equal to the
        /// current one and stores null or empty as "none".
        /// </summary>
        public static string CurrentMusic
        {
            get => _episodeSave == null ? "none" : _episodeSave.currentMusic;
            set
            {
                if (_episodeSave != null && _episodeSave.currentMusic != value)
                    _episodeSave.currentMusic = string.IsNullOrEmpty(value) ? "none" : value;
            }
        }

        public static string SpeakerMood
        {
            get => _episodeSave == null ? null : _episodeSave.speakerMood;
            set => _episodeSave.speakerMood = value;
        }

        public static string SpeakerNickname
        {
            get => _episodeSave == null ? null : _episodeSave.speakerNickname;
            set => _episodeSave.speakerNickname = value;
        }

        public static string DisplayMode
        {
            get => _episodeSave == null ? null : _episodeSave.displayMode;
            set => _episodeSave.displayMode = value;
        }

        public static string Background
        {
            get => _episodeSave == null ? null : _episodeSave.background;
            set => _episodeSave.background = value;
        }

        public static List<string> BackgroundCharacters
        {
            get => _episodeSave == null ? null : _episodeSave.backgroundCharacters;
            set => _episodeSave.backgroundCharacters = value;
        }
        #endregion

        #endregion

        #region Load
        /// <summary>
        /// Element names in the save XML; SaveToXml, LoadStateFromXML and PreviewFromFile all rely
        /// on them.
        /// </summary>
        private const string PLAYER_NAME_TAG = "player";
        private const string PLAYER_PRONOUN_TAG = "pronoun";
        private const string PLAYER_PRESENTATION_TAG = "genderPresentation";
        /// <summary>
        /// Older saves stored the presentation under this name. It is read only when the current
        /// tag is empty.
        /// </summary>
        private const string LEGACY_PLAYER_PRESENTATION_TAG = "gender";
        private const string CURRENT_EPISODE_TAG = "currentEpisode";
        private const string PLAYER_DATING_TAG = "dating";
        private const string TIMESTAMP_TAG = "timestamp";
        private const string VARIABLES_TAG = "variables";

        /// <summary>
        /// Also used as the root element name of every save document, user saves and bookmarks
        /// included.
        /// </summary>
        private const string AUTOSAVE_FILENAME = "autosave";
        private const string USERSAVE_FILENAME = "usersave";
        private const string BOOKMARK_FILENAME = "bookmark";
        private const string EXTENSION = ".xml";

        /// <summary>
        /// Both load the current slot. The name says whether the autosave or the user save is tried
        /// first; the other file is the fallback.
        /// </summary>
        public static bool LoadAutoOrUserSavePreferAuto()
        {
            return LoadAutoOrUserSave(false);
        }

        public static bool LoadAutoOrUserSavePreferUser()
        {
            return LoadAutoOrUserSave(true);
        }

        /// <summary>
        /// No fallback and no autosave afterwards; returns false if the slot's autosave file is
        /// missing.
        /// </summary>
        public static bool LoadAutoSaveOnly()
        {
            return LoadStateFromXML(LoadXMLFromFile(FileIO.PersistentDataPath + GetAutosaveFilenameForSlot(Settings.SaveSlot)));
        }

        /// <summary>
        /// Uses the in-memory bookmark if there is one, otherwise the file. LoadStateFromXML
        /// already erases the bookmark while resetting, but the document survives because it was
        /// passed in. On success the bookmark is gone from memory and disk, so it can be resumed
        /// only once.
        /// </summary>
        public static bool LoadAndEraseBookmark()
        {
            if (_bookmark == null)
                _bookmark = LoadXMLFromFile(FileIO.PersistentDataPath + GetBookmarkFilename());

            var success = LoadStateFromXML(_bookmark);
            if(success)
                EraseBookmark();

            return success;
        }

        /// <summary>
        /// Takes the preferred file if it exists, otherwise the other one. With neither, the
        /// document is null and nothing changes. A successful load is written straight back as the
        /// autosave, so loading slot 2's user save overwrites 2_autosave.xml with the same state.
        /// </summary>
        private static bool LoadAutoOrUserSave(bool in_preferUser)
        {
            var autoFilename = FileIO.PersistentDataPath + GetAutosaveFilenameForSlot(Settings.SaveSlot);
            var userFilename = FileIO.PersistentDataPath + GetUserSaveFilenameForSlot(Settings.SaveSlot);
            var document = in_preferUser
                ? LoadXMLFromFile(FileIO.Exists(userFilename) ? userFilename : autoFilename)
                : LoadXMLFromFile(FileIO.Exists(autoFilename) ? autoFilename : userFilename);
            var success = LoadStateFromXML(document);

            if (success)
                Autosave();

            return success;
        }

        /// <summary>
        /// For a null document it returns false and leaves memory untouched. Otherwise it first
        /// wipes memory and the bookmark, so nothing from the previous session survives, then reads
        /// the player fields, the variables and the episode elements.
        /// </summary>
        private static bool LoadStateFromXML(XmlDocument in_document)
        {
            var success = false;

            if (in_document != null)
            {
                ResetGameDataInMemoryAndEraseBookmark();

                _playerName = XmlUtils.GetStringValue(in_document.DocumentElement, PLAYER_NAME_TAG, false);
                _pronoun = XmlUtils.GetStringValue(in_document.DocumentElement, PLAYER_PRONOUN_TAG, false);
                _genderPresentation = XmlUtils.GetStringValue(in_document.DocumentElement, PLAYER_PRESENTATION_TAG, false);
                _currentEpisode = XmlUtils.GetStringValue(in_document.DocumentElement, CURRENT_EPISODE_TAG, false);
                StringToVariables(XmlUtils.GetStringValue(in_document.DocumentElement, VARIABLES_TAG, false), ref variables);
                // Each episode element becomes a record, and the one whose baseURL equals
                // currentEpisode becomes current. A later element with the same baseURL replaces
                // the earlier one in the dictionary.
                foreach (XmlNode currentNode in in_document.GetElementsByTagName("episode"))
                {
                    var episodeSave = new EpisodeSave();
                    episodeSave.LoadFromXML(currentNode);

                    EPISODE_SAVES[episodeSave.baseURL] = episodeSave;
                    if (_currentEpisode == episodeSave.baseURL)
                        _episodeSave = episodeSave;
                }

                // Falls back to the legacy tag, then maps the old values female and male to femme
                // and masc. Any other value passes through unchanged.
                if (string.IsNullOrEmpty(_genderPresentation))
                    _genderPresentation = XmlUtils.GetStringValue(in_document.DocumentElement, LEGACY_PLAYER_PRESENTATION_TAG, false);

                if (_genderPresentation == "female")
                    _genderPresentation = "femme";
                else if (_genderPresentation == "male")
                    _genderPresentation = "masc";

                success = true;
            }

            return success;
        }

        /// <summary>
        /// Null when the file does not exist, which the load methods treat as a failed load.
        /// </summary>
        private static XmlDocument LoadXMLFromFile(string in_filePath)
        {
            return FileIO.Exists(in_filePath)
                ? FileIO.LoadXml(in_filePath)
                : null;
        }
        #endregion

        #region Save
        public static void Autosave()
        {
            // With no episode in memory, as after its slot was erased, there is nothing to resume,
            // and a file would make the erased slot look saved again.
            if (_episodeSave == null)
                return;

            // Serializes all in-memory state, including every episode record and not only the
            // current one.
            var saveFile = SaveToXml();
            SaveToFile(saveFile, FileIO.PersistentDataPath + GetAutosaveFilenameForSlot(Settings.SaveSlot));
        }

        /// <summary>
        /// Unlike Autosave, this does not check for a current episode record.
        /// </summary>
        public static void SaveToSlot()
        {
            // We also immediately write to the slot along with the autosave.
            var saveFile = SaveToXml();
            // One document goes to both files, so loading either one afterwards gives the same
            // state.
            SaveToFile(saveFile, FileIO.PersistentDataPath + GetUserSaveFilenameForSlot(Settings.SaveSlot));
            SaveToFile(saveFile, FileIO.PersistentDataPath + GetAutosaveFilenameForSlot(Settings.SaveSlot));
        }

        /// <summary>
        /// The bookmark stays in memory only; it reaches disk through FlushBookmarkToFile.
        /// </summary>
        public static void SaveToBookmark()
        {
            _bookmark = SaveToXml();
            BookmarkExistanceEvent?.Invoke(true);
        }

        public static void FlushBookmarkToFile()
        {
            SaveToFile(_bookmark, FileIO.PersistentDataPath + GetBookmarkFilename());
        }

        /// <summary>
        /// Every file write here goes through this gate, so the debug switch or the load flag turns
        /// any save into a no-op.
        /// </summary>
        private static void SaveToFile(XmlDocument in_document, string in_filePath)
        {
            if (DebugSettings.DisableSaving || suppressSaveDuringLoad)
            {
                if (debug)
                    Debug.Log("<color=red>Saving is disabled</color>");

                return;
            }

            FileIO.SaveXml(in_document, in_filePath);
        }

        /// <summary>
        /// The root is named autosave whatever the destination. Dating is worked out from the
        /// current variables at save time, and the timestamp uses invariant-culture formatting.
        /// LoadStateFromXML reads neither; only PreviewFromFile does.
        /// </summary>
        private static XmlDocument SaveToXml()
        {
            var doc = new XmlDocument();
            doc.AppendChild(XmlUtils.CreateNode(doc, AUTOSAVE_FILENAME, string.Empty));
            doc.DocumentElement.AppendChild(XmlUtils.CreateNode(doc, PLAYER_NAME_TAG, PlayerName));
            doc.DocumentElement.AppendChild(XmlUtils.CreateNode(doc, PLAYER_PRONOUN_TAG, Pronoun));
            doc.DocumentElement.AppendChild(XmlUtils.CreateNode(doc, PLAYER_PRESENTATION_TAG, GenderPresentation));
            doc.DocumentElement.AppendChild(XmlUtils.CreateNode(doc, CURRENT_EPISODE_TAG, _currentEpisode));
            doc.DocumentElement.AppendChild(XmlUtils.CreateNode(doc, PLAYER_DATING_TAG, Dating));
            doc.DocumentElement.AppendChild(XmlUtils.CreateNode(doc, TIMESTAMP_TAG, DateTime.Now.ToString(CultureInfo.InvariantCulture)));

            var variablesAsString = VariablesToString(variables);
            doc.DocumentElement.AppendChild(XmlUtils.CreateNode(doc, VARIABLES_TAG, variablesAsString));

            // Each record adds its own data to the document; LoadStateFromXML reads records back
            // from elements named episode.
            foreach(var baseURL in EPISODE_SAVES.Keys)
                EPISODE_SAVES[baseURL].SaveToXML(doc);

            return doc;
        }
        #endregion

        #region Erase
        /// <summary>
        /// Slots are numbered 0 to numberOfSlots - 1, so with 3 slots this deletes the files for 0,
        /// 1 and 2.
        /// </summary>
        public static void EraseAllSaveSlots()
        {
            for (int i = 0; i < ApplicationManager.instance.saveSystem.numberOfSlots; i++)
                EraseSaveSlot(i);
        }

        /// <summary>
        /// Deletes both files for the slot. Memory and the bookmark are reset only for the active
        /// slot, which leaves _episodeSave null, so a later Autosave writes nothing.
        /// </summary>
        public static void EraseSaveSlot(int in_slot)
        {
            FileIO.Delete(FileIO.PersistentDataPath + GetAutosaveFilenameForSlot(in_slot));
            FileIO.Delete(FileIO.PersistentDataPath + GetUserSaveFilenameForSlot(in_slot));

            if (Settings.SaveSlot == in_slot)
                ResetGameDataInMemoryAndEraseBookmark();
        }

        /// <summary>
        /// Clears the bookmark in memory and on disk, then tells listeners none exists.
        /// </summary>
        public static void EraseBookmark()
        {
            _bookmark = null;
            FileIO.Delete(FileIO.PersistentDataPath + GetBookmarkFilename());
            BookmarkExistanceEvent?.Invoke(false);
        }

        /// <summary>
        /// Restores the player fields to the character defaults and drops all variables and episode
        /// records. ApplicationManager.instance must exist by then.
        /// </summary>
        private static void ResetGameDataInMemoryAndEraseBookmark()
        {
            EraseBookmark();

            _playerName = ApplicationManager.instance.characters.defaultName;
            _pronoun = ApplicationManager.instance.characters.defaultPronoun;
            _genderPresentation = ApplicationManager.instance.characters.defaultPresentation;

            _currentEpisode = string.Empty;
            
            variables.Clear();
            _episodeSave = null;
            EPISODE_SAVES.Clear();
        }

        /// <summary>
        /// Rewinds the current record to the episode's opening script at position 0, with normal
        /// display, the night bedroom background, no characters and no music, then autosaves. A
        /// current record is required.
        /// </summary>
        public static void ResetEpisode()
        {
            Filename = Episodes.EpisodeInitializationFilename();
            PositionInFile = "0";
            DisplayMode = "normal";
            Background = "backgrounds/bedroom_night";
            BackgroundCharacters.Clear();
            CurrentMusic = "none";

            Autosave();
        }
        #endregion

        #region Filenames
        /// <summary>
        /// The slot number prefixes the name, so slot 2 gives 2_autosave.xml; callers prepend
        /// FileIO.PersistentDataPath.
        /// </summary>
        private static string GetAutosaveFilenameForSlot(int in_slot)
        {
            return in_slot + "_autosave.xml";
        }

        private static string GetUserSaveFilenameForSlot(int in_slot)
        {
            return in_slot + "_usersave.xml";
        }

        /// <summary>
        /// The name carries no slot number, so every slot shares one bookmark file.
        /// </summary>
        private static string GetBookmarkFilename()
        {
            return "bookmark.xml";
        }
        #endregion
        
        #region Phone Messages
        /// <summary>
        /// Strips the colour tags from the text before storing it.
        /// </summary>
        public static void AddPhoneMessage(string in_message, string in_speaker, string in_type)
        {
            if (suppressSaveDuringLoad)
                return;

            var message = new PhoneMessageSave
            {
                messageType = in_type,
                messageContents = CleanStringForSaving(in_message),
                speaker = in_speaker,
            };

            _episodeSave.phoneMessages.Add(message);
        }

        /// <summary>
        /// Removes every stored message whose contents appear inside in_message, so a stored "hi"
        /// is removed by "hi there". The i-- keeps the index on the element that slid into the
        /// removed place.
        /// </summary>
        public static void RemovePhoneMessage(string in_message)
        {
            for (var i = 0; i < _episodeSave.phoneMessages.Count; i++)
            {
                if (in_message.Contains(_episodeSave.phoneMessages[i].messageContents))
                {
                    _episodeSave.phoneMessages.Remove(_episodeSave.phoneMessages[i]);
                    i--;
                }
            }
        }

        /// <summary>
        /// Returns a new list, so adding to or removing from it leaves the stored list unchanged.
        /// </summary>
        public static List<PhoneMessageSave> GetPhoneMessages()
        {
            var messages = new List<PhoneMessageSave>();

            foreach (var msg in _episodeSave.phoneMessages)
                messages.Add(msg);

            return messages;
        }
        #endregion

        #region Helpers
        /// <summary>
        /// Reverses VariablesToString. It clears the dictionary, splits the string on '|' into
        /// pairs and each pair on ',', so "a,1|b,2" gives a=1 and b=2. An empty string leaves the
        /// dictionary empty, and a repeated key keeps its last value.
        /// </summary>
        private static void StringToVariables(string in_variablesAsString, ref Dictionary<string, string> ref_variables)
        {
            ref_variables.Clear();
            if (in_variablesAsString.Length > 0)
            {
                var dictionaryElements = in_variablesAsString.Split(new[] { "|" }, StringSplitOptions.None);
                foreach (var element in dictionaryElements)
                {
                    var keyValue = element.Split(new[] { "," }, StringSplitOptions.None);
                    ref_variables[keyValue[0]] = keyValue[1];
                }
            }
        }

        /// <summary>
        /// Joins key,value pairs with '|' in the dictionary's enumeration order: { a: 1, b: 2 }
        /// becomes "a,1|b,2", and an empty dictionary gives an empty string.
        /// </summary>
        private static string VariablesToString(Dictionary<string, string> in_variables)
        {
            var output = string.Empty;
            foreach (var key in in_variables.Keys)
            {
                if (output != string.Empty)
                    output += "|" + key + "," + in_variables[key];
                else
                    output += key + "," + in_variables[key];
            }

            return output;
        }

        private static string CleanStringForSaving(string in_message)
        {
            var output = in_message
                .Replace("<color=#00000000>", string.Empty)
                .Replace("</color>", string.Empty);

            return output;
        }

        /// <summary>
        /// True if either the user save or the autosave exists for the slot.
        /// </summary>
        public static bool SaveExistsForSlot(int in_saveSlot)
        {
            var filename = FileIO.PersistentDataPath + GetUserSaveFilenameForSlot(in_saveSlot);
            var autoFilename = FileIO.PersistentDataPath + GetAutosaveFilenameForSlot(in_saveSlot);
            return FileIO.Exists(filename) || FileIO.Exists(autoFilename);
        }

        /// <summary>
        /// Checks only records already in memory, not files, so an episode counts once it has a
        /// record, for example after BaseURL was set to it.
        /// </summary>
        public static bool SaveExistsForEpisode(int in_selectedEpisode)
        {
            var baseURL = Episodes.GetBaseURLForEpisode(in_selectedEpisode);

            return EPISODE_SAVES.ContainsKey(baseURL);
        }

        /// <summary>
        /// A bookmark held in memory counts even before it is flushed to disk.
        /// </summary>
        public static bool SaveExistsForBookmark()
        {
            return _bookmark != null || FileIO.Exists(FileIO.PersistentDataPath + GetBookmarkFilename());
        }

        /// <summary>
        /// Records the current episode as completed, under the key IsEpisodePlayable looks for.
        /// </summary>
        public static void LogCurrentEpisodeCompleted()
        {
            variables[Episodes.GetKeyForCompleteEpisode(Episodes.GetNumberForEpisode(CurrentEpisode))] = "true";
        }

        /// <summary>
        /// Unless episode n is always available, it needs both a record for episode n - 1 and the
        /// completion flag that LogCurrentEpisodeCompleted sets for n - 1. For example, episode 3
        /// needs episode 2's record and its completed key.
        /// </summary>
        public static bool IsEpisodePlayable(int in_selectedEpisode)
        {
            return Episodes.IsEpisodeAlwaysAvailable(in_selectedEpisode) ||
                (EPISODE_SAVES.ContainsKey(Episodes.GetBaseURLForEpisode(in_selectedEpisode - 1)) &&
                variables.ContainsKey(Episodes.GetKeyForCompleteEpisode(in_selectedEpisode - 1)));
        }

        /// <summary>
        /// Reads the display fields straight from the slot's user save or autosave without touching
        /// memory, and returns null when that file is missing. The episode text changes "episode4"
        /// to "Episode 4".
        /// </summary>
        public static SaveMetadata PreviewFromFile(int in_saveSlot, bool in_checkUser)
        {
            SaveMetadata metadata = null;
            var filePath = FileIO.PersistentDataPath + (in_checkUser ? GetUserSaveFilenameForSlot(in_saveSlot) : GetAutosaveFilenameForSlot(in_saveSlot));

            if(FileIO.Exists(filePath))
            {
                metadata = new SaveMetadata();
                var document = FileIO.LoadXml(filePath);

                metadata.playerName = XmlUtils.GetStringValue(document.DocumentElement, PLAYER_NAME_TAG, false);
                metadata.episode = XmlUtils.GetStringValue(document.DocumentElement, CURRENT_EPISODE_TAG, false).Replace("episode", "Episode ");
                metadata.dating = XmlUtils.GetStringValue(document.DocumentElement, PLAYER_DATING_TAG, false);
                metadata.timestamp = XmlUtils.GetStringValue(document.DocumentElement, TIMESTAMP_TAG, false);
            }

            return metadata;
        }
        #endregion
    }
}
