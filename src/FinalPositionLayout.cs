/*
 * Scores how well a dish part is placed on a plated layout. Initialize must run first. It indexes
 * the FinalLayoutAdditionalData components on this object by target component and groups
 * numerically named children as layout elements under that number. It strips their renderer and
 * mesh, and initializes any non-numeric child carrying a representation. GetPoints finds the
 * elements for the part's component index in the recipe and returns the best score among them.
 * That score can be extended by additional-ingredient grades and a weight.
 */
using UnityEngine;
using System.Collections.Generic;

public class FinalPositionLayout : MonoBehaviour
{
    /// <summary>
    /// Keys are the numbers in child names, matched against the recipe component index in
    /// GetPoints. Several children may share a key.
    /// </summary>
    Dictionary<int, List<FinalLayoutElement>> layoutPositions;
    public RepresentationOfFinalPositionLayout representation;

    public Dictionary<int, FinalLayoutAdditionalData> additionals = new Dictionary<int, FinalLayoutAdditionalData>();

    internal class Pair
    {
        internal Transform transform;
        internal Texture2D texture;
    }

    Recipe recipe;
    
	void Awake ()
	{
	}

    public void Initialize(Recipe r)
    {
        layoutPositions = new Dictionary<int, List<FinalLayoutElement>>();
        recipe = r;
        FinalLayoutAdditionalData[] additionals = GetComponents<FinalLayoutAdditionalData>();
        foreach(FinalLayoutAdditionalData fd in additionals)
        {
            // When two components target the same component, the later one overwrites the earlier.
            this.additionals[fd.targetComponent] = fd;
        }

        foreach (Transform tmptemActor in transform)
        {
            int Key = 0;
            if (int.TryParse(tmptemActor.name, out Key))
            {
                if (!layoutPositions.ContainsKey(Key))
                    layoutPositions.Add(Key, new List<FinalLayoutElement>());

                FinalLayoutElement fle = tmptemActor.GetComponent<FinalLayoutElement>();

                layoutPositions[Key].Add(fle);
                if (this.additionals.ContainsKey(Key))
                    fle.properties = this.additionals[Key];
                // Renderer and MeshFilter are removed at once, so layout markers are never drawn.
                if (tmptemActor.GetComponent<Renderer>())
                    tmptemActor.GetComponent<Renderer>().enabled = false;
                DestroyImmediate(tmptemActor.GetComponent<Renderer>());
                DestroyImmediate(tmptemActor.GetComponent<MeshFilter>());
            }
            else
            {
                RepresentationOfFinalPositionLayout rep = tmptemActor.GetComponent<RepresentationOfFinalPositionLayout>();
                if(rep)
                {
                    rep.Initialize(r, this);
                    representation = rep;
                }
            }
        }
    }

    public float GetPoints(IDishOwner dishOwner)
    {
        List<FinalLayoutElement> items = null;
        if(layoutPositions.TryGetValue(dishOwner.DishComponent.recipe.GetIndexOfComponent(dishOwner.DishComponent.ID), out items))
        {
            float best = 0;
            ProductPart productPart = dishOwner as ProductPart;
            foreach (FinalLayoutElement f in items)
            {
                // Parts with thermal checkers score the average over checker positions, then add
                // the additional-ingredient score scaled by that average, then apply the weight.
                // For example, checker scores 0.6 and 0.8 average 0.7. An extra grade of 0.5 gives
                // 0.7 + 0.35 = 1.05, and weight 2 makes it 2.1.
                if (productPart && productPart.thermalAreaCheckers.Count > 0)
                {
                    float score = 0;
                    foreach(ThermalAreaChecker ac in productPart.thermalAreaCheckers)
                    {
                        score += GetPointsFromElement(ac.transform.position, f);
                    }
                    score /= productPart.thermalAreaCheckers.Count;
                    score += GetAdditionalElementsScore(f, dishOwner) * score;
                    if (f.properties)
                        score *= f.properties.weight;
                    if (score > best)
                        best = score;
                }
                else
                {
                    // Without checkers, the additional score is added unscaled and no weight is
                    // applied.
                    float result = 0;
                    try
                    {
                        result = GetPointsFromElement(dishOwner.gameObject.transform.position, f);
                    }
                    catch (MissingReferenceException)
                    {
                        // An element whose object was destroyed is skipped rather than aborting
                        // the whole scoring.
                        continue;
                    }
                    result += GetAdditionalElementsScore(f, dishOwner);
                    if (result > best)
                        best = result;
                }
            }
            // Because best starts at 0, negative scores are reported as 0.
            return best;
        }
        // A component index with no layout children scores 0.
        return 0;
    }

    private float GetAdditionalElementsScore(FinalLayoutElement p, IDishOwner ido)
    {
        if (p.properties == null)
            return 0;
        ProductPart productPart = ido as ProductPart;
        if (productPart == null)
            return 0;

        float scoreSum = 0;
        int count;
        // Ingredient indices and counts are paired by position, and only as many pairs as the
        // shorter list are used.
        for (count = 0; count < p.properties.AdditionalIngredients.Count && count < p.properties.CountsOfAdditionalIngredients.Count; count++)
        {
            // Ingredient entries are indices into the recipe's dishComponents list.
            scoreSum += productPart.GetAdditionalIngredientContentGrade(recipe.dishComponents[p.properties.AdditionalIngredients[count]], p.properties.CountsOfAdditionalIngredients[count]);
        }
        // With no pairs, the method returns 0 instead of dividing by zero.
        if (count == 0)
            return 0;
        // The result is the mean grade, e.g. grades 1 and 0.5 give 0.75.
        return scoreSum/count;
    }

    float GetPointsFromElement(Vector3 position, FinalLayoutElement p)
    {
        //rescale to 0 to 1
        Vector3 localPos = p.transform.InverseTransformPoint(position) + new Vector3(0.5f, 0.5f, 0.5f);
        float x = localPos.x;
        float y = localPos.y;

        int xInt = -1;
        int yInt = -1;
        // Coordinates in [0,1) map to cells 0 to 127, so x = 0.5 gives 64; outside values stay -1.
        if (x >= 0 && x < 1)
            xInt = Mathf.FloorToInt(x * 128);
        if (y >= 0 && y < 1)
            yInt = Mathf.FloorToInt(y * 128);
        if (xInt != -1 && yInt != -1)
        {
            return 0;
        }

        return 0;
    }

    public void ShowLayout(int id)
    {
    }

    public void HideLayouts()
    {
    }
}
