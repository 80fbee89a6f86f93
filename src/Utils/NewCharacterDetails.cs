/*
 * Holds the choices for a character being created as static fields shared across the game. Reset
 * restores the configured defaults.
 */
using LongStory.App;
using LongStory.Localization;

namespace LongStory.Utils
{

    public static class NewCharacterDetails
    {
        public static string language = "en";
        public static string genderPresentation;
        public static string pronoun;
        public static string name;
        /// <summary>
        /// This initializer reads ApplicationManager.instance when the class is first used, so that
        /// instance must exist by then.
        /// </summary>
        public static int startingEpisode = ApplicationManager.instance.episodes.defaultEpisode;

        /// <summary>
        /// Language is left untouched, and the default name is passed through localization.
        /// </summary>
        public static void Reset ()
        {
            genderPresentation = ApplicationManager.instance.characters.defaultPresentation;
            pronoun = ApplicationManager.instance.characters.defaultPronoun;
            name = Localizer.GetString(ApplicationManager.instance.characters.defaultName);
            startingEpisode = ApplicationManager.instance.episodes.defaultEpisode;
        }
    }
}
