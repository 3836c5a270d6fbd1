using System;
using System.IO;
using System.Xml.Serialization;
using UnityEngine;

namespace Assets.Scripts.Shared
{
    public class ApplicationSettings
    {
        public string Version;

        public ApplicationSettings()
        {
            Version = "0.0.0";
        }
        public ApplicationSettings(string version)
        {
            Version = version;
        }
    }

    /// <summary>
    /// Reads Version.xml from streaming assets once and caches the result for later calls.
    /// </summary>
    public class AppVersionSaver
    {
        private static string versionFileName = "Version.xml";
        private static ApplicationSettings _appSettings;

        public static ApplicationSettings AppSettings
        {
            get
            {
                if (_appSettings == null)
                {
                    _appSettings = getAppSettings();
                }
                return _appSettings;
            }
        }

        private static ApplicationSettings getAppSettings()
        {
            ApplicationSettings _app;
            XmlSerializer _serializer = new XmlSerializer(typeof(ApplicationSettings));

            // Despite the variable name, the file is parsed as XML. File.ReadAllText cannot read
            // streaming assets on platforms where they are packed, such as Android; there, and
            // with the file missing, the empty text fails to deserialize below.
            string path = Application.streamingAssetsPath + "/" + versionFileName;
            string dataAsXml = File.Exists(path) ? File.ReadAllText(path) : string.Empty;
            using (StringReader reader = new StringReader(dataAsXml))
            {

                try
                {
                    // If the XML fails to deserialize, the version falls back to "0.0.0".
                    _app = _serializer.Deserialize(reader) as ApplicationSettings;
                }
                catch (Exception ex)
                {
                    Debug.Log("Error Deserialize ApplicationSettings " + ex.Message);
                    _app = new ApplicationSettings();
                }
            }

            return _app;
        }
    }
}
