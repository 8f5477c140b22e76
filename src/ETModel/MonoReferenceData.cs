/*
 * Serializable entry pairing a Unity object with a key and type.
 */
using UnityEngine;

namespace ETModel
{
    [System.Serializable]
    public class MonoReferenceData
    {
        public MonoReferenceType type;
        public string key;
        public UnityEngine.Object obj;
    }
}
