using System;
using UnityEngine;

namespace ETModel
{
    /// <summary>
    /// Sits on a LianLeiZhouSkill body and calls actionForEnd once, on the first frame in which
    /// every moving copy under the body has been hidden by the end of its move.
    /// </summary>
    public class MonoBehaviour_LianLeiZhou : MonoBehaviour
    {
        public Action actionForEnd;

        void Update()
        {
            if (actionForEnd == null || transform.childCount == 0)
            {
                return;
            }
            for (int i = 0; i < transform.childCount; i++)
            {
                if (transform.GetChild(i).gameObject.activeSelf)
                {
                    return;
                }
            }
            Action end = actionForEnd;
            actionForEnd = null;
            end();
        }
    }
}
