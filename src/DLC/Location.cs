/*
 * Supplies the root locations that content comes from: a fixed remote server base, the textures
 * folder in streaming assets shipped with the build, and the persistent data path, which is read
 * once and then cached.
 */
using DLC;
using UnityEngine;

namespace DLC
{
    public static class Location
    {
        private static string _localPrefix;

        public static string Server
        {
            get { return "http://puzzles.example/Puzzles"; }
        }

        public static string Prepackaged
        {
            get { return FileUtils.CombinePath(Application.streamingAssetsPath, "Textures"); }
        }

        public static string Local
        {
            get
            {
                if (_localPrefix == null)
                {
                    _localPrefix = Application.persistentDataPath;
                }

                return _localPrefix;
            }
        }
    }
}
