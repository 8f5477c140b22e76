/*
 * Copies each frame's change in a target's local position and Euler rotation onto this object, so
 * it moves along with the target without taking on the target's pose. Start records the target's
 * starting pose as the first baseline.
 */
using System;
using UnityEngine;

namespace ETModel
{
public class FollowBack : MonoBehaviour {
    public GameObject targetBack;
    private Vector3 lastBackPos = Vector3.zero;
    private Vector3 lastBackRotation = Vector3.zero;
    void Awake()
    {
    }

    void Start () {
        lastBackPos = targetBack.transform.localPosition;
        lastBackRotation = targetBack.transform.localEulerAngles;
    }

    private void Update()
    {
        if (!object.Equals(targetBack, null))
        {
            Vector3 backPosDelta = targetBack.transform.localPosition - lastBackPos;
            Vector3 backRotationDelta = targetBack.transform.localEulerAngles - lastBackRotation;
            gameObject.transform.localPosition = gameObject.transform.localPosition + backPosDelta;
            gameObject.transform.localEulerAngles = gameObject.transform.localEulerAngles + backRotationDelta;
            // Rebasing after each update keeps every delta to one frame's change; without it the
            // full offset would be added again each frame.
            lastBackPos = targetBack.transform.localPosition;
            lastBackRotation = targetBack.transform.localEulerAngles;
        }
    }
}
}
