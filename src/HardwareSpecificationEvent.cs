/*
 * Analytics event describing the machine, sent once per install until delivery succeeds.
 * Initialize reads SystemInfo with no payload. For the GPU, CPU and memory, the value array holds
 * a preset id or memory ceiling from SpecificationPresets followed by the raw reading, and the
 * base dispatcher splits them by index. The payload overload throws.
 */
using System;
using UnityEngine;

public class HardwareSpecificationEvent : AnalyticsEvent, IAnalyticsEvent
{
    AnalyticsEventData eventData;

    public void Initialize()
    {
        eventData = new AnalyticsEventData
        {
            AnalyticsKey = "HardwareSpecification",
            DeltaDNAKey = "hardwareSpecification",
            Data = new System.Collections.Generic.Dictionary<string[], object[]>
                {
                    { new string[] { "graphics_device_name", "graphicsDeviceName" }, new object[] { SpecificationPresets.GetPresetID(SystemInfo.graphicsDeviceName, SpecificationPresetType.GPU), SystemInfo.graphicsDeviceName } },
                    { new string[] { "processor_type", "processorType" }, new object[] { SpecificationPresets.GetPresetID(SystemInfo.processorType, SpecificationPresetType.CPU), SystemInfo.processorType } },
                    { new string[] { "operating_system", "opSystem" }, new object[] { SystemInfo.operatingSystem } },
                    { new string[] { "system_memory_size", "systemMemory" }, new object[] { SpecificationPresets.GetMemoryCeiling(SystemInfo.systemMemorySize), SystemInfo.systemMemorySize } },
                    {new string[]{"game_version", "gameVersion"}, new object[] { VersionCheck.Version }}
                }
        };
    }

    public void Initialize(object value)
    {
        throw new NotSupportedException("HardwareSpecificationEvent takes no event data");
    }

    public void Send(AnalyticsEventType analyticsEventType = AnalyticsEventType.All, Action callback = null)
    {
        SendEvent(eventData, analyticsEventType, callback);
    }
}
