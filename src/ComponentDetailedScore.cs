/*
 * Holds the per-component breakdown of a dish score: a weight and score for each of taste,
 * technique and temperature, plus up to three worst entries per category. ToString walks the three
 * worst arrays in turn and appends one line per non-null entry. The arrays may therefore contain
 * null slots, but the arrays themselves must be set before ToString is called. Each nested entry
 * type serves as its own IEqualityComparer and compares by Id alone. The enums record which way a
 * taste or temperature missed its target.
 */
using System.Collections.Generic;
using UnityEngine;

public class ComponentDetailedScore
{
    public int ComponentID;
    public string ComponentName;
    public float TasteWeight, TechnicalWeight, TemperatureWeight;
    public int TasteScore, TechnicalScore, TemperatureScore;
    public WorstTaste[] Worst3Tastes;
    public WorstTechnic[] Worst3Technics;
    public WorstTemperature[] Worst3Temperatures;

    /// <summary>
    /// Builds a multi-line dump. Each category header line is followed by one line per filled slot
    /// of that category's worst array.
    /// </summary>
    public override string ToString() {
        string OutString=
            ComponentID + ":" +ComponentName + 
            "\nTaste: TasteWeight= " +TasteWeight+", TasteScore= " + TasteScore + ", Worst3Tastes:\n";
        foreach (WorstTaste item in Worst3Tastes)
        {
            if (item != null)
            {
                OutString += "ID: "+item.Id+": Score=" + item.Score + ", Reason=" + item.Reason+ ", TasteWeight=" +item.TasteWeight+  "\n";                
            }            
        }
        OutString+=
            "Technical: TechnicalWeight= " +TechnicalWeight+ ", TechnicalScore= " + TechnicalScore + ", Worst3Technicks:\n";
        foreach (var item in Worst3Technics)
        {
            if (item != null)
            {
                // When BadTech is null, a fixed placeholder string is printed so that ToString is
                // never called on null.
                OutString += "ID: " + item.Id + ": Score=" + item.Score + ", BadTech=" + (item.BadTech != null ? item.BadTech.ToString() : ":-1:-1:-1:") + ", TasteWeight=" + item.TechnicWeight + "\n";
            }
        } OutString +=
            "Temperature: TempretatureWeight= " + TemperatureWeight + ", TemperatureScore= " + TemperatureScore + ", Worst3Temperature:\n";
        foreach (var item in Worst3Temperatures)
        {
            if (item != null)
            {
                OutString += "ID: "+item.Id + ": Score=" + item.Score + ", Reason=" +item.Reason+ ", TasteWeight=" + item.TemperatureWeight + "\n";
            }
        }
        return OutString;
    }

    /// <summary>
    /// Entry in the worst-taste list. As a comparer, two entries are equal whenever their Id
    /// matches, whatever their score or reason. So Distinct or a HashSet given an instance as
    /// comparer keeps one entry per Id.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage("StyleCop.CSharp.MaintainabilityRules", "SA1402:FileMayOnlyContainASingleClass", Justification = "err")]
    public class WorstTaste : System.Collections.Generic.IEqualityComparer<WorstTaste>
    {
        public int Id;
        public float Score;
        public float TasteWeight;
        /// <summary>
        /// Starts at None until a reason is assigned.
        /// </summary>
        public TasteFaultReason Reason = TasteFaultReason.None;

        public bool Equals(WorstTaste x, WorstTaste y)
        {
            return x.Id == y.Id;
        }

        public int GetHashCode(WorstTaste obj)
        {
            return obj.Id.GetHashCode();
        }
    }

    /// <summary>
    /// Entry in the worst-technique list. It uses the same Id-only equality as WorstTaste, and
    /// BadTech carries the individual fault values.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage("StyleCop.CSharp.MaintainabilityRules", "SA1402:FileMayOnlyContainASingleClass", Justification = "err")]
    public class WorstTechnic : System.Collections.Generic.IEqualityComparer<WorstTechnic>
    {
        public int Id;
        public BadTechnickDetails BadTech;
        public float Score;
        public float TechnicWeight;

        public bool Equals(WorstTechnic x, WorstTechnic y)
        {
            return x.Id == y.Id;
        }

        public int GetHashCode(WorstTechnic obj)
        {
            return obj.Id.GetHashCode();
        }
    }

    /// <summary>
    /// Each fault value starts at -1. ToString builds a colon-delimited string that starts and ends
    /// with a colon.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage("StyleCop.CSharp.MaintainabilityRules", "SA1402:FileMayOnlyContainASingleClass", Justification = "err")]
    public class BadTechnickDetails
    {
        public float BadKitchenApplianceValue = -1;
        public float UsedBadAmoutOfProductValue = -1;
        public float BadlyChoopedPortionsValue = -1;
        public float MissingProductValue = -1;
        public float UnwantedProductValue = -1;
        public float UnhealthyProductValue = -1;

        public override string ToString() {
            return ":" + BadKitchenApplianceValue + ":" + UsedBadAmoutOfProductValue + ":" + BadlyChoopedPortionsValue + ":" + MissingProductValue + ":" + UnwantedProductValue + ":";
        }
    }

    /// <summary>
    /// Entry in the worst-temperature list. Two entries are equal whenever their Id matches.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage("StyleCop.CSharp.MaintainabilityRules", "SA1402:FileMayOnlyContainASingleClass", Justification = "err")]
    public class WorstTemperature : System.Collections.Generic.IEqualityComparer<WorstTemperature>
    {
        public int Id;
        public TemperatureFaultReason Reason;
        public float Score;
        public float TemperatureWeight;

        public bool Equals(WorstTemperature x, WorstTemperature y)
        {
            return x.Id == y.Id;
        }

        public int GetHashCode(WorstTemperature obj)
        {
            return obj.Id.GetHashCode();
        }
    }

    public class KeyValue
    {
        public int Key;
        public float Value;
        public TasteFaultReason Reason;
    }

    /// <summary>
    /// Members run from the largest excess, through Perfect, to the largest shortfall. None and
    /// Unwanted follow outside that scale, so reordering members changes their underlying integer
    /// values.
    /// </summary>
    public enum TasteFaultReason
    {
        CompletelyTooMuch,
        HighlyTooMuch,
        AverageTooMuch,
        LittleTooMuch,

        Perfect,

        LittleTooLow,
        AverageTooLow,
        HiglyTooLow,
        CompletelyTooLow,

        None,
        Unwanted,
    }

    public enum TemperatureFaultReason
    {
        None,
        TooHot,
        TooCold,
    }
}
