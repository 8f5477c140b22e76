/*
 * Sets the sorting order of this object's skinned mesh renderer, or failing that its mesh
 * renderer, to 100 once at start, so it sorts above same-layer renderers with lower orders.
 */
using UnityEngine;

namespace ETModel
{
    /// <summary>
    /// 角色身上的武器/遮罩之类的层级
    /// </summary>
    public class SkinRendererSort : MonoBehaviour
    {
        void Start()
        {
            if (GetComponent<SkinnedMeshRenderer>() != null)
            {
                GetComponent<SkinnedMeshRenderer>().sortingOrder = 100;
            }
            else if (GetComponent<MeshRenderer>() != null)
            {
                GetComponent<MeshRenderer>().sortingOrder = 100;
            }
        }

        void Update()
        {

        }
    }
}
