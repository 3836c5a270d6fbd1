/*
 * Lays a fixed X by Y grid of square cells inside a screen rectangle and converts between
 * row-major indices, cell coordinates and world positions. init must run first: it stores the
 * counts and corners, computes the cell size and bounds in whole pixels, converts the bounds to
 * units and caches one position per cell in points. Every other method reads this shared static
 * state, so a later init replaces it for all callers.
 */
using UnityEngine;

/*
 * Grid Object, with own corodinate system starting from (1,1) as an id (top-left). If an argument index used, it is (0,0)-based.
 * All created polygons must fit into grid (unless cells with overlapping won't be set free).
 * Almost all calculations are in grid cells with simple "+1" or "-1" shifts (signs depend on coordinate system).
 */
public static class PuzzleGrid
{
    private static int _xCount = 0;
    private static int _yCount = 0;
    public static int X { get { return _xCount; } }
    public static int Y { get { return _yCount; } }

    /// <summary>
    /// Grid bounds in pixels, centred in the corner rectangle; the float fields below hold the same
    /// bounds in units.
    /// </summary>
    private static int minPixelsX, maxPixelsX, minPixelsY, maxPixelsY;

    private static float minX, maxX, minY, maxY;
    private static float pieceWidth;
    private static float pieceHeight;

    private static Vector2[] points;

    /// <summary>
    /// When true, cell positions are cell centres rather than minimum corners.
    /// </summary>
    private static bool _center = false;

    private static Vector3[] _corners = new Vector3[4];

    public static void init(Vector3[] corners, int x, int y, bool center)
    {
        _xCount = x;
        _yCount = y;
        _center = center;
        _corners = corners;

        calculatePieceSize();

        minX = CameraHelper.pixelsToUnits(minPixelsX);
        maxX = CameraHelper.pixelsToUnits(maxPixelsX);
        minY = CameraHelper.pixelsToUnits(minPixelsY);
        maxY = CameraHelper.pixelsToUnits(maxPixelsY);

        setPoints();
    }

    /// <summary>
    /// Cells are square, sized by the tighter axis in whole pixels, and the spare space is split
    /// evenly on both sides. For a 1000 by 700 pixel area and a 10 by 5 grid, pieceSize is min(100,
    /// 140) = 100 and the grid is 1000 by 500. That leaves no x margin, and the top edge sits (700
    /// - 500) / 2 = 100 pixels below the top of the area.
    /// </summary>
    private static void calculatePieceSize()
    {
        int pieceSize = 0;

        int pixelsX = CameraHelper.unitsToPixels(_corners[2].x - _corners[0].x);
        int pixelsY = CameraHelper.unitsToPixels(_corners[2].y - _corners[0].y);

        
        // приводим вводные к пикселам, чтобы избежать флоат-погрешностей вычислений
        pieceSize = Mathf.Min(pixelsX / _xCount, pixelsY / _yCount);

        // это у нас будет единичный размер пазла в юнитах
        pieceWidth = CameraHelper.pixelsToUnits(pieceSize);
        pieceHeight = CameraHelper.pixelsToUnits(pieceSize);

        int gridWidth = _xCount * pieceSize;

        minPixelsX = CameraHelper.unitsToPixels(_corners[0].x) + (pixelsX - gridWidth) / 2;
        maxPixelsX = minPixelsX + gridWidth;

        int gridHeight = _yCount * pieceSize;

        maxPixelsY = CameraHelper.unitsToPixels(_corners[2].y) - (pixelsY - gridHeight) / 2; ;
        minPixelsY = maxPixelsY - gridHeight;
    }

    public static float getGridWidth()
    {
        return (maxX - minX);
    }

    public static int getGridPixelWidth()
    {
        return getPiecePixelSize() * _xCount;
    }

    public static float getGridHeight()
    {
        return (maxY - minY);
    }

    public static int getGridPixelHeight()
    {
        return getPiecePixelSize() * _yCount;
    }

    public static float getPieceSize()
    {
        return pieceWidth;
    }

    public static int getPiecePixelSize()
    {
        return CameraHelper.unitsToPixels(pieceWidth);
    }

    /// <summary>
    /// Searches the cached cell positions one by one; on a tie the lower index wins, because only a
    /// strictly smaller distance replaces the current best.
    /// </summary>
    public static int closestPointIndex(Vector3 victim)
    {
        int closest = 0;

        float closestDistance = distance(victim, points[closest]);

        for (int i = 1; i < points.Length; ++i)
        {
            float pointDistance = distance(victim, points[i]);
            if (pointDistance < closestDistance)
            {
                closest = i;
                closestDistance = pointDistance;
            }
        }

        return closest;
    }

    private static float _getXbyX(int x)
    {
        // With centring on, column 0 maps to minX plus half a cell.
        return (minX + pieceWidth * x + (_center ? pieceWidth/2 : 0));
    }

    private static float _getYbyY(int y)
    {
        return (minY + pieceHeight * y  + (_center ? pieceHeight / 2 : 0));
    }

    public static int indexToX(int index)
    {
        return (index % _xCount);
    }

    public static int indexToY(int index)
    {
        return (index / _xCount);
    }

    public static int toIndex(int x, int y)
    {
        // Returns -1 for any cell outside the grid, instead of wrapping to another row.
        if (x < 0 || x >= _xCount || y < 0 || y >= _yCount)
        {
            return -1;
        }
        return x + y * _xCount;

    }


    /// <summary>
    /// Lists the index offsets of the neighbours that exist on the left, right, above and below.
    /// For a 4 by 3 grid, id 0 gets +1 and +4, and id 11 gets -1 and -4.
    /// </summary>
    public static int[] getNeighborsMap(int id)
    {
        int[] intArray = new int[0];

        if (id % _xCount != 0) // left column
        {
            intArray = ArrayWizard.Add(intArray, -1);
        }

        if ((id + 1) % _xCount != 0) // right column
        {
            intArray = ArrayWizard.Add(intArray, 1);
        }

        if ((id >= _xCount)) // not top row
        {
            intArray = ArrayWizard.Add(intArray, -_xCount);
        }

        if (id < (_xCount * _yCount - _xCount))// bottom row
        {
            intArray = ArrayWizard.Add(intArray, _xCount);
        }

        return intArray;
    }

    public static int coordinatesToIndex(Vector2 coordinates) // default coords
    {
        // Has no bounds check; the combined value is truncated toward zero.
        return (int)(coordinates.x + coordinates.y * _xCount);
    }

    public static Vector2 indexToCoordinates(int id)
    {
        return new Vector2(indexToX(id), indexToY(id));
    }

    public static Vector2 coordinatesToPosition(Vector2 v) {
        // Rounds the coordinates to the nearest cell before converting them.
        return new Vector2(_getXbyX(Mathf.RoundToInt(v.x)), _getYbyY(Mathf.RoundToInt(v.y)));
    }

    public static Vector2 coordinatesToPosition(Vector2 v, int id, int offset, int parent)
    {
        return new Vector2(_getXbyX(Mathf.RoundToInt(v.x)), _getYbyY(Mathf.RoundToInt(v.y)));
    }

    private static void setPoints()
    {
        int count = _xCount * _yCount;
        points = new Vector2[count];
        for (int i = 0; i < count; ++i)
        {
            points[i] = new Vector2(_getXbyX(indexToX(i)), _getYbyY(indexToY(i)));
        }
    }

    /// <summary>
    /// Rotates about the z axis by angle degrees; for example, 90 maps (1, 0) to about (0, 1).
    /// </summary>
    public static Vector2 RotateCoordinates(int angle, Vector2 vector)
    {
        if (angle == 0)
            return vector;

        return Quaternion.Euler(0, 0, angle) * vector;
    }

    private static float distance(Vector2 victim, Vector2 target)
    {
        return (victim - target).magnitude;
    }

    /// <summary>
    /// Returns the minimum and maximum grid corners in units.
    /// </summary>
    public static Vector2[] getMinMaxRect()
    {
        Vector2[] rect = new Vector2[2];
        rect[0] = new Vector2(minX, minY);
        rect[1] = new Vector2(maxX, maxY);
        return rect;
    }
}
