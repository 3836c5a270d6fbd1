/*
 * Drives a stepped difficulty slider and the row of number toggles under it. Awake picks the phone
 * or tablet number row, and on phones sets the shared mode count to 5. It then sizes the slider to
 * the mode count and works out the spacing between stops. ChangeDifficulty moves the slider to a
 * stop from code. Every slider change runs OnDrag, which rounds the value back to a stop index,
 * checks that toggle and shows only its animated number. SetMode separately shows a saved or
 * completed icon from the active picture's status for that mode.
 */
using UnityEngine;
using Assets.Scripts.Shared.Statistics;
using DLC;

public class PuzzleDifficultySlider : MonoBehaviour
{
	public static PuzzleDifficultySlider Instance = null;

	[SerializeField]
	public UISlider slider;
	
	private float sliderStep;
	private UIToggle[] mToggle;

	[SerializeField]
	private GameObject TabletNumbersHolder;

	[SerializeField]
	private GameObject PhoneNumbersHolder;

	[SerializeField]
	private UI2DSprite iconCompleted;

	[SerializeField]
	private UI2DSprite iconSaved;

	private const int DEFAULT_FONT_SIZE = 28;

	[SerializeField]
	private UI2DSprite SliderForeground;

	/// <summary>
	/// Set true in Start. Nothing in this class sets it back to false.
	/// </summary>
	public static bool isInitilize = false;

	void Awake()
	{
		Instance = this;
		// Runs before the listener is added, so mToggle and sliderStep exist before OnDrag can
		// fire.
		SetupDifficulty(ScreenSizeHelper.NeedChangeScreenSize());
		slider.onChange.Add(new EventDelegate(OnDrag));
		
		if (FeatureManager.CurrentPuzzlesVersion == FeatureManager.AVAILABLE_VERSIONS.YOUR_JIGSAW_PUZZLES_ANDROID || FeatureManager.CurrentPuzzlesVersion == FeatureManager.AVAILABLE_VERSIONS.YOUR_JIGSAW_PUZZLES_IOS)
		{
			slider.foregroundWidget.color = new Color(143f / 255, 1, 207f / 255);
		}
	}

	void Start()
	{
		isInitilize = true;
		SliderForeground.color = new Color32(15, 225, 255, 255);
	}

	void Update()
	{
		slider.foregroundWidget.UpdateAnchors();
		slider.ForceUpdate();
	}

	void SetupDifficulty(bool needSetPhoneDifficulty)
	{
		if (needSetPhoneDifficulty)
		{
			// Phones offer only 5 modes. This changes the shared GameState for the whole game.
			GameState.TotalModes = 5;
			TabletNumbersHolder.SetActive(false);
			PhoneNumbersHolder.SetActive(true);
			mToggle = PhoneNumbersHolder.GetComponentsInChildren<UIToggle>();
		}
		else
		{
			mToggle = TabletNumbersHolder.GetComponentsInChildren<UIToggle>();
		}
		UpdateSlider();
	}
	
	void UpdateSlider()
	{
		slider.numberOfSteps = GameState.TotalModes;
		slider.ForceUpdate();
		// Step is the spacing between stops. With 5 steps it is 1/4 = 0.25. Needs at least 2
		// steps, or it divides by zero.
		sliderStep = 1f / (slider.numberOfSteps - 1);
	}

	void DisableMToggleText(int position)
	{
		for (int i = 0; i < mToggle.Length; i++)
		{
			AnimatedAlpha aplha = mToggle[i].transform.GetChild(0).GetComponent<AnimatedAlpha>();
			// Only the selected toggle's animated child is visible; every other one is faded to 0.
			aplha.alpha = i == position ? 1 : 0;

			UILabel uil = mToggle[i].transform.GetComponent<UILabel>();
			// The selected number's label is set to size 0, and an animated child is shown in its
			// place.
			uil.fontSize = i == position ? 0 : DEFAULT_FONT_SIZE;
		}
	}

	public void ChangeDifficulty(int position)
	{
		// With 5 modes the step is 0.25, so position 2 puts the slider at 0.5.
		slider.value = sliderStep * position;
		slider.ForceUpdate();

		DisableMToggleText(position);
	}

	private PictureStatusState getActiveStatus(int mode)
	{
		var set = Content.GetActivePictureSet();
		Picture activePicture = set.GetAvailablePicture(GameState.GetIndex());
		return activePicture.GetStatus(mode);
	}

	public void SetMode(int mode)
	{
		PictureStatusState modeState = getActiveStatus(mode);
		// Both icons are cleared first, so any status other than STARTED or COMPLETED shows
		// neither.
		iconCompleted.enabled = false;
		iconSaved.enabled = false;

		if (modeState == PictureStatusState.STARTED)
		{
			iconSaved.enabled = true;
		}
		else if (modeState == PictureStatusState.COMPLETED)
		{
			iconCompleted.enabled = true;
		}
	}

	void changeToggleMode(float value)
	{
		int position = GetIntSliderValue(value);
		if (position >= 0)
		{
			mToggle[position].value = true;
			DisableMToggleText(position);
		}
	}

	int GetIntSliderValue(float sliderValue)
	{
		if (sliderValue > 0)
		{
			// Snaps to the nearest stop. With a step of 0.25, a value of 0.7 gives 2.8, which
			// rounds to 3.
			return Mathf.RoundToInt(sliderValue / sliderStep);
		}
		else
		{
			return 0;
		}
	}

	private void disableIcons()
	{
		iconCompleted.enabled = false;
		iconSaved.enabled = false;
	}

	public void OnDrag()
	{
		// Any slider change, including one set from code, hides the tutorial hand.
		Tutorial.TutorialController.HideSliderHand();
		changeToggleMode(slider.value);
	}

	private void OnDestroy()
	{
		// Removes the OnDrag listener added in Awake.
		slider.onChange.Clear();
		slider.onDragFinished = null;
	}
}
