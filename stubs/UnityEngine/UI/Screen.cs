// Stand-in for Unity's screen and device settings (Screen, Resolution, Display, QualitySettings, SystemInfo): a 1920x1080 window that keeps what is set; device facts come from this machine.
using System;
using System.IO;

namespace UnityEngine
{
    public enum FullScreenMode { ExclusiveFullScreen = 0, FullScreenWindow = 1, MaximizedWindow = 2, Windowed = 3 }

    [Obsolete("See QualitySettings.names, QualitySettings.SetQualityLevel, and QualitySettings.GetQualityLevel")]
    public enum QualityLevel { Fastest = 0, Fast = 1, Simple = 2, Good = 3, Beautiful = 4, Fantastic = 5 }

    public partial struct Resolution
    {
        private int m_Width;
        private int m_Height;
        private int m_RefreshRate;

        public Resolution(int width, int height, int refreshRate) { m_Width = width; m_Height = height; m_RefreshRate = refreshRate; }
        public int width { get { return m_Width; } set { m_Width = value; } }
        public int height { get { return m_Height; } set { m_Height = value; } }
        public override string ToString() { return m_Width + " x " + m_Height + " @ " + m_RefreshRate + "Hz"; }
    }

    public static partial class Screen
    {
        private static FullScreenMode s_Mode = FullScreenMode.FullScreenWindow;

        static Screen() { UnityEngine.StandIn.PlayerLoop.Resetting += () => { width = 1920; height = 1080; s_Mode = FullScreenMode.FullScreenWindow; }; }

        public static int width { get; private set; } = 1920;
        public static int height { get; private set; } = 1080;
        /// <summary>
        /// Fixed at 96. Unity reports the monitor's real DPI, or 0 when it cannot tell.
        /// </summary>
        public static float dpi { get { return 96f; } }

        /// <summary>The sizes the (single, 1920x1080) monitor offers, smallest first.</summary>
        public static Resolution[] resolutions
        {
            get
            {
                return new[] { new Resolution(1280, 720, 60), new Resolution(1366, 768, 60), new Resolution(1600, 900, 60), new Resolution(1920, 1080, 60) };
            }
        }

        public static bool fullScreen
        {
            get { return s_Mode != FullScreenMode.Windowed; }
            set { s_Mode = value ? (s_Mode == FullScreenMode.Windowed ? FullScreenMode.FullScreenWindow : s_Mode) : FullScreenMode.Windowed; }
        }

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            SetResolution(width, height, fullscreen ? FullScreenMode.FullScreenWindow : FullScreenMode.Windowed, 0);
        }
        public static void SetResolution(int width, int height, FullScreenMode fullscreenMode, int preferredRefreshRate = 0)
        {
            if (width <= 0 || height <= 0) return;
            // The new size shows at once, while in Unity it applies only when the current frame
            // ends. The refresh rate argument is ignored here.
            Screen.width = width;
            Screen.height = height;
            s_Mode = fullscreenMode;
        }
    }

    public partial class Display
    {
        public static Display[] displays { get; } = { new Display() };

        public int renderingWidth { get { return Screen.width; } }
        public int renderingHeight { get { return Screen.height; } }
    }

    /// <summary>The quality levels of a default Unity project; the current level and v-sync are kept.</summary>
    public static partial class QualitySettings
    {
        private static readonly string[] s_Names = { "Very Low", "Low", "Medium", "High", "Very High", "Ultra" };
        private static int s_Level = s_Names.Length - 1;

        static QualitySettings() { UnityEngine.StandIn.PlayerLoop.Resetting += () => { s_Level = s_Names.Length - 1; vSyncCount = 1; }; }

        public static string[] names { get { return (string[])s_Names.Clone(); } }
        public static int vSyncCount { get; set; } = 1;

        public static int GetQualityLevel() { return s_Level; }
        public static void SetQualityLevel(int index, bool applyExpensiveChanges = true)
        {
            if (index < 0 || index >= s_Names.Length) return;
            s_Level = index;
        }
        public static void IncreaseLevel(bool applyExpensiveChanges = false) { SetQualityLevel(Math.Min(s_Level + 1, s_Names.Length - 1), applyExpensiveChanges); }
        public static void DecreaseLevel(bool applyExpensiveChanges = false) { SetQualityLevel(Math.Max(s_Level - 1, 0), applyExpensiveChanges); }
    }

    /// <summary>Facts about this machine; there is no graphics device.</summary>
    public static partial class SystemInfo
    {
        public static UnityEngine.Rendering.GraphicsDeviceType graphicsDeviceType { get { return UnityEngine.Rendering.GraphicsDeviceType.Null; } }
        public static int graphicsShaderLevel { get { return 0; } }
        public static int graphicsMemorySize { get { return 0; } }
        public static int processorCount { get { return Environment.ProcessorCount; } }
        /// <summary>
        /// This is the memory the .NET garbage collector may use, in MB. A container limit can make
        /// it lower than the physical RAM that Unity reports.
        /// </summary>
        public static int systemMemorySize { get { return (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes / (1024 * 1024)); } }

        /// <summary>MHz, from /proc/cpuinfo where the system has it; 0 when unknown.</summary>
        public static int processorFrequency
        {
            get
            {
                try
                {
                    foreach (string line in File.ReadLines("/proc/cpuinfo"))
                        if (line.StartsWith("cpu MHz"))
                            return (int)double.Parse(line.Substring(line.IndexOf(':') + 1).Trim(), System.Globalization.CultureInfo.InvariantCulture);
                }
                catch (Exception) { }
                return 0;
            }
        }
    }
}

namespace UnityEngine.Rendering
{
    public enum GraphicsDeviceType
    {
        Direct3D11 = 2, Null = 4, OpenGLES2 = 8, OpenGLES3 = 11, Metal = 16, OpenGLCore = 17, Direct3D12 = 18, Vulkan = 21
    }
}
