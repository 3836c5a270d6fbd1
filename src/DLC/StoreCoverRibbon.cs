/*
 * Holds a ribbon image, position and colour for store covers; PictureSet finds it by RibbonID
 * through Content. Update takes the image, position and colour only from a higher Version and
 * keeps the existing RibbonID.
 */
using UnityEngine;
using SimpleJSON;

namespace DLC
{
	public class StoreCoverRibbon
	{
		public int Version = 0;
		public string RibbonID = string.Empty;
		public string ImageURL = string.Empty;
		public Vector2 Position = new Vector2(0, 0);
		public Color32 RibbonColor = Color.white;

        public StoreCoverRibbon()
		{
		}

        public StoreCoverRibbon(JSONNode node)
		{
			Version = node["version"].AsInt;
			RibbonID = (string)node["ribbon_id"];
			ImageURL = (string)node["image_url"];
			Position = new Vector2(node["position"]["left"].AsInt, node["position"]["bottom"].AsInt);
			// Colour components are floats in 0..1, converted to Color32 on assignment.
			RibbonColor = new Color(node["color"][0].AsFloat, node["color"][1].AsFloat, node["color"][2].AsFloat, node["color"][3].AsFloat);
		}

		[System.Xml.Serialization.XmlIgnore]
		public string FullImageURL
		{
			get
			{
				return URLManager.AddPrefix(this.ImageURL);
			}
		}

		public void Update(StoreCoverRibbon ribbon)
		{
			if (Version < ribbon.Version)
			{
				ImageURL = ribbon.ImageURL;
				Position = ribbon.Position;
				RibbonColor = ribbon.RibbonColor;
				Version = ribbon.Version;
			}
		}
	}
}
