/*
 * Describes a store bundle: the trading item that sells it, plus the list of item IDs it contains.
 * It is read from JSON or XML, and the IDs are resolved to trading items through Content on each
 * read. Update merges only a higher Version.
 */
using UnityEngine;
using System.Xml.Serialization;
using System.Collections.Generic;
using SimpleJSON;

namespace DLC
{
    public class StoreBundle
    {
        public int Version = 0;
        public string BundleID = string.Empty;
        public string TradingItemID = string.Empty;
        public bool SuppressAutoload = false;

        [XmlArray("Items")]
        [XmlArrayItem("Item")]
        public string[] ItemsID;

        public StoreBundle()
        {
        }

        public StoreBundle(JSONNode node)
        {
            Version = node["version"].AsInt;
            BundleID = (string)node["bundle_id"];
            SuppressAutoload = node["suppress_autoload"].AsBool;
            TradingItemID = (string)node["item_id"];

            // The node must contain an "items" array, because its Count is read without a null
            // check.
            JSONArray itemsArray = node["items"] as JSONArray;

            ItemsID = new string[itemsArray.Count];
            int j = 0;
            foreach (JSONNode item in itemsArray)
            {
                ItemsID[j++] = (string)item;
            }
        }

        [XmlIgnore]
        public TradingItem TradingItem
        {
            get
            {
                return Content.GetTradingItemByItemID(this.TradingItemID);
            }
        }

        [XmlIgnore]
        public List<TradingItem> TradingItems
        {
            get
            {
                var result = new List<TradingItem>();
                foreach(string id in this.ItemsID)
                {
                    // Unknown IDs add null entries, keeping positions aligned with ItemsID.
                    result.Add(Content.GetTradingItemByItemID(id));
                }

                return result;
            }
        }

        public void Update(StoreBundle bundle)
        {
            if (Version < bundle.Version)
            {
                // ItemsID becomes the same array instance as in the newer bundle.
                BundleID = bundle.BundleID;
                SuppressAutoload = bundle.SuppressAutoload;
                TradingItemID = bundle.TradingItemID;
                ItemsID = bundle.ItemsID;
                Version = bundle.Version;
            }
        }
    }
}
