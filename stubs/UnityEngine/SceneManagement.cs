// Stand-in for Unity's scene management (UnityEngine.SceneManagement): a load is carried out at the
// end of the frame by Engine.cs, from the builders the host registered.
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; }
        internal Scene(string name) => this.name = name;
    }

    public static class SceneManager
    {
        public static event UnityAction<Scene> sceneUnloaded;

        public static void LoadScene(string sceneName) => Engine.pendingScene = sceneName;

        public static Scene GetActiveScene() => new Scene(Engine.activeScene.name);

        internal static void RaiseUnloaded(Scene scene) => sceneUnloaded?.Invoke(scene);

        internal static void Reset() => sceneUnloaded = null;
    }
}
