/*
 * Describes a store banner: its image, link, text layout and colour, the trading item it sells and
 * the item IDs it intercepts. It is read from JSON or XML, and items and subscription state are
 * resolved through Content and SubscriptionItem when read. Update merges only a higher Version and
 * leaves BannerID and PackageAlias untouched.
 */
using UnityEngine;
using System.Collections.Generic;
using SimpleJSON;


namespace DLC
{
	public class StoreBanner
	{
		public int Version = 0;

		public bool isForSubscription = false;

		public string PackageAlias = string.Empty;
		public string BannerID = string.Empty;
		public string ItemID = string.Empty;
		public string ImageURL = string.Empty;
		public string SubscriptionItemId = string.Empty;

		public string OpenUrl = string.Empty;
		public Vector2 Size = new Vector2(0, 0);
		public bool ShowText = false;
		public Vector2 TextPosition = new Vector2(0, 0);
		public Color32 TextColor = Color.clear;
		public Vector2 TextFieldSize = new Vector2(0, 0);
		public int FontSize = 0;

		[System.Xml.Serialization.XmlArray("Intercepts")]
		[System.Xml.Serialization.XmlArrayItem("Item")]
		public string[] InterceptsIDs = new string[0];

		public StoreBanner()
		{
		}

		public StoreBanner(JSONNode node)
		{
			SubscriptionItemId = (string)node["subscription_item_id"];

			Version = node["version"].AsInt;
			isForSubscription = node["subscription"].AsBool;

			BannerID = (string)node["banner_id"];
			ItemID = (string)node["item_id"];
			ImageURL = (string)node["image_url"];
			OpenUrl = (string)node["open_url"];

			Size = new Vector2(node["width"].AsInt, node["height"].AsInt);
			ShowText = node["show_text"].AsBool;
			TextPosition = new Vector2(node["text_position"]["left"].AsInt, node["text_position"]["bottom"].AsInt);
			// The four colour components are read as floats in Unity's 0..1 range and converted to
			// a Color32 on assignment; for example, 1.0 becomes 255.
			TextColor = new Color(node["color"][0].AsFloat, node["color"][1].AsFloat, node["color"][2].AsFloat, node["color"][3].AsFloat);
			TextFieldSize = new Vector2(node["text_size"]["width"].AsInt, node["text_size"]["height"].AsInt);
			FontSize = node["text_size"]["font"].AsInt;

			JSONArray interceptsArray = node["intercepts"] as JSONArray;

			// Without an "intercepts" array the banner keeps its empty default list.
			if(interceptsArray != null)
			{
				InterceptsIDs = new string[interceptsArray.Count];
				int id = 0;
				foreach(JSONNode interceptItem in interceptsArray)
				{
					InterceptsIDs[id++] = (string)interceptItem;
				}
			}
        }

		[System.Xml.Serialization.XmlIgnore]
		public List<TradingItem> Intercepts
		{
			get
			{
				var result = new List<TradingItem>();
				foreach(string id in this.InterceptsIDs)
				{
					// An unknown ID adds a null entry, so the list length always equals
					// InterceptsIDs.Length.
					result.Add(Content.GetTradingItemByItemID(id));
				}

				return result;
			}
		}

		/// <summary>
		/// Compares the item objects looked up by ID; an ID with no item is not intercepted.
		/// </summary>
		public bool CanIntercept(string id)
		{
			TradingItem item = Content.GetTradingItemByItemID(id);
			return item != null && this.Intercepts.Contains(item);
		}

		[System.Xml.Serialization.XmlIgnore]
		public string FullImageURL
		{
			get
			{
				return URLManager.AddPrefix(this.ImageURL);
			}
		}

		[System.Xml.Serialization.XmlIgnore]
		public bool isBannerPurchased
        {
			get
			{
                // Reflects only the global subscription state and ignores this banner's own item
                // IDs.
                return SubscriptionItem.IsPurchasedActive;
            }
        }

        [System.Xml.Serialization.XmlIgnore]
		public TradingItem TradingItem
		{
			get
			{
				return Content.GetTradingItemByItemID(this.ItemID);
			}
		}

		[System.Xml.Serialization.XmlIgnore]
		public string Text
		{
			get
			{
				// When ShowText is set, ItemID must resolve to a trading item, because its
				// localized cost is read directly.
				return ShowText ? this.TradingItem.LocalizedCost : string.Empty;
			}
		}

		public void Update(StoreBanner banner)
		{

			if (Version < banner.Version)
			{
				SubscriptionItemId = banner.SubscriptionItemId;
				ItemID = banner.ItemID;
				isForSubscription = banner.isForSubscription;
				ImageURL = banner.ImageURL;
				OpenUrl = banner.OpenUrl;
				Size = banner.Size;
				ShowText = banner.ShowText;
				TextPosition = banner.TextPosition;
				TextColor = banner.TextColor;
				TextFieldSize = banner.TextFieldSize;
				FontSize = banner.FontSize;
				InterceptsIDs = banner.InterceptsIDs;
				Version = banner.Version;
			}
		}
	}
}
