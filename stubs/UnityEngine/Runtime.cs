// Stand-in for the Unity engine's runtime services (UnityEngine): the log, the application, time,
// input, the screen, Resources read from the Resources/ folder, assets, audio, IMGUI labels,
// screenshots and the attributes the scripts carry.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Debug
    {
        internal static TextWriter writer = Console.Error;

        /// <summary>
        /// Writes to writer, standard error by default, not to a Unity console or log file; errors
        /// and exceptions are also counted in Engine, which Unity does not do.
        /// </summary>
        static void Write(string line) => writer.WriteLine(line);

        public static void Log(object message) => Write(message?.ToString());

        public static void LogWarning(object message) => Write("[warning] " + message);

        public static void LogError(object message)
        {
            Engine.errors++;
            Write("[error] " + message);
        }

        public static void LogException(Exception exception)
        {
            Engine.errors++;
            Engine.exceptions++;
            Write("[exception] " + exception);
        }
    }

    public enum RuntimePlatform
    {
        OSXEditor, OSXPlayer, WindowsPlayer, WindowsEditor, IPhonePlayer, Android, LinuxPlayer, LinuxEditor,
        WebGLPlayer, PS4, PSP2, XboxOne, WiiU, Switch, TizenPlayer, PSM, tvOS
    }

    public static class Application
    {
        public static string persistentDataPath { get; internal set; } = string.Empty;
        public static string dataPath { get; internal set; } = string.Empty;
        public static RuntimePlatform platform { get; internal set; } = RuntimePlatform.WindowsPlayer;
        public static string productName { get; internal set; } = "Northwind High";

        /// <summary>The run ends at the end of the frame, after OnApplicationQuit.</summary>
        public static void Quit() => Engine.quitRequested = true;

        /// <summary>
        /// Only logs the URL; Unity opens it in the system's handler.
        /// </summary>
        public static void OpenURL(string url) => Debug.Log("[host] opened " + url);
    }

    public static class Time
    {
        public static float time => (float)Engine.time;
        public static float deltaTime => Engine.deltaTime;
    }

    public enum KeyCode
    {
        None, Backspace, Tab, Return, Escape, Space, UpArrow, DownArrow, LeftArrow, RightArrow,
        A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Alpha0, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        F1, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12
    }

    public static class Input
    {
        public static Vector3 mousePosition => Engine.mousePosition;
        public static bool GetKeyDown(KeyCode key) => Engine.keysDown.Contains(key);
        /// <summary>
        /// Only button 0 can be held or released here; Unity also reports the right and middle
        /// buttons.
        /// </summary>
        public static bool GetMouseButton(int button) => button == 0 && Engine.mouseHeld;
        public static bool GetMouseButtonUp(int button) => button == 0 && Engine.mouseUp;
    }

    public static class Screen
    {
        public static int width { get; internal set; } = 1920;
        public static int height { get; internal set; } = 1080;

        /// <summary>
        /// Only stores the size and logs it; Unity also resizes the window and applies fullscreen.
        /// </summary>
        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
            Debug.Log("[host] window set to " + width + "x" + height + (fullscreen ? ", full screen" : ", windowed"));
        }
    }

    /// <summary>Nothing but DeleteAll is called, so there is no store for it to clear.</summary>
    public static class PlayerPrefs
    {
        public static void DeleteAll() { }
    }

    public class TextAsset : Object
    {
        public string text { get; internal set; }
    }

    public class Texture : Object
    {
        public int width { get; internal set; }
        public int height { get; internal set; }
    }

    public enum TextureFormat { RGB24 }

    public class Texture2D : Texture
    {
        internal Texture2D() { }

        /// <summary>
        /// format and mipChain are ignored and no pixels are allocated, unlike Unity.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat format, bool mipChain)
        {
            this.width = width;
            this.height = height;
        }
    }

    public class AudioClip : Object
    {
        public float length { get; internal set; }
    }

    public static class AudioListener
    {
        public static bool pause;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1;
        public bool loop;
        double _startedAt = -1;

        public bool isPlaying => _startedAt >= 0 && clip != null && (loop || Engine.time - _startedAt < clip.length);

        public void Play() => _startedAt = Engine.time;

        public void Stop() => _startedAt = -1;

        /// <summary>A one-shot plays over the source's clip, so it only shows in the log.</summary>
        public void PlayOneShot(AudioClip clip) =>
            Debug.Log("[host] " + name + " plays " + (clip == null ? "nothing" : clip.name) + (AudioListener.pause ? " (audio paused)" : string.Empty));
    }

    public class Canvas : Behaviour { }

    public class CanvasGroup : Behaviour
    {
        public float alpha = 1;
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object> LOADED = new Dictionary<string, Object>();
        static readonly string[] IMAGES = { ".png", ".jpg", ".jpeg", ".tga", ".psd", ".gif", ".bmp" };
        static readonly string[] SOUNDS = { ".wav", ".ogg", ".mp3", ".aif" };

        internal static void Clear() => LOADED.Clear();

        /// <summary>
        /// Reads Application.dataPath/Resources from disk and caches by path, unlike Unity's
        /// built-in assets; GameObjects and components come only from Engine.prefabs, else null.
        /// </summary>
        public static T Load<T>(string path) where T : Object
        {
            if (string.IsNullOrEmpty(path))
                return null;
            if (Engine.prefabs.TryGetValue(path, out GameObject prefab))
                return prefab as T ?? prefab.GetComponent<T>();
            if (typeof(T) == typeof(GameObject) || typeof(Component).IsAssignableFrom(typeof(T)))
                return null;
            if (!LOADED.TryGetValue(path, out Object asset))
            {
                asset = LoadFile(path);
                if (asset == null)
                    return null;
                LOADED[path] = asset;
            }
            return asset as T;
        }

        static Object LoadFile(string path)
        {
            string folder = Path.Combine(Application.dataPath, "Resources", Path.GetDirectoryName(path) ?? string.Empty);
            string leaf = Path.GetFileName(path);
            if (!Directory.Exists(folder))
                return null;
            foreach (string file in Directory.GetFiles(folder))
            {
                string extension = Path.GetExtension(file).ToLowerInvariant();
                if (Path.GetFileNameWithoutExtension(file) != leaf || extension == ".meta")
                    continue;
                if (Array.IndexOf(IMAGES, extension) >= 0)
                {
                    byte[] png = File.ReadAllBytes(file);
                    // Only PNGs get their true size from the header; other images load as 1x1,
                    // unlike Unity.
                    bool header = png.Length >= 24 && png[1] == 'P' && png[2] == 'N' && png[3] == 'G';
                    return new Texture2D { name = leaf, width = header ? BigEndian(png, 16) : 1, height = header ? BigEndian(png, 20) : 1 };
                }
                if (Array.IndexOf(SOUNDS, extension) >= 0)
                    return new AudioClip { name = leaf, length = WaveLength(File.ReadAllBytes(file)) };
                return new TextAsset { name = leaf, text = File.ReadAllText(file) };
            }
            return null;
        }

        static int BigEndian(byte[] data, int at) => data[at] << 24 | data[at + 1] << 16 | data[at + 2] << 8 | data[at + 3];

        /// <summary>Seconds of a PCM wave file (data size over byte rate); one second for other formats.</summary>
        static float WaveLength(byte[] data)
        {
            if (data.Length < 44 || data[0] != 'R' || data[8] != 'W')
                return 1;
            int byteRate = BitConverter.ToInt32(data, 28);
            int dataSize = BitConverter.ToInt32(data, 40);
            return byteRate > 0 ? (float)dataSize / byteRate : 1;
        }
    }

    public class GUIStyle
    {
        public int fontSize;
    }

    public static class GUI
    {
        /// <summary>
        /// Collects the text in Engine.guiLabels instead of drawing; position and style are
        /// ignored, and the texture overload draws nothing.
        /// </summary>
        public static void Label(Rect position, string text, GUIStyle style) => Engine.guiLabels.Add(text);

        public static void Label(Rect position, Texture image) { }
    }

    public static class ScreenCapture
    {
        /// <summary>Nothing is rendered here, so the file is a blank one-pixel image.</summary>
        public static void CaptureScreenshot(string filename)
        {
            File.WriteAllBytes(filename, Convert.FromBase64String(
                "iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mP8/5+hHgAHggJ/PchI7wAAAABJRU5ErkJggg=="));
            Debug.Log("[host] screenshot written to " + filename);
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class PropertyAttribute : Attribute { }

    public class HeaderAttribute : PropertyAttribute
    {
        public readonly string header;
        public HeaderAttribute(string header) => this.header = header;
    }

    public class TooltipAttribute : PropertyAttribute
    {
        public readonly string tooltip;
        public TooltipAttribute(string tooltip) => this.tooltip = tooltip;
    }

    public class RangeAttribute : PropertyAttribute
    {
        public readonly float min, max;

        public RangeAttribute(float min, float max)
        {
            this.min = min;
            this.max = max;
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class CreateAssetMenuAttribute : Attribute
    {
        public string fileName { get; set; }
        public string menuName { get; set; }
    }

    /// <summary>AddComponent adds the required components first, as Unity does.</summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public readonly Type m_Type;
        public RequireComponent(Type requiredComponent) => m_Type = requiredComponent;
    }
}

namespace UnityEngine.Serialization
{
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public sealed class FormerlySerializedAsAttribute : Attribute
    {
        /// <summary>
        /// oldName is dropped; Unity keeps it in the oldName property.
        /// </summary>
        public FormerlySerializedAsAttribute(string oldName) { }
    }
}
