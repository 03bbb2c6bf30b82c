// Stand-in for the Unity engine: scenes (SceneManager, Scene) and AsyncOperation.
using System;

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        internal Action run;
        public bool isDone { get; private set; }
        public float progress { get; private set; }
        public bool allowSceneActivation = true;

        // Called at the end of each frame by the host: the scene is read (progress 0.9) at the end of the frame it was asked
        // for, and comes in at the end of a later frame once activation is allowed.
        internal void Tick()
        {
            if (progress < 0.9f) { progress = 0.9f; return; }
            if (!allowSceneActivation) return;
            EngineHost.loads.Remove(this);
            run();
            progress = 1;
            isDone = true;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        readonly string m_Name;
        internal Scene(string name) { m_Name = name; }
        public string name => m_Name;
    }

    public static class SceneManager
    {
        internal static Scene active;
        public static Scene GetActiveScene() => active;
        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            if (!EngineHost.scenes.ContainsKey(sceneName)) throw new ArgumentException($"Scene '{sceneName}' is not registered with EngineHost.RegisterScene.");
            var op = new AsyncOperation { run = () => EngineHost.LoadScene(sceneName) };
            EngineHost.loads.Add(op);
            return op;
        }
    }
}
