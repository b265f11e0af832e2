// Stand-in for UnityEngine.SystemInfo (Unity engine): answers from the machine where that means something; a plain software graphics device otherwise.
using System;
using System.IO;
using System.Runtime.InteropServices;

namespace UnityEngine
{
    public sealed class SystemInfo
    {
        public static string operatingSystem
        {
            get { return RuntimeInformation.OSDescription + " " + RuntimeInformation.OSArchitecture.ToString().ToLowerInvariant(); }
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

        // Megabytes of memory the runtime sees.
        public static int systemMemorySize
        {
            get { return (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes / (1024L * 1024L)); }
        }

        public static string graphicsDeviceName { get { return "Null Device"; } }
        public static int graphicsMemorySize { get { return 0; } }
        public static int graphicsShaderLevel { get { return 50; } }
    }
}
