using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace ETModel
{
    /// <summary>
    /// Holds objects set on a prefab under string keys, so scripts reach them by key instead of
    /// by hierarchy path. The first entry with a key wins.
    /// </summary>
    public class MonoReference : MonoBehaviour
    {
        public List<MonoReferenceData> datas = new List<MonoReferenceData>();

        /// <summary>
        /// Null when no entry has the key or its object is not a T.
        /// </summary>
        public T Get<T>(string key) where T : class
        {
            if (this.datas == null || string.IsNullOrEmpty(key))
            {
                return null;
            }

            for (int i = 0; i < this.datas.Count; i++)
            {
                MonoReferenceData data = this.datas[i];
                if (data != null && data.key == key)
                {
                    return data.obj as T;
                }
            }

            return null;
        }

        public GameObject GetGameObject(string key)
        {
            return this.Get<GameObject>(key);
        }

        public Text GetText(string key)
        {
            return this.Get<Text>(key);
        }

        public AudioClip GetAudioClip(string key)
        {
            return this.Get<AudioClip>(key);
        }
    }
}
