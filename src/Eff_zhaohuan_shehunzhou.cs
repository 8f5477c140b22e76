using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Animations;
using ETModel;

public class Eff_zhaohuan_shehunzhou:MonoBehaviour
{
    Transform startTrans;
    Vector3 endTrans;
    public GameObject Obj;
    private bool onMove;
    private Queue<Vector3> idlePoint;

    public void Awake()
    {
        onMove = false;
        idlePoint = new Queue<Vector3>();
    }
    
    /// <summary>
    /// Resets the queue and flight state, then flies Obj from star to 2.5 units above end.
    /// </summary>
    public void AwakePlayAnim(Transform star,Transform end)
    {
        onMove = false;
        idlePoint = new Queue<Vector3>();
        startTrans = star;
        Obj.SetActive(false);
        if (startTrans != null && end != null)
        {
            endTrans = end.position + Vector3.up * 2.5f;
            // Obj is placed at the start before showing, so the first tween leaves from there.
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
        if (startTrans == null || endTrans == null) return;
        Obj.SetActive(true);
        var secondpoint = GetRodomPointCentre(startTrans.position,endTrans);
        Vector3[] beizerList = BezierUtils.GetBeizerList(startTrans.position, secondpoint, endTrans, 10);
                
        for (int i = 1; i < beizerList.Length; i++)
        {
            Move(beizerList[i]);
        }
    }
    
    /// <summary>
    /// Control point: 20% of the way along start to end, pushed 10 units on x, then rotated by a
    /// random whole angle. E.g. start (0,0,0), end (0,0,50) gives (10,0,10) before rotation.
    /// </summary>
    Vector3 GetRodomPointCentre(Vector3 start,Vector3 end, float percent = 0.2f)
    {
        Vector3 line = (end - start).normalized;
        float dianDistance = Vector3.Distance(start, end);
        Vector3 xPoint = line * (dianDistance * percent) + start;
        xPoint = xPoint + new Vector3(10, 0, 0);
        int rotatoAngle = UnityEngine.Random.Range(0, 360);
        xPoint = RotateRound(xPoint, Vector3.zero, rotatoAngle);
        return xPoint;
    }

    public void Move(Vector3 pos)
    {
        // With no Obj the whole queued path is dropped.
        if (Obj == null)
        {
            idlePoint.Clear();
            return;
        }
        idlePoint.Enqueue(pos);
    }

    /// <summary>
    /// Starts a chain only when idle; later points are taken by the tween's completion callback, so
    /// points play one by one in queue order.
    /// </summary>
    public void FixedUpdate()
    {
        if (onMove) return;
        if (idlePoint.Count==0) return;
        Vector3 v3 = idlePoint.Dequeue();
        StartMove(v3);
    }
    
    void StartMove(Vector3 pos)
    {
        if(Obj == null)return;
        LookAtLerp(pos);
        if (!onMove)
        {
            onMove = true;
        }
        // Each hop lasts 0.05 s with linear ease; onMove stays true until the queue is drained.
        Obj.transform.DOMove(pos, 0.05f).SetEase(Ease.Linear).OnComplete(() =>
        {
            if (idlePoint.Count == 0)
            {
                onMove = false;
            }
            else
            {
                Vector3 v3 = idlePoint.Dequeue();
                StartMove(v3);
            }
        });
    }
    public void LookAtLerp(Vector3 target)
    {
        var tempVec = target - Obj.transform.localPosition;
        // Atan2(x, z) measures yaw from +Z; 57.29578 is 180/π, converting to degrees. A target
        // straight along +X gives 90°.
        float obj = Mathf.Atan2(tempVec.x, tempVec.z);
        SetOrientationLerp(obj);
    }
    public void SetOrientationLerp(float orient)
    {
        Obj.transform.DORotateQuaternion(Quaternion.Euler(0,orient*57.29578f,0), 0.1f);
    }
    
    public Vector3 RotateRound(Vector3 position, Vector3 axis,float angle)
    {
        Vector3 result;
        if (axis.normalized == Vector3.up)
        {
            result = Quaternion.Euler(0, angle, 0) * position;
        }
        else
        {
            result = Quaternion.AngleAxis(angle, axis) * position;;
        }
        return result;
    }
}
