// Stand-in for the Unity engine's player loop: the object registry, scenes, the lifecycle messages
// (called by reflection, as Unity does), coroutines, deferred destruction and scene loads, and the
// frame on a simulated clock. The host side (UnityHost) drives it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    internal sealed class SceneData
    {
        public readonly string name;
        public readonly List<GameObject> roots = new List<GameObject>();
        public SceneData(string name) => this.name = name;
    }

    internal static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Component> components = new List<Component>();
        internal static readonly Dictionary<string, Action> sceneBuilders = new Dictionary<string, Action>();
        internal static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
        static readonly List<Object> destroyQueue = new List<Object>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<(double due, Action action)> posted = new List<(double, Action)>();
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();

        internal static SceneData activeScene = new SceneData(string.Empty);
        internal static SceneData persistentScene = new SceneData("DontDestroyOnLoad");
        internal static bool loading = true;
        internal static string pendingScene;
        internal static bool quitRequested, quit;
        internal static double time;
        internal static float deltaTime;
        internal static int frame;
        internal static bool inEndOfFrame;
        internal static int errors, exceptions;

        // input for the current frame
        internal static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        internal static bool mouseHeld, mouseUp;
        internal static Vector3 mousePosition;
        internal static readonly List<string> guiLabels = new List<string>();

        internal static void Reset()
        {
            TearDown();
            objects.Clear();
            components.Clear();
            sceneBuilders.Clear();
            prefabs.Clear();
            destroyQueue.Clear();
            coroutines.Clear();
            posted.Clear();
            activeScene = new SceneData(string.Empty);
            persistentScene = new SceneData("DontDestroyOnLoad");
            loading = true;
            pendingScene = null;
            quitRequested = quit = false;
            time = 0;
            deltaTime = 0;
            frame = 0;
            errors = exceptions = 0;
            keysDown.Clear();
            mouseHeld = mouseUp = false;
            guiLabels.Clear();
        }

        #region Registry

        internal static void Register(GameObject go)
        {
            objects.Add(go);
            go.scene = activeScene;
            activeScene.roots.Add(go);
        }

        internal static void Added(Component component)
        {
            components.Add(component);
            GameObject go = component.owner;
            if (!loading && !go.isAsset && go.activeInHierarchy && component is Behaviour behaviour)
                Wake(behaviour);
        }

        internal static void Reparent(Transform transform, Transform parent)
        {
            GameObject go = transform.owner;
            if (transform.parent == null)
                go.scene?.roots.Remove(go);
            transform.Attach(parent);
            if (parent == null)
            {
                go.scene = go.isAsset ? null : activeScene;
                go.scene?.roots.Add(go);
            }
            else
                go.scene = null;
        }

        /// <summary>The prefab's hierarchy leaves the scene and its components never wake.</summary>
        internal static void MakeAsset(GameObject root)
        {
            root.scene?.roots.Remove(root);
            root.scene = null;
            Walk(root, go =>
            {
                go.isAsset = true;
                objects.Remove(go);
                components.RemoveAll(c => c.owner == go);
            });
        }

        static void Walk(GameObject go, Action<GameObject> visit)
        {
            visit(go);
            foreach (Transform child in go.transform.children.ToArray())
                Walk(child.owner, visit);
        }

        #endregion

        #region Lifecycle

        internal static void Call(Component target, string message, params object[] args)
        {
            MethodInfo method = FindMessage(target.GetType(), message);
            if (method == null)
                return;
            try
            {
                method.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
            }
        }

        internal static bool HasMessage(Component target, string message) => FindMessage(target.GetType(), message) != null;

        static MethodInfo FindMessage(Type type, string message)
        {
            if (messages.TryGetValue((type, message), out MethodInfo found))
                return found;
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                // Only methods without parameters match, apart from OnApplicationPause, so a
                // message Unity sends with an argument, such as OnApplicationFocus(bool) or
                // OnCollisionEnter(Collision), is never found in this stub.
                foreach (MethodInfo method in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (method.Name == message && (method.GetParameters().Length == 0 || message == "OnApplicationPause"))
                    {
                        found = method;
                        break;
                    }
                if (found != null)
                    break;
            }
            messages[(type, message)] = found;
            return found;
        }

        /// <summary>Awake once, then OnEnable when enabled, as when a component first becomes active.</summary>
        static void Wake(Behaviour behaviour)
        {
            if (!behaviour.awoken)
            {
                behaviour.awoken = true;
                Call(behaviour, "Awake");
            }
            if (behaviour.enabled && !behaviour.enableCalled && !behaviour.destroyed && behaviour.owner.activeInHierarchy)
            {
                behaviour.enableCalled = true;
                Call(behaviour, "OnEnable");
            }
        }

        static void Sleep(Behaviour behaviour)
        {
            if (!behaviour.enableCalled)
                return;
            behaviour.enableCalled = false;
            Call(behaviour, "OnDisable");
        }

        internal static void ActiveChanged(GameObject go, bool wasActive)
        {
            bool isActive = go.activeInHierarchy;
            if (loading || go.isAsset || wasActive == isActive)
                return;
            if (isActive)
                Activate(go);
            else
                Deactivate(go);
        }

        /// <summary>Wakes the object's behaviours in order, while it stays active.</summary>
        static void WakeComponents(GameObject go)
        {
            foreach (Component component in go.components.ToArray())
                if (component is Behaviour behaviour && !behaviour.destroyed && go.activeInHierarchy)
                    Wake(behaviour);
        }

        static void Activate(GameObject go)
        {
            if (!go.activeInHierarchy)
                return;
            WakeComponents(go);
            foreach (Transform child in go.transform.children.ToArray())
                Activate(child.owner);
        }

        static void Deactivate(GameObject go)
        {
            foreach (Component component in go.components.ToArray())
                if (component is Behaviour behaviour)
                    Sleep(behaviour);
            foreach (Transform child in go.transform.children.ToArray())
                if (child.owner.activeSelf)
                    Deactivate(child.owner);
        }

        internal static void EnabledChanged(Behaviour behaviour)
        {
            if (loading || behaviour.owner.isAsset || !behaviour.owner.activeInHierarchy)
                return;
            if (behaviour.enabled)
                Wake(behaviour);
            else
                Sleep(behaviour);
        }

        /// <summary>Wakes the objects made while a scene was built, in the order they were made.</summary>
        static void WakeScene(List<GameObject> made)
        {
            foreach (GameObject go in made)
                if (!go.destroyed && !go.isAsset)
                    WakeComponents(go);
        }

        #endregion

        #region Destruction

        internal static void Destroy(Object obj)
        {
            if (!ReferenceEquals(obj, null) && !obj.destroyed && !destroyQueue.Contains(obj))
                destroyQueue.Add(obj);
        }

        static void DestroyNow(Object obj)
        {
            if (obj.destroyed)
                return;
            if (obj is GameObject go)
            {
                if (go.activeInHierarchy)
                    Deactivate(go);
                Walk(go, each =>
                {
                    foreach (Component component in each.components.ToArray())
                        if (component.awoken)
                            Call(component, "OnDestroy");
                });
                if (go.transform.parent == null)
                    go.scene?.roots.Remove(go);
                else
                    go.transform.Attach(null);
                Walk(go, each =>
                {
                    each.destroyed = true;
                    objects.Remove(each);
                    foreach (Component component in each.components)
                    {
                        component.destroyed = true;
                        components.Remove(component);
                    }
                });
            }
            else if (obj is Component component && !(obj is Transform))
            {
                if (component is Behaviour behaviour)
                    Sleep(behaviour);
                if (component.awoken)
                    Call(component, "OnDestroy");
                component.destroyed = true;
                component.owner.components.Remove(component);
                components.Remove(component);
            }
            else if (!(obj is Transform))
                obj.destroyed = true;
        }

        internal static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.owner;
            if (go == null || go.isAsset)
                return;
            GameObject root = go.transform.root.owner;
            root.scene?.roots.Remove(root);
            root.scene = persistentScene;
            persistentScene.roots.Add(root);
        }

        /// <summary>Destroys every object with its OnDisable and OnDestroy, as when the player exits.</summary>
        internal static void TearDown()
        {
            loading = true;
            foreach (SceneData scene in new[] { activeScene, persistentScene })
                foreach (GameObject root in scene.roots.ToArray())
                    DestroyNow(root);
        }

        #endregion

        #region Instantiate

        internal static Object Instantiate(Object original, Transform parent)
        {
            GameObject source = original as GameObject ?? ((Component)original).owner;
            var map = new Dictionary<object, object>();
            bool wasLoading = loading;
            loading = true;
            GameObject copy = Clone(source, map);
            foreach (var pair in map)
                if (pair.Key is Component from)
                    CopyFields(from, (Component)pair.Value, map);
            if (parent != null)
                Reparent(copy.transform, parent);
            loading = wasLoading;
            copy.name = source.name + "(Clone)";
            if (!loading)
                Activate(copy);
            return (Object)map[original];
        }

        static GameObject Clone(GameObject source, Dictionary<object, object> map)
        {
            var copy = new GameObject(source.name);
            map[source] = copy;
            map[source.transform] = copy.transform;
            if (!source.activeSelf)
                copy.SetActive(false);
            foreach (Component component in source.components)
                if (!(component is Transform))
                {
                    Component made = copy.AddComponent(component.GetType());
                    map[component] = made;
                }
            foreach (Transform child in source.transform.children)
            {
                GameObject childCopy = Clone(child.owner, map);
                Reparent(childCopy.transform, copy.transform);
            }
            return copy;
        }

        /// <summary>Copies the serialized fields (public or [SerializeField]), pointing references
        /// inside the copied hierarchy at their copies, as Unity's Instantiate does.</summary>
        static void CopyFields(Component from, Component to, Dictionary<object, object> map)
        {
            for (Type t = from.GetType(); t != typeof(Component) && t != null; t = t.BaseType)
                foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (field.IsInitOnly || field.IsDefined(typeof(NonSerializedAttribute)) ||
                        !(field.IsPublic || field.IsDefined(typeof(SerializeField))))
                        continue;
                    field.SetValue(to, CopyValue(field.GetValue(from), map));
                }
        }

        static object CopyValue(object value, Dictionary<object, object> map)
        {
            switch (value)
            {
                case null:
                    return null;
                case Object obj:
                    return map.TryGetValue(obj, out object mapped) ? mapped : obj;
                case Events.UnityEventBase unityEvent:
                    return unityEvent.CloneFor(map);
                case Array array:
                    var arrayCopy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                    for (int i = 0; i < array.Length; i++)
                        arrayCopy.SetValue(CopyValue(array.GetValue(i), map), i);
                    return arrayCopy;
                case IList list when value.GetType().IsGenericType:
                    var listCopy = (IList)Activator.CreateInstance(value.GetType());
                    foreach (object item in list)
                        listCopy.Add(CopyValue(item, map));
                    return listCopy;
                // An instance of a plain [Serializable] class falls through here and is shared by
                // the original and the copy, while Unity's Instantiate gives the copy its own
                // instance with the same field values.
                default:
                    return value;
            }
        }

        #endregion

        #region Coroutines

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var coroutine = new Coroutine { owner = owner, routine = routine };
            Step(coroutine);
            if (!coroutine.done)
                coroutines.Add(coroutine);
            return coroutine;
        }

        static void Step(Coroutine coroutine)
        {
            try
            {
                if (!coroutine.routine.MoveNext())
                {
                    coroutine.done = true;
                    return;
                }
            }
            catch (Exception e)
            {
                coroutine.done = true;
                Debug.LogException(e);
                return;
            }
            coroutine.resumeFrame = frame + 1;
            coroutine.resumeAt = 0;
            coroutine.waitingOn = null;
            switch (coroutine.routine.Current)
            {
                case WaitForSeconds wait:
                    coroutine.resumeFrame = 0;
                    coroutine.resumeAt = time + wait.seconds;
                    break;
                case WaitForEndOfFrame _:
                    coroutine.endOfFrameAt = inEndOfFrame ? frame + 1 : frame;
                    break;
                case Coroutine other:
                    coroutine.waitingOn = other;
                    break;
                case IEnumerator nested:
                    coroutine.waitingOn = StartCoroutine(coroutine.owner, nested);
                    break;
            }
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (Coroutine coroutine in coroutines.ToArray())
            {
                if (coroutine.done)
                    continue;
                if (coroutine.owner.destroyed || !coroutine.owner.owner.activeInHierarchy)
                {
                    coroutine.done = true;
                    continue;
                }
                bool waitsForEnd = coroutine.endOfFrameAt >= 0;
                if (endOfFrame != waitsForEnd)
                    continue;
                if (endOfFrame ? coroutine.endOfFrameAt > frame :
                    frame < coroutine.resumeFrame || time < coroutine.resumeAt || (coroutine.waitingOn != null && !coroutine.waitingOn.done))
                    continue;
                coroutine.endOfFrameAt = -1;
                Step(coroutine);
            }
            coroutines.RemoveAll(c => c.done);
        }

        #endregion

        #region Frame

        /// <summary>Runs an action of a stand-in after the given game time, at the start of a frame.</summary>
        internal static void Post(float delay, Action action) => posted.Add((time + delay, action));

        internal static void Guard(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        static List<Behaviour> LiveBehaviours()
        {
            var list = new List<Behaviour>();
            foreach (Component component in components)
                if (component is Behaviour behaviour && !behaviour.destroyed && behaviour.awoken)
                    list.Add(behaviour);
            return list;
        }

        internal static void Frame(float step)
        {
            if (quit)
                return;
            frame++;
            deltaTime = step;
            time += step;

            foreach (var item in posted.ToArray())
                if (item.due <= time)
                {
                    posted.Remove(item);
                    Guard(item.action);
                }

            for (int pass = 0; pass < 10; pass++)
            {
                bool any = false;
                foreach (Behaviour behaviour in LiveBehaviours())
                    if (!behaviour.started && behaviour.isActiveAndEnabled)
                    {
                        any = true;
                        behaviour.started = true;
                        Call(behaviour, "Start");
                    }
                if (!any)
                    break;
            }

            // Of the per-frame messages, only Start, Update and OnGUI are sent in this stub;
            // LateUpdate and FixedUpdate never are, unlike Unity, which calls both.
            foreach (Behaviour behaviour in LiveBehaviours())
                if (behaviour.started && behaviour.isActiveAndEnabled)
                    Call(behaviour, "Update");

            RunCoroutines(false);
            LeanTween.Update();

            guiLabels.Clear();
            // OnGUI runs once a frame here, while Unity calls it once for each GUI event, with at
            // least a layout and a repaint pass in a frame.
            foreach (Behaviour behaviour in LiveBehaviours())
                if (behaviour.isActiveAndEnabled && HasMessage(behaviour, "OnGUI"))
                    Call(behaviour, "OnGUI");

            inEndOfFrame = true;
            RunCoroutines(true);
            inEndOfFrame = false;

            while (destroyQueue.Count > 0)
            {
                Object next = destroyQueue[0];
                destroyQueue.RemoveAt(0);
                DestroyNow(next);
            }

            if (quitRequested)
            {
                foreach (Behaviour behaviour in LiveBehaviours())
                    if (behaviour.owner.activeInHierarchy)
                        Call(behaviour, "OnApplicationQuit");
                TearDown();
                quit = true;
            }
            else if (pendingScene != null)
            {
                string name = pendingScene;
                pendingScene = null;
                LoadScene(name);
            }

            keysDown.Clear();
            mouseUp = false;
        }

        internal static void LoadScene(string name)
        {
            if (!sceneBuilders.TryGetValue(name, out Action build))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings.");
                return;
            }
            SceneData old = activeScene;
            loading = false;
            foreach (GameObject root in old.roots.ToArray())
                DestroyNow(root);
            if (old.name.Length > 0)
                Guard(() => SceneManager.RaiseUnloaded(new Scene(old.name)));

            activeScene = new SceneData(name);
            int first = objects.Count;
            loading = true;
            Guard(build);
            loading = false;
            WakeScene(objects.GetRange(first, objects.Count - first));
        }

        internal static void SendToAll(string message, params object[] args)
        {
            foreach (Behaviour behaviour in LiveBehaviours())
                if (behaviour.owner.activeInHierarchy)
                    Call(behaviour, message, args);
        }

        #endregion
    }
}
