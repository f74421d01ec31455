// Stand-in for the Unity engine API: loading scenes (the host registers them with Engine).
namespace UnityEngine
{
    public sealed class AsyncOperation : YieldInstruction
    {
        internal string sceneName;

        public float progress { get; internal set; }
        public bool isDone { get; internal set; }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        // progress rises over a few frames; then the scene loads as Engine.LoadScene does.
        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            AsyncOperation op = new AsyncOperation { sceneName = sceneName };
            Engine.loads.Add(op);
            return op;
        }
    }
}

namespace UnityEngine.UI
{
    // Only the namespace is used.
    internal static class Namespace
    {
    }
}
