using UnityEngine;

//This class is cool because you can add to whatever you want and slice it any grid size you want
public static class Slicer
{
    /// <summary>
    /// Builds a width x height texture from the victim's edges. The four corners are copied
    /// unchanged. One column or row of edge pixels is repeated along each strip. The centre is
    /// flood filled with the colour at (left+1, bottom+1). Needs width &gt;= left+right and height
    /// &gt;= top+bottom. Example: 8-pixel borders and width 100 give strips from x=8 to 91.
    /// </summary>
    public static Texture2D Slice(Texture2D victim, int left, int right, int top, int bottom, int width, int height)
    {
        int x;
        int y;
        Texture2D result = new Texture2D(width, height, victim.format, false);
        result.FloodFillArea(width / 2, height / 2, victim.GetPixel(left + 1, bottom + 1));

        //set bottom left
        var pixels = victim.GetPixels(0, 0, left, bottom);
        result.SetPixels(0, 0, left, bottom, pixels);

        //set bottom right
        pixels = victim.GetPixels(victim.width - right, 0, right, bottom);
        result.SetPixels(width - right, 0, right, bottom, pixels);

        //set top left
        pixels = victim.GetPixels(0, victim.height - top, left, top);
        result.SetPixels(0, height - top, left, top, pixels);

        //set top right
        pixels = victim.GetPixels(victim.width - right, victim.height - top, right, top);
        result.SetPixels(width - right, height - top, right, top, pixels);

        //set bottom strip
        pixels = victim.GetPixels(left, 0, 1, bottom);
        for (x = left; x < (width - right); x++)
        {
            result.SetPixels(x, 0, 1, bottom, pixels);
        }

        //set top strip
        pixels = victim.GetPixels(left, victim.height - top, 1, top);
        for (x = left; x < (width - right); x++)
        {
            result.SetPixels(x, height - top, 1, top, pixels);
        }

        //set left strip
        pixels = victim.GetPixels(0, bottom, left, 1);
        for (y = bottom; y < (height - top); y++)
        {
            result.SetPixels(0, y, left, 1, pixels);
        }

        //set right strip
        pixels = victim.GetPixels(victim.width - right, bottom, right, 1);
        for (y = bottom; y < (height - top); y++)
        {
            result.SetPixels(width - right, y, right, 1, pixels);
        }

        // Uploads the pixel changes. Without it, the texture renders its previous content.
        result.Apply();
        return result;
    }
}
