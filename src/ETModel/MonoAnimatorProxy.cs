/*
 * Relays calls to Effect, AtkEffect and Sound, which animation events can target by name, to
 * delegates that other code assigns to the matching properties. A method whose delegate is null
 * does nothing, and ZouLuSound is empty.
 */
using UnityEngine;

namespace ETModel
{
    public class MonoAnimatorProxy : MonoBehaviour
    {
        public AnimationEvent_Effect AtkEvent_Effect
        {
            get; set;
        }

        public AnimationEvent_Effect Event_Effect
        {
            get; set;
        }

        public AnimationEvent_Sound Event_Sound
        {
            get; set;
        }


        public void Effect()
        {
            if (this.Event_Effect != null)
            {
                this.Event_Effect();
            }
        }

        public void AtkEffect()
        {
            if (this.AtkEvent_Effect != null)
            {
                this.AtkEvent_Effect();
            }
        }

        public void Sound()
        {
            if (this.Event_Sound != null)
            {
                this.Event_Sound();
            }
        }

        public void ZouLuSound()
        {
        }
    }
}
