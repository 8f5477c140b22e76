/*
 * Makes this object trail a target that is set through SetFollowGameObject, until StopFollow
 * clears it. Start moves the child Bip01 under the second child of the first Animator found below
 * this object, so that hierarchy must exist. On each frame with a target, Update checks whether
 * the target moved since the last frame. If it did not, Update sets the animator's move flag
 * false, restarts a rotate-then-move tween and returns. If it did, Update starts that tween with
 * move true about once per second. Exceptions from this step are swallowed. Update then lerps
 * position and rotation toward the target unless already within 0.1 units.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;
using System;
using DG.Tweening;

namespace ETModel
{
	public class FollowGameObject : MonoBehaviour
	{
		public float speed;
		public Animator animator;
		private Transform bip01;
		private Transform skeleton;
		public GameObject targetGameObject;
		private float dis;
		private float currentTime = 1;
		private float moveTime = 1;
		private Vector3 currentPos;
		public void Start()
		{
			animator = transform.GetComponentInChildren<Animator>();
			skeleton = animator.gameObject.transform.GetChild(1);
			bip01 = transform.Find("Bip01");
			bip01.gameObject.transform.SetParent(skeleton);
		}

		public void SetFollowGameObject(GameObject target, float speed)
		{
			targetGameObject = target;
			this.speed = speed;
		}

		public void StopFollow()
		{
			targetGameObject = null;
		}

		public void Update()
		{
			if (!object.Equals(targetGameObject, null))
			{


				try
				{
					if (currentPos == targetGameObject.transform.position)
					{
						transform.DORotateQuaternion(targetGameObject.transform.rotation, 0.5f).OnComplete(() =>
						{
							transform.DOMove(targetGameObject.transform.position, 1f);
						});
						animator.SetBool("move", false);
						return;
					}
					currentTime += Time.deltaTime;
					currentPos = targetGameObject.transform.position;
					// currentTime starts equal to moveTime, so the first frame with movement
					// starts a tween at once.
					if (currentTime > moveTime)
					{
						currentTime = 0;
						animator.SetBool("move", true);
						transform.DORotateQuaternion(targetGameObject.transform.rotation, 0.5f).OnComplete(() =>
						{
							transform.DOMove(targetGameObject.transform.position, 1f);
						});
					}

				}
				catch (Exception)
				{

				}
				float distance = Vector3.Distance(transform.position, targetGameObject.transform.position);
				if (distance > 5)
				{
					transform.position = Vector3.Lerp(transform.position, targetGameObject.transform.position, speed * Time.deltaTime);
					transform.rotation = Quaternion.Lerp(transform.rotation, targetGameObject.transform.rotation, speed * Time.deltaTime);

				}
				else if (distance > 0.1f)
				{
					transform.position = Vector3.Lerp(transform.position, targetGameObject.transform.position, speed * Time.deltaTime);
					transform.rotation = Quaternion.Lerp(transform.rotation, targetGameObject.transform.rotation, speed * Time.deltaTime);

				}
				else
				{
					return;

				}
			}
		}
	}

}
