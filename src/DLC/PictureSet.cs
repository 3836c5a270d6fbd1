/*
 * Models one downloadable picture package, built either from a store JSON node or by XML
 * deserialization, and answers what the UI needs about it: which files are on disk, which pictures
 * are visible now, which picture is the cover and whether the set can be bought. The JSON
 * constructor reads Size, Alias and the item ID first, then _updatePicturesList builds the
 * Pictures array and carries play state over from pictures already known to Content.
 * UpdatePicturesAvailability then maps visible positions to set indices; AvailableSize and
 * GetAvailablePicture rebuild that map lazily while _availableSize is negative. Update merges a
 * copy only when its Version is higher, and UpdateStatus derives Status from the archive, the
 * unpacked files and the date frame.
 */
using UnityEngine;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using SimpleJSON;


namespace DLC
{
    public class PictureSet
    {
        public int Version = 0;
        public int CoverIndex = 0;
        public bool CoverIndexIsRandomized = false;
        public bool DailyBonus = false;
        public string ImageURL = string.Empty;
        [System.Xml.Serialization.XmlAttribute] public string Alias = string.Empty;
        public string Name = string.Empty;
        public string Description = string.Empty;
        public PictureSetStatus Status = PictureSetStatus.NOT_DOWNLOADED;
        public PictureSetType SetType;
        /// <summary>
        /// A negative value means the availability map has not been built yet; AvailableSize and
        /// GetAvailablePicture call UpdatePicturesAvailability while it stays below zero.
        /// </summary>
        private int _availableSize = -1;

        /// <summary>
        /// Number of picture slots. FilesFound, GetPictureByAliasAndIndex and AppendPicture loop to
        /// Size rather than to Pictures.Length, so Size and the array length have to stay equal.
        /// </summary>
        [System.Xml.Serialization.XmlAttribute] public int Size = 0;
        [System.Xml.Serialization.XmlAttribute] public bool Autoload = false;
        [System.Xml.Serialization.XmlAttribute] public bool PackageFavorite = false;

        [System.Xml.Serialization.XmlElement]  public string _ribbonID = string.Empty;
        [System.Xml.Serialization.XmlElement]  public string _itemID = string.Empty;

        public bool isForSubscription;
        public bool Availability = true; // used to enable/disable this set for player
        public bool isPackageChild = false; // is true if package have own image and could not be changed with first child image.

        [System.Xml.Serialization.XmlAttribute]
        public bool _couldBePurchased = true;

        public bool HideLocked = false;
        public bool ShowLockIcon = false;
        public bool SuppressStatusPaid = false;

        [System.Xml.Serialization.XmlAttribute]
        public int _freePictures = 0;

        [System.Xml.Serialization.XmlArrayItem("Picture")]
        public Picture[] Pictures;


        /// <summary>
        /// Stays -1 until _finalCoverIndex first runs. After that the chosen cover index is kept
        /// for the life of this object, so a randomized cover does not change between reads, not
        /// even after Update.
        /// </summary>
        private int _presetCoverIndex = -1;
        [System.Xml.Serialization.XmlElement("DateFrame")]
        public DateFrame DateFrame = new DateFrame();

        /// <summary>
        /// Keys run from 0 upward in Pictures order and are rebuilt by UpdatePicturesAvailability.
        /// For example, if only pictures 1 and 3 are in an active frame, the map is {0→1, 1→3}.
        /// </summary>
        private Dictionary<int, int> _availablePictures = new Dictionary<int, int>(); // List<Index in returned Pictures Array, Index in original list>

        public PictureSet()
        {
            // Only the purchase flag is computed here. Pictures stays null until it is filled in
            // from outside.
            this.UpdatePurchaseStatus();
        }

        public PictureSet(string name, PictureSetType setType)
        {
            Alias = name;
            Name = name;
            // Size is still 0 at this point, so the set starts with an empty array and grows
            // through AppendPicture or AddPicture. The purchase flag is forced to false and is not
            // recomputed.
            Pictures = new Picture[this.Size];
            SetType = setType;
            _couldBePurchased = false;
        }

        /// <summary>
        /// Field order matters here. Alias, Size and _itemID must be set before
        /// _updatePicturesList, because it uses Alias to look up existing pictures, Size to size
        /// the array and IsPaid (from _itemID) for the default free flags.
        /// </summary>
        public PictureSet(JSONNode node)
        {
            ImageURL = (string)node["image_url"];
            DailyBonus = node["day_bonus"].AsBool;
            isForSubscription = node["subscription"].AsBool;
            isPackageChild = node["child"].AsBool;
            Availability = node["availability"].AsBool;
            Alias = (string)node["package_id"];
            Name = (string)node["name"];
            Description = (string)node["description"];
            _itemID = (string)node["item_id"];
            _ribbonID = (string)node["ribbon_id"];
            Size = node["size"].AsInt;
            Autoload = node["autoload"].AsBool;
            SetType = PictureSetType.REGULAR;
            Status = PictureSetStatus.NOT_DOWNLOADED;
            Version = node["version"].AsInt;
            DateFrame = new DateFrame(node["timeframe"]);
            SuppressStatusPaid = node["suppress_paid_status"].AsBool;
            HideLocked = node["hide_locked"].AsBool;
            ShowLockIcon = node["show_lock_icon"].AsBool;

            _updatePicturesList(node["images"]);

            // The cover index is only stored here. It is resolved and clamped later, on the first
            // read of _finalCoverIndex.
            CoverIndex = node["cover_index"].AsInt;
            CoverIndexIsRandomized = node["cover_index_is_randomized"].AsBool;

            this.UpdatePurchaseStatus();
        }

        public int AvailableSize
        {
            get
            {

                // Building the map on first read means a deserialized set does not need an
                // explicit availability call before AvailableSize is used.
                if (_availableSize < 0)
                {
                    UpdatePicturesAvailability();
                }

                return _availableSize;
            }
        }

        // store cover ribbon getter/setter
        [System.Xml.Serialization.XmlIgnore]
        public StoreCoverRibbon CoverRibbon
        {
            get
            {
                // Only the ribbon ID is stored, and the object is looked up in Content on every
                // read. Assigning null clears the ID.
                return Content.GetStoreCoverRibbon(_ribbonID);
            }

            set
            {
                if (value != null)
                {
                    _ribbonID = value.RibbonID;
                }
                else
                {
                    _ribbonID = string.Empty;
                }
            }
        }

        // trading item getter/setter
        [System.Xml.Serialization.XmlIgnore]
        public TradingItem TradingItem
        {
            get
            {
                // As with CoverRibbon, only _itemID is kept. Assigning a null item empties it,
                // which also makes IsPaid false.
                return Content.GetTradingItemByItemID(_itemID);
            }

            set
            {
                if (value != null)
                {
                    _itemID = value.ItemID;
                }
                else
                {
                    _itemID = string.Empty;
                }
            }
        }

        [System.Xml.Serialization.XmlIgnore]
        public bool IsPaid
        {
            get
            {
                // Any non-empty item ID marks the set as paid, whether or not Content has a
                // matching trading item.
                return !string.IsNullOrEmpty(this._itemID);
            }
        }

        // product id for purchasing
        [System.Xml.Serialization.XmlIgnore]
        public string ProductID
        {
            get
            {
                // Returns null when the item ID does not resolve to a trading item, including when
                // the ID is empty.
                if (TradingItem != null)
                {
                    return TradingItem.ProductID;
                }
                else
                {
                    return null;
                }
            }
        }

        // Set item ID directly
        public void EnforceItemID(string id)
        {
            this._itemID = id;
        }

        [System.Xml.Serialization.XmlIgnore]
        private string archiveName
        {
            get
            {
                return Alias + ".zip";
            }
        }

        [System.Xml.Serialization.XmlIgnore]
        public string Cost
        {
            get
            {
                return string.Empty;
            }
        }

        [System.Xml.Serialization.XmlIgnore]
        public string ArchivePath
        {
            get
            {
                // Local archive location, Alias + ".zip" under the archives root. isDownloaded
                // only checks that this file exists.
                return FileUtils.CombinePath(URLManager.ArchivesRoot, archiveName);
            }
        }

        private bool isAvailable
        {
            get
            {
                return this.FilesFound && Status == PictureSetStatus.AVAILABLE;
            }
        }

        public bool FilesFound
        {
            get
            {
                bool allPicturesUnpacked = true;
                // The loop stops at the first picture missing either its cover file or its texture
                // file. A set with Size 0 counts as fully unpacked.
                for (int imageIndex = 0; allPicturesUnpacked && imageIndex < Size; imageIndex++)
                {
                    Picture picture = _getPicture(imageIndex);
                    allPicturesUnpacked = allPicturesUnpacked && File.Exists(picture.CoverPath) && File.Exists(picture.TexturePath);
                }

                return allPicturesUnpacked;
            }
        }

        private bool isDownloaded
        {
            get
            {
                return File.Exists(this.ArchivePath);
            }
        }

        public bool isCoverAvailable
        {
            get
            {
                return File.Exists(this.CoverPath);
            }
        }

        [System.Xml.Serialization.XmlIgnore]
        public bool ShouldBeDisplayed
        {
            get
            {
                // All three conditions must hold. The set must be enabled, at least one picture
                // must be in an active frame (reading AvailableSize may build the map), and the
                // set's own date frame must be active unless it is paid and not purchasable. An
                // expired paid set with _couldBePurchased false still shows.
                return Availability && AvailableSize > 0 && (DateFrame.IsActive || (IsPaid && !_couldBePurchased));
            }
        }

        [System.Xml.Serialization.XmlIgnore]
        public bool HasFreePictures
        {
            get
            {
                return _freePictures > 0;
            }
        }
        //	Determines if the set can be downloaded in order to be unlocked
        [System.Xml.Serialization.XmlIgnore]
        public bool CouldBeDownloaded
        {
            get
            {
                // A downloaded set can still be downloaded again when it has free pictures.
                return Status == PictureSetStatus.NOT_DOWNLOADED || HasFreePictures;
            }
        }

        [System.Xml.Serialization.XmlIgnore]
        public bool CouldBePurchased
        {
            get
            {
                // Recomputed on every read, so it can differ from _couldBePurchased until
                // UpdatePurchaseStatus is called.
                return getPurchaseStatus();
            }
        }

        private int _finalCoverIndex
        {
            get
            {
                // A randomized cover uses Unity's integer Random.Range, whose upper bound is
                // exclusive, so it picks from 0..Size-1. UpdateCoverIndex may then replace that
                // pick when offline.
                if (CoverIndexIsRandomized && _presetCoverIndex == -1)
                {
                    _presetCoverIndex = Random.Range(0, Size);
                    _presetCoverIndex = UpdateCoverIndex(_presetCoverIndex);
                }
                else if (_presetCoverIndex == -1)
                {
                    // A fixed cover is clamped to 0..Size-1. For example, CoverIndex 7 with Size 5
                    // gives 4. With Size 0 the result is -1, which the cover path getters reject.
                    _presetCoverIndex = CoverIndex;
                    _presetCoverIndex = Mathf.Max(_presetCoverIndex, 0);
                    _presetCoverIndex = Mathf.Min(_presetCoverIndex, Size - 1);
                }

                return _presetCoverIndex;
            }
        }

        /// <summary>
        /// Offline, this checks the cached cover files of this Alias. It returns the requested
        /// index if some file carries that number, otherwise the index parsed from the last file
        /// listed; for example, requesting 4 with files x_1.jpg and x_2.jpg gives 1. When a
        /// connection is possible, or the folder is missing or empty, the input comes back
        /// unchanged.
        /// </summary>
        private int UpdateCoverIndex(int currentCoverIndex)
        {
            int index = currentCoverIndex;
            if (!InternetStatus.isInternetConnectionPossibleExists())
            {
                string dirPath = FileUtils.CombinePath(Location.Local, "Textures", "Packages", Alias, "Covers");
                if (Directory.Exists(dirPath))
                {
                    string[] files = Directory.GetFiles(dirPath);
                    foreach (string f in files)
                    {
                        // Cover file names carry a one-based number after the last underscore,
                        // e.g. "x_3.jpg" gives index 2. A name without that shape throws here.
                        index = int.Parse(f.Split('_').Last().Split(new string[] { ".jpg" }, System.StringSplitOptions.None)[0]) - 1;
                        if (index == currentCoverIndex)
                        {
                            return currentCoverIndex;
                        }
                    }
                }
            }

            return index;
        }

        [System.Xml.Serialization.XmlIgnore]
        public bool IsImageOfTheDay
        {
            get
            {
                // True as soon as any picture has a non-empty visibility start date string. A null
                // Pictures array throws.
                foreach (Picture p in Pictures)
                {
                    if (!string.IsNullOrEmpty(p.VisibilityDateFrame.StartDateString)) return true;
                }
                return false;
            }
        }

        [System.Xml.Serialization.XmlIgnore]
        public string CoverPath
        {
            get
            {
                // we do not use GetAvailablePicture becouse in this case cover path could return "random" value, when it should be constant
                if (Size > _finalCoverIndex && _finalCoverIndex >= 0 && Pictures[_finalCoverIndex] != null)
                {
                    return Pictures[_finalCoverIndex].CoverPath;
                }

                return null;
            }
        }

        [System.Xml.Serialization.XmlIgnore]
        public string ExternalCoverPath
        {
            get
            {
                if (Size > _finalCoverIndex && _finalCoverIndex >= 0)
                {
                    return Pictures[_finalCoverIndex].ExternalCoverPath;
                }

                return null;
            }
        }

        [System.Xml.Serialization.XmlIgnore]
        public string ExternalArchivePath
        {
            get
            {
                // Server-side counterpart of ArchivePath, using the same Alias + ".zip" name.
                return FileUtils.CombinePath(Location.Server, Alias + ".zip");
            }
        }

        public bool BelongsToSection(StoreSection section)
        {
            return false;
        }

        public void Update(PictureSet pictureSet)
        {
            // Only a strictly newer version is merged. Alias, Status and SetType are never copied,
            // and Pictures and DateFrame become shared references with the argument.
            if (Version < pictureSet.Version)
            {
                ImageURL = pictureSet.ImageURL;
                DailyBonus = pictureSet.DailyBonus;
                isPackageChild = pictureSet.isPackageChild;
                Availability = pictureSet.Availability;
                Name = pictureSet.Name;
                isForSubscription = pictureSet.isForSubscription;
                Description = pictureSet.Description;
                // This goes through the object lookups. If the other set's item or ribbon ID is
                // not found in Content, the getter yields null and the setter empties the local
                // ID.
                TradingItem = pictureSet.TradingItem;
                CoverRibbon = pictureSet.CoverRibbon;
                Size = pictureSet.Size;
                Pictures = pictureSet.Pictures;
                _freePictures = pictureSet._freePictures;
                // Runs right after Pictures is replaced, so the availability map matches the new
                // array.
                UpdatePicturesAvailability();
                Autoload = pictureSet.Autoload;
                DateFrame = pictureSet.DateFrame;
                SuppressStatusPaid = pictureSet.SuppressStatusPaid;
                HideLocked = pictureSet.HideLocked;
                ShowLockIcon = pictureSet.ShowLockIcon;

                Version = pictureSet.Version;
                CoverIndex = pictureSet.CoverIndex;
                CoverIndexIsRandomized = pictureSet.CoverIndexIsRandomized;

                // Must come after isForSubscription is copied, because the purchase flag depends
                // on it.
                this.UpdatePurchaseStatus();

                // Listeners are notified only when a merge happened; no receiver is required.
                UIManager.TransmitMessage("PictureSetInfoUpdated", this, SendMessageOptions.DontRequireReceiver);
            }
        }

        public void UpdatePictures(PictureSet pictureSet)
        {
            // Unlike Update, an equal version is accepted and Version itself is not changed. Only
            // IsStrictlyFree is copied, for indices present in both arrays.
            if (Version <= pictureSet.Version)
            {
                for (int i = 0; i < Pictures.Length; i++)
                {
                    if (i < pictureSet.Pictures.Length)
                    {
                        Pictures[i].IsStrictlyFree = pictureSet.Pictures[i].IsStrictlyFree;
                    }
                }
            }
        }

        private void _updatePicturesList(JSONNode node)
        {
            _freePictures = 0;
            // Every slot first gets a default picture so that indices missing from the JSON are
            // not null. A default picture is strictly free only when the set is not paid.
            Pictures = new Picture[Size];

            for (int index = 0; index < Size; index++)
            {
                Pictures[index] = new Picture(Alias, index);
                Pictures[index].IsStrictlyFree = !this.IsPaid;
                // Status and rotation come from a picture Content already knows for the same alias
                // and index, so progress survives a store refresh.
                Pictures[index].Status = _UpdatePictureStatus(Alias, index);
                Pictures[index].PieceRotation = _UpdatePictureRotation(Alias, index);
            }

            if (node != null)
            {
                foreach (JSONNode pNode in node.AsArray)
                {
                    try
                    {
                        // A missing "index" becomes -1, which the range check below drops. A
                        // missing "image" falls back to the set index.
                        int indexInSet = string.IsNullOrEmpty((string)pNode["index"]) ? -1 : pNode["index"].AsInt;
                        int indexInStore = string.IsNullOrEmpty((string)pNode["image"]) ? indexInSet : pNode["image"].AsInt;
                        Picture picture = new Picture(Alias, indexInSet, indexInStore);

                        picture.Status = _UpdatePictureStatus(Alias, indexInSet);
                        picture.PieceRotation = _UpdatePictureRotation(Alias, indexInSet);
                        picture.IsStrictlyFree = pNode["free"].AsBool || !this.IsPaid;
                        picture.Description = (string)pNode["description"];
                        picture.DateFrame = new DateFrame(pNode["timeframe"]);
                        // Without its own visibility frame, the picture reuses the same DateFrame
                        // object as its play frame. Without a free frame, it gets an expired one.
                        picture.VisibilityDateFrame = pNode["visibility_timeframe"] != null ? new DateFrame(pNode["visibility_timeframe"]) : picture.DateFrame;
                        picture.FreeDateFrame = pNode["free_timeframe"] != null ? new DateFrame(pNode["free_timeframe"]) : DLC.DateFrame.Expired;

                        // Entries outside 0..Size-1 are discarded. A later entry with the same
                        // index replaces an earlier one, but both are still counted in
                        // _freePictures if free.
                        if (picture.IndexInPictureSet >= 0 && picture.IndexInPictureSet < Size)
                        {
                            Pictures[picture.IndexInPictureSet] = picture;

                            if (picture.IsFree)
                            {
                                _freePictures++;
                            }
                        }
                    }
                    catch
                    {
                    }
                }
            }

            UpdatePicturesAvailability();
        }

        /// <summary>
        /// Returns the existing picture's own status dictionary object when one is found, otherwise
        /// a new empty one.
        /// </summary>
        SerializableDictionary<int, PictureStatusState> _UpdatePictureStatus(string Alias, int index)
        {
            Picture picture = Content.GetPictureByAliasAndIndex(Alias, index);
            if (picture != null)
                return picture.Status;

            return new SerializableDictionary<int, PictureStatusState>();
        }

        SerializableDictionary<int, bool> _UpdatePictureRotation(string Alias, int index)
        {
            Picture picture = Content.GetPictureByAliasAndIndex(Alias, index);
            // A known picture with null rotation data also gets a fresh empty dictionary.
            if (picture != null && picture.PieceRotation != null)
                return picture.PieceRotation;

            return new SerializableDictionary<int, bool>();
        }

        public Picture AppendPicture(Picture picture)
        {
            // Copies the first Size entries into an array one slot longer and puts the new picture
            // in the last slot; for example, Size 3 becomes an array of 4 with the picture at
            // index 3 and Size 4. The availability map is left as it was.
            Picture[] allPictures = new Picture[Size + 1];
            for (int index = 0; index < Size; index++)
            {
                allPictures[index] = Pictures[index];
            }

            allPictures[Size] = picture;
            Pictures = allPictures;

            Size++;

            return picture;
        }

        public Picture AddPicture(Picture picture)
        {
            // Appends only when no picture with the same alias and set index exists. Either way
            // the argument is returned, not the existing picture.
            Picture oldPicture = GetPictureByAliasAndIndex(picture.PictureSetAlias, picture.IndexInPictureSet);
            if (oldPicture == null)
            {
                return AppendPicture(picture);
            }
            else
            {
                return picture;
            }
        }

        /// <summary>
        /// Linear search over the first Size slots, matching both alias and IndexInPictureSet.
        /// Returns null when nothing matches or when Size is 0.
        /// </summary>
        public Picture GetPictureByAliasAndIndex(string alias, int index)
        {
            if (Size > 0)
            {
                int pictureIndex = 0;
                do
                {
                    Picture picture = _getPicture(pictureIndex);
                    if (picture.PictureSetAlias == alias && picture.IndexInPictureSet == index)
                    {
                        return picture;
                    }
                    pictureIndex++;
                } while (pictureIndex < Size);
            }

            return null;
        }

        private Picture _getPicture(int index)
        {
            if (index >= 0 && index < Pictures.Length)
                return Pictures[index];
            return null;
        }

        public Picture GetAvailablePicture(int index)
        {
            if (_availableSize < 0)
            {
                UpdatePicturesAvailability();
            }

            // For sets that Content does not report as regular, the index is used directly as an
            // array index and the availability map is bypassed.
            if (!Content.IsSetRegular(Alias))
            {
                return _getPicture(index);
            }

            // For regular sets, the position is mapped to a set index, which is then searched by
            // alias. With the map {0→1, 1→3}, position 1 returns the picture whose
            // IndexInPictureSet is 3.
            if (index >= 0 && index < _availablePictures.Count)
            {
                return GetPictureByAliasAndIndex(Alias, _availablePictures[index]);
            }
            else
            {
                return null;
            }
        }

        public int GetPictureIndexInAvailables(int index)
        {
            // Reverse lookup of the availability map. An unavailable picture also returns 0, which
            // cannot be told apart from the first position.
            if (_availablePictures.ContainsValue(index))
            {
                return _availablePictures.FirstOrDefault(x => x.Value == index).Key;
            }
            else
            {
                return 0;
            }
        }

        public void UpdateStatus()
        {
            // Later checks override earlier ones. Found files give AVAILABLE, otherwise
            // NOT_UNPACKED; a missing archive turns the unfinished states into NOT_DOWNLOADED; an
            // inactive date frame forces OBSOLETE above all. An AVAILABLE set keeps that status
            // even without its archive.
            if (SetType == PictureSetType.REGULAR)
            {
                if (FilesFound)
                {
                    Status = PictureSetStatus.AVAILABLE;
                }

                if (!FilesFound)
                {
                    Status = PictureSetStatus.NOT_UNPACKED;
                }

                if (!isDownloaded && (Status == PictureSetStatus.UNPACKING ||
                                      Status == PictureSetStatus.NOT_UNPACKED ||
                                      Status == PictureSetStatus.NOT_PAID))
                {
                    Status = PictureSetStatus.NOT_DOWNLOADED;
                }

                if (!DateFrame.IsActive)
                {
                    Status = PictureSetStatus.OBSOLETE;
                }

                this.UpdatePurchaseStatus();
            }
            else
            {
                // Non-regular sets are always AVAILABLE, and their cover is not randomized.
                Status = PictureSetStatus.AVAILABLE;
                CoverIndexIsRandomized = false;
            }
        }

        public void UpdatePicturesAvailability()
        {
            _availableSize = 0;
            _availablePictures = new Dictionary<int, int>();

            // Iterates the whole array rather than Size. A picture counts as available when either
            // its play frame or its visibility frame is active.
            foreach (var picture in Pictures)
            {
                if (picture.DateFrame.IsActive || picture.VisibilityDateFrame.IsActive)
                {
                    _availablePictures.Add(_availableSize, picture.IndexInPictureSet);
                    _availableSize++;
                }
            }
        }

        private bool getPurchaseStatus()
        {
            // Only subscription sets can be purchasable, and only while no subscription purchase
            // is active.
            if (!isForSubscription)
            {
                return false;
            }

            if (isForSubscription && SubscriptionItem.IsPurchasedActive)
            {
                return false;
            }

            return true;
        }

        public void UpdatePurchaseStatus()
        {
            _couldBePurchased = getPurchaseStatus();
        }
    }
}
