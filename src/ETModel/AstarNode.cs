/*
 * A grid cell with integer x and z, plus search costs and a parent link; fCost is gCost plus
 * hCost, e.g. 20 + 34 = 54. Compare matches by coordinates and returns false for null.
 */
namespace ETModel
{
    public class AstarNode
    {
        public float fCost
        {
            get { return gCost + hCost; }
        }

        public int x;
        public int z;


        public float hCost;
        public float gCost;
        public AstarNode parentNode;

        public bool isWalkable=true;

        public bool Compare(AstarNode node)
        {
            if (node == null)
            {


                return false;
            }

            if (node.x != x || node.z != z)
            {
                return false;
            }

            return true;
        }
    }
}
