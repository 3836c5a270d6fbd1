using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Texture and vector helpers for cutting the puzzle picture.
/// </summary>
public static class TextureExtensions
{
    /// <summary>
    /// A new texture cut from the middle of this one to the aspect x:y.
    /// </summary>
    public static Texture2D Crop(this Texture2D texture, int x, int y)
    {
        int width = texture.width, height = texture.height;
        if (width * y > height * x)
        {
            width = height * x / y;
        }
        else
        {
            height = width * y / x;
        }
        int left = (texture.width - width) / 2, bottom = (texture.height - height) / 2;
        Texture2D result = new Texture2D(width, height, texture.format, false);
        result.SetPixels(texture.GetPixels(left, bottom, width, height));
        result.Apply();
        return result;
    }

    /// <summary>
    /// Clears to transparent every pixel reachable from (startX, startY) through pixels at least
    /// as opaque as the threshold (the cut lines are transparent and stop it), then puts the
    /// pixels into the texture.
    /// </summary>
    public static void PuzzleFloodFill(this Texture2D texture, Color32[] pixels, int width, int height, int startX, int startY, float alphaThreshold)
    {
        byte limit = (byte)(alphaThreshold * 255f);
        Fill(pixels, width, height, startX, startY, pixel => pixel.a >= limit, new Color32(0, 0, 0, 0));
        texture.SetPixels32(pixels);
    }

    /// <summary>
    /// Paints the area of the colour at (x, y) that is connected to it with the colour.
    /// </summary>
    public static void FloodFillArea(this Texture2D texture, int x, int y, Color color)
    {
        Color32[] pixels = texture.GetPixels32();
        if (x < 0 || y < 0 || x >= texture.width || y >= texture.height)
        {
            return;
        }
        Color32 target = pixels[y * texture.width + x];
        Color32 fill = color;
        if (Same(target, fill))
        {
            return;
        }
        Fill(pixels, texture.width, texture.height, x, y, pixel => Same(pixel, target), fill);
        texture.SetPixels32(pixels);
    }

    /// <summary>
    /// The vector turned counter-clockwise by the angle in degrees.
    /// </summary>
    public static Vector2 Rotate(this Vector2 vector, float degrees)
    {
        float radians = degrees * Mathf.Deg2Rad;
        float sin = Mathf.Sin(radians), cos = Mathf.Cos(radians);
        return new Vector2(vector.x * cos - vector.y * sin, vector.x * sin + vector.y * cos);
    }

    private static bool Same(Color32 a, Color32 b)
    {
        return a.r == b.r && a.g == b.g && a.b == b.b && a.a == b.a;
    }

    private static void Fill(Color32[] pixels, int width, int height, int startX, int startY, System.Func<Color32, bool> passes, Color32 fill)
    {
        if (startX < 0 || startY < 0 || startX >= width || startY >= height)
        {
            return;
        }
        bool[] visited = new bool[width * height];
        Stack<int> open = new Stack<int>();
        open.Push(startY * width + startX);
        while (open.Count > 0)
        {
            int index = open.Pop();
            if (visited[index] || !passes(pixels[index]))
            {
                continue;
            }
            visited[index] = true;
            pixels[index] = fill;
            int x = index % width, y = index / width;
            if (x > 0) open.Push(index - 1);
            if (x < width - 1) open.Push(index + 1);
            if (y > 0) open.Push(index - width);
            if (y < height - 1) open.Push(index + width);
        }
    }
}
