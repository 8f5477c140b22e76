/*
 * Keeps a low-spec graphics switch in PlayerPrefs and applies it at boot. The first read defaults
 * the flag to on and saves it; any nonzero stored value means on. When on, ApplyBootGraphics turns
 * off vsync, caps the frame rate at 30, sets quality level 0 and disables HDR on the main camera
 * if one exists.
 */
using UnityEngine;

namespace ETModel
{
    public static class LowSpecBoot
    {
        public const string PrefKey = "LowSpecMode";

        public static bool Enabled { get; private set; }

        public static bool EnsureDefaultOn()
        {
            if (!PlayerPrefs.HasKey(PrefKey))
            {
                Enabled = true;
                PlayerPrefs.SetInt(PrefKey, 1);
                PlayerPrefs.Save();
            }
            else
            {
                Enabled = PlayerPrefs.GetInt(PrefKey) != 0;
            }
            return Enabled;
        }

        public static void ApplyBootGraphics()
        {
            EnsureDefaultOn();
            if (!Enabled)
            {
                return;
            }
            QualitySettings.vSyncCount = 0;
            Application.targetFrameRate = 30;
            if (QualitySettings.GetQualityLevel() != 0)
            {
                QualitySettings.SetQualityLevel(0, true);
            }
            if (Camera.main != null)
            {
                Camera.main.allowHDR = false;
            }
        }
    }
}
