using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using LongStory.Ads;
using LongStory.App;
using LongStory.Demo;
using LongStory.Testing;
using LongStory.UI;
using LongStory.UI.Dialogues;
using UnityEngine;
using UnityHost;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// A run of the game from the example's start, in a data folder of its own, driven by the same
    /// console commands as the README's lines. The game's state is static, so what a process would
    /// start afresh is reset first.
    /// </summary>
    sealed class Play : IDisposable
    {
        public static readonly string Home = NewFolder();
        public readonly string Data;
        readonly bool _ownsData;
        readonly HostConsole _console = new HostConsole();

        public Play(RuntimePlatform platform = RuntimePlatform.WindowsPlayer, string data = null, Action before = null, int? demo = null)
        {
            _ownsData = data == null;
            Data = data ?? NewFolder();
            Environment.SetEnvironmentVariable("HOME", Home);
            FreshStatics();
            string first = Example.Program.Setup(Data, platform, TextWriter.Null, demo);
            before?.Invoke();
            _console.Start(first);
        }

        /// <summary>A new game with the default character in the first slot, one second into episode 1.</summary>
        public static Play NewGame(string data = null, RuntimePlatform platform = RuntimePlatform.WindowsPlayer, Action before = null, int? demo = null)
        {
            var play = new Play(platform, data, before, demo);
            play.Do("click Begin", "click Next", "click Slot1", "click Next");
            return play;
        }

        public static string NewFolder()
        {
            string folder = Path.Combine(Path.GetTempPath(), "northwind-high-tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            return folder;
        }

        public string File(string name) => Path.Combine(Data, name);

        /// <summary>Runs the console commands; returns what they printed.</summary>
        public string Do(params string[] lines)
        {
            string printed = string.Empty;
            foreach (string line in lines)
                printed += _console.Execute(line);
            return printed;
        }

        public List<string> Screen => Host.Screen();

        /// <summary>A click between two frames, with no time run after it.</summary>
        public void Click(string name) => Host.Click(Host.Find(name));

        /// <summary>Clicks Advance the given times, a second apart.</summary>
        public void Advance(int times)
        {
            for (int i = 0; i < times; i++)
                Do("click Advance");
        }

        /// <summary>Runs frame by frame until the line is on the screen, for at most the seconds given.</summary>
        public bool Sees(string line, float seconds = 3)
        {
            for (float t = 0; t < seconds; t += Host.FRAME_STEP)
            {
                if (Screen.Contains(line))
                    return true;
                Host.Frame();
            }
            return Screen.Contains(line);
        }

        public void Dispose()
        {
            Assert.Equal(0, Host.Exceptions);
            Host.Reset(string.Empty, string.Empty, RuntimePlatform.WindowsPlayer, TextWriter.Null);
            if (_ownsData)
                Directory.Delete(Data, true);
        }

        static void Set(Type type, string field, object value) =>
            type.GetField(field, BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic).SetValue(null, value);

        /// <summary>The static state that the game sets up once a process and that a test before may have changed.</summary>
        static void FreshStatics()
        {
            foreach (FieldInfo field in typeof(Settings).GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                if (!field.IsLiteral)
                    field.SetValue(null, null);
            Set(typeof(Settings), "_language", "en");
            Set(typeof(DebugSettings), "_disableSaving", false);
            Set(typeof(DebugSettings), "_loadStoryFileFromStartPosition", false);
            DebugSettings.debugToolActive = false;
            Set(typeof(WindowSizeManager), "_initialized", false);
            Set(typeof(ScreenShotUtility), "_currentScreenShotIndex", 1);
            Set(typeof(DemoTimer), "DemoTimeUp", (Action)delegate { });
            ((Stack<GameObject>)typeof(PopupBase).GetField("previousSelection", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null)).Clear();
            AdManager.SaleCompleted();
        }
    }
}
