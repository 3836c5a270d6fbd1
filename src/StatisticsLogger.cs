/*
 * Turns game actions into named app events with string parameters and sends every one through
 * FacebookHelper.LogEvent. Most methods build a new dictionary of ToString values; some pass null
 * or an empty dictionary, and TrackGamesCompleted passes its count as the value to sum. The
 * package methods look up the picture set for currentAlias through Content, and the puzzle start
 * and stop event reads the active picture and mode from GameState.
 */
using System.Collections.Generic;
using DLC;


public static class StatisticsLogger
{
	/// <summary>
	/// The member name becomes the logged "reason" text through ToString, so renaming a member
	/// changes the value sent.
	/// </summary>
	public enum PackageEvent{
		DOWNLOAD,
		START_PUZZLE,
		START_BIG_CHILD_MODE,
		PURCHASED,
		BACK
	}

	/// <summary>
	/// LogCurrentPackage, and LogPackageClosed when no name is given, look up the picture set by
	/// this alias.
	/// </summary>
	public static string currentAlias;

	public static void LogPackageClosed(string Name, PackageEvent packageEvent)
	{
		// A null or empty name is replaced by the name of the set for currentAlias.
		if (string.IsNullOrEmpty (Name)) {
			DLC.PictureSet set = Content.GetPictureSet (currentAlias);
			Name = set.Name;
		}

		Dictionary<string, object> parameters = new Dictionary<string, object>();
		parameters.Add("package", Name);
		parameters.Add("reason", packageEvent.ToString());
        TrackFacebookEvent("Close_Package", parameters);
	}

	public static void LogCurrentPackage(bool isUserOpenPackage)
	{
		DLC.PictureSet set = Content.GetPictureSet (currentAlias);

		Dictionary<string, object> parameters = new Dictionary<string, object>();
		parameters.Add("package", set.Name);
		parameters.Add("status", set.Status.ToString());
		parameters.Add("userdriven", isUserOpenPackage.ToString());
		TrackFacebookEvent("Open_Package", parameters);
	}

    public static void TrackGamesCompleted(int count)
    {
        // The count goes out as the value to sum, and a count of 0 sends a plain event.
        TrackFacebookEvent("Puzzle_finished_before_subscription", null, count);
    }

    public static void TrackPuzzlesGalleryButtonPressed()
    {
        TrackFacebookEvent("Puzzles_gallery_button_clicked", null);
    }

    public static void TrackSubscriptionTime(string time)
	{
		Dictionary<string, object> parameters = new Dictionary<string, object>();
		parameters.Add("time", time);
		TrackFacebookEvent ("Time_Before_Subscription", parameters);
	}

	public static void TrackPackageGameStarted(string packageCode)
	{
		Dictionary<string, object> parameters = new Dictionary<string, object>();
		parameters.Add("package_name", packageCode);
		TrackFacebookEvent ("Packages_Started", parameters);
	}

	public static void LogStartInFlurry(bool isGameOver)
	{
        // The picture is chosen from the active set by the index GameState holds.
        DLC.Picture p = Content.GetActivePictureSet().GetAvailablePicture(GameState.GetIndex());

        Dictionary<string, object> Params = new Dictionary<string, object>();
        Params.Add("package", p.PictureSetAlias);
        Params.Add("image", p.IndexInPictureSet.ToString());
        Params.Add("difficulty", GameState.Mode.ToString());

		string evt = string.Empty;
		// Only the stop event carries the saved completion state; both events share the other
		// parameters.
		if(isGameOver){
			Params.Add("assembled", SaveGameManager.state.completed.ToString());
			evt = "Stop_Puzzle";
		}else
		{
			evt = "Start_Puzzle";
		}
		TrackFacebookEvent(evt, Params);
	}


	public static void TrackFavoritePackageToFlurry(string PackageName, bool isPackageFavorite)
    {
        Dictionary<string, object> Params = new Dictionary<string, object>();
        Params.Add("package", PackageName);
        Params.Add("favorite", isPackageFavorite.ToString());
        TrackFacebookEvent("Favorite_Packages", Params);
    }

    public static void TrackFilterButtonClick(PackageStateChanger.FILTERS_STATE mode, bool state)
    {
        Dictionary<string, object> Params = new Dictionary<string, object>();
        Params.Add("filter_state", state.ToString());
        // The filter mode's name is part of the event name, so each mode is logged as its own
        // event.
        TrackFacebookEvent("Update_filter_" + mode.ToString() + "_state", Params);
    }

    public static void TrackRateUsButtonClick()
    {
        Dictionary<string, object> Params = new Dictionary<string, object>();
		// An empty dictionary is treated like null by FacebookHelper.LogEvent, so this sends a
		// plain event.
		TrackFacebookEvent("Click_to_Rate_us_button", Params);

	}

    public static void TrackShareButtonToFlurry(string shareType)
    {
        Dictionary<string, object> Params = new Dictionary<string, object>();
        Params.Add("shareType", shareType);
        TrackFacebookEvent("Sharing_button_clicked", Params);
    }

    public static void TrackHintClick(string typeHint)
    {
        Dictionary<string, object> Params = new Dictionary<string, object>();
        Params.Add("typeHint", typeHint);
        TrackFacebookEvent("Hint_button_clicked", Params);
    }

    public static void TrackNextPuzzleClick()
    {
        Dictionary<string, object> Params = new Dictionary<string, object>();
        TrackFacebookEvent("Next_puzzle_clicked", Params);
    }

    public static void TrackSelectBackground(string nameBackground)
    {
        Dictionary<string, object> Params = new Dictionary<string, object>();
        Params.Add("nameBackground", nameBackground);
        TrackFacebookEvent("Selected_background", Params);
    }

    public static void TrackTimeBeforeFirstPurchase(string timeInGame)
    {
        Dictionary<string, object> Params = new Dictionary<string, object>();
        Params.Add("in_game_time", timeInGame);
        TrackFacebookEvent("In_game_time_before_first_purchase", Params);
    }

    public static void TrackPurchase(string purchasableItemId)
    {
        Dictionary<string, object> Params = new Dictionary<string, object>();
        Params.Add("Purchase", purchasableItemId);

        TrackFacebookEvent("In_app_purchase", Params);
    }


	/// <summary>
	/// The time is the number of seconds counted by GameTime for the finished puzzle.
	/// </summary>
	public static void TrackPuzzleFinished(string puzzleName, int difficult, int time)
	{
		Dictionary<string, object> Params = new Dictionary<string, object>();
		Params.Add("picture_name", puzzleName);
		Params.Add("difficult", difficult.ToString());
		Params.Add("time", time.ToString());

		TrackFacebookEvent("Puzzle_finished", Params);
	}

	public static void TrackSecondAppRunning()
	{
		TrackFacebookEvent("Second_running", null);
	}

	public static void TrackThirdAppRunning()
	{
		TrackFacebookEvent("Third_running", null);
	}

	/// <summary>
	/// Called by PurchaseIn48Hours when its window closes, which it reports once.
	/// </summary>
	public static void Track48HoursEnd(bool wasPurchase)
	{
		Dictionary<string, object> Params = new Dictionary<string, object>();
		Params.Add("was_purchase", wasPurchase.ToString());

		TrackFacebookEvent("Purchase_for_first48_hours", Params);

	}

    /// <summary>
    /// Sum defaults to 0, so only callers that pass a value, here TrackGamesCompleted, send one.
    /// </summary>
    private static void TrackFacebookEvent(string Event, Dictionary<string, object> dictionary, float Sum = 0)
    {
        FacebookHelper.LogEvent(Event, dictionary, Sum);
    }


}
