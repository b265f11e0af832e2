/*
 * Serializable data describing what a dish component's product must meet: which score categories
 * are checked, their weights, cooking-type goodness targets and per-gram taste bands. The classes
 * hold values only and contain no logic.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class DishComponentQualityRequirements
{
    public int productID;
    public List<GoodnessTypeValue> cookingType;
    public bool taste;
    public bool thermal;
    public bool technical;
    public bool temperature;
    /// <summary>
    /// All four category weights default to 1, so the categories count equally unless set
    /// otherwise.
    /// </summary>
    public float tasteWeight = 1f;
    public float thermalWeight = 1f;
    public float technicalWeight = 1f;
    public float temperatureWeight = 1f;
    public List<DishComponentTasteDescription> tasteRequirements = new List<DishComponentTasteDescription>();
    public Vector2 smallTechnicalLimit;
    public Vector2 bigTechnicalLimit;
    public bool checkGoodOrGreater = true;
    public float goodTemperature = 60.0f;
    public List<int> possibleWantedTastes = new List<int>();
}

[Serializable]
public class GoodnessTypeValue
{
    public GoodnesType goodnesType;
    public float reqValue = 100;
}

[Serializable]
public class DishComponentTasteDescription
{
    public int productID;

    /// <summary>
    /// Taste targets are per gram. The perfect, good and eatable bands each have their own over and
    /// under offsets.
    /// </summary>
    public float targetTasteValuePerGram;
    public float targetTastePerfectRangeOverPerGram;
    public float targetTastePerfectRangeUnderPerGram;
    public float targetTasteGoodRangeOverPerGram;
    public float targetTasteGoodRangeUnderPerGram;
    public float targetTasteEatableRangeOverPerGram;
    public float targetTasteEatableRangeUnderPerGram;
}
