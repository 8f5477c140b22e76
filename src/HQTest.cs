/*
 * On a right-click, gives part's Animator this object's controller and starts it in the same
 * layer-0 state at the same normalized time, so both play in step. It then parents part here with
 * zero local offset and rotation. Awake disables the component, so Update runs only after
 * something else enables it.
 */
using ETModel;
using UnityEngine;

public class HQTest : MonoBehaviour
{
    public GameObject part;

    Animator animator;
    // Use this for initialization
    void Awake()
    {
        this.enabled = false;
        animator = GetComponent<Animator>();
    }

    public void OnEnable()
    {
    }
    public void OnDisable()
    {
    }
    // Update is called once per frame
    void Update()
    {
        if (Input.GetMouseButtonDown(1))
        {
            Animator partAnimator = part.GetComponent<Animator>();
            if (partAnimator != null)
            {
                partAnimator.runtimeAnimatorController = this.animator.runtimeAnimatorController;

                AnimatorStateInfo info = this.animator.GetCurrentAnimatorStateInfo(0);
                partAnimator.Play(info.fullPathHash, 0, info.normalizedTime);
            }

            part.transform.SetParent(this.transform);
            part.transform.localPosition = Vector3.zero;
            part.transform.localRotation = Quaternion.identity;
        }
    }
}
