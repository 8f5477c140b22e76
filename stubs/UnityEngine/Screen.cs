// Stand-in for Unity's Screen, Resolution and RefreshRate: settings kept as state, a fixed 1920x1080 60 Hz display.
namespace UnityEngine
{
    /// <summary>A display refresh rate as a ratio (stand-in for UnityEngine.RefreshRate).</summary>
    public struct RefreshRate
    {
        public uint numerator;
        public uint denominator;
    }

    /// <summary>A display mode (stand-in for UnityEngine.Resolution).</summary>
    public struct Resolution
    {
        public RefreshRate refreshRateRatio;
    }

    /// <summary>Screen settings (stand-in for UnityEngine.Screen); the stand-in's display is 1920x1080 at 60 Hz.</summary>
    public static class Screen
    {
        public static int width => 1920;

        public static int height => 1080;

        public static Resolution currentResolution =>
            new Resolution { refreshRateRatio = new RefreshRate { numerator = 60, denominator = 1 } };

        public static int sleepTimeout { get; set; } = -2;

        public static bool autorotateToLandscapeLeft { get; set; } = true;

        public static bool autorotateToLandscapeRight { get; set; } = true;
    }
}
