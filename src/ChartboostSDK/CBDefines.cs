namespace ChartboostSDK {
	/// <summary>
	/// The different level types you can track.
	/// </summary>
	public enum CBLevelType {
		/// <summary>
		/// Numbering starts at 1 and values are explicit, so they must stay as they are when
		/// entries are added.
		/// </summary>
		HIGHEST_LEVEL_REACHED = 1, 
		CURRENT_AREA = 2, 
		CHARACTER_LEVEL = 3, 
		OTHER_SEQUENTIAL = 4, 
		OTHER_NONSEQUENTIAL = 5
	};

	public enum CBClickError
	{
		UriInvalid = 0,
		UriUnrecognized = 1,
		AgeGateFailure = 2,
		Internal = 3
	};

	public enum CBStatusBarBehavior
	{
		Ignore = 0,
		RespectButtons = 1,
		Respect = 2
	};
}
