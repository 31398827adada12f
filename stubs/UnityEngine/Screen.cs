// Stand-in for the Unity engine: Screen and Resolution, a display with a few modes.
namespace UnityEngine
{
    public struct Resolution
    {
        public int width { get; set; }
        public int height { get; set; }
        public int refreshRate { get; set; }

        public override string ToString()
        {
            return width + " x " + height + " @ " + refreshRate + "Hz";
        }
    }

    public static class Screen
    {
        private static Resolution[] modes;
        private static Resolution current;

        static Screen()
        {
            Reset();
        }

        public static int width
        {
            get { return current.width; }
        }

        public static int height
        {
            get { return current.height; }
        }

        public static bool fullScreen { get; set; }

        public static Resolution currentResolution
        {
            get { return current; }
        }

        /// <summary>The display's modes, lowest first.</summary>
        public static Resolution[] resolutions
        {
            get { return (Resolution[])modes.Clone(); }
        }

        public static void SetResolution(int width, int height, bool fullscreen, int preferredRefreshRate)
        {
            // The new size takes effect at once here, whereas Unity switches the resolution only
            // when the current frame ends.
            current = new Resolution { width = width, height = height, refreshRate = preferredRefreshRate };
            fullScreen = fullscreen;
        }

        /// <summary>A display of 1280 x 720 to 1920 x 1080, running at 1920 x 1080, 60 Hz, full screen.</summary>
        internal static void Reset()
        {
            modes = new[]
            {
                new Resolution { width = 1280, height = 720, refreshRate = 60 },
                new Resolution { width = 1600, height = 900, refreshRate = 60 },
                new Resolution { width = 1920, height = 1080, refreshRate = 60 },
                new Resolution { width = 1920, height = 1080, refreshRate = 120 },
            };
            current = modes[2];
            fullScreen = true;
        }
    }
}
