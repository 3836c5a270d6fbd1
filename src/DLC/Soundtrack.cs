/*
 * Holds one soundtrack's id, download URL, file name and length. It is filled from JSON, and
 * Update copies all four fields with no version check.
 */
using UnityEngine;
using SimpleJSON;

namespace DLC {
	public class Soundtrack {
		public string TrackId = string.Empty;
		public string TrackUrl = string.Empty;
		public string FileName = string.Empty;
		public int TrackLength;

	    public Soundtrack()
	    {
	    }

        public Soundtrack(JSONNode node)
		{
			FileName = (string)node["filename"];
			TrackId = (string)node["track_id"];
			TrackUrl = (string)node["url_location"];
			TrackLength = node["filelength"].AsInt;
		}

		public void Update(Soundtrack Track) {
			FileName = Track.FileName;
			TrackId = Track.TrackId;
			TrackLength = Track.TrackLength;
			TrackUrl = Track.TrackUrl;
		}

	}
}
