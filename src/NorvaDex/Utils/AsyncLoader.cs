using UnityEngine;

namespace NorvaDex.Utils
{
    /// <summary>
    /// Starts a scene load in the background; async is set before the call returns, so callers
    /// can poll async.isDone.
    /// </summary>
    public class AsyncLoader : MonoBehaviour
    {
        public AsyncOperation async;

        public void AsyncLoadLevel(string level)
        {
            async = Application.LoadLevelAsync(level);
        }

        public void AsyncLoadLevelAdditive(string level)
        {
            async = Application.LoadLevelAdditiveAsync(level);
        }
    }
}
