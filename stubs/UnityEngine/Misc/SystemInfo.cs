// Stand-in for UnityEngine.SystemInfo (Unity engine): answers from the machine where that means something; a plain software graphics device otherwise.
using System;
using System.IO;
using System.Runtime.InteropServices;

namespace UnityEngine
{
    public sealed class SystemInfo
    {
        public const string unsupportedIdentifier = "n/a";

        public static string operatingSystem
        {
            get { return RuntimeInformation.OSDescription + " " + RuntimeInformation.OSArchitecture.ToString().ToLowerInvariant(); }
        }

        public static OperatingSystemFamily operatingSystemFamily
        {
            get
            {
                if (OperatingSystem.IsWindows()) return OperatingSystemFamily.Windows;
                if (OperatingSystem.IsMacOS()) return OperatingSystemFamily.MacOSX;
                if (OperatingSystem.IsLinux()) return OperatingSystemFamily.Linux;
                return OperatingSystemFamily.Other;
            }
        }

        // The CPU's model name where the system tells it (/proc/cpuinfo), else its architecture.
        public static string processorType
        {
            get
            {
                try
                {
                    if (File.Exists("/proc/cpuinfo"))
                        foreach (var line in File.ReadLines("/proc/cpuinfo"))
                            if (line.StartsWith("model name", StringComparison.Ordinal))
                                return line.Substring(line.IndexOf(':') + 1).Trim();
                }
                catch (IOException) { }
                catch (UnauthorizedAccessException) { }
                return RuntimeInformation.ProcessArchitecture.ToString();
            }
        }

        public static int processorCount { get { return Environment.ProcessorCount; } }
        public static int processorFrequency { get { return 0; } }

        // Megabytes of memory the runtime sees.
        public static int systemMemorySize
        {
            get { return (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes / (1024L * 1024L)); }
        }

        public static string deviceName { get { return Environment.MachineName; } }
        public static string deviceModel { get { return "PC"; } }
        public static string deviceUniqueIdentifier { get { return unsupportedIdentifier; } }
        public static DeviceType deviceType { get { return DeviceType.Desktop; } }

        public static string graphicsDeviceName { get { return "Null Device"; } }
        public static string graphicsDeviceVendor { get { return "Unity Technologies"; } }
        public static string graphicsDeviceVersion { get { return "NULL 1.0 [1.0]"; } }
        public static int graphicsDeviceID { get { return 0; } }
        public static int graphicsDeviceVendorID { get { return 0; } }
        public static int graphicsMemorySize { get { return 0; } }
        public static int graphicsShaderLevel { get { return 50; } }
        public static bool graphicsMultiThreaded { get { return false; } }
        public static int maxTextureSize { get { return 16384; } }
        public static bool supportsImageEffects { get { return true; } }
        public static bool supportsShadows { get { return true; } }
        public static bool supportsRenderTextures { get { return true; } }
        public static bool supportsInstancing { get { return true; } }
        public static bool supportsComputeShaders { get { return false; } }
        public static bool supportsAudio { get { return true; } }

        public static bool SupportsRenderTextureFormat(RenderTextureFormat format) { return true; }
        public static bool SupportsTextureFormat(TextureFormat format) { return true; }
    }
}
