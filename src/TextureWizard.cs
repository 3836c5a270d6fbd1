/*
 * Cuts a picture into puzzle pieces over many frames, using shared static state. Calls must go in
 * this order: LoadTexture crops and scales the source to the grid; StartTexturePreparation seeds
 * Random and remaps the pixels into TextureMappingHelper's spaced layout; then
 * IncrementalPreparation runs once per step until it returns true. Each step erases one top or
 * right border of one piece by drawing a transparent, anti-aliased Bezier curve twice: once in the
 * piece's cell and once shifted into the neighbour's cell. The last step flood-fills the pixels
 * into mappedTexture.
 */
using System;
using UnityEngine;

/*
 * Texture Mapping, Cutting, Modifying Helper
 */

public static class TextureWizard
{
	public const float opacityTreshold=0.5f;
	public const float wooWidth=1f;

	public static Texture2D originalTexture;
	private static Texture2D _blankTexture;

    private static TextureMappingHelper helper;
    
    public static int wooSegments;
	private static int _xPieces;
	private static int _yPieces;
	
    private static int _seed;
	private static string _path;
	
	private static Color32[] _pixels;
	
	private static int shift;
	
	private static int x=0;
	private static int y=0;
	private static int border=-1;

	private static int _w;
	private static int _h;

    public static Texture2D mappedTexture = new Texture2D(1, 1, TextureFormat.ARGB32, false);

    /// <summary>
    /// These start at 1/1, so progress reads 1 before any preparation; Reset drops it to 0.
    /// </summary>
    private static int stepsDone = 1;
    private static int stepsTotal = 1;
    private static bool finished = false;

    public static float PreparationProgress
    {
        get { return (float)stepsDone / (float)stepsTotal; }
    }

    public static void Reset()
    {
        finished = false;
        stepsDone = 0;
        stepsTotal = 1;
    }

	public static void Dispose(){
		_pixels = new Color32[1];
		originalTexture = null;
		mappedTexture = null;
	}

	/// <summary>
	/// Overlap is not part of the comparison, and _path is updated whether or not it matched.
	/// </summary>
	public static bool PreparationReusable(float overlap,int seed, string victimTexturePath)
	{
		bool same = _xPieces==PuzzleGrid.X && _yPieces==PuzzleGrid.Y && _seed==seed && _path==victimTexturePath;
		_path=victimTexturePath;
		return same;
	}
	
	// -------------------------------------
    // Texture loading
    // -------------------------------------

    public static void LoadTexture(Texture2D victimTexture, string victimTexturePath)
	{
        originalTexture = victimTexture.Crop(PuzzleGrid.X, PuzzleGrid.Y);
        TextureScale.Bilinear(originalTexture, PuzzleGrid.getGridPixelWidth(), PuzzleGrid.getGridPixelHeight());
    }
	
	public static void StartTexturePreparation(float overlap, int seed)
	{
        // The same seed gives the same tab shapes, which is the seed PreparationReusable compares.
        UnityEngine.Random.seed = _seed = seed;

		helper=new TextureMappingHelper(PuzzleGrid.X,PuzzleGrid.Y,overlap);
		
        // One curve sample per 1.5 pixels of edge: pieceSize 150 gives 100 segments and 101
        // points.
        wooSegments=(int)(helper.pieceSize/1.5f);
        
        _xPieces=PuzzleGrid.X;
		_yPieces=PuzzleGrid.Y;
		
		// A curve shifted by 2*extraSize-1 pixels lands on the neighbouring cell's copy of that
		// edge, because cells sit 2*extraSize further apart than in the source.
		shift=helper.getExtraSize()*2-1;
		
		x=0;
		y=0;
		border=-1;

		_w=helper.width;
		_h=helper.height;

        stepsDone = 0;
        // One step per border kind per piece; skipped borders still count.
        stepsTotal = PuzzleGrid.X * PuzzleGrid.Y * 2;

        _pixels = helper.RemapTexture(originalTexture);
	}

	public static void FinalizePreparation()
	{
		finished = true;

        // With pieceSize 100 and extraSize 20, the fill starts at (120,120).
        Vector2 start = helper.getPieceStart(1, 1) - new Vector2(helper.getExtraSize(), helper.getExtraSize());

        mappedTexture.Resize(_w, _h);
        mappedTexture.PuzzleFloodFill(_pixels, helper.width, helper.height, (int)start.x, (int)start.y, opacityTreshold);
        _pixels = null;

        mappedTexture.Apply();
    }

	public static bool IncrementalPreparation()
    {
        if (!finished)
        {
            // Visits border 0 then 1 for each y, then moves to the next x; in a 2x2 grid, calls
            // one to eight cut and the ninth finalizes and returns true. Every later call returns
            // false.
            border++;

            if (border >= 2)
            {
                border = 0;
                y++;
            }

            if (y >= _yPieces)
            {
                y = 0;
                x++;
            }

            if (x >= _xPieces)
            {
                FinalizePreparation();
                return true;
            }

            IncrementalCut();
        }
        return false;
    }

    // -------------------------------------
    // Mapping, Cutting, Modification
    // -------------------------------------

    private static void IncrementalCut()
	{
		if(helper.doNeedBorder(x,y,border))
		{
			
			var start=helper.getBorderStart(x,y,border);

            /*
             * Creating bezier parameters
             */
			
			var bezierParams=GenerateBezierParams(helper.pieceSize+1,helper.getExtraSize(),(int)start.x,(int)start.y,border,UnityEngine.Random.seed,x+y+border);
			
            // The top border (0) moves only in y and the right border (1) only in x, toward the
            // neighbour above or to the right.
            var bezierParamsMoved=MoveParams(bezierParams,border==0 ? 0 : shift,border==1 ? 0 : shift);

			/*
			 * Creating woo hack segments prerequisities
			 */

            Vector2[] woVects = new Vector2[wooSegments + 1];
			Vector2[] woVectMoved = new Vector2[wooSegments + 1];

			for (int j = 0; j <= wooSegments; j++) {
                float t = (float)j / (float)wooSegments;
                woVects[j] = Bezier.xCurve(t, bezierParams);
                woVectMoved[j] = Bezier.xCurve(t, bezierParamsMoved);
            }

			// Cutting and Colorizing away
			WuPath(woVects,Color.clear);
			// The shifted copy clears on the other side of the curve, so each cell loses the part
			// beyond its own side of the shared edge.
			WuPath(woVectMoved,Color.clear,false);
		}
        stepsDone++;
    }

    public static void WuPath(Vector2[] path, Color color, bool ltr = true)
    {
        for (var i = 0; i < path.Length - 1; i++)
        {
            WuLine(path[i], path[i + 1], color, i == 0 ? 0 : 1, ltr);
        }
    }
	
	public static void WuLine(Vector2 start, Vector2 end, Color color, int skip, bool ltr)
	{
		// Steps along the axis with the larger extent, so the slope is at most 1 and each step
		// covers one column.
		if (Mathf.Abs (start.x - end.x) >= Mathf.Abs (start.y - end.y)) {
			WuLine (start, end, color, 0, 1, 0, ltr);
		} else {
			WuLine (start, end, color, 1, 0, 0, ltr);
		}
	}
	
	// main is a position and skip , as, => abscissa, bs => ordinata, skip=0 its same, or 1, so a value is equal 0 or 1
	public static void WuLine(Vector2 start, Vector2 end, Color color, int main, int sec, int skip, bool outerLeft)
	{
		// returns delta angle k
		float k = (end [sec] - start [sec]) / (end [main] - start [main]);
		// return b of curve equation. ex: y=ax+b; x = mainAxis, y=sec axis
		float b = start [sec] - k * start [main];
		
		// Area to the left or to the right decided by outerLeft variable
		int outer = (outerLeft)? 1:-1;
		
		// Always iterates from the smaller main coordinate; a backwards segment flips outer so the
		// cleared side stays fixed relative to the travel direction.
		int from;
		int to;
		if (start [main] <= end [main]) {
			from = Mathf.FloorToInt (start [main]) + skip;
			to = Mathf.CeilToInt (end [main]);
			outer = (main < sec) ? outer : -outer;
		} else {
			from = Mathf.FloorToInt (end [main]) + skip;
			to = Mathf.CeilToInt (start [main]);
			outer = (main < sec) ? -outer : outer;
		}
		
		for (int i = from; i <= to; i ++) {
			
			var totalWeight = 1.0f;
			// d is a y value and hypotetically abscissa of line point (x,y)
			float d = b + i * k;
			
			// Example: start (0,0), end (4,1) and outerLeft true give k 0.25 and outer 1; at i 2,
			// d is 0.5, so pixel (2,0) is blended halfway and pixel (2,1) is set fully.
			var iInner = (outer > 0) ? Mathf.FloorToInt (d) : Mathf.CeilToInt (d);
			var weightInner=Mathf.Abs(d-iInner);
			
			var horizontal = true;
			// Runs once when d is whole, otherwise twice: a partial pixel on the curve, then a
			// full one on the outer side.
			while (totalWeight>0) {
				
				// outerWeight is a smooth factor for color transition
				var outerWeight = (horizontal) ? 1.0f-weightInner : 1.0f;
				// Column contains a y value. Strange to see sec as main axis.
				Vector2 column = (sec > main)? new Vector2 (i, iInner) : new Vector2 (iInner, i);
				Point (column, color, outerWeight);
				
				totalWeight-=outerWeight;
				iInner+=outer;
				
				horizontal=false;
			}
		}  
	}

    public static void Point(Vector2 position, Color color, float alpha)
    {
        if (position.x >= 0 && position.x < _w && position.y >= 0 && position.y < _h)
        {
            Point(_pixelIndex(position), color, alpha);
        }
    }

    public static void Point(int position, Color color, float alpha)
    {
        // Lerps by alpha; with Color.clear and alpha 1, the pixel becomes fully transparent.
        _pixels[position] = Color32.Lerp(_pixels[position], color, alpha);
    }

    private static int _pixelIndex(Vector2 position){
		return (int)Mathf.Clamp(Mathf.CeilToInt(position.y)*_w+position.x,0,_w*_h-1);
	}


    private static Vector2[] GenerateBezierParams(int _w, int _h, int _x, int _y, int rotation, int flip, int seed)
    {

        // Random shift of the tab along the edge, within plus or minus 0.1 of its length.
        var startStripeOffset = (UnityEngine.Random.value - 0.5f) * 0.2f;
        // Points lie 0.2 to 0.4 of extraSize below the edge before flipping, and the tab rises 0.3
        // to 0.5 above it.
        var endStripeOffset = -0.2f - UnityEngine.Random.value * 0.2f;
        
        // Unit-space control points run from (0,0) to (1,0), so after scaling both ends sit on the
        // piece corners and adjacent borders meet.
        var vectorArray = new Vector2[]{
		    new Vector2(0,0),
            new Vector2(0.25f+startStripeOffset,endStripeOffset),

		    new Vector2(1.0f+startStripeOffset,endStripeOffset),
		    new Vector2(startStripeOffset,endStripeOffset),

		    new Vector2(0.2f+startStripeOffset,0.7f+endStripeOffset),
		    new Vector2(0.2f+startStripeOffset,0.7f+endStripeOffset),

            new Vector2(0.5f+startStripeOffset,0.7f+endStripeOffset),
		    new Vector2(0.8f+startStripeOffset,0.7f+endStripeOffset),
		
            new Vector2(0.8f+startStripeOffset,0.7f+endStripeOffset),
            new Vector2(1.0f+startStripeOffset,endStripeOffset),

            new Vector2(startStripeOffset,endStripeOffset),
            new Vector2(0.75f+startStripeOffset,endStripeOffset),

            new Vector2(1.0f,0)
        };
		
		// Mirrors the tab to the other side when the value modulo 4 is 2 or 3; negative values
		// never flip, because C# remainders keep the sign.
		if (flip % 4 >=2) {
			vectorArray = FlipParamsY (vectorArray);
		}
        // Scaling comes before rotation, so x follows the edge length and y the overlap depth;
        // border 1 is turned by -90 degrees.
        vectorArray = ScaleParams(vectorArray, _w, _h);
        vectorArray = RotateParams(vectorArray, -90 * rotation);
        vectorArray = MoveParams(vectorArray, _x, _y);

        return vectorArray;
	}


	private static Vector2[] FlipParamsY(Vector2[] arrayParams)
    {
		Vector2[] resultParams= new Vector2[arrayParams.Length];

		for (int i=0; i<arrayParams.Length; i++) {
            resultParams[i] = new Vector2(arrayParams[i].x, -arrayParams[i].y);
		}

		return resultParams;
	}

	private static Vector2[] MoveParams(Vector2[] arrayParams,int _x, int _y)
    {
		Vector2[] resultParams= new Vector2[arrayParams.Length];

		for (int i=0; i<arrayParams.Length; i++) {
			resultParams[i]=new Vector2(arrayParams[i].x + _x, arrayParams[i].y + _y);
		}
		
		return resultParams;
	}


	private static Vector2[] RotateParams(Vector2[] arrayParams, float degree)
    {
        // Rotate and Scale change the passed array in place, unlike Flip and Move, which return
        // new arrays.
        for (int i = 0; i < arrayParams.Length; i++)
        {
            arrayParams[i] = arrayParams[i].Rotate(degree);
        }

        return arrayParams;
	}
	
	private static Vector2[] ScaleParams(Vector2[] arrayParams, int _w,int _h)
    {
        for (int i = 0; i < arrayParams.Length; i++)
        {
            arrayParams[i].x *= _w;
            arrayParams[i].y *= _h;
        }
		
		return arrayParams;
	}

    // Get dummy Texture
    public static Texture2D GetBlankTexture()
    {
        // A 0x0 texture is created once and shared on later calls.
        if (_blankTexture == null)
        {
            _blankTexture = new Texture2D(0, 0, TextureFormat.ARGB32, false);
        }

        return _blankTexture;
    }
	
}
