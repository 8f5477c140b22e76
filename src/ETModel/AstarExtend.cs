/*
 * Turns a node's grid x and z into a world position through the AstarComponent singleton's lookup.
 */
using UnityEngine;

namespace ETModel
{
    public class IInt
    {
        public int num;
    }


    public static class AstarExtend
    {

        public static Vector3 ToVector3(this AstarNode self)
        {
           return AstarComponent.Instance.GetVectory3(self.x, self.z);
        }
    }
}
