using System.Collections.Generic;
using System.Text;
using System.Xml;
using LongStory.Utils;
using UnityEngine;

namespace LongStory.Localization {
	/// <summary>
	/// Static translation table keyed by a normalized form of the English text, so lookups ignore
	/// whitespace, case, quotes, brackets and bold or italic tags.
	/// </summary>
	public class Localizer {
		// MEMBERS ///////////////////////////////////////////////////////////
		private static readonly Dictionary<string, string> TRANSLATIONS = new Dictionary<string, string>();
		private static string _currentTargetLanguageCode = "en";
		private static bool _wasInitialized;

		public static void SetUp(string in_targetLanguageCode) {
			// Reloads only when the language changes or on the first call; repeating the same
			// language is a no-op.
			if (_currentTargetLanguageCode != in_targetLanguageCode || !_wasInitialized) {
				_currentTargetLanguageCode = in_targetLanguageCode;
				TRANSLATIONS.Clear();

				// English needs no table, so the dictionary stays empty and GetString passes text
				// through.
				if (_currentTargetLanguageCode != "en") {	//	we need to translate - let's load the translation file
					string translationFilename = "translations/" + _currentTargetLanguageCode + "_translation";
					TextAsset translation = Resources.Load<TextAsset>(translationFilename);

					if (null != translation) {	//	we successfully opened the translation file
						XmlDocument xmlDoc = new XmlDocument();
						// A malformed translation file throws here and leaves _wasInitialized
						// false, so later lookups report a fatal error.
						xmlDoc.LoadXml(translation.text);
						XmlNodeList translationEntries = xmlDoc.GetElementsByTagName("string");	//	get all translation entries
						
						foreach (XmlElement xmlTag in translationEntries) {
							string englishText = xmlTag.Attributes.GetNamedItem("id").Value;	//	get the ID
							
							string translationID = GetTranslationIDFromEnglishText(englishText);

							// InnerXml keeps markup and entity escapes, which GetString unescapes
							// when returning the text.
							string translatedText = xmlTag.InnerXml;	//	get the inner XML, as usual for translations
							
							// Two English strings that normalize to the same key keep the first
							// translation; the later one is only logged.
							if (TRANSLATIONS.ContainsKey(translationID)) {
								Debug.Log("<color=yellow>StringLocalizer is trying to add a duplicate key: " + translationID + "</color>");
							} else {
								TRANSLATIONS.Add(translationID, translatedText);
							}
						}
					} else {
						SharedUI.DisplayError("Translation file " + translationFilename + " couldn't be loaded or was empty.");
					}
				}
				_wasInitialized = true;
			}
		}

		/// <summary>
		/// Returns the passed-in string translated to the target language, if it exists in our dictionary or else just defaults to the passed-in string (English default).
		/// </summary>
		/// <param name="in_englishTextToTranslate">An English string (possibly to be translated into the target language).</param>
		/// <returns></returns>
		public static string GetString(string in_englishTextToTranslate) {
			string retVal = in_englishTextToTranslate;

			// Calling before SetUp reports a fatal error and returns the input unchanged.
			if (!_wasInitialized) {
				SharedUI.DisplayFatalError("Tried to translate `" + in_englishTextToTranslate + "` but StringLocalizer has not been set up!");
			} else {
				if (!string.IsNullOrEmpty(in_englishTextToTranslate) && _currentTargetLanguageCode != "en") {	//	translation needed
					string translationID = GetTranslationIDFromEnglishText(in_englishTextToTranslate);

					if (TRANSLATIONS.ContainsKey(translationID)) {
						retVal = TRANSLATIONS[translationID];
						// Undo XML escaping that InnerXml left in the stored text, e.g. "&amp;"
						// back to "&", which goes last so that it is not decoded twice.
						retVal = retVal.Replace("&gt;", ">").Replace("&lt;", "<").Replace("&quot;", "\"").Replace("&amp;", "&");	//	formatting
					} else {	//	no translation available
						// Round-tripping through ASCII replaces non-ASCII characters with "?", so
						// a mismatch reveals input that cannot be plain English.
						string English_ASCII_Version = Encoding.ASCII.GetString(Encoding.ASCII.GetBytes(in_englishTextToTranslate));

						if (in_englishTextToTranslate != English_ASCII_Version) {
							Debug.LogError("Tried to translate non-ASCII string: " + in_englishTextToTranslate);
						}

						// The visible marker makes missing translations easy to spot on screen
						// instead of silently showing English.
						retVal = "COULD NOT TRANSLATE [" + in_englishTextToTranslate + "]";
					}
				}
			}

			return retVal;
		}

		/// <summary>
		/// Returns the passed-in name (nominally a language-agnostic XML element of a Resource asset) of a resource with
		/// a version in a different language modality (e.g., English to Simplified Chinese), if the name exists in 
		/// the language localizer, or null, if not.
		/// </summary>
		/// <param name="in_nativeResourceName">The name of a non-localized Resource asset.</param>
		/// <returns></returns>
		public static string GetResourceName(string in_nativeResourceName) {
			string retVal = null;

			if (!_wasInitialized) {
				SharedUI.DisplayFatalError("Tried to localize resource `" + in_nativeResourceName + "` but StringLocalizer has not been set up!");
			} else {
				if (!string.IsNullOrEmpty(in_nativeResourceName) && _currentTargetLanguageCode != "en") {	//	no translation needed if we're already in English
					// registry of localized resources, consisting of a case for the resource name in the game, followed
					// by the replacement resource
					switch (in_nativeResourceName) {
						case "main_title_banner":
						case "options_longstory_logo":
							retVal = "translations/images/zh_longstory_logo";
							break;
						case @"interface/title_card":
							retVal = "translations/images/zh_title_card";
							break;
					}
				}
			}

			return retVal;
		}

		/// <summary>
		/// Returns a copy of the string translation collection so other classes can parse localized scripts, etc.
		/// </summary>
		/// <returns></returns>
		public static Dictionary<string, string> GetTranslations() {
			// Returned as a copy so callers cannot change the shared table.
			return new Dictionary<string, string>(TRANSLATIONS);
		}

		internal static string GetTranslationIDFromEnglishText(string in_englishText) {
			// Normalizes to a lookup key, e.g. "[Hello], <b>World</b>!" becomes "hello,world!";
			// key creation and lookup both use this, so they must stay identical.
			return SharedUtils.RemoveAllWhitespace(SharedUtils.Remove(
				in_englishText, 
				new[] {"[", "]", "'", "\"", "`", "<b>", "</b>", "<i>", "</i>"})
				).ToLowerInvariant().Replace("&amp;", "&").Replace("&gt;", ">").Replace("&lt;", "<").Replace("&quot;", "\"");
		}

		/// <summary>
		/// Writes the loaded translation table back as a translation file, one string per key, so
		/// duplicate keys are dropped. It goes to the persistent data folder.
		/// </summary>
		public static void OptimizeFile() {
			XmlDocument doc = new XmlDocument();
			doc.AppendChild(XmlUtils.CreateNode(doc, "strings"));
			foreach (KeyValuePair<string, string> translation in TRANSLATIONS) {
				XmlElement entry = (XmlElement)doc.DocumentElement.AppendChild(XmlUtils.CreateNode(doc, "string"));
				entry.SetAttribute("id", translation.Key);
				entry.InnerXml = translation.Value;
			}
			FileIO.SaveXml(doc, FileIO.PersistentDataPath + _currentTargetLanguageCode + "_translation.xml");
		}
	}
}
