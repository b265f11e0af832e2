/*
 * Builds a grid texture for graph backgrounds: it fills every pixel with the background colour,
 * then draws full-length vertical and horizontal lines in the line colour. The lines are evenly
 * spaced and include both outer edges.
 */
using UnityEngine;
using UnityEngine.UI;

public class GraphGridCreator
{
    public static Texture2D CreateGrid(int width, int height, int verticalLines, int horizontalLines, Color lineColor, Color bgColor)
    {
        Texture2D bgTexture = new Texture2D(width, height, TextureFormat.ARGB32, false);

        //Fill BG
        for (int y = 0; y < bgTexture.height; ++y)
        {
            for (int x = 0; x < bgTexture.width; ++x)
            {
                bgTexture.SetPixel(x, y, bgColor);
            }
        }

        //Draw vertical lines
        for (float i = 0; i <= verticalLines + 1f; i++)
        {
            // With verticalLines + 2 lines from 0 to width - 1, e.g. width 600 and 2 inner lines,
            // the columns are 0, 199, 399 and 599.
            int horizontal = Mathf.FloorToInt((width - 1) * (i / (verticalLines + 1f)));
            for (int j = 0; j < height; j++)
            {
                bgTexture.SetPixel(horizontal, j, lineColor);
            }
        }

        //Draw horizontal lines
        for (float i = 0; i <= horizontalLines + 1f; i++)
        {
            // Rows are spread over 0 to height - 2, so with height 400 the topmost line sits at
            // row 398.
            int vertical = Mathf.FloorToInt((height - 2) * (i / (horizontalLines + 1f)));
            for (int j = 0; j < width; j++)
            {
                bgTexture.SetPixel(j, vertical, lineColor);
            }
        }

        // SetPixel changes only appear once Apply uploads them to the texture.
        bgTexture.Apply();
        return bgTexture;
    }
}
