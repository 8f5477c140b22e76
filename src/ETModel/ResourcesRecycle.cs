using UnityEngine;

namespace ETModel
{
	public class ResourcesRecycle : MonoBehaviour
	{
		[Tooltip("Milliseconds")]
		public int RecycleTime = 1;

		/// <summary>
		/// Each enable schedules one recycle after RecycleTime, kept as the lease's RecycleTimerId so
		/// an earlier recycle or reuse removes it. Exceptions from the recycle are only logged.
		/// </summary>
		private void OnEnable()
		{
			PooledGoLease.GetOrAdd(gameObject).RecycleTimerId = TimerComponent.Instance.RegisterTimeCallback(RecycleTime, OnRecycle).Id;
		}
		  
		private void OnRecycle()
		{
			try
			{
				if (gameObject != null)
				{
					ResourcesComponent.Instance.RecycleGameObject(gameObject, 10000);
				}
				
			}
			catch (System.Exception ex)
			{
				Log.DebugWhtie(ex.ToString());			
			}
		}
	}
}
