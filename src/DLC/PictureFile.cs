/*
 * Locates a picture's image files from its set alias and image index. Index, Image and Package are
 * the XML element names used when it is serialized.
 */
using System;
using System.Xml.Serialization;

namespace DLC
{
	public class PictureFile
	{
		[XmlElement("Index")]
		public int IndexInPictureSet;

		[XmlElement("Image")]
		public int ImageFileIndex;

		[XmlElement("Package")]
		public string PictureSetAlias = string.Empty;

		public PictureFile(){}

		public PictureFile(string alias, int index, int image)
		{
			PictureSetAlias = alias;
			IndexInPictureSet = index;
			ImageFileIndex = image;
		}


		[XmlIgnore]
		public string Filename
		{
			// Image indexes are zero-based while file names are one-based, so alias "sea" with
			// ImageFileIndex 0 gives "sea_1.jpg".
			get { return PictureSetAlias + "_" + (ImageFileIndex + 1) + ".jpg"; }
		}

		[XmlIgnore]
		public string ExternalCoverPath
		{ 
			get { return FileUtils.CombinePath(Location.Server, PictureSetAlias, "Covers", Filename); }
		}

		[XmlIgnore]
		public string CoverPath
		{
			get { return FileUtils.CombinePath(URLManager.PicturesRoot, PictureSetAlias, "Covers", Filename);}
		}

		[XmlIgnore]
		public string SpritePath
		{
			// Sprite and texture resolve to the same file; covers sit in a Covers subfolder under
			// the set.
			get { return FileUtils.CombinePath(URLManager.PicturesRoot, PictureSetAlias, Filename);}
		}

		[XmlIgnore]
		public string TexturePath
		{
			get { return FileUtils.CombinePath(URLManager.PicturesRoot, PictureSetAlias, Filename);}
		}
	}
}
