using UnityEngine;

namespace ETModel
{
	public class ResourcesRecycle : MonoBehaviour
	{
		[Tooltip("Milliseconds")]
		public int RecycleTime = 1;

		/// <summary>
		/// Each enable schedules one recycle after RecycleTime. Exceptions from the recycle are
		/// only logged.
		/// </summary>
		private void OnEnable()
		{
			TimerComponent.Instance.RegisterTimeCallback(RecycleTime, OnRecycle);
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
