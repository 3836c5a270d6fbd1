using System.IO;
using DLC;
using UnityEngine;

/// <summary>
/// My Images: the package of pictures the player took from the device gallery. The gallery
/// plug-in saves a chosen picture, with its cover, into the package's folder as the next file and
/// answers through PackageSelectorBuilder.IsImageFromGalleryChosen.
/// </summary>
public class MyImagesGallery : MonoBehaviour
{
    public const string Alias = "MyImages";

    public static MyImagesGallery Instance;

    public bool isGalleryPanelShown;

    void Awake()
    {
        Instance = this;
    }

    void OnDestroy()
    {
        if (Instance == this)
        {
            Instance = null;
        }
    }

    /// <summary>
    /// Builds the My Images package from the pictures already in its folder.
    /// </summary>
    public static void CreateMyImagesPackage()
    {
        PictureSet set = new PictureSet(Alias, PictureSetType.MY_IMAGES);
        for (int index = 0; ; index++)
        {
            Picture picture = new Picture(Alias, index);
            if (!File.Exists(picture.TexturePath))
            {
                break;
            }
            picture.IsStrictlyFree = true;
            set.AddPicture(picture);
        }
        set.UpdatePicturesAvailability();
        Content.MyImages = set;
    }

    public void CloseGalleryPanel()
    {
        isGalleryPanelShown = false;
    }

    /// <summary>
    /// Adds the picture the gallery has just saved, when its file is there.
    /// </summary>
    public void IsImageFromGalleryChosen()
    {
        CloseGalleryPanel();
        int index = Content.MyImages.Size;
        Picture picture = new Picture(Alias, index);
        if (File.Exists(picture.TexturePath))
        {
            PackageSelectorBuilder.instance.addImageToMyImagesPackage(index, picture.CoverPath);
        }
    }
}
