/*
 * Evaluates a Bezier curve of any degree at t by summing each control point times its Bernstein
 * weight, with Binomial supplying the row of coefficients.
 */
using UnityEngine;

public static class Bezier
{

	// ---------------VECTOR2------------------
	public static Vector2 xCurve (float t, Vector2[] vectorArray)
	{
		int n = vectorArray.Length;

		float[] coefArray = Binomial (n);

		var x = 0f;
		var y = 0f;

		for (var i = 0; i < n; i++) {
				
			x += vectorArray [i].x * 
				Mathf.Pow (1 - t, n - i - 1) *
				Mathf.Pow (t, i) * coefArray [i];
			y += vectorArray [i].y * 
				Mathf.Pow (1 - t, n - i - 1) *
				Mathf.Pow (t, i) * coefArray [i];
		}

		return new Vector2 (x, y);
	}

	private static float[] Binomial (int n)
	{
		var coefArray = new float[n];
		var m = n - 1;
		for (var i = 0; i < n; i++) {

			var nCi = 1f;
			for (var j = 1; j <= i; j++) {
				// Builds C(m,i) one factor at a time; three points give m=2 and coefficients 1, 2,
				// 1.
				nCi *= (1f + m - j) / j;
			}	
			coefArray [i] = nCi;
		}		
		return coefArray;		
	}	
}
