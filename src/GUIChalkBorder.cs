/*
 * Sizes every border rect to half of this rect's size minus fixed margins, and recomputes only
 * when the width or height changes.
 */
using System.Collections.Generic;
using UnityEngine;

public class GUIChalkBorder : MonoBehaviour
{
    public List<RectTransform> borderRects;
    /// <summary>
    /// Starting at float.MinValue makes the first Update always apply the sizes.
    /// </summary>
    float previousWidth = float.MinValue;
    float previousHeight = float.MinValue;
    // Update is called once per frame
    void Update()
    {
        RectTransform rect = transform as RectTransform;
        Rect curRect = rect.rect;
        if(curRect.width != previousWidth||curRect.height != previousHeight)
        {
            Vector2 desiredSize;
            // For example, a 275 by 154 rect gives each border a size of (275-75)*0.5 = 100 by
            // (154-54)*0.5 = 50.
            desiredSize.x = (curRect.width - 75f) * .5f;
            desiredSize.y = (curRect.height - 54f) * .5f;
                        
            foreach(RectTransform r in borderRects)
            {
                r.sizeDelta = desiredSize;
            }

            previousWidth = curRect.width;
            previousHeight = curRect.height;
        }
    }
}
