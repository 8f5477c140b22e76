/*
 * When called, plays the pWalk_Soil sound through AudioComponent, but only for the local role with
 * sound on.
 */
using UnityEngine;

namespace ETModel
{
    public class ZouLuSoundEvent : MonoBehaviour
    {
        public bool isLocalRole;
        public bool isSoundOn = true;

        public void ZouLuSound()
        {
            if (isLocalRole && isSoundOn)
			{
				AudioComponent.Instance.PlayDoororZouLuValume("pWalk_Soil");
			}
        }
    }
}
