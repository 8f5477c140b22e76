/*
 * Passes Unity trigger enter, stay and exit events for this collider to the delegates on the
 * shared TriggerEvent instance, tagged with targetIndex and the other object's Transform.
 */
using UnityEngine;
namespace ETModel
{
    public class Trigger : MonoBehaviour 
    {
        public string targetIndex;

        private void OnTriggerEnter(Collider other)
        {
            TriggerEvent.Instance.entityEnter(targetIndex, other.transform);
        }

        private void OnTriggerStay(Collider other)
        {
            TriggerEvent.Instance.entityStay(targetIndex, other.transform);
        }

        private void OnTriggerExit(Collider other)
        {
            TriggerEvent.Instance.entityExit(targetIndex, other.transform);
        }
    }
}
