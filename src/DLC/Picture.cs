/*
 * One picture in a picture set, stored through XML serialization. It carries per-mode status and
 * piece-rotation flags, both keyed by an int mode, plus date frames that decide visibility and
 * free access. File names and paths come from PictureFile.
 */
using System;
using System.Xml.Serialization;

namespace DLC
{
	public class Picture : PictureFile
	{
		public SerializableDictionary<int, PictureStatusState> Status;
        public SerializableDictionary<int, bool> PieceRotation;

		public string Description = string.Empty;
		public DateFrame DateFrame = new DateFrame();
        public DateFrame VisibilityDateFrame = new DateFrame();
        public DateFrame FreeDateFrame = DLC.DateFrame.Expired;

		[XmlAttribute("free")]
		public bool IsStrictlyFree;

		/// <summary>
		/// Leaves Status and PieceRotation null. The rotation accessors create PieceRotation when
		/// needed, while GetStatus and SetStatus expect Status to be set.
		/// </summary>
		public Picture(){}

		public Picture(string alias, int index)
		{
			PictureSetAlias = alias;
			IndexInPictureSet = index;
            ImageFileIndex = index;
            Status = new SerializableDictionary<int, PictureStatusState>();
            PieceRotation = new SerializableDictionary<int, bool>();
		}

		/// <summary>
		/// Lets the image file differ from the picture's position in the set; the two-argument
		/// constructor uses index for both.
		/// </summary>
		public Picture(string alias, int index, int image) : this(alias, index)
		{
			ImageFileIndex = image;
		}


		[XmlIgnore]
		public bool IsFree
		{
			// Free if flagged free in the XML, inside its free date frame, or while a subscription
			// is purchased and active. FreeDateFrame starts out as DateFrame.Expired.
			get  {	return  IsStrictlyFree || FreeDateFrame.IsActive || SubscriptionItem.IsPurchasedActive; }
		}

		[XmlIgnore]
		public PictureSet PictureSet
		{
			get{ return Content.GetPictureSet(PictureSetAlias); }
		}
        [XmlIgnore]
        public bool IsActiveTodayForImageOFTheDay
        {
            get{
                 // An empty start string means the picture is never the image of the day;
                 // otherwise the current date must equal the start exactly.
                 if (!String.IsNullOrEmpty(VisibilityDateFrame.StartDateString))
                 {
                    return System.DateTime.Compare(DateHelper.GetCurrentDateAsDateTime(), VisibilityDateFrame.StartDate) == 0;
                 }
                 return false;
          }
        }

		public PictureStatusState GetStatus(int mode)
		{
			// Modes never set report UNDEFINED instead of throwing.
			return Status.ContainsKey(mode)? Status[mode] : PictureStatusState.UNDEFINED;
		}

		public void SetStatus(int mode, PictureStatusState status)
		{	
			Status[mode] = status;
		}

		public bool GetRotationState(int mode)
		{
            if (PieceRotation == null)
            {
                PieceRotation = new SerializableDictionary<int, bool>();
                return false;
            }
			return PieceRotation.ContainsKey(mode)? PieceRotation[mode] : false;
		}

		public void SetRotationState(int mode, bool isEnabled)
		{
            if (PieceRotation == null)
            {
                PieceRotation = new SerializableDictionary<int, bool>();
            }
			PieceRotation[mode] = isEnabled;
		}

		public override string ToString ()
		{
			return CoverPath;
		}
	}
}
