using UnityEngine;

/// <summary>
/// Requests a purchase when a grid picture is clicked
/// </summary>
[RequireComponent (typeof (UIButton))]
public class TouchPictureGridBehavior : MonoBehaviour {
	private UIButton _pointTouch;
	private RectTransform _rectButton;
	// Use this for initialization
	void Start () {
		_settingButton();
	}
	
	/// <summary>
	/// Needs a PreviewImageBehaviour on the same object; its image becomes the tween target so the
	/// press effect shows on the picture.
	/// </summary>
	private void _settingButton()
	{
		_pointTouch = GetComponent<UIButton>();
		_pointTouch.tweenTarget = GetComponent<PreviewImageBehaviour>().image.cachedGameObject;
		_pointTouch.onClick.Add(new EventDelegate(ClickPicture));
	}
	
	public void  ClickPicture()
	{
		UIManager.Instance.PurchaseRequired();
	}
	
	public static void AddScriptPicture(GameObject current)
	{
		current.AddComponent<TouchPictureGridBehavior>();
	}
	
	/// <summary>
	/// Clears every onClick delegate on the button, not only the one added here.
	/// </summary>
	void OnDestroy()
	{
		_pointTouch.onClick.Clear();
	}
}
