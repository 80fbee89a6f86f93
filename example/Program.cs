/*
 * Entry point of the console host. It parses the command line, prepares the host for one run, and
 * then hands control to the console starting from the first scene. Setup is public and can be
 * called on its own. It resets the host, builds the configuration, registers prefabs, catalogue
 * products and every scene builder, and returns the first scene's name. ProjectFolder finds the
 * folder holding Resources/ and src/ by walking up from the program's folder.
 */
using System;
using System.IO;
using DeadMosquito.AndroidGoodies;
using UnityEngine;
using UnityHost;

namespace Example
{
    /// <summary>
    /// The start: does Unity's part for the scripts in src/. It registers the scenes of
    /// Constants.Scenes and the prefabs, makes the configuration assets, and runs the
    /// console from the first scene.
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// This line is printed to the error stream for any argument error, and Main then returns
        /// 2.
        /// </summary>
        const string USAGE = "usage: dotnet run --project example -- [--data DIR] [--platform NAME] " +
                             "[--permission granted|ask|deny|refuse] [--ads on|off] [--demo MINUTES]";

        public static int Main(string[] args)
        {
            // Defaults: a NorthwindHigh folder under local application data, the Windows player,
            // permission granted when asked, ads on, and no demo.
            string data = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "NorthwindHigh");
            var platform = RuntimePlatform.WindowsPlayer;
            var answer = AGPermissions.HostAnswer.GrantWhenAsked;
            bool ads = true;
            int? demo = null;
            try
            {
                // Options come in pairs, so the index steps by two and args[i + 1] is the value.
                // An odd count, such as a lone "--ads", reads past the end and throws
                // IndexOutOfRangeException. The catch below turns that into the usage line.
                for (int i = 0; i < args.Length; i += 2)
                {
                    string value = args[i + 1];
                    switch (args[i])
                    {
                        case "--data": data = value; break;
                        // Enum.Parse is case-sensitive here: "Android" parses, while "android"
                        // throws ArgumentException and ends in the usage line.
                        case "--platform": platform = Enum.Parse<RuntimePlatform>(value); break;
                        case "--permission": answer = Answer(value); break;
                        // Any value other than exactly "on" turns ads off, so "yes" counts as off.
                        case "--ads": ads = value == "on"; break;
                        // A non-number such as "ten" throws FormatException, which leads to the
                        // usage line.
                        case "--demo": demo = int.Parse(value); break;
                        // An unknown option name goes through the same catch as a bad value.
                        default: throw new ArgumentException(args[i]);
                    }
                }
            }
            catch (Exception e) when (e is ArgumentException || e is IndexOutOfRangeException || e is FormatException)
            {
                Console.Error.WriteLine(USAGE);
                return 2;
            }

            // No log writer is passed for a console run.
            string first = Setup(data, platform, null, demo);
            // Both host-side switches are set only after Setup has reset the host.
            AGPermissions.answer = answer;
            ChartboostSDK.Chartboost.networkReachable = ads;
            Console.WriteLine("Commands: " + HostConsole.COMMANDS);
            // The console starts from the scene Setup returned, reading commands from standard
            // input. Main returns 0 once it ends.
            new HostConsole().Run(first, Console.In, Console.Out);
            return 0;
        }

        /// <summary>
        /// Maps the four --permission words to host answers. Any other word throws
        /// ArgumentException, which Main catches.
        /// </summary>
        static AGPermissions.HostAnswer Answer(string value)
        {
            switch (value)
            {
                case "granted": return AGPermissions.HostAnswer.Granted;
                case "ask": return AGPermissions.HostAnswer.GrantWhenAsked;
                case "deny": return AGPermissions.HostAnswer.DenyWhenAsked;
                case "refuse": return AGPermissions.HostAnswer.RefuseForGood;
                default: throw new ArgumentException(value);
            }
        }

        /// <summary>Resets the host for a run with that data folder and platform, registers the scenes
        /// and prefabs, and returns the first scene: Launch, or on Android the permission scene. A demo
        /// build's minutes go into the Timing asset.</summary>
        public static string Setup(string dataFolder, RuntimePlatform platform = RuntimePlatform.WindowsPlayer, TextWriter log = null, int? demoMinutes = null)
        {
            // Reset receives the project folder, the data folder as an absolute path, the platform
            // and the optional log. ProjectFolder throws if no folder above the program qualifies.
            Host.Reset(ProjectFolder(), Path.GetFullPath(dataFolder), platform, log);
            // The returned path is unused. The Create option makes the desktop folder if it is
            // missing, and the F12 screenshot in Scenes saves there.
            Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory, Environment.SpecialFolderOption.Create);
            Configuration.Make();
            // The flag must be set before Launch runs, because Launch reads it to decide whether
            // to add DemoStart.
            Scenes.demo = demoMinutes.HasValue;
            // This runs after Make, which set 10 minutes. With --demo 5, the Timing asset ends up
            // holding 5, and DemoStart later reads that value through the application manager.
            if (demoMinutes.HasValue)
                Configuration.timing.minutesPerDemoPlay = demoMinutes.Value;
            Prefabs.Add();
            // Four products, each keyed by id with a display title and a price string.
            UnityEngine.Purchasing.UnityPurchasing.catalogue["chapterTwoUnlocked"] = ("Northwind High Episode 2", "$2.99");
            UnityEngine.Purchasing.UnityPurchasing.catalogue["chapterThreeUnlocked"] = ("Northwind High Episode 3", "$2.99");
            UnityEngine.Purchasing.UnityPurchasing.catalogue["chapterTwoDiscountedUnlocked"] = ("Northwind High Episode 2 at half price", "$1.49");
            UnityEngine.Purchasing.UnityPurchasing.catalogue["bundleUnlocked"] = ("Northwind High All Episodes", "$4.99");
            // Each scene name is paired with the method that builds it. The permission scene uses
            // the name from Scenes; all the others use LongStory.Constants.Scenes.
            Host.AddScene(LongStory.Constants.Scenes.LAUNCH, Scenes.Launch);
            Host.AddScene(Scenes.ANDROID_PERMISSIONS, Scenes.AndroidPermissions);
            Host.AddScene(LongStory.Constants.Scenes.INTRO_DIALOGUE, Scenes.IntroDialogue);
            Host.AddScene(LongStory.Constants.Scenes.CHARACTER, Scenes.Character);
            Host.AddScene(LongStory.Constants.Scenes.SELECT_SLOT, Scenes.SelectSaveSlot);
            Host.AddScene(LongStory.Constants.Scenes.SAVE_SLOTS, Scenes.SaveSlots);
            Host.AddScene(LongStory.Constants.Scenes.MAIN_MENU, Scenes.MainMenu);
            Host.AddScene(LongStory.Constants.Scenes.OPTIONS, Scenes.Options);
            Host.AddScene(LongStory.Constants.Scenes.EPISODES, Scenes.Episodes);
            Host.AddScene(LongStory.Constants.Scenes.END_EPISODE, Scenes.EndEpisode);
            Host.AddScene(LongStory.Constants.Scenes.GALLERY, Scenes.Gallery);
            // The game scene is the only one built outside Scenes, by GameScene.Build.
            Host.AddScene(LongStory.Constants.Scenes.GAME, GameScene.Build);
            // An Android run starts at the permission scene. Every other platform starts at
            // Launch.
            return platform == RuntimePlatform.Android ? Scenes.ANDROID_PERMISSIONS : LongStory.Constants.Scenes.LAUNCH;
        }

        /// <summary>The folder holding Resources/, above the program's own folder.</summary>
        static string ProjectFolder()
        {
            // Walks from the program's folder up to the root and returns the first folder holding
            // both Resources and src. If the loop reaches the top, the exception names the folder
            // the search started from.
            for (var folder = new DirectoryInfo(AppContext.BaseDirectory); folder != null; folder = folder.Parent)
                if (Directory.Exists(Path.Combine(folder.FullName, "Resources")) && Directory.Exists(Path.Combine(folder.FullName, "src")))
                    return folder.FullName;
            throw new DirectoryNotFoundException("Resources/ not found above " + AppContext.BaseDirectory);
        }
    }
}
