using UnityEngine;

namespace ETModel
{
    /// <summary>
    /// Keeps the boot MonoBehaviour (Init) that added it, for code that needs the host object.
    /// </summary>
    public class GlobalComponent: Component, IAwake<MonoBehaviour>
    {
        public MonoBehaviour Behaviour;

        public void Awake(MonoBehaviour behaviour)
        {
            this.Behaviour = behaviour;
        }
    }
}
