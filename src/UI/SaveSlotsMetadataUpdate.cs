/*
 * Fills a save-slot card's time, name, episode and partner texts. Start shows the saved preview,
 * UpdateMetadata(true) shows placeholders for a game about to begin, and ReportEmpty is used when
 * no preview exists.
 */
using System;
using System.Globalization;
using LongStory.App;
using LongStory.Localization;
using LongStory.Serialization;
using LongStory.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace LongStory.UI
{
	public class SaveSlotsMetadataUpdate : MonoBehaviour
	{
        [Header("Configuration")]
        [Tooltip("The slot whose metadata this component follows.")]
        public int followSlot;

        [Header("References")]
        [Tooltip("Displays the save timestamp.")]
        public Text timeLine;
        [Tooltip("Displays the player character's first name.")]
        public Text nameLine;
        [Tooltip("Displays the saved Episode's number.")]
        public Text episodeLine;
        [Tooltip("Displays the player character's current dating partner.")]
        public Text partnerLine;

        // Use this for initialization
        private void Start()
        {
            UpdateMetadata();
        }

        public void UpdateMetadata(bool in_isNewGame = false)
        {
            if (in_isNewGame)
            {
                // A new game is stamped with the current time in invariant-culture format.
                timeLine.text = DateTime.Now.ToString(CultureInfo.InvariantCulture);
                nameLine.text = NewCharacterDetails.name + Localizer.GetString("'s Story");
                episodeLine.text = Localizer.GetString("Episode 1");
                partnerLine.text = string.Empty;
            }
            else
            {
                // For slot 2 the preview is read with true first and, if that returns null, with
                // false; a negative slot reads only Settings.SaveSlot with false.
                SaveMetadata _meta = (followSlot < 0) ? (SaveFile.PreviewFromFile(App.Settings.SaveSlot, false)) : (SaveFile.PreviewFromFile(followSlot, true) ?? SaveFile.PreviewFromFile(followSlot, false));
                if (null == _meta)
                {
                    ReportEmpty();
                }
                else
                {
                    timeLine.text = _meta.timestamp;
                    nameLine.text = _meta.playerName + Localizer.GetString("'s Story");
                    episodeLine.text = Localizer.GetString(_meta.episode);
                    // Empty dating shows nothing, and any value containing friend shows just
                    // friends. Otherwise the name is capitalized, localized and prefixed with <3.
                    partnerLine.text = (string.IsNullOrEmpty(_meta.dating)) ? (string.Empty) : ((_meta.dating.Contains("friend")) ? ("just friends") : ("<3 " + Localizer.GetString(SharedUtils.CapitalizeName(_meta.dating))));
                }
            }
        }

        public void ReportEmpty()
        {
            timeLine.text = string.Empty;
            nameLine.text = string.Empty;
            // An empty slot shows the Save Story label in the episode line.
            episodeLine.text = Localizer.GetString("Save Story");
            partnerLine.text = string.Empty;
        }
    }
}
