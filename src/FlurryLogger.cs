/*
 * Builds Flurry analytics events with string parameters for package closes, package opens, and
 * puzzle starts and stops. The package comes either from currentAlias or from the active picture
 * set and GameState.
 */
using UnityEngine;
using System.Collections.Generic;
using DLC;

public static class FlurryLogger
{

    public enum PackageEvent
    {
        DOWNLOAD,
        START_PUZZLE,
        PURCHASED,
		BACK
    }

    /// <summary>
    /// Alias of the package in view; the logging methods look the package up by it.
    /// </summary>
    public static string currentAlias;

    public static void LogPackageEventInFlurry(string Name, FlurryLogger.PackageEvent packageEvent)
    {
        // A null or empty name falls back to the name of the package found by currentAlias.
        if (string.IsNullOrEmpty(Name))
        {
            PictureSet package = Content.GetPictureSet(currentAlias);
            Name = package.Name;
        }

        Dictionary<string, string> statsAdded = new Dictionary<string, string>();
        statsAdded.Add("package", Name);
        statsAdded.Add("reason", packageEvent.ToString());

        // Every PackageEvent, including PURCHASED and DOWNLOAD, is logged under the one event name
        // Close_Package, with the enum value as the reason.
        FlurryReporter.Instance.LogEvent("Close_Package", statsAdded);
    }

    public static void LogCurrentPackageInFlurry(bool isUserOpenPackage)
    {
        PictureSet package = Content.GetPictureSet(currentAlias);

        Dictionary<string, string> statsAdded = new Dictionary<string, string>();

        statsAdded.Add("package", package.Name);
        statsAdded.Add("status", package.Status.ToString());
        statsAdded.Add("userdriven", isUserOpenPackage.ToString());

        FlurryReporter.Instance.LogEvent("Open_Package", statsAdded);
    }

    public static void LogStartInFlurry(bool isGameOver)
    {
        Picture picture = Content.GetActivePictureSet().GetAvailablePicture(GameState.GetIndex());
        Dictionary<string, string> statsAdded = new Dictionary<string, string>();
        statsAdded.Add("package", picture.PictureSetAlias);
        statsAdded.Add("image", picture.IndexInPictureSet.ToString());
        statsAdded.Add("difficulty", GameState.Mode.ToString());

        string eventName = string.Empty;

        if (isGameOver)
        {
            // Only the stop event carries whether the puzzle was assembled, read from the saved
            // state.
            statsAdded.Add("assembled", SaveGameManager.state.completed.ToString());
            eventName = "Stop_Puzzle";
        }
        else
        {
            eventName = "Start_Puzzle";
        }

        FlurryReporter.Instance.LogEvent(eventName, statsAdded);
    }

}
