/*
 * Describes a store section: its name, image, sort priority and the IDs of the content it shows,
 * read from JSON or XML. Banners and PictureSets resolve those IDs through Content, depending on
 * ContentType. CompareTo orders sections for display, and Update merges only a higher Version.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using SimpleJSON;

namespace DLC
{
	public class StoreSection : IComparable
	{
		public int Version = 0;
		public string SectionID = string.Empty;
		public string Name = string.Empty;
		public string ImageURL = string.Empty;
		public int OrderPriority = 0;
		public bool HideToggle = false;

		[System.Xml.Serialization.XmlAttribute]
		public bool BonusSection = false;

		[System.Xml.Serialization.XmlAttribute]
		public bool AlwaysShowInFilter = false;

		public StoreSectionContentType ContentType;

		[System.Xml.Serialization.XmlElement("Content")]
		public string[] ContentIDs;

		public StoreSection()
		{
		}

		public StoreSection(JSONNode node)
		{
			BonusSection = node["section_bonus"].AsBool;
			Version = node["version"].AsInt;
			SectionID = (string)node["section_id"];
			Name = (string)node["name"];
			ImageURL = (string)node["image_url"];
			HideToggle = node["hide_toggle"].AsBool;
			OrderPriority = node["order"].AsInt;
			AlwaysShowInFilter = node["ignore_filters"].AsBool;
			// Throws when "content_type" does not name a StoreSectionContentType member.
			ContentType = (StoreSectionContentType)System.Enum.Parse(typeof(StoreSectionContentType), (string)node["content_type"]);

			// The node must contain an "items" array, because Count is read without a null check.
			JSONArray itemsArray = node["items"] as JSONArray;
			ContentIDs = new string[itemsArray.Count];
			int j = 0;
			foreach(JSONNode item in itemsArray)
			{
				ContentIDs[j++] = (string)item;
			}
		}

		[System.Xml.Serialization.XmlIgnore]
		public string ComparableName
		{
			get
			{
				return string.IsNullOrEmpty(Name) ? string.Empty : Name;
			}
		}

		[System.Xml.Serialization.XmlIgnore]
		public List<StoreBanner> Banners
		{
			get
			{
				var result = new List<StoreBanner>();
				if (ContentType == StoreSectionContentType.BANNER || ContentType == StoreSectionContentType.BANNERS_SET) {
					foreach(string id in ContentIDs){
						StoreBanner banner = Content.GetBanner(id);
						if(banner != null) {
							// Subscription banners are dropped once a subscription is active.
							// Unknown banner IDs are skipped.
							if( !banner.isForSubscription || (banner.isForSubscription && !SubscriptionItem.IsPurchasedActive) ) {
								result.Add(banner);
							}
						}
					}
				}
				return result;
			}
		}

		[System.Xml.Serialization.XmlIgnore]
		public bool needCreateSection {
			get {
				// Rebuilds the whole banner list on every read, so its answer follows the current
				// subscription state.
				return Banners.Count > 0;
			}
		}
		
		[System.Xml.Serialization.XmlIgnore]
		public List<PictureSet> PictureSets
		{
			get
			{
				var result = new List<PictureSet>();
				if (ContentType == StoreSectionContentType.PACKAGE)
				{
					foreach (string alias in ContentIDs)
					{
						// Unlike Banners, unknown aliases are not filtered out and add null
						// entries.
						result.Add(Content.GetPictureSet(alias));
					}
				}
				return result;
			}
		}

		[System.Xml.Serialization.XmlIgnore]
		public string SectionUIObjectName
		{
			get
			{
				return "StoreSection " + SectionID;
			}
		}

		[System.Xml.Serialization.XmlIgnore]
		public string FullImageURL
		{
			get
			{
				return URLManager.AddPrefix(this.ImageURL);
			}
		}

		// IComparable
		public int CompareTo(object obj)
		{
			if (obj == null) return 1;

			StoreSection otherSection = obj as StoreSection;
			if (otherSection != null)
			{
				int result = this.OrderPriority.CompareTo(otherSection.OrderPriority);
				// Result is negated so that a higher OrderPriority sorts first; for example,
				// priority 5 comes before 2. Equal priorities fall back to ascending,
				// culture-sensitive name order, where a null name compares as empty.
				return result == 0 ? this.ComparableName.CompareTo(otherSection.ComparableName) : -result;
			}
			else
				throw new ArgumentException("Object is not a Section");
		}

		public void Update(StoreSection section)
		{
			// Unlike the other Update methods here, SectionID is copied as well, and ContentIDs
			// becomes the newer section's array instance.
			if (Version < section.Version)
			{
				BonusSection = section.BonusSection;
				SectionID = section.SectionID;
				Name = section.Name;
				ImageURL = section.ImageURL;
				HideToggle = section.HideToggle;
				AlwaysShowInFilter = section.AlwaysShowInFilter;
				OrderPriority = section.OrderPriority;
				ContentType = section.ContentType;
				ContentIDs = section.ContentIDs;
				Version = section.Version;
			}
		}
	}
}
