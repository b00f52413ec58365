// A stand-in for Unity: loading a scene destroys the current scene's roots (not those kept by
// DontDestroyOnLoad) at the end of the frame and raises sceneLoaded; the host builds the scene.
using System;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        static Scene _active;
        static string _pending;
        static AsyncOperation _async;

        public static event UnityEngine.Events.UnityAction<Scene, LoadSceneMode> sceneLoaded;

        public static Scene GetActiveScene() { return _active; }

        /// <summary>Loads at the end of the frame, as Unity does.</summary>
        public static void LoadScene(string sceneName)
        {
            _pending = sceneName;
        }

        /// <summary>Progress climbs over a few frames and stops at 0.9 while activation is held.</summary>
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
        {
            _async = new AsyncOperation { _scene = sceneName };
            return _async;
        }

        internal static void Reset()
        {
            _pending = null;
            _async = null;
        }

        internal static void EndOfFrame()
        {
            if (_async != null)
            {
                AsyncOperation op = _async;
                op._progress = Math.Min(0.9f, op._progress + 0.3f);
                if (op._progress >= 0.9f && op.allowSceneActivation)
                {
                    _async = null;
                    _pending = op._scene;
                    op._progress = 1f;
                    op.isDone = true;
                }
            }
            if (_pending == null) return;
            string name = _pending;
            _pending = null;
            PlayerLoop.ClearScene();
            _active = new Scene { name = name };
            if (sceneLoaded != null) sceneLoaded(_active, LoadSceneMode.Single);
        }
    }
}

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        internal string _scene;
        internal float _progress;

        public bool allowSceneActivation = true;
        public bool isDone { get; internal set; }
        public float progress { get { return _progress; } }
    }
}
