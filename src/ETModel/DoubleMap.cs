using System.Collections.Generic;

namespace ETModel
{
    /// <summary>
    /// A one-to-one map readable both ways. A pair whose key or value is already present is
    /// ignored, so the first binding stands.
    /// </summary>
    public class DoubleMap<K, V>
    {
        private readonly Dictionary<K, V> kv = new Dictionary<K, V>();

        private readonly Dictionary<V, K> vk = new Dictionary<V, K>();

        public bool ContainsKey(K key)
        {
            return this.kv.ContainsKey(key);
        }

        public void Add(K key, V value)
        {
            if (this.kv.ContainsKey(key) || this.vk.ContainsKey(value))
            {
                return;
            }
            this.kv.Add(key, value);
            this.vk.Add(value, key);
        }

        /// <summary>
        /// default(K) for a value never added.
        /// </summary>
        public K GetKeyByValue(V value)
        {
            K key;
            this.vk.TryGetValue(value, out key);
            return key;
        }
    }
}
