using UnityEngine;

public static class AspectRatio
{
    /// <summary>
    /// The width and height reduced by their greatest common divisor: 1024x768 gives 4:3.
    /// </summary>
    public static Vector2 GetAspectRatio(int width, int height)
    {
        int a = Mathf.Abs(width), b = Mathf.Abs(height);
        while (b != 0)
        {
            int r = a % b;
            a = b;
            b = r;
        }
        return a == 0 ? Vector2.zero : new Vector2(width / a, height / a);
    }
}
