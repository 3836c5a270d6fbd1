/*
 * Switches between the whole picture and the puzzle field. One state hides the field and shows the
 * hint fully opaque; the other shows the field over a hint at 0.2 opacity.
 */
using UnityEngine;

public class ButtonCompleteBehavior : MonoBehaviour
{
	private BackgroundHint _hint;
	
	private bool _isWholePicture = true;
	// Use this for initialization
	void Awake ()
	{
		_hint = GameObject.Find("HintImage").GetComponent<BackgroundHint>();
		_hint.ChangeSizeHint();
		UIToggle uiToggle = GetComponent<UIToggle>();
		uiToggle.value = !uiToggle.value;
	}
	
	// ReSharper disable once InconsistentNaming
	public void ChangeStatePicture ()
	{
		if(!_isWholePicture)
		{
			Puzzle.Instance.containerField.gameObject.SetActive(true);
			_hint.opacity = 0.2f;
		}
		else
		{
			Puzzle.Instance.containerField.gameObject.SetActive(false);
			_hint.opacity = 1;
		}
		_hint.ChangeState(true);
		// _isWholePicture starts true, so the first call takes the else branch: it hides the field
		// and sets opacity to 1.
		_isWholePicture = !_isWholePicture;
	}
}
