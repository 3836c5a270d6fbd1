/*
 * Picture-set, store-offer, section-content and set-status enums, plus an event struct carrying a
 * set's alias, status, float value and downloader task type.
 */
namespace DLC
{
    public enum PictureSetType
    {
        REGULAR,
        STARTED,
        COMPLETED,
        MY_IMAGES
    }
    public enum StoreOfferType
	{
        UNKNOWN,
		PURCHASE,
		UNLOCK_ACTIVE_PICTURE_VUNGLE
	}

    public enum StoreSectionContentType
    {
        SET,
        BANNER = 2,
        BANNERS_SET,
        /// <summary>
        /// PICTURE_SET, PACKAGE and PACK_OF_PICTURES all equal SET's 0, and no member has the value
        /// 1.
        /// </summary>
        PICTURE_SET = SET,
        PACKAGE = SET,
        PACK_OF_PICTURES = SET,
        UNDEFINED = -1
    }
	public enum PictureSetStatus
	{
		UNKNOWN,
		AVAILABLE,
		UNPACKING,
		NOT_UNPACKED,
		DOWNLOADING,
		NOT_DOWNLOADED,
        NOT_PAID,
        OBSOLETE,
        DISABLED
	}
	
	public struct ContentLoaderEvent
	{
		public string Alias;
		public PictureSetStatus Status;
		public float Value;
        public Downloader.DownloaderTaskType Type;
	}
}
