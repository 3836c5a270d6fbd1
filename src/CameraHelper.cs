/*
 * Converts between screen pixels and world units for the main orthographic camera, where one pixel
 * spans 2*orthographicSize/pixelHeight units.
 */
using UnityEngine;

public static class CameraHelper
{
	public static float pixelsToUnits(int px)
	{
		return CameraHelper.getScaling()*px;
	}

	public static int unitsToPixels(float units)
	{
		// Floors, so a fraction of a pixel is dropped; with orthographicSize 5 and pixelHeight
		// 1000, 1.234 units gives 123 pixels.
		return Mathf.FloorToInt(units/getScaling());
	}

	public static float getViewportWidthUnits()
	{
		return 2.0f*Camera.main.orthographicSize*getAspect();
	}

	public static float getViewportHeightUnits()
	{
		return 2.0f*Camera.main.orthographicSize;
	}

	public static int getViewportWidthPixels()
	{
		return unitsToPixels(getViewportWidthUnits());
	}

	public static int getViewportHeightPixels()
	{
		return unitsToPixels(getViewportHeightUnits());
	}

	public static float getAspect()
	{
		return (float)Screen.width/(float)Screen.height;
	}

	public static float getScaling()
	{
		var camera=Camera.main;

		return 2.0f*camera.orthographicSize/camera.pixelHeight;
	}
}
