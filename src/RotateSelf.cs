using UnityEngine;

public class RotateSelf : MonoBehaviour
{
    public Vector3 eulers = Vector3.zero;
    public Space space = Space.Self;

    void Update()
    {
        transform.Rotate(eulers, space);
    }

    #region Inspector Debug
#if UNITY_EDITOR
    void OnDrawGizmosSelected()
    {
        if (space == Space.Self)
        {
            Gizmos.matrix = transform.localToWorldMatrix;
        }
        else
        {
            Gizmos.matrix = transform.parent ? transform.parent.localToWorldMatrix : Matrix4x4.identity;
            Gizmos.matrix *= Matrix4x4.TRS(transform.localPosition, Quaternion.identity, transform.lossyScale);
        }

        Gizmos.DrawLine(Vector3.zero, eulers);
    }
#endif
    #endregion
}
