/*
 * Matches a GPU or CPU model name against fixed tiers of keywords to get a preset id, and rounds a
 * memory size up to a fixed bucket. GetPresetID splits the device name into upper-case words. It
 * returns the key of the first tier, in the order the chosen dictionary enumerates, that has an
 * entry whose words all appear among them, and returns -1 when no entry matches. GetMemoryCeiling
 * does not use the tables.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public static class SpecificationPresets
{
    /// <summary>
    /// Keys are the ids returned by GetPresetID. Each string is a set of space-separated words that
    /// must all appear in the device name, in any order.
    /// </summary>
    private static Dictionary<int, List<string>> GPUPreset = new Dictionary<int, List<string>>()
    {
        { 
            0, new List<string>() { "RTX 2080 Ti", "RTX 2080", "RTX 2070" }
        },{ 
            1, new List<string>() { "GTX TITAN", "GTX 1080 Ti", "GTX 1080", "GTX 1070 Ti", "Vega 64", "Vega 56" }
        },{ 
            2, new List<string>() { "GTX 1070", "GTX 980 Ti", "GTX 980", "R9 FURY X" }
        },{ 
            3, new List<string>() { "GTX 1060 6GB", "RX 580", "RX 480", "R9 FURY" }
        },{ 
            4, new List<string>() { "GTX 1060 3GB", "R9 390X", "GTX 970", "GTX 780 Ti", "GTX 780", "RX 570", "RX 570X", "R9 390", "R9 390X" }
        },{
            5, new List<string>() { "GTX 770", "GTX 680", "GTX 590", "RX 470", "R9 380X", "R9 290", "HD 7970" }
        },{
            6, new List<string>() { "GTX 1050 Ti", "GTX 1050", "GTX 960", "GTX 670", "GTX 580", "RX 560", "R9 380", "R9 280X", "R9 280", "HD 7950", "HD 5970" }
        },{
            7, new List<string>() { "GTX 950", "GTX 760", "GTX 660 Ti", "R7 370", "R9 270X", "HD 7870", "RX 460" }
        },{
            8, new List<string>() { "GTX 660", "GTX 570", "GTX 480", "HD 7850", "HD 6970", "GTX 750 Ti", "GT 730", "R9 270" }
        },{
            9, new List<string>() { "1080 Moblie", "1070 Moblie", "980M", "970M", "960M", "950M", "940M", "920M", "720M", "840M", "860M", "740M", "850M", "965M", "750M", "630M", "930M", "880M" }
        }
    };

    /// <summary>
    /// Same shape as GPUPreset, and used whenever the type is not GPU.
    /// </summary>
    private static Dictionary<int, List<string>> CPUPreset = new Dictionary<int, List<string>>()
    {
        { 
            0, new List<string>() { "Ryzen Threadripper 2950X", "i9 7960X", "i9 7940X", "Ryzen Threadripper 1950X", "i9 7900X", "i7 6950X", "i7 7820X", "Ryzen Threadripper 1920X", "i7 6900K", "i7 8086K" }
        }, { 
            1, new List<string>() { "i7 8700K", "i7 5960X", "Ryzen Threadripper 1900X", "Ryzen 7 1800X", "i7 8700", "Ryzen 7 1700X", "i7 7800X", "i7 6850K", "i7 4960X", "Ryzen 7 1700" }
        }, { 
            2, new List<string>() { "i7 5930K", "i7 6800K", "i7 5820K", "i5 8600K", "i5 8600", "Ryzen 5 1600", "i5 8500", "i7 7700K", "i5 8400", "Xeon Silver 4110" }
        }, {
            3, new List<string>() { "i7 6700K", "i7 7700", "AMD FX 9590", "i7 4770K", "Ryzen 5 1500X", "i7 4790", "i5 7640X", "AMD FX 9370", "Ryzen 5 2400G", "i5 7600K" }
        }, {
            4, new List<string>() { "AMD FX 8370", "AMD FX 8350", "AMD FX 8350", "i5 7600", "i3 8300", "Xeon Silver 4112", "Ryzen 5 1400", "i7 2600", "i5 5675C", "i3 8100" }
        }, {
            5, new List<string>() { "i5 6600K", "i5 7500", "AMD FX 8320", "AMD FX 8370E", "i5 4690K", "i5 6600", "AMD FX 8300", "i5 4690", "i5 4670K", "AMD FX 8320E" }
        }, {
            6, new List<string>() { "Ryzen 3 1300X", "i5 4670", "i5 7400", "Ryzen 3 2200G", "i5 4590", "i5 4570", "i5 6402P", "i5 4590S", "AMD FX 6350", "AMD FX 6350" }
        }, {
            7, new List<string>() { "i5 3550S", "i5 4570S", "i5 6400" ,"Ryzen 3 1200" ,"i3 7350K" ,"i3 7320" ,"i3 6320" ,"i5 3330" ,"i3 6300" ,"i3 7100" }
        }, {
            8, new List<string>() { "A10 7890K", "i5 6400T", "A10 7870K", "A10 9700", "Athlon X4 845", "FX 6100", "i3 7300T", "i3 6300T", "Pentium G4620", "A8 7670K" }
        }, {
            9, new List<string>() { "Pentium G4600", "A10 7860K", "A12 9800E", "i3 4160", "Athlon X4 840", "FX 4320", "A8 9600", "A10 7800", "A8 7650K", "Pentium G4560", "A10 9700E", "FX 4300", "i3 4170T", "i3 3250" }
        }
    };

    /// <summary>
    /// A null name throws NullReferenceException. Words match whole: "Intel Core i7-8700K" becomes
    /// INTEL, CORE, I7 and 8700K, which matches "i7 8700K" but not "i7 8700". A name can match
    /// entries in several tiers; for example, "GTX 1070 Ti" matches both "GTX 1070 Ti" and "GTX
    /// 1070", so the tier enumerated first decides.
    /// </summary>
    public static int GetPresetID(string name, SpecificationPresetType type)
    {
        // Majority of device identifiers contains alphabet words that are separated by a whitespace
        string[] ciName = name.ToUpper().Split(new[] { '-', ' ' }, StringSplitOptions.RemoveEmptyEntries);
        // Loop through presets to find a match
        foreach (KeyValuePair<int, List<string>> p in type == SpecificationPresetType.GPU ? GPUPreset : CPUPreset)
            foreach(string c in p.Value)
            {
                // Split the keywords into individual words
                string[] s = c.ToUpper().Split();
                // Count the keyword occurance in the identifier
                bool containsAllKeywords = ciName.Intersect(s).Count() == s.Count();
                // Return the preset id when keyword matches
                if (containsAllKeywords)
                    return p.Key;
            }
        // Reached when no tier has a matching entry, which includes an empty name, whose word list
        // is empty.
        return -1;
    }

    /// <summary>
    /// Rounds up to the smallest bucket that holds the value: 3000 gives 4096, 8192 stays 8192, and
    /// zero or a negative value gives 2048.
    /// </summary>
    public static int GetMemoryCeiling(int memory)
    {
        if (memory <= 2048)
            return 2048;
        if (memory <= 4096)
            return 4096;
        if (memory <= 6144)
            return 6144;
        if (memory <= 8192)
            return 8192;
        if (memory <= 12288)
            return 12288;
        if (memory <= 16384)
            return 16384;
        if (memory <= 32768)
            return 32768;
        // If memory greater than 32Gb, just return memory value
        return memory;
    }
}
