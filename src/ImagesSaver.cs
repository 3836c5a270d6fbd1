/*
 * When Content is empty or the packages are not in the state for packagesVersion, copies every
 * prepackaged picture set into local storage and registers its sets and store sections; otherwise
 * it only re-checks the saved catalogue. Both paths end in startGame, which re-copies any
 * prepackaged set that is no longer available, saves the content and loads the next scene. Files
 * are copied one at a time as nested coroutines.
 */
using DLC;
using DLC.Marshalling;
using System.Collections;
using System.IO;
using System.Linq;
using UnityEngine;

public class ImagesSaver : MonoBehaviour
{
    /// <summary>
    /// Version handed to SettingsManager; copyFiles stores it after a full copy.
    /// </summary>
    [SerializeField]
    private int packagesVersion;

    private Content precompiledContent = new Content();

    private void Start()
    {
        // initialize url manager
        ContentLoader.Init();

        var fileWithPrepackagedSets = Resources.Load<TextAsset>(URLManager.StartingSetsConfigPath);
        // Parsed catalogue of the sets bundled with the app; verifyContent checks it to know which
        // sets it can restore.
        precompiledContent = ContentStoreParser.Parse(fileWithPrepackagedSets.text, precompiledContent);

        if (Content.IsEmpty || !SettingsManager.isPackagesInActualState(this.packagesVersion))
        {
            // DLC content storage is empty. Starting app for the first time. Copying assets from jar.
            StartCoroutine(copyFiles());
        }
        else
        {
            // Restoring previous storage
            StartCoroutine(startGame());
        }
    }

    private IEnumerator copyFiles()
    {
        foreach (PictureSet set in precompiledContent.PictureSets.Values)
        {
            yield return StartCoroutine(copyPrepackagedPictureSet(set));
            // A set is marked available only after all of its files are copied.
            set.Status = PictureSetStatus.AVAILABLE;
            Content.AddPictureSet(set);
        }

        Content.precompiledStoreSectionStorage = precompiledContent.StoreSections.Values.ToList ();

        foreach (StoreSection section in precompiledContent.StoreSections.Values)
        {
            Content.AddSection(section);
        }

        // Marks the copy done for this version, so later starts restore the saved catalogue.
        SettingsManager.SetInt(SettingsManager.packagesVersion, packagesVersion);
        SettingsManager.SetBoolean(SettingsManager.isPackagesPreprocessed, true);

        yield return StartCoroutine(startGame());
    }

    private IEnumerator copyPrepackagedPictureSet(PictureSet pictureSet)
    {
        Debug.Log("Copying prepackaged picture set: '" + pictureSet.Alias + "'");
        foreach (Picture picture in pictureSet.Pictures)
        {
            // Two files per picture, chosen by the first flag; the last flag selects the packaged
            // source (false) or the local destination (true).
            yield return StartCoroutine(copyFileContents(URLManager.GetPrepackagedPicturePath(picture, true, false), URLManager.GetPrepackagedPicturePath(picture, true, true)));
            yield return StartCoroutine(copyFileContents(URLManager.GetPrepackagedPicturePath(picture, false, false), URLManager.GetPrepackagedPicturePath(picture, false, true)));
        }

        yield return null;
    }

    private IEnumerator copyFileContents(string from, string to)
    {
        if (File.Exists(to))
        {
            yield break; //no need to copy existing file
        }
        createDirectory(Path.GetDirectoryName(to));
        // Reads through WWW rather than File, then writes the bytes and excludes the copy from
        // backups.
        using (WWW www = new WWW(from))
        {
            yield return www;
            File.WriteAllBytes(to, www.bytes);
            FileUtils.SetNoBackupFlag(to);
        }
    }

    private IEnumerator verifyContent()
    {
        foreach (PictureSet set in Content.Regular.Values)
        {
            set.UpdateStatus();
            // Only sets bundled with the app can be repaired; a downloaded set that is missing
            // files stays as it is.
            if (set.Status != PictureSetStatus.AVAILABLE && precompiledContent.PictureSets.ContainsKey(set.Alias))
            {
                yield return StartCoroutine(copyPrepackagedPictureSet(set));
                set.UpdateStatus();
            }
        }

        yield return null;
    }

    private IEnumerator startGame()
    {
        yield return StartCoroutine(verifyContent());
        
        ContentLoader.Save();
        // Loads the scene after this one in build order.
        Application.LoadLevel(Application.loadedLevel + 1);
    }

    private void createDirectory(string path)
    {
        if (!Directory.Exists(path))
        {
            Directory.CreateDirectory(path);
        }
    }
}
