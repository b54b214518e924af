using UnityEngine;

namespace NorvaDex.Utils
{
    /// <summary>
    /// Active-state helpers for game objects.
    /// </summary>
    public static class CommonUtil
    {
        /// <summary>
        /// Whether the object is active in the hierarchy; false for null.
        /// </summary>
        public static bool GetActive(GameObject go)
        {
            return go != null && go.activeInHierarchy;
        }

        /// <summary>
        /// Sets this object only; its children keep their own state.
        /// </summary>
        public static void SetActiveSelf(this GameObject go, bool active)
        {
            go.SetActive(active);
        }

        /// <summary>
        /// Sets the object and every descendant, inactive ones included.
        /// </summary>
        public static void SetActiveRecursively(GameObject go, bool active)
        {
            go.SetActiveRecursively(active);
        }
    }
}
