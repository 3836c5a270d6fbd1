/*
 * Holds one network entry's name, version, weight, placement id and display flag read from JSON.
 * Its fields are replaced by another instance's values only when that instance carries a higher
 * Version.
 */
using System;
using System.Xml.Serialization;

namespace DLC
{
    public class NetworkInfo
    {
        public string NetworkName = string.Empty;
        public int Version = 0;
        public int weight = 100;
        public string PlacementId = string.Empty;
        public bool needDisplay = false;

        public NetworkInfo() { }

        public NetworkInfo(SimpleJSON.JSONNode node)
        {
            NetworkName = (string)node["network_name"];
            Version = node["version"].AsInt;
            weight = node["weight"].AsInt;
            PlacementId = (string)node["placement_id"];
            needDisplay = node["display"].AsBool;
        }

        /// <summary>
        /// An equal or lower version changes nothing. With current version 3, incoming 3 keeps
        /// every field, while incoming 4 replaces all of them, NetworkName included.
        /// </summary>
        public void Update(NetworkInfo networkInfo)
        {
            if (Version < networkInfo.Version)
            {
                NetworkName = networkInfo.NetworkName;
                Version = networkInfo.Version;
                weight = networkInfo.weight;
                PlacementId = networkInfo.PlacementId;
                needDisplay = networkInfo.needDisplay;
            }
        }
    }
}
