using System.Collections.Generic;
using System.Linq;
using LanleTix;

/// <summary>
/// Counts the breakable plates present in the kitchen. Plates report when they appear and when they
/// are thrown away or handed back; broken and served plates drop out once destroyed.
/// </summary>
public class PlateCounter : Singleton<PlateCounter>
{
    private readonly List<Container> plates = new List<Container>();

    /// <summary>
    /// Price of the cheapest plate seen so far; a negative value means no plate has been seen.
    /// </summary>
    private float cheapestPlateCost = -1f;

    private int PlatesCount
    {
        get
        {
            // Destroyed plates compare equal to null.
            plates.RemoveAll(p => p == null);
            return plates.Count;
        }
    }

    public void ReportAppear(Container plate)
    {
        if (plate == null)
        {
            return;
        }

        if (!plates.Contains(plate))
        {
            plates.Add(plate);
        }

        if (cheapestPlateCost < 0f || plate.Cost < cheapestPlateCost)
        {
            cheapestPlateCost = plate.Cost;
        }
    }

    public void ReportDestroy(Container plate)
    {
        plates.Remove(plate);
    }

    public void ClearPlates()
    {
        plates.Clear();
    }

    /// <summary>
    /// The bankruptcy rule: a dish can still be served while a plate is in the kitchen, a stack
    /// holds a handed-back plate, or the cash covers the cheapest new plate.
    /// </summary>
    public bool IsPossibleToTakePlate()
    {
        if (PlatesCount > 0)
        {
            return true;
        }

        if (FindObjectsOfType<Stack>().Any(s => s.countOfPutoff > 0))
        {
            return true;
        }

        // Before any plate has been seen there is no price to compare with.
        if (cheapestPlateCost < 0f)
        {
            return true;
        }

        return PresentationUtils.CanAfford(cheapestPlateCost);
    }
}
