/*
 * Moves the Content singleton between memory and the Content_v2.xml file in the local folder, and
 * refreshes it from a downloaded content list. Fetch downloads the list; OnJSONDownloaded parses
 * it into Content, requests banner images and covers, starts purchasing, then downloads or unpacks
 * picture-set archives before saving. Each archive goes through DOWNLOADING, NOT_UNPACKED, then
 * AVAILABLE or NOT_DOWNLOADED, with the downloader and unzip callbacks advancing it and saving
 * after download and after unpacking. Static flags keep Fetch from starting a second download
 * while one is pending, and a timestamp drives IsExpired.
 */
using System;
using System.IO;
using System.Xml;
using System.Text;
using System.Linq;
using Analytics;
using DLC.Downloader;
using DLC.Marshalling;
using UnityEngine;
using System.Xml.Serialization;
using System.Collections.Generic;
using Ionic.Zlib;

namespace DLC
{

    public class ContentLoader
    {
        private delegate void CallbackContentListFetched(bool isCompleted);

        private static ContentLoader _instance;
        /// <summary>
        /// First access creates the loader and calls Load, which replaces Content.Instance with
        /// what is on disk, so unsaved changes to Content are dropped at that point. Fetch reaches
        /// here through Instance.
        /// </summary>
        public static ContentLoader Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new ContentLoader();
                    Load();
                }
                return _instance;
            }
        }


        /// <summary>
        /// Set once a fetch starts and cleared when its download callback runs, so Fetch calls in
        /// between do nothing.
        /// </summary>
        static bool _fetchRequested = false;
        static bool _initialized = false;
        /// <summary>
        /// Starts a day and an hour in the past so IsExpired is true until the first successful
        /// fetch.
        /// </summary>
        static DateTime _lastUpdated = DateTime.Now.AddDays(-1).AddHours( -1 );

        [XmlIgnore]
        public static bool IsExpired { get { return _lastUpdated.AddHours(1) < DateTime.Now || _lastUpdated.Date.AddDays(1) < DateTime.Now.Date; } }

        private Content fetchedUpdate = new Content();

        private static XmlSerializer serializer = new XmlSerializer(typeof(Content));

        private event CallbackContentListFetched fetchCallbacks;

        /// <summary>
        /// Loads only on the first call; later calls do nothing.
        /// </summary>
        public static void Init()
        {
            if (!_initialized)
            {
                _initialized = true;
                Load();
            }
        }

        private static string GetStoragePath()
        {
            return FileUtils.CombinePath(Location.Local, "Content_v2.xml");
        }

        public static void Save()
        {                                           
            var storagePath = GetStoragePath();

            // FileMode.Create overwrites any existing file; reading Content.Instance here loads it
            // first if nothing is loaded.
            using (Stream stream = new FileStream(storagePath, FileMode.Create))
            {
                 serializer.Serialize(new XmlTextWriter(stream, Encoding.UTF8) { Formatting = Formatting.Indented }, Content.Instance);
            }                                                           
        }

        public static void Load()
        {
            var storagePath = GetStoragePath();
            // An exception while opening or deserializing is logged; that case and a missing file
            // both end with an empty Content saved over the path.
            if (System.IO.File.Exists(storagePath))
            {
                try
                {
                    using (Stream stream = new FileStream(storagePath, FileMode.Open))
                    {
                        Content.Instance = serializer.Deserialize(stream) as Content;
                        stream.Close();
                    }
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    CreateNewContent();
                }
            }
            else
            {
                CreateNewContent();
            }
        }


        private static void CreateNewContent()
        {
            // The instance is set before Save so Save's read of Content.Instance finds it and does
            // not call Load again.
            Content.Instance = new Content();
            Save();
        }

        public static void Fetch()
        {
            if (!_fetchRequested)
            {
                Instance.fetchUpdates();
                _fetchRequested = true;
            }
        }

        void fetchUpdates()
        {
            fetchCallbacks = null;
            // Any earlier local copy of the list is deleted before the new download starts; the
            // result arrives in OnJSONDownloaded.
            if (File.Exists(URLManager.LocalContentListURL))
            {
                File.Delete(URLManager.LocalContentListURL);
            }
            MonoDownloader.Instance.StartDownload(URLManager.ExternalContentListURL, URLManager.LocalContentListURL, OnJSONDownloaded);
        }

        private void OnJSONDownloaded(DownloaderTask task)
        {
            _fetchRequested = false;

            // On failure only the request flag is reset; content, file and update time stay as
            // they were.
            if (task.IsSuccesfull)
            {
                string jsonString = task.Thread.text;
                if (Content.Instance == null)
                {
                    Content.Instance = new Content();
                }
                // The parser is given the current instance, and whatever it returns becomes
                // Content.Instance.
                Content.Instance = ContentStoreParser.Parse(jsonString, Content.Instance);


                RequestAllBanners(Content.Instance.StoreBanners.Values.ToList());
                RequestAllPictureSetsCovers();

                UnityPluginsPurchase.Instance.InitializePurchasing();

                foreach (PictureSet item in Content.Regular.Values)
                {
                    if (item.Autoload)
                    {
                        item.UpdateStatus();
                    }

                    // Downloads sets already marked DOWNLOADING, plus autoload sets in any status
                    // other than OBSOLETE, NOT_UNPACKED, UNPACKING or AVAILABLE. RequestArchive
                    // sets DOWNLOADING, so such a set skips the unpack check just below.
                    if (item.Status == PictureSetStatus.DOWNLOADING || (item.Autoload && (item.Status != PictureSetStatus.OBSOLETE &&
                        item.Status != PictureSetStatus.NOT_UNPACKED && item.Status != PictureSetStatus.UNPACKING && item.Status != PictureSetStatus.AVAILABLE)))
                    {
                        Debug.Log("\t\t" + item.Status + "\tDownload required: " + item.ExternalArchivePath + " == " + item.ArchivePath);
                        RequestArchive(item);
                    }

                    // Sets whose archive was downloaded but not fully unpacked are unpacked again;
                    // if the archive file is gone, unpackArchive falls back to downloading.
                    if (item.Status == PictureSetStatus.NOT_UNPACKED || item.Status == PictureSetStatus.UNPACKING ||
                       ( item.Autoload && (item.Status == PictureSetStatus.NOT_UNPACKED ) ))
                    {
                        unpackArchive(item);
                    }
                }

                // Stores status changes from the loop before the package selector and music player
                // are told about the update.
                Save();
                if (PackageSelectorBuilder.instance != null)
                {
                    PackageSelectorBuilder.instance.ContentUpdateFetched();
                }

                if (MusicPlayer.Instance != null)
                {
                    if (MusicPlayer.Instance.NeedUpdateMusic)
                    {
                        MusicPlayer.Instance.LoadMusic();
                    }
                }
                // Only a successful fetch resets the expiry clock.
                _lastUpdated = DateTime.Now;
            }
        }


        private static void RequestAllBanners(List<StoreBanner> bannersList)
        {
            foreach (StoreBanner banner in bannersList)
            {
                string localPath = FileUtils.CombinePath(Location.Local, banner.ImageURL);

                // The banner's ImageURL is joined to the local folder; if it resolves outside that
                // folder, for example through .. segments, the banner is skipped with a warning.
                if (!IsInsideLocalFolder(localPath))
                {
                    Debug.LogWarning("Banner image path is outside the local folder: " + banner.ImageURL);
                    continue;
                }

                // Existing images are not fetched again, and no completion callback is attached.
                if (!File.Exists(localPath))
                {                                               
                    MonoDownloader.Instance.StartDownload(banner.FullImageURL, localPath, null);
                }
            }
        }


        private static bool IsInsideLocalFolder(string path)
        {
            try
            {
                // The root is the full path of the folder holding the content file, with exactly
                // one trailing separator, so a sibling folder named local2 does not match a root
                // of local. Root /data/local/ with /data/local/../x.png gives /data/x.png, which
                // is rejected; any exception from the path APIs also counts as outside.
                string root = Path.GetDirectoryName(Path.GetFullPath(GetStoragePath()));
                root = root.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
                string full = Path.GetFullPath(path);
                return full.StartsWith(root, StringComparison.Ordinal);
            }
            catch (Exception)
            {
                return false;
            }
        }

        public static void RequestAllPictureSetsCovers()
        {
            foreach (PictureSet pictureSet in Content.Regular.Values)
            {
                // Only sets whose cover is not yet available are requested.
                if (!pictureSet.isCoverAvailable)
                {
                    RequestMainCover(pictureSet);
                }
            }
        }

        public static void RequestMainCover(PictureSet set)
        {
            loadCover(set.ExternalCoverPath, set.CoverPath);
        }

        public static void RequestAllCovers(PictureSet set)
        {
            // Walks from the last picture down to index 0, using Size as the picture count.
            for (int i = set.Size - 1; i >= 0; --i)
            {
                loadCover(set.Pictures[i].ExternalCoverPath, set.Pictures[i].CoverPath);
            }
        }

        private static void loadCover(string ExternalCoverPath, string CoverPath)
        {
            // A cover already on disk is reported to the UI at once; otherwise OnCoverDownloaded
            // reports it by the task's target path after the download.
            if (!File.Exists(CoverPath))
            {                                                                                                                                                                                                                           
                MonoDownloader.Instance.StartDownload(ExternalCoverPath, CoverPath, OnCoverDownloaded);
            }
            else
            {
                UIManager.OnPackageCoverReady(CoverPath);
            }
        }

        private static void RequestArchive(PictureSet set)
        {
            // The alias travels as a task parameter so OnArchiveDownloaded can find the set. The
            // status and UI notice are set even when StartDownload returns no task.
            DownloaderTask task = MonoDownloader.Instance.StartDownload(set.ExternalArchivePath, set.ArchivePath, OnArchiveDownloaded);
            if (task != null)
            {
                task.SetParameter("alias", set.Alias);
            }
            set.Status = PictureSetStatus.DOWNLOADING;
            UIManager.StartDownloadingArchives(set.Alias);
        }

        public static void RequestArchive(string alias)
        {
            PictureSet set = Content.GetPictureSet(alias);
            // Unknown aliases are ignored.
            if (set != null)
            {
                RequestArchive(set);
            }
        }


        static void OnCoverDownloaded(DownloaderTask task)
        {
            UIManager.OnPackageCoverReady(task.To);
        }

        static void OnArchiveDownloaded(DownloaderTask task)
        {
            string alias = task.Parameters["alias"].ToString();
            PictureSet set = Content.GetPictureSet(alias);
            if (set != null)
            {
                // NOT_UNPACKED is saved before unpacking starts, so if unpacking is cut short, the
                // next successful fetch unpacks the set again.
                set.Status = PictureSetStatus.NOT_UNPACKED;
                Save();
                UIManager.NeedShowLoadingScreenImeediatly(alias);
                unpackArchive(set);
            }
        }

        private static void unpackArchive(PictureSet pictureSet)
        {
            // Without the archive file the set goes back to downloading, which leads here again
            // through OnArchiveDownloaded.
            if (System.IO.File.Exists(pictureSet.ArchivePath))
            {
                UnZip.unZipFile(pictureSet.ArchivePath, URLManager.ArchivesRoot, pictureSet.Alias, UnZipCompleted);
            }
            else
            {
                pictureSet.Status = PictureSetStatus.DOWNLOADING;
                RequestArchive(pictureSet.Alias);
            }
        }


        static void UnZipCompleted(bool isCompleted, string alias)
        {
            PictureSet set = Content.GetPictureSet(alias);
            if (set != null)
            {
                // A failed unpack leaves the set to be downloaded again.
                set.Status = isCompleted ? PictureSetStatus.AVAILABLE : PictureSetStatus.NOT_DOWNLOADED;
                // The UI receives the final status before it is saved.
                ContentLoaderEvent e = new ContentLoaderEvent();
                e.Alias = alias;
                e.Status = set.Status;
                if (UIManager.Instance != null)
                {
                    UIManager.Instance.ArchiveProcessed(e);
                }
                Save();
            }
        }

        /// <summary>
        /// Reports the downloader's overall progress, not that of a single set.
        /// </summary>
        public float GetProgress()
        {
            return MonoDownloader.Instance.Progress;
        }
    }

}
