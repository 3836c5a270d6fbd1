/*
 * Shows one thumbnail in an NGUI texture widget, either reading its picture from a file on disk
 * through a coroutine or showing a dimmed placeholder with a loading label. SetImageInfo stores
 * the ids and path, and starts the load at once only for a dynamic thumbnail whose file exists and
 * whose id is near the last used picture. LoadTexture can start the same load later, and
 * DeleteTexture brings back the placeholder and frees the texture. isTextureLoading keeps two
 * loads from running together, and OnDestroy stops the coroutine and frees the texture.
 */
using UnityEngine;
using System.Collections;
using DLC;

public class ImageBehavior : MonoBehaviour
{
    public bool isChildMode;
    public int PackageId;
    public int ImageId;

    private bool isTextureLoading = false;


    private Texture CashedTexture = null;
	private string _description = string.Empty;

	[SerializeField] private Texture LockedTexture;
    [SerializeField] private Color _imageColor;

	[SerializeField] private UILabel LoadingText;


	public bool TextureLoaded { get { return _textureLoaded; } }
	
    protected bool _textureLoaded = false;

	public bool IsTextureDynamic = false;

	public string Description
	{
		get
		{
			return _description;
		}
		set
		{
			_description = value;
			if (descriptionText != null)
			{
				descriptionText.text = _description;
			}
			if (descriptionBlock != null)
			{
				// The description block is hidden whenever the text is null or empty.
				descriptionBlock.cachedGameObject.SetActive(!string.IsNullOrEmpty(_description));
			}
		}
	}

    private void Start()
	{
	}

	[SerializeField] private UITexture _image = null;

    [SerializeField] private Texture blackTexture = null;

	[SerializeField] private UILabel descriptionText = null;

	[SerializeField] private UIWidget descriptionBlock = null;

	[SerializeField] private GameObject freeRibbon = null;

	private string texturePath = string.Empty;

	public void SetImageInfo(string PackageCode, int id, int packageId, string texturePath, bool showRibbon)
    {
        PackageId = packageId;
        ImageId = id;
        this.texturePath = texturePath;

        // Example: if the last used picture is in this package at available index 4, getImageIndex
        // gives 5, so ids 3 to 7 load now; for any other package it gives 1, so only ids up to 3
        // load.
        if (System.IO.File.Exists(texturePath) && NeedLoadingTexture(PackageCode) && IsTextureDynamic == true)
        {
            StartCoroutine(LoadImageTexture(texturePath));
        }
        else
        {
            // Marked as loaded even though only the placeholder is shown, so TextureLoaded stops
            // waiting for a load that will not run.
            _textureLoaded = true;
            EnableLoadingTexture();
        }

        if (freeRibbon != null && !showRibbon)
        {
            Destroy(freeRibbon);
        }
    }

    void OnDestroy()
    {
        StopAllCoroutines();

        // The texture loaded from disk belongs to this thumbnail.
        Destroy(CashedTexture);
        CashedTexture = null;
        _image.mainTexture = null;
        _image = null;

        if (freeRibbon != null)
        {
            Destroy(freeRibbon);
        }
    }

    public void DeleteTexture()
    {
        if (CashedTexture != null)
        {
            // The placeholder goes in before the texture is freed so the widget never keeps a
            // destroyed texture; Unity's overloaded equality then makes CashedTexture compare
            // equal to null, which lets LoadTexture load again.
            EnableLoadingTexture();

            Destroy(CashedTexture);
        }
    }

    void EnableLoadingTexture()
    {
        // Non-dynamic thumbnails keep whatever texture the widget already has.
        if (IsTextureDynamic == true)
        {
            _image.mainTexture = blackTexture;
            _image.color = new Color(0f, 0f, 0f, 0.5f);
            LoadingText.enabled = true;
        }
    }

    IEnumerator DeleteCashedTexture()
    {
        while (isTextureLoading)
        {
            yield return new WaitForFixedUpdate();
        }
    }

    public void LoadTexture()
    {
        if (CashedTexture == null && isTextureLoading == false && IsTextureDynamic == true)
        {
            StartCoroutine(LoadImageTexture(texturePath));
        }
    }

    IEnumerator LoadImageTexture(string path)
    {
        isTextureLoading = true;

        // The using block disposes the request once the texture has been taken from it.
        using (WWW www = new WWW("file://" + path))
        {
            yield return www;
			// This texture is owned here and destroyed in OnDestroy or DeleteTexture.
			CashedTexture = www.textureNonReadable;
			_image.mainTexture = CashedTexture;
            _image.color = _imageColor;
			isTextureLoading = false;

            LoadingText.enabled = false;
            _textureLoaded = true;
        }
    }

    private bool NeedLoadingTexture(string PackageCode)
    {
        int currentImageIndex = getImageIndex(PackageCode);

        if (ImageId >= currentImageIndex - 2 && ImageId <= currentImageIndex + 2)
        {
            return true;
        }

        return false;
    }

    private int getImageIndex(string PackageCode)
    {
        Picture picture = Content.LastUsed;

        if (picture != null && PackageCode == picture.PictureSetAlias)
        {
            PictureSet pictureSet = Content.GetPictureSet(Content.LastUsed.PictureSetAlias);
            // The available index of the last used picture, plus one, is the centre of the window
            // tested in NeedLoadingTexture.
            int currentIndex = pictureSet.GetPictureIndexInAvailables(picture.IndexInPictureSet) + 1;
            return currentIndex;
        }
        else
        {
            return 1;
        }
    }
}
