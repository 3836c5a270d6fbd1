using UnityEngine;

/// <summary>
/// Holds banner refresh and request limits as constants; declares no methods.
/// </summary>
public class IADs : MonoBehaviour {
	/// <summary>
	/// Interval to refresh banner this is in seconds and default value is 30secs
	/// </summary>
	private const int BANNER_REFRESH_INTERVAL = 30;

	/// <summary>
	/// Do not set the MAX request count more than 10.
	/// </summary>
	private const int MAX_REQUEST_COUNT = 10;
}
