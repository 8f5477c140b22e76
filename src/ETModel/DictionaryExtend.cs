/*
 * Adds a lookup on an instance-id-to-GameObject dictionary that returns null instead of throwing
 * when the id is missing.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ETModel
{
	public static class DictionaryExtend
	{
		public static GameObject GetGameObjectByInstanceId(this Dictionary<int, GameObject> self, int instanceId)
		{
			GameObject result = null;
			self.TryGetValue(instanceId, out result);
			return result;
		}
	}
}
