/*
 * Builds the run's configuration assets as fresh ScriptableObject instances and keeps them in
 * static fields, which the launch scene hands to the application manager. Make must run before any
 * scene reads these fields. Program.Setup calls it on every run, so each run replaces the previous
 * instances. Several values must agree with other code: the prefab names match the ones Prefabs
 * registers, the slot count matches the three slots built in Scenes, and the special episode
 * matches the specials list in the episodes scene.
 */
using System.Collections.Generic;
using LongStory.Configuration;
using LongStory.Dictionaries;
using UnityEngine;

namespace Example
{
    /// <summary>The configuration assets, with plain values, made once a run as Unity loads assets once.</summary>
    static class Configuration
    {
        /// <summary>
        /// Each field is null until Make runs. Launch copies every one of them into the
        /// ApplicationManager.
        /// </summary>
        public static Characters characters;
        public static Episodes episodes;
        public static ProjectLayout projectLayout;
        public static SaveSystem saveSystem;
        public static Sound sound;
        public static Timing timing;
        public static ErrorHandling errorHandling;

        /// <summary>
        /// Make creates new instances each time it is called rather than editing the old ones, so
        /// nothing set in a previous run carries over.
        /// </summary>
        public static void Make()
        {
            characters = ScriptableObject.CreateInstance<Characters>();
            characters.defaultName = "Sam";
            characters.defaultPronoun = "sheHerHers";
            characters.defaultPresentation = "femme";
            // Offsets and label colours are keyed by the same lowercase character ids. The label
            // colours add a "playerName" key for the player.
            characters.backgroundCharacterOffsets = new StringIntDictionary { { "jordan", 320 }, { "riley", 300 } };
            characters.characterLabelColours = new StringColorDictionary
            {
                { "playerName", new Color(0.4f, 0.6f, 1f) },
                { "jordan", new Color(1f, 0.5f, 0.2f) },
                { "riley", new Color(0.5f, 0.9f, 0.5f) },
            };

            episodes = ScriptableObject.CreateInstance<Episodes>();
            episodes.defaultEpisode = 1;
            episodes.firstEpisodeNumber = 1;
            episodes.lastEpisodeNumber = 3;
            // The special episode is also the last one. Scenes lists episode 3 as its only special
            // and puts its entry in the specials list.
            episodes.specialEpisodeNumber = 3;
            // The discounted episode 2 corresponds to the discounted product Setup adds to the
            // purchasing catalogue.
            episodes.discountEpisodeNumber = 2;
            // Only episode 1 is free. That is why the price table has entries for 2 and 3 only.
            episodes.freeEpisodes = new List<int> { 1 };
            episodes.episodePrices = new IntStringDictionary { { 2, "$2.99" }, { 3, "$2.99" } };
            episodes.episodePreviewTexture = new IntStringDictionary
            {
                { 1, "interface/episode1_preview" }, { 2, "interface/episode2_preview" }, { 3, "interface/episode3_preview" },
            };
            episodes.episodePreviews = new IntStringDictionary
            {
                { 1, "First day at Northwind High." },
                { 2, "A text from Riley changes everything." },
                { 3, "Special: the rooftop party." },
            };
            // "start" is also the key of the one fallback target in ErrorHandling.
            episodes.firstEpisodeFilename = "start";

            projectLayout = ScriptableObject.CreateInstance<ProjectLayout>();
            // These four names must equal the names Prefabs.Add registers with the host, or the
            // phone messages find no template.
            projectLayout.phoneMessageSentPrefab = "PhoneMessageSent";
            projectLayout.phoneMessageReceivedPrefab = "PhoneMessageReceived";
            projectLayout.phoneImageSentPrefab = "PhoneImageSent";
            projectLayout.phoneImageReceivedPrefab = "PhoneImageReceived";

            saveSystem = ScriptableObject.CreateInstance<SaveSystem>();
            // Three slots, the same count Scenes.Slots builds and sizes its arrays for.
            saveSystem.numberOfSlots = 3;
            saveSystem.supportedLegacyDataVersions = new List<string> { "1" };
            saveSystem.gameDataVersion = "2";

            sound = ScriptableObject.CreateInstance<Sound>();
            sound.audioCrossfadeTime = 0.5f;
            sound.soundMessageReceived = "audio/message_received";
            sound.soundMessageSent = "audio/message_sent";
            sound.soundChoiceSelect = "audio/choice_select";
            sound.soundChoiceConfirm = "audio/choice_confirm";
            sound.soundFilesMusic = new List<string> { "theme", "calm", "tense" };
            sound.soundFilesEffects = new List<string> { "door", "phone_buzz" };

            timing = ScriptableObject.CreateInstance<Timing>();
            timing.secondsBetweenTapsClicks = 0.2f;
            timing.secondsToTransitionPhoneMode = 0.3f;
            timing.secondsToScaleUI = 0.3f;
            timing.secondsToTransitionOnPhoneMessage = 0.4f;
            timing.secondsToTransitionBackgroundCharacters = 0.3f;
            timing.secondsToTransitionChoiceSelectionsOnConsole = 0.1f;
            timing.secondsToDelayAdvanceOnSkipMode = 0.3f;
            timing.timingFudgeFactor = 0.1f;
            // Setup overwrites this 10 after Make when a demo length is given on the command line.
            timing.minutesPerDemoPlay = 10;
            timing.secondsBetweenDemoTimerTicks = 5f;

            errorHandling = ScriptableObject.CreateInstance<ErrorHandling>();
            errorHandling.fallbackTargets = new StringStringDictionary { { "start", "park" } };
            errorHandling.recoveredLoadingStoryFileMessage = "Part of the story could not be loaded. Back to your last choice.";
            errorHandling.failedLoadingStoryFileMessage = "The story could not be loaded.";
            errorHandling.adsUnavailableMessage = "No videos are available right now. Please try again later.";
        }
    }
}
