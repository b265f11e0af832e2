/*
 * Shows a recipe's final dish layout as child objects named by component index, and highlights
 * where the player's held component belongs. Initialize scans active children whose names parse as
 * a valid index, labels their Text with the 1-based number plus "+n" for each additional
 * ingredient, and groups the objects by index. Each frame, Update checks the player's active
 * movable. While it carries a dish component, only that component's slots and the slots it is an
 * additional for are shown, and the labels are hidden; otherwise everything and the labels are
 * shown. lastShownIndex and allTextsShown keep these toggles from repeating every frame, and
 * Update relies on Recipe having been set by Initialize.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class RepresentationOfFinalPositionLayout : MonoBehaviour
{
    /// <summary>
    /// Maps a component index to every child object with that name.
    /// </summary>
    Dictionary<int, List<GameObject>> componenstToObjects = new Dictionary<int, List<GameObject>>();

    public FinalPositionLayout finalPositionLayout;

    Recipe Recipe;

    List<Text> allTexts = new List<Text>();

    /// <summary>
    /// Starting at -127 differs from -1, so the first frame without a dish still runs
    /// ToggleAll(true).
    /// </summary>
    int lastShownIndex = -127;
    bool allTextsShown = true;

    public void Initialize(Recipe r, FinalPositionLayout fpl)
    {
        Recipe = r;
        this.finalPositionLayout = fpl;
        foreach (Transform child in transform)
        {
            if (child.gameObject.activeSelf == false)
            {
                continue;
            }
            int id = -1;
            // Children whose names are not integers are ignored.
            if (int.TryParse(child.name, out id))
            {
                // The loop matches only when 0 <= id < dishComponents.Count; with 3 components,
                // child "2" matches at i = 2, while "5" matches nothing.
                for (int i = 0; i < r.dishComponents.Count; i++)
                {
                    if (i == id)
                    {
                        var text = child.GetComponentInChildren<Text>();
                        if (text)
                        {
                            // Labels are 1-based with additional ingredients appended; id 2 with
                            // additionals [0, 4] reads "3+1+5".
                            text.text = (i + 1).ToString();
                            if (finalPositionLayout.additionals.ContainsKey(id))
                            {
                                var ad = finalPositionLayout.additionals[id].AdditionalIngredients;
                                foreach (var item in ad)
                                {
                                    text.text += "+" + (item + 1).ToString();
                                }
                            }
                            allTexts.Add(text);
                            Debug.Log(text.text);
                        }
                        List<GameObject> valueList = null;
                        // Several children can share a name, so they are collected under one key.
                        if (componenstToObjects.TryGetValue(id, out valueList) == false)
                        {
                            valueList = new List<GameObject>();
                            componenstToObjects[id] = valueList;
                        }
                        valueList.Add(child.gameObject);
                    }
                }
            }
        }
    }

    void Update()
    {
        var playerMovable = Player.Me.ActiveMovable as IDishOwner;
        if (playerMovable != null && playerMovable.DishComponent != null)
        {
            var componentId = Recipe.GetIndexOfComponent(playerMovable.DishComponent.ID);
            // Slot visibility is rebuilt only when the held component changes.
            if (lastShownIndex != componentId)
            {
                ShowForComponentId(componentId);
                lastShownIndex = componentId;
            }
            if (allTextsShown)
            {
                ToggleAllTexts(false);
            }
        }
        else
        {
            // -1 marks the state where every slot is already shown.
            if (lastShownIndex != -1)
            {
                ToggleAll(true);
                lastShownIndex = -1;
            }
            if (allTextsShown == false)
            {
                ToggleAllTexts(true);
            }
        }
    }

    public void ToggleAllTexts(bool on)
    {
        foreach (var item in allTexts)
        {
            item.gameObject.SetActive(on);
        }
        allTextsShown = on;
    }

    public void ShowForComponentId(int id)
    {
        // Objects grouped under id are turned on and all other groups are off; an unknown id hides
        // every group.
        foreach (var valueList in componenstToObjects)
        {
            if (valueList.Key == id)
            {
                foreach (GameObject go in valueList.Value)
                {
                    go.SetActive(true);
                }
            }
            else
            {
                foreach (GameObject go in valueList.Value)
                {
                    go.SetActive(false);
                }
            }
        }
        List<int> additionalFor = new List<int>();
        // Target components that list id as an additional ingredient are shown too, so the player
        // sees where the extra goes.
        foreach (var item in finalPositionLayout.additionals)
        {
            if (item.Value.AdditionalIngredients.Contains(id))
            {
                additionalFor.Add(item.Value.targetComponent);
            }
        }
        if (additionalFor.Count > 0)
        {
            foreach (var item in componenstToObjects)
            {
                if (additionalFor.Contains(item.Key))
                {
                    foreach (GameObject go in item.Value)
                    {
                        go.SetActive(true);
                    }
                }
            }
        }
    }

    public void ToggleAll(bool show)
    {
        foreach (var valueList in componenstToObjects)
        {
            foreach (GameObject go in valueList.Value)
            {
                go.SetActive(show);
            }
        }
    }
}
