/*
 * Keeps textures loaded only for images near the current screen and deletes the others. It caches
 * the parent's ImageBehavior children when constructed and on UpdateList, which must be called
 * again when the children change.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Class loads textures of images near the current screen and deletes the others
/// </summary>
public class TexturesManager:IDisposable
{
	private GameObject parent;
	private List<ImageBehavior> imageBehaviors = new List<ImageBehavior>();
	
	public TexturesManager(GameObject parent)
	{
		this.parent = parent;
		UpdateList();
	}
	
	public void Dispose()
	{
		imageBehaviors.Clear();
	}
	
	public void UpdateList()
	{
		imageBehaviors.Clear();
		
		imageBehaviors = parent.GetComponentsInChildren<ImageBehavior>().ToList();
	}
	
	public void UpdateTextures(int CurrentScreen)
	{
		DeleteOrLoadTextures(CurrentScreen);
	}
	
	private void DeleteOrLoadTextures(int CurrentScreen)
	{

		foreach(var item in imageBehaviors)
		{
			
			// The window is two screens either side. For screen 5, ids 3 through 7 load and every
			// other id is deleted; the two conditions never both hold.
			if((item.ImageId < CurrentScreen - 2)||(item.ImageId > CurrentScreen + 2))
			{
				item.DeleteTexture();
			}
			
			if((item.ImageId >= CurrentScreen - 2)&&(item.ImageId <= CurrentScreen + 2))
			{
				item.LoadTexture();
			}
		}
	}
	
}
