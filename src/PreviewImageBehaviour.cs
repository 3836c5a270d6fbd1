/*
 * Preview thumbnail that holds an image id and shows at most one marker widget at a time. Its
 * texture is either assigned directly or requested from LocalTextureLoader; when the loader calls
 * back, the resulting texture is kept so that OnDestroy can destroy it.
 */
using UnityEngine;
using System.Collections.Generic;

public class PreviewImageBehaviour : MonoBehaviour, IHaveTexture {

  [SerializeField] UIWidget[] _markers = new UIWidget[0];

	public int imageId = 0;

	private bool textureLoaded;
    [SerializeField] public UITexture image;
    private Texture CashedTexture; //removing on destroy

	public Texture2D Texture {
		set{
			image.mainTexture = value;
		}
	}

	public void SetImageInfo(int _id, Texture2D texture){
		HideMarker();
		imageId = _id;
		Texture = texture;
	}

	public void SetImageInfo(int _id, string texturePath){
		HideMarker ();
		imageId = _id;
		LocalTextureLoader.RequestTexture (this, texturePath, image);
	}

	public void ShowMarker(int index){
		// An out-of-range index is ignored and leaves the current markers as they are.
		if (index >= 0 && index < _markers.Length) {
			HideMarker ();
			_markers [index].alpha = 1;
		}
	}

	public void HideMarker(){
		foreach (var marker in _markers) {
			marker.alpha = 0;
		}
	}

	public bool IsTextureLoaded(){
		return textureLoaded;
	}

	public void LocalTextureLoaded (List<UITexture> victims)
	{
		textureLoaded = true;
	    CashedTexture = LocalTextureLoader.GetTextureFromVictims(victims, image);
	}

    private void OnDestroy()
    {
        // Only the loader's texture is destroyed here; a texture passed straight to SetImageInfo
        // is not.
        DestroyImmediate(CashedTexture); //removing loaded from resources textures
        CashedTexture = null;

        image.mainTexture = null;
        image = null;
    }
}
