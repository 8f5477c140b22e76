/*
 * Flies Obj from a start transform to a point 2.5 units above an end transform, along a curve that
 * BezierUtils builds through a randomised control point. AwakePlayAnim resets the state, places
 * Obj at the start and queues the curve points through Move. FixedUpdate starts a tween only while
 * nothing is moving. After that, each tween's completion callback dequeues the next point, so the
 * points play back to back as one chain. onMove marks a running chain, which stops FixedUpdate
 * from starting a second one. If either transform is missing, the gameObject goes back to
 * ResourcesComponent instead.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Animations;
using ETModel;

public class Eff_zhaohuan_shehunzhou:MonoBehaviour
{
    Transform startTrans;
    Vector3 endPosition;
    public GameObject Obj;
    private bool onMove;
    private Queue<Vector3> pendingPoints;

    public void Awake()
    {
        onMove = false;
        pendingPoints = new Queue<Vector3>();
    }
    
    /// <summary>
    /// Resets the queue and flight state, then flies Obj from start to 2.5 units above end.
    /// </summary>
    public void AwakePlayAnim(Transform start,Transform end)
    {
        onMove = false;
        // The queue is replaced, not cleared, so points left from an earlier flight are dropped
        // before the new ones are queued.
        pendingPoints = new Queue<Vector3>();
        startTrans = start;
        Obj.SetActive(false);
        if (startTrans != null && end != null)
        {
            endPosition = end.position + Vector3.up * 2.5f;
            Obj.transform.position = startTrans.position;
            PlayAnim();
        }
        else
        {
            ResourcesComponent.Instance.RecycleGameObject(gameObject,10000);
        }
    
    }
    void PlayAnim()
    {
        if (startTrans == null || endPosition == null) return;
        Obj.SetActive(true);
        var controlPoint = GetRandomPointCentre(startTrans.position,endPosition);
        Vector3[] bezierPoints = BezierUtils.GetBezierList(startTrans.position, controlPoint, endPosition, 10);
                
        // Index 0 is skipped because Obj was already placed at the start position above.
        for (int i = 1; i < bezierPoints.Length; i++)
        {
            Move(bezierPoints[i]);
        }
    }
    
    /// <summary>
    /// Takes the point 20% of the way from start to end, shifts it 10 units along +X, then passes
    /// it to RotateRound with Vector3.zero as the axis and a random whole angle from 0 to 359. For
    /// example, start (0,0,0) and end (0,0,10) give (0,0,2), which is then shifted to (10,0,2)
    /// before the rotation step.
    /// </summary>
    Vector3 GetRandomPointCentre(Vector3 start,Vector3 end, float percent = 0.2f)
    {
        Vector3 line = (end - start).normalized;
        float distance = Vector3.Distance(start, end);
        Vector3 xPoint = line * (distance * percent) + start;
        xPoint = xPoint + new Vector3(10, 0, 0);
        int rotateAngle = UnityEngine.Random.Range(0, 360);
        xPoint = RotateRound(xPoint, Vector3.zero, rotateAngle);
        return xPoint;
    }

    /// <summary>
    /// While Obj is null, the queue is emptied instead of growing, so nothing waits to be played.
    /// </summary>
    public void Move(Vector3 pos)
    {
        if (Obj == null)
        {
            pendingPoints.Clear();
            return;
        }
        pendingPoints.Enqueue(pos);
    }

    public void FixedUpdate()
    {
        if (onMove) return;
        if (pendingPoints.Count==0) return;
        // Only the first point of a chain is started here; the rest are dequeued by StartMove's
        // completion callback.
        StartMove(pendingPoints.Dequeue());
    }
    
    void StartMove(Vector3 pos)
    {
        if(Obj == null)return;
        LookAtLerp(pos);
        if (!onMove)
        {
            onMove = true;
        }
        // Each segment is a 0.05 s linear move, so the flight time is 0.05 s times the number of
        // queued points. onMove is cleared only when the queue is empty at the end of a segment.
        Obj.transform.DOMove(pos, 0.05f).SetEase(Ease.Linear).OnComplete(() =>
        {
            if (pendingPoints.Count == 0)
            {
                onMove = false;
            }
            else
            {
                StartMove(pendingPoints.Dequeue());
            }
        });
    }
    public void LookAtLerp(Vector3 target)
    {
        var toTarget = target - Obj.transform.localPosition;
        // Atan2(x, z) measures yaw from +Z in radians; SetOrientationLerp turns it to degrees. A target
        // straight along +X gives 90°.
        float yaw = Mathf.Atan2(toTarget.x, toTarget.z);
        SetOrientationLerp(yaw);
    }
    /// <summary>
    /// orient is in radians and is converted to degrees here. The 0.1 s rotation tween outlasts
    /// each 0.05 s move, so the heading trails the path slightly.
    /// </summary>
    public void SetOrientationLerp(float orient)
    {
        Obj.transform.DORotateQuaternion(Quaternion.Euler(0,orient*Mathf.Rad2Deg,0), 0.1f);
    }
    
    /// <summary>
    /// Rotates position about the world origin, not about a pivot. When the axis points straight
    /// up, the rotation is a plain Euler yaw; otherwise it is built with AngleAxis.
    /// </summary>
    public Vector3 RotateRound(Vector3 position, Vector3 axis,float angle)
    {
        Vector3 result;
        if (axis.normalized == Vector3.up)
        {
            result = Quaternion.Euler(0, angle, 0) * position;
        }
        else
        {
            result = Quaternion.AngleAxis(angle, axis) * position;
        }
        return result;
    }
}
