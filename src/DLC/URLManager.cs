/*
 * Builds the paths and addresses used to fetch and store content by joining the roots from
 * Location with fixed folder and file names. The content list has a remote address on the server
 * and a local copy under the persistent data path, and both use the same JSON file name.
 */
using DLC;
using UnityEngine;

namespace DLC
{
    public class URLManager
    {
        private static string _platformJSONName
        {
            get
            {
                string packagesJson = "packages.your.puzzles.droid.v16.json";

                return packagesJson;
            }
        }

        public static string StartingSetsConfigPath
        {
            get { return "PictureSets/prepacked.sets"; }
        }

        public static string GenericPicturesRoot
        {
            get { return FileUtils.CombinePath("Textures", "Packages"); }
        }

        public static string GenericArchivesRoot
        {
            // This is the same relative folder as GenericPicturesRoot, so pictures and archives
            // share one directory.
            get { return FileUtils.CombinePath("Textures", "Packages"); }
        }

        public static string PicturesRoot
        {
            get { return FileUtils.CombinePath(Location.Local, GenericPicturesRoot); }
        }

        public static string ArchivesRoot
        {
            get { return FileUtils.CombinePath(Location.Local, GenericArchivesRoot); }
        }

        public static string ExternalContentListURL
        {
            get { return FileUtils.CombinePath(Location.Server, _platformJSONName); }
        }

        public static string LocalContentListURL
        {
            get { return FileUtils.CombinePath(Location.Local, "Textures", _platformJSONName); }
        }

        public static string AddPrefix(string path)
        {
            return FileUtils.CombinePath(Location.Server, path);
        }

        public static string GetPrepackagedPicturePath(Picture picture, bool isCover, bool isDestination)
        {
            // Uses the persistent data path as the root when isDestination is true and streaming
            // assets otherwise. It then adds Textures, Packages, the set alias, Covers when
            // isCover is true, and the file name.
            return FileUtils.CombinePath(isDestination ? Application.persistentDataPath : Application.streamingAssetsPath, "Textures", "Packages", picture.PictureSetAlias, isCover ? "Covers" : string.Empty, picture.Filename);
        }
        
        public static string GetPathSound(string urlLocation, string name)
        {
            // Joins the location and name under the server root, like AddPrefix with one extra
            // segment.
            return FileUtils.CombinePath(Location.Server, urlLocation, name);
        }
    }
}
