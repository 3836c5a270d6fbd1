/*
 * String labels naming the kinds of download task: JSON, cover, archive.
 */
namespace DLC.Downloader
{
    public sealed class DownloaderTaskType
    {
      public static string JSON = "JSON";
      public static string Cover = "COVER";
      public static string SetArchive = "ARCHIVE";
    }
}
