/*
 * On every enable, tweens Object's local position to vector over movetime seconds with DOTween.
 */
using UnityEngine;
using DG.Tweening;

namespace ETModel
{
	public class GameObjectMove : MonoBehaviour
	{
		public GameObject Object;
		[Tooltip("Milliseconds")]
		public float waittime = 1;
		public Vector3 vector;
		public int movetime = 1;

		private void OnEnable()
		{
			Object.transform.DOLocalMove(vector, movetime);
		}
		  
	}
}
