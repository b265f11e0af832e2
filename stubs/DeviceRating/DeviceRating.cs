// Stand-in for eageramoeba.DeviceRating.DeviceRating (Device Rating): a 0..100 hardware score worked out from SystemInfo (processor count, memory, graphics memory and shader level).
using UnityEngine;

namespace eageramoeba.DeviceRating
{
    public static class DeviceRating
    {
        /// <summary>
        /// Up to 35 points for processors (8 or more is full), 30 for memory (16 GB), 25 for graphics memory (4 GB)
        /// and 10 for the shader level (5.0).
        /// </summary>
        public static float TotalScore
        {
            get
            {
                float cpu = 35f * Mathf.Clamp01(SystemInfo.processorCount / 8f);
                float memory = 30f * Mathf.Clamp01(SystemInfo.systemMemorySize / 16384f);
                float graphicsMemory = 25f * Mathf.Clamp01(SystemInfo.graphicsMemorySize / 4096f);
                float shaders = 10f * Mathf.Clamp01(SystemInfo.graphicsShaderLevel / 50f);
                return Mathf.Round(cpu + memory + graphicsMemory + shaders);
            }
        }
    }
}
