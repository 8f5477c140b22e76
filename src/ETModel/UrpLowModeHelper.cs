/*
 * Switches rendering to quality level 0 with HDR off on the main camera, and can later switch
 * back. The earlier settings are kept in caller-owned variables passed by ref. The captured flag
 * makes repeated Apply calls keep the first snapshot and turns Restore into a no-op until a
 * snapshot exists.
 */
using UnityEngine;

namespace ETModel
{
    /// <summary>
    /// URP 低档手机一把梭：
    ///   1) 必要时把 QualitySettings 切到 0；
    ///   2) 临时关掉主摄像机 allowHDR。
    /// </summary>
    public static class UrpLowModeHelper
    {
        public static void ApplyMobileLowQuality(ref int savedQuality, ref bool savedHdr, ref bool captured)
        {
            if (!captured)
            {
                savedQuality = QualitySettings.GetQualityLevel();
                // A level already at 0 is not saved as 0, so Restore goes to 1 on mobile or 2
                // elsewhere and still leaves low mode.
                if (savedQuality == 0)
                {
                    savedQuality = Application.isMobilePlatform ? 1 : 2;
                }
                var cam = Camera.main;
                savedHdr = cam != null && cam.allowHDR;
                captured = true;
            }

            if (QualitySettings.GetQualityLevel() != 0)
            {
                QualitySettings.SetQualityLevel(0, true);
            }

            var mainCam = Camera.main;
            if (mainCam != null)
            {
                mainCam.allowHDR = false;
            }
        }

        public static void Restore(int savedQuality, bool savedHdr, ref bool captured)
        {
            if (!captured)
            {
                return;
            }
            QualitySettings.SetQualityLevel(savedQuality, true);
            var cam = Camera.main;
            if (cam != null)
            {
                cam.allowHDR = savedHdr;
            }
            captured = false;
        }
    }
}
