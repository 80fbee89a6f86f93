// The host side of the engine stand-in: what Unity's editor and player would do around the scripts.
// It holds the scene and prefab registries, runs the frames on the simulated clock, sends the
// player's input (clicks, selection, typing, keys, gamepad actions, drags, pause), and reads the
// screen back as text.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using InControl;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace UnityHost
{
    public static class Host
    {
        /// <summary>Game seconds a frame lasts.</summary>
        public const float FRAME_STEP = 0.02f;

        public static int Errors => Engine.errors;
        public static int Exceptions => Engine.exceptions;
        public static bool HasQuit => Engine.quit;
        public static string SceneName => Engine.activeScene.name;

        /// <summary>Starts from nothing: every object destroyed and every stand-in as new.</summary>
        public static void Reset(string dataPath, string persistentDataPath, RuntimePlatform platform, TextWriter log = null)
        {
            Engine.Reset();
            SceneManager.Reset();
            Resources.Clear();
            LeanTween.Reset();
            InputManager.Reset();
            UnityEngine.Purchasing.UnityPurchasing.Reset();
            ChartboostSDK.Chartboost.Reset();
            DeadMosquito.AndroidGoodies.AGPermissions.answer = DeadMosquito.AndroidGoodies.AGPermissions.HostAnswer.GrantWhenAsked;
            EventSystem.current = null;
            AudioListener.pause = false;
            UnityEngine.Debug.writer = log ?? Console.Error;
            Application.dataPath = dataPath;
            Application.persistentDataPath = persistentDataPath;
            Application.platform = platform;
            UnityEngine.Screen.width = 1920;
            UnityEngine.Screen.height = 1080;
        }

        public static void AddScene(string name, Action build) => Engine.sceneBuilders[name] = build;

        /// <summary>The object becomes a prefab that Resources.Load finds by this name; it never wakes.</summary>
        public static void AddPrefab(string name, GameObject root)
        {
            Engine.MakeAsset(root);
            Engine.prefabs[name] = root;
        }

        /// <summary>Loads the first scene at once and wakes its objects.</summary>
        public static void Start(string firstScene) => Engine.LoadScene(firstScene);

        public static void Frame() => Engine.Frame(FRAME_STEP);

        public static void Run(float seconds)
        {
            for (int i = 0; i < Math.Round(seconds / FRAME_STEP) && !Engine.quit; i++)
                Frame();
        }

        #region Input

        /// <summary>The active object of that name that is on top (last in hierarchy order); else a
        /// button whose label reads that.</summary>
        public static GameObject Find(string name)
        {
            List<GameObject> shown = Shown();
            return shown.LastOrDefault(go => go.name == name) ??
                   shown.LastOrDefault(go => go.GetComponent<Selectable>() != null && Label(go) == name);
        }

        /// <summary>A pointer click: the object is selected when it is a selectable one, then every
        /// click handler on it is called.</summary>
        public static void Click(GameObject target)
        {
            EventSystem system = EventSystem.current;
            Selectable selectable = target.GetComponent<Selectable>();
            if (system != null && !system.alreadySelecting)
                system.SetSelectedGameObject(selectable != null && selectable.IsInteractable() ? target : null);
            EventSystem.Send<IPointerClickHandler>(target, handler => handler.OnPointerClick(new PointerEventData(system)));
        }

        public static void Select(GameObject target)
        {
            EventSystem.current?.SetSelectedGameObject(target);
        }

        /// <summary>Types into an input field, each character through its validation, then ends the
        /// edit; on a dropdown, picks the option with that caption.</summary>
        public static void Type(GameObject target, string text)
        {
            InputField field = target.GetComponent<InputField>();
            if (field != null)
            {
                string typed = string.Empty;
                foreach (char c in text)
                {
                    char added = field.onValidateInput != null ? field.onValidateInput(typed, typed.Length, c) : c;
                    if (added != '\0')
                        typed += added;
                }
                field.text = typed;
                Engine.Guard(() => field.onEndEdit.Invoke(typed));
            }
            else if (target.GetComponent<Dropdown>() is Dropdown dropdown && dropdown.captionText != null)
                dropdown.captionText.text = text;
        }

        /// <summary>The key is down during the next frame.</summary>
        public static void Key(KeyCode key)
        {
            Engine.keysDown.Add(key);
            Frame();
        }

        /// <summary>The gamepad action is pressed during the next frame.</summary>
        public static void Press(string action)
        {
            InputManager.pressed.Add(action);
            Frame();
            InputManager.pressed.Clear();
        }

        /// <summary>The mouse is held through the points, one frame each, then released.</summary>
        public static void Drag(IEnumerable<Vector2> points)
        {
            foreach (Vector2 point in points)
            {
                Engine.mouseHeld = true;
                Engine.mousePosition = point;
                Frame();
            }
            Engine.mouseHeld = false;
            Engine.mouseUp = true;
            Frame();
        }

        public static void Pause(bool paused) => Engine.SendToAll("OnApplicationPause", paused);

        #endregion

        #region Screen

        static List<GameObject> Shown()
        {
            var list = new List<GameObject>();
            foreach (GameObject root in Engine.activeScene.roots.Concat(Engine.persistentScene.roots))
                Collect(root, list);
            return list;
        }

        static void Collect(GameObject go, List<GameObject> list)
        {
            Vector3 scale = go.transform.localScale;
            if (!go.activeSelf || go.destroyed || scale.x == 0 || scale.y == 0)
                return;
            list.Add(go);
            foreach (Transform child in go.transform.children)
                Collect(child.gameObject, list);
        }

        static string Visible(string text) =>
            Regex.Replace(text ?? string.Empty, "<color=#00000000>.*?</color>", string.Empty, RegexOptions.Singleline).Replace("\n", " / ").Trim();

        static Text LabelText(GameObject go) => go.transform.children.Select(c => c.gameObject.GetComponent<Text>()).FirstOrDefault(t => t != null);

        static string Label(GameObject go) => Visible(LabelText(go)?.text);

        /// <summary>What the player sees, a line an element: texts, images, buttons and toggles with
        /// their state, scroll views, sounds playing, and the IMGUI labels of the last frame.</summary>
        public static List<string> Screen()
        {
            var lines = new List<string>();
            var labels = new HashSet<Text>();
            foreach (GameObject go in Shown())
                foreach (Component component in go.components)
                {
                    if (!(component is Behaviour behaviour) || !behaviour.enabled)
                        continue;
                    string state = component is Selectable s && !s.interactable ? " (disabled)" : string.Empty;
                    switch (component)
                    {
                        case Button _:
                            labels.Add(LabelText(go));
                            lines.Add("[" + go.name + (Label(go).Length > 0 ? ": " + Label(go) : string.Empty) + "]" + state);
                            break;
                        case Toggle toggle:
                            labels.Add(LabelText(go));
                            lines.Add((toggle.isOn ? "[x] " : "[ ] ") + go.name + (Label(go).Length > 0 ? ": " + Label(go) : string.Empty) + state);
                            break;
                        case Text text when !labels.Contains(text) && text.color.a > 0 && Visible(text.text).Length > 0:
                            lines.Add(go.name + ": " + Visible(text.text));
                            break;
                        case RawImage image when image.texture != null && image.color.a > 0:
                            lines.Add("<" + go.name + ": " + image.texture.name + ">");
                            break;
                        case Image _ when go.GetComponent<Selectable>() == null:
                            lines.Add("<" + go.name + ">");
                            break;
                        case ScrollRect scroll:
                            lines.Add(go.name + ": scrolled to " + scroll.verticalNormalizedPosition.ToString("0.00"));
                            break;
                        case AudioSource audio when audio.isPlaying && audio.volume > 0:
                            lines.Add("~ " + go.name + ": " + audio.clip.name + " at volume " + audio.volume.ToString("0.0"));
                            break;
                    }
                }
            if (AudioListener.pause)
                lines.Add("~ all audio paused");
            foreach (string label in Engine.guiLabels)
                lines.Add("GUI: " + label);
            return lines;
        }

        #endregion
    }
}
