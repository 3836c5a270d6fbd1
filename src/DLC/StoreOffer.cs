/*
 * Describes a store offer: its type, the trading item and package it refers to, and its text and
 * button labels. It is read from JSON or XML, and items and sets are resolved through Content when
 * read. Update merges only a higher Version and keeps Alias.
 */
using UnityEngine;
using SimpleJSON;

namespace DLC
{
	public class StoreOffer
	{
		public int Version = 0;
		public StoreOfferType Type;
		public string Alias = string.Empty;
		public string ItemID = string.Empty;
		public string Text = string.Empty;
		public string Button = string.Empty;
		public string PackageID = string.Empty;

		public StoreOffer()
		{
		}

		public StoreOffer(JSONNode node)
		{
			this.Alias = (string)node["offer_id"];
			this.Version = node["version"].AsInt;
			// Enum.Parse throws when "type" is missing or does not name a StoreOfferType member,
			// and the comparison is case-sensitive.
			this.Type = (StoreOfferType)System.Enum.Parse(typeof(StoreOfferType), (string)node["type"]);
			this.ItemID = (string)node["item_id"];
			this.PackageID = (string)node["package_id"];
			this.Text = (string)node["text"];
			this.Button = (string)node["button"];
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
		public PictureSet PictureSet
		{
			get
			{
				// A picture set is resolved only for this one offer type; every other type yields
				// null even when PackageID is set.
				return Type == StoreOfferType.UNLOCK_ACTIVE_PICTURE_VUNGLE ? Content.GetPictureSet(this.PackageID) : null;
			}
		}


		public void Update(StoreOffer offer)
		{
			if (Version < offer.Version)
			{
				Type = offer.Type;
				ItemID = offer.ItemID;
				PackageID = offer.PackageID;
				Text = offer.Text;
				Button = offer.Button;
				Version = offer.Version;
			}
		}
	}
}
