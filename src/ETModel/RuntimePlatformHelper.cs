/*
 * Treats the platform as PC: IsMobile is always false, so IsPc is always true and mouse touch
 * emulation is always off.
 */
using UnityEngine;

namespace ETModel
{
	public static class RuntimePlatformHelper
    {
        public static bool IsMobile
        {
			get
			{
				return false;
			}
        }

        public static bool IsPc
        {
			get
			{
				return !IsMobile;
			}
        }

        public static bool EmulateTouchWithMouse
        {
            get
            {
                return IsMobile && Application.isEditor;
            }
        }
	}
}
