/*
 * Draws a line chart from an ordered key-to-value dictionary. Each update destroys the previous
 * update's spawned objects. It then rounds the value range to readable bounds and generates a grid
 * texture with one vertical line per key. Each entry is laid out between leftBottom and rightTop,
 * with point markers, bottom key labels and right value labels. Negative-infinity values are
 * placeholders: they take an x slot and a bottom label but get no line point or marker.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class ScreenGUIGraph : MonoBehaviour
{
    [SerializeField] private Transform    leftBottom;
    [SerializeField] private Transform    rightTop;
    [SerializeField] private Transform    bottomTextLine;
    [SerializeField] private Transform    linePointTracker;
    [SerializeField] private Transform    rightTextPivot;
    [SerializeField] private LineRenderer line;
    [SerializeField] private Text         bottomTextTemplate;
    [SerializeField] private Text         rightTextTemplate;
    [SerializeField] private ScreenGUIBulletInGraph bulletTemplate;
    [SerializeField] private RawImage     background;

    /// <summary>
    /// Every instance spawned during an update goes here so the next UpdateGraph can destroy it.
    /// </summary>
    private List<GameObject> spawnedJunk      = new List<GameObject>();

    /// <summary>
    /// Overwritten by UpdateGraph with the value step between right-hand labels.
    /// </summary>
    public float segmentHeight = 10;
    public int graphResoulutionX = 600;
    public int graphResolutionY = 400;

    public int maxSeparators = 8;
    public int showEveryBottomText = 1;
    public int showEveryRightText = 1;

    public void UpdateGraph(Dictionary<int, float> XYPoints, bool toZero = true)
    {
        foreach (var item in spawnedJunk)
        {
            Destroy(item);
        }
        spawnedJunk.Clear();

        // Filtering out values at or below -100000 keeps the negative-infinity placeholders out of
        // the minimum.
        float realMin = XYPoints.Values.Where(x => x > -100000).Min();
        float realMax = XYPoints.Values.Max();

        float min, max;
        // E.g. values 250 to 1830 fall in the min < 1000, max < 2000 band, giving bounds 200 and
        // 1900.
        GetNiceValues(realMin, realMax, out min, out max);

        int horizontalLines = maxSeparators;
        // With bounds 200 to 1900 and 8 separators, the step is ceil(212.5) = 213.
        segmentHeight = Mathf.Ceil((max - min) / horizontalLines);

        float graphHeight = rightTop.localPosition.y - leftBottom.localPosition.y;
        float graphLength = rightTop.localPosition.x - leftBottom.localPosition.x;

        // CreateGrid adds both outer edges, so Count - 2 inner lines gives one vertical line per
        // key, matching PrepareGraph's spacing.
        DrawGraphBackground(horizontalLines, XYPoints.Count - 2);
        PrepareGraph(XYPoints, graphHeight, graphLength, min, max);

        // Label offsets are in texture-resolution units, e.g. 400 / (8 + 3) ≈ 36.4 per label above
        // rightTextPivot.
        float heightDivide = (float)graphResolutionY / (horizontalLines + 3);
        for (int i = 0; i < horizontalLines + 1; ++i)
        {
            // showEveryRightText thins the right labels; 1 labels every line.
            if (i % showEveryRightText == 0)
                SpawnRightText(i * heightDivide, min + (i * segmentHeight));
        }
    }

    /// <summary>
    /// Starting from the current segmentHeight, doubles it until the rows needed to reach max,
    /// minus one, fit within maxSeparators, for at most nine passes. Example: max 1000, step 100, 8
    /// separators gives 9 lines, so the step doubles to 200 and the result is 4. It returns 0 when
    /// max does not exceed the step.
    /// </summary>
    private int CountHorizontalLines(float max)
    {
        int horizontalLines = 0;
        if (max > segmentHeight)
        {
            float realMax = max;

            for (int i = 1; i < 10; ++i)
            {
                int rowsNeeded = Mathf.CeilToInt(realMax / segmentHeight);
                max = rowsNeeded * segmentHeight;
                horizontalLines = rowsNeeded - 1;

                if (horizontalLines > maxSeparators)
                {
                    segmentHeight *= 2;
                }
                else
                {
                    break;
                }
            }
        }

        return horizontalLines;
    }

    private void DrawGraphBackground(int horizontalLines, int verticalLines)
    {
        // A clear background leaves only the white grid lines visible over whatever is behind the
        // image.
        background.texture = GraphGridCreator.CreateGrid(graphResoulutionX, graphResolutionY, verticalLines, horizontalLines, Color.white, Color.clear);
    }


    private void PrepareGraph(Dictionary<int, float> XYPoints, float height, float length, float min, float max)
    {
        List<Vector3> points = new List<Vector3>();

        // Held as a float so the division below is not integer division.
        float verticalSeparators = XYPoints.Count;

        int key = 0;

        foreach (var po in XYPoints)
        {
            bool isInfinity = float.IsNegativeInfinity(po.Value);
            // The value is scaled between the bounds, e.g. 1050 with bounds 200 to 1900 and height
            // 400 gives 200. Placeholders, and a max of 0, sit at 0.
            float vertical = isInfinity ? 0 : (max == 0 ? 0 : ((po.Value - min) / (max - min)) * height);
            // X comes from the enumeration index, not the key, so entries are spaced evenly in
            // dictionary order, e.g. index 3 of 8 over length 700 gives 300.
            float horizontal = (key / (verticalSeparators - 1)) * length;
            if (!isInfinity)
                points.Add(new Vector3(horizontal, vertical, 0));
            // The tracker is moved before spawning because the marker and the bottom label read
            // its world position.
            linePointTracker.localPosition = new Vector3(horizontal, vertical);

            // Beyond 12 entries only every fourth index gets a bottom label.
            if (XYPoints.Count <= 12 || key % 4 == 0)
            {
                if (key % showEveryBottomText == 0)
                    SpawnBottomText(po);
            }

            if (!isInfinity)
                SpawnPointMarker(po);

            key++;
        }

        // Only real points reach the line, so placeholders leave no gaps or drops in it.
        line.positionCount = points.Count;
        line.SetPositions(points.ToArray());
    }

    private void SpawnPointMarker(KeyValuePair<int, float> point)
    {
        ScreenGUIBulletInGraph go = Instantiate(bulletTemplate);
        go.ShowAt(transform, linePointTracker.position, point.Value);
        spawnedJunk.Add(go.gameObject);
    }

    private void SpawnBottomText(KeyValuePair<int, float> point)
    {
        Text go = Instantiate(bottomTextTemplate);
        go.transform.SetParent(transform, false);
        // Bottom labels take x from the current point and y/z from the bottomTextLine row.
        go.transform.position = new Vector3(linePointTracker.position.x, bottomTextLine.position.y, bottomTextLine.position.z);
        go.text = point.Key.ToString();
        spawnedJunk.Add(go.gameObject);
    }

    private void SpawnRightText(float y, float value)
    {
        Text go = Instantiate(rightTextTemplate);
        go.transform.SetParent( transform, false);
        go.transform.localPosition = new Vector3(rightTextPivot.localPosition.x,
                                                 rightTextPivot.localPosition.y + y,
                                                 rightTextPivot.localPosition.z);
        // F0 prints values without decimals.
        go.text = value.ToString("F0");
        spawnedJunk.Add(go.gameObject);
    }

    /// <summary>
    /// Chooses rounded axis bounds by magnitude band. A minimum under 100 always snaps to 0, and
    /// larger ranges round to one or two significant digits. A minimum under 1000 with a maximum of
    /// 2000 or more also uses 0.
    /// </summary>
    private void GetNiceValues(float min, float max, out float niceMin, out float niceMax)
    {
        if(min < 100)
        {
            niceMin = 0;
            if(max < 100)
            {
                niceMax = 100;
            }
            else if (max < 10000) //UP TO 9999
            {
                niceMax = GetNiceHigherValue(max, precision: 1);
            }
            else
            {
                niceMax = GetNiceHigherValue(max, precision: 2);
            }
        }
        else if (min < 1000)
        {
            if (max < 2000)
            {
                niceMin = GetNiceLowerValue(min, precision: 1);
                niceMax = GetNiceHigherValue(max, precision: 2);
            }
            else if (max < 10000)
            {
                niceMin = 0;
                niceMax = GetNiceHigherValue(max, precision: 1);
            }
            else
            {
                niceMin = 0;
                niceMax = GetNiceHigherValue(max, precision: 2);
            }
        }
        else if (min < 10000)
        {
            niceMin = GetNiceLowerValue(min, precision: 1);
            if (max < 10000) //UP TO 9999
            {
                niceMax = GetNiceHigherValue(max, precision: 1);
            }
            else
            {
                niceMax = GetNiceHigherValue(max, precision: 2);
            }
        }
        else //GREATER
        {
            niceMin = GetNiceLowerValue(min, precision: 2);
            niceMax = GetNiceHigherValue(max, precision: 2);
        }
    }


    /// <summary>
    /// Divides by 10 until the value is at most 10^precision, floors it, then scales back. For
    /// example, 4321 gives 4000 at precision 1 and 4300 at precision 2.
    /// </summary>
    private float GetNiceLowerValue(float value, int precision)
    {
        int power = 0;

        for (; value > Mathf.Pow(10, precision); value /= 10)
        {
            power++;
        }

        float result = Mathf.Floor(value) * Mathf.Pow(10, power);
        return result;
    }

    private float GetNiceHigherValue(float value, int precision)
    {
        int power = 0;

        for (; value > Mathf.Pow(10, precision); value /= 10)
        {
            power++;
        }

        // Same scaling as GetNiceLowerValue but rounding up, so 4321 at precision 1 gives 5000.
        float result = Mathf.Ceil(value) * Mathf.Pow(10, power);
        return result;
    }

}
