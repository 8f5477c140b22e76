/*
 * Collects the Animator on this object and on each direct child, but not deeper ones. It then
 * loops forever, waiting a random 4 to 7 whole seconds and firing the Smile trigger on all of them
 * together.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace ETModel
{
	public class LoginAnimation : MonoBehaviour
	{
		private List<Animator> animators = new List<Animator>();


		private void Start()
		{
			Animator own = GetComponent<Animator>();
			if (own != null)
			{
				animators.Add(own);
			}
			for (int i = 0; i < transform.childCount; i++)
			{
				Animator ani = transform.GetChild(i).GetComponent<Animator>();
				if (ani != null)
				{
					animators.Add(ani);
				}
			}
			StartCoroutine(ChangeState());
		}

		private IEnumerator ChangeState()
		{
			while (true)
			{
				yield return new WaitForSeconds(UnityEngine.Random.Range(4 , 8));
				foreach (var item in animators)
				{
					item.SetTrigger("Smile");
				}
			}
		}
	}

}
