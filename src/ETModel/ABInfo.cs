/*
 * Wraps a loaded AssetBundle with its name and a reference count that Awake starts at 1. Dispose
 * returns early for an already-disposed instance. Otherwise it unloads the bundle, passing
 * IsUnloadTrue as Unload's all-loaded-objects flag, and ignores any exception.
 */
using System;
using UnityEngine;

namespace ETModel
{
	public class ABInfo : Object, IAwake<string, AssetBundle>
	{
		public string Name { get; private set; }
		public int RefCount { get; set; }

		public bool IsUnloadTrue { get; set; }

		public AssetBundle AssetBundle { get; private set; }

		public override void Dispose()
		{
			if (this.IsDisposed)
			{
				return;
			}

			base.Dispose();

			if (this.AssetBundle != null)
			{
				try
				{
					this.AssetBundle.Unload(IsUnloadTrue);
				}
				catch (Exception)
				{
				}
			}

			IsUnloadTrue = true; // 宸查噴鏀脳AssetBundle
		}

		public void Awake(string name, AssetBundle ab)
		{
			this.Name = name;
			this.AssetBundle = ab;
			this.RefCount = 1;
		}
	}
}
