/*
 * Sets the active picture set's current picture as the device wallpaper through an Android Java
 * plugin. SetImgAsWallPaper looks up the picture at GameState's index and ignores any exception
 * from the lookup. If a picture is found, its texture path and the screen's aspect ratio, cast to
 * ints, go to the plugin's SetImageAsWallPaper.
 */
using UnityEngine;
using Claw.Android;
using System;
using DLC;


public static class WallPaperHelper
{

	static void SaveImageToPhotoGallery(string SourceFilePath)
    {
        Vector2 aspectRatio = AspectRatio.GetAspectRatio(Screen.width, Screen.height);
        // The using block disposes the Java object after the single call.
        using (AndroidJavaObject WallPaperHelperPlugin = new AndroidJavaObject("com.wallpaper.WallPaperHelper", new object[]{AndroidActivity.getCurrentActivity()}))
        {
            WallPaperHelperPlugin.Call("SetImageAsWallPaper", new object[] {SourceFilePath, (int) aspectRatio.x, (int) aspectRatio.y});
        }
    }

    public static void SetImgAsWallPaper()
    {
        
        DLC.Picture picture = null;

        try
        {
            picture = DLC.Content.GetActivePictureSet().GetAvailablePicture(GameState.GetIndex());
        }
        catch (Exception)
        {
            
        }
        
        
        if (picture != null)
		{

			string destination = picture.TexturePath;
			
			SaveImageToPhotoGallery(destination);

		}
    }
}
