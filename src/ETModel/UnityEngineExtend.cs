using UnityEngine;

namespace ETModel
{
    /// <summary>
    /// Helpers for reaching the MonoReference on a prefab; the hot-fix calls them through
    /// ETModel_UnityEngineExtend_Binding.
    /// </summary>
    public static class UnityEngineExtend
    {
        /// <summary>
        /// Null for a null object or one without a MonoReference.
        /// </summary>
        public static MonoReference GetMonoReference(this GameObject self)
        {
            return self != null ? self.GetComponent<MonoReference>() : null;
        }

        public static MonoReference GetMonoReference(this Transform self)
        {
            return self != null ? self.GetComponent<MonoReference>() : null;
        }

        /// <summary>
        /// The object the prefab's MonoReference holds under the key, as T; null when either is
        /// missing.
        /// </summary>
        public static T GetAsset<T>(GameObject prefab, string key) where T : class
        {
            MonoReference reference = GetMonoReference(prefab);
            return reference != null ? reference.Get<T>(key) : null;
        }
    }
}
