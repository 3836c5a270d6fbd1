/*
 * Holds an inclusive date range whose unset ends stay at DateTime.MinValue and MaxValue, meaning
 * open on that side. Dates reach XML and come from JSON only through StartDateString and
 * EndDateString, which format as yyyy/MM/dd, give an empty string for an open end and ignore empty
 * input.
 */
using System;
using System.Xml.Serialization;
using DLC.Marshalling;
using SimpleJSON;

namespace DLC
{
    public class DateFrame
    {
        [XmlIgnore]
        public DateTime StartDate = DateTime.MinValue;
        [XmlIgnore]
        public DateTime EndDate = DateTime.MaxValue;

        public DateFrame()
        {
            StartDateString = string.Empty;
            EndDateString = string.Empty;
            StartDate = DateTime.MinValue;
            EndDate = DateTime.MaxValue;
        }

        /// <summary>
        /// The strings keep only the date part, so any time of day given here is lost once the
        /// frame is saved or copied with Update.
        /// </summary>
        public DateFrame(DateTime start, DateTime end)
        {
            StartDate = start;
            EndDate = end;
        }

        public DateFrame(JSONNode node)
        {
            // An empty value leaves that end at its open default.
            StartDateString = (string)node["start_date"];
            EndDateString = (string)node["end_date"];
        }

        public static DateFrame Expired
        {
            // A frame that ended a year before DateTime.Now, so IsActive is false.
            get { return new DateFrame(DateTime.Now.AddYears(-1), DateTime.Now.AddYears(-1)); }
        }

        [XmlIgnore]
        public bool IsActive
        {
            get
            {
                DateTime now = DateHelper.GetCurrentDateAsDateTime();
                // Both bounds are inclusive: a moment equal to EndDate is still active, and only a
                // later one is not.
                return now.CompareTo(StartDate) >= 0 && !(now.CompareTo(EndDate) > 0);
            }
        }

        [XmlElement("StartDateString")]
        public string StartDateString
        {
            get { return StartDate.Equals(DateTime.MinValue) ? string.Empty : StartDate.ToString("yyyy/MM/dd"); }
            set
            {
                if (!string.IsNullOrEmpty(value))
                {
                    StartDate = DateHelper.ParseStringToDate(value);
                }
            }
        }

        [XmlElement("EndDateString")]
        public string EndDateString
        {
            get { return EndDate.Equals(DateTime.MaxValue) ? string.Empty : EndDate.ToString("yyyy/MM/dd"); }
            set
            {
                if (!string.IsNullOrEmpty(value))
                {
                    EndDate = DateHelper.ParseStringToDate(value);
                }
            }
        }

        /// <summary>
        /// Copies through the strings, so an open end in dateFrame leaves this frame's end
        /// unchanged rather than reopening it.
        /// </summary>
        public void Update(DateFrame dateFrame)
        {
            StartDateString = dateFrame.StartDateString;
            EndDateString = dateFrame.EndDateString;
        }
    }
}
