/*
 * An order page that shows a recipe's remaining time and, once a second, updates each component
 * note with the best quality score seen so far for the matching dish component. Update writes the
 * time text only when the formatted string changes. The scoring loop compares scores only while
 * initialized is true and runs for as long as the object exists.
 */
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using UnityEngine;
using UnityEngine.UI;
using LanleTix;

public class Order : Page
{
    public Recipe recipe;
    public OrderPhoto currentPhoto;
    [SerializeField]
    private Text layoutValue;
    [SerializeField]
    private Text timeLeft;
    [SerializeField]
    private Text componentsText;
    [SerializeField]
    private Text specialInstructions;
    [SerializeField]
    private Text number;
    [SerializeField]
    private Transform componentsPanel;
    [SerializeField]
    private StarsBar layoutStars;

    private bool initialized;

    private float lastScore;

    private List<OrderCardComponentNote> notes = new List<OrderCardComponentNote>();

    public Order()
    { }

    public override void Update()
    {
        string newTimeText = Recipe.TimeToMinuteString(recipe.RemainingTime);
        // Assigning to a UI Text marks it for rebuild, so the text is set only when the string
        // differs.
        if (timeLeft.text != newTimeText)
        {
            timeLeft.text = newTimeText;
        }
    }

    void Start()
    {
        StartCoroutine(CheckComponents());
    }

    public void SetRecipe(Recipe r)
    {
        recipe = r;
    }

    IEnumerator CheckComponents()
    {
        while (gameObject != null)
        {
            if (initialized)
            {
                // Components and notes are matched by index, stopping at the shorter list.
                for (int i = 0; i < recipe.dishComponents.Count && i < notes.Count; ++i)
                {
                    if (recipe.dishComponents[i].currentOwners.Count == 0)
                    {
                        // -100 makes the note show X; since only higher scores replace it, the
                        // next real score shows again, for example 7, then no owners gives -100,
                        // then 5 shows 5.
                        notes[i].Score = -100;
                    }
                    else
                    {
                        ComponentDetailedScore temp;

                        // Quality modifiers are passed only when the recipe has modifiers that
                        // change component qualities.
                        float score = recipe.dishComponents[i].GetQualityScore(out temp, recipe.recipeModifiers != null && recipe.recipeModifiers.modifyComponentsQualities);

                        if (score > notes[i].Score)
                        {
                            notes[i].Score = score;
                            UnityEngine.Debug.Log("NEW SCORE: " + score);
                        }
                    }
                }
            }

            yield return new WaitForSeconds(1f);
        }
        yield break;
    }
}
