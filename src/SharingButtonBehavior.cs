/*
 * Shares the active puzzle picture's file by email or MMS, using subject and message texts chosen
 * per build version by SetupPuzzlesText. The texts are static, so they stay empty until that
 * method runs. A version not listed in the switch leaves them unchanged. On Start the MMS button's
 * object is destroyed when the flag is set or no GSM module is found.
 */
using UnityEngine;
using DLC;

/// <summary>
/// Sharing button behavior.
/// </summary>
public class SharingButtonBehavior : MonoBehaviour
{
	private static string EmailMessage = string.Empty;
	private static string EmailSubject = string.Empty;
	private static string MMSMessage = string.Empty;
	
	/// <summary>
	/// Read only in Start, so setting it after this button has started has no effect on it.
	/// </summary>
	public static bool NeedDestroyMMSButton = false;

	[SerializeField] private UIButton MMMButton;

	void Start()
	{
		// The build version's flag removes the MMS button; without a GSM module it goes too.
		if(NeedDestroyMMSButton || !MMSSender.isGsmModuleExists())
		{
			// The button reference is optional; without one nothing is destroyed.
			if(MMMButton != null)
			{
				Destroy(MMMButton.gameObject);
			}
		}
	}
	public void OnEmailButtonClick()
	{
		EmailSender.SharedEmail(EmailSubject, EmailMessage, GetActiveImageFilePath());
	}

	public void OnMMMSButtonClick()
	{
		MMSSender.SendMMS(MMSMessage, GetActiveImageFilePath());
	}

	private string GetActiveImageFilePath()
	{
		// Looks up the picture for the current game index in the active picture set and returns
		// its texture path, which both senders attach.
		Picture pic = Content.GetActivePictureSet().GetAvailablePicture(GameState.GetIndex());
		string path = pic.TexturePath;
		return path;
	}

	public static void SetupPuzzlesText(FeatureManager.AVAILABLE_VERSIONS version)
	{
		// Each listed version overwrites all three texts together, so they always come from one
		// version.
		switch(version)
		{
			case FeatureManager.AVAILABLE_VERSIONS.YOUR_JIGSAW_PUZZLES_IOS:
			EmailSubject = "Your Jigsaw Puzzle";
			EmailMessage = "Hey! I have just solved a puzzle in \"Your Jigsaw Puzzle\"! You can also solve awesome puzzles from rich collection and share your achievements with friends! Download the app from the App Store now!";
			MMSMessage = "I have just done this picture in the game \"Your Jigsaw Puzzle\"!";
			break;
			
			case FeatureManager.AVAILABLE_VERSIONS.YOUR_JIGSAW_PUZZLES_ANDROID:
			EmailSubject = "Your Jigsaw Puzzles";
			EmailMessage = "Hey! I have just solved a puzzle in \"Your Jigsaw Puzzles\"! You can also solve awesome puzzles from rich collection, use pictures as wallpapers and share your achievements with friends! Download the app from the Google Play Market now: https://play.google.com/store/apps/details?id=com.example.jigsawpuzzles";
			MMSMessage = "I have just done this picture in the game \"Your Jigsaw Puzzles\"!";
			break;
			
			case FeatureManager.AVAILABLE_VERSIONS.YOUR_JIGSAW_PUZZLES_AMAZON:
			EmailSubject = "Your Jigsaw Puzzles";
			EmailMessage = "I have just done this picture in the game \"Your Jigsaw Puzzles\"! ";
			MMSMessage = "I have just done this picture in the game \"Your Jigsaw Puzzles\"!";
			break;
		}
	}



}
