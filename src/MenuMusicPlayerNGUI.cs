/*
 * The NGUI version of the music player window: _activeMenu records whether the widget is visible,
 * and pressing this object flips it. Awake subscribes to the global UICamera.onPress and OnDestroy
 * unsubscribes, so pressing any object tagged CloseMusicPlayer closes the open window.
 * ReplacePicture updates only the button matching the current mute state, picking the active or
 * inactive sprite from _activeMenu.
 */
using UnityEngine;


public class MenuMusicPlayerNGUI : MonoBehaviour
{
	public UIWidget playerWidjet;
	public GameObject buttonON;
	public GameObject buttonOF;
	public Sprite ButtonSoundOnActive;
	public Sprite ButtonSoundOnDontActive;
	public Sprite ButtonSoundOffActive;
	public Sprite ButtonSoundOffDontActive;
	private UI2DSprite imageOn;
	private UI2DSprite imageOff;
	private bool _activeMenu;

	private void Awake()
	{
		playerWidjet.alpha = 0;
		imageOn = buttonON.GetComponent<UI2DSprite>();
		imageOff = buttonOF.GetComponent<UI2DSprite>();
		AddCameraListener();
	}
	
	public void EnableMusicPlayer()
	{
		if (_activeMenu)
		{
            playerWidjet.alpha = 0;
        }
		else
		{
            playerWidjet.alpha = 1;
		}
        // The flag is flipped before ReplacePicture, so the sprite reflects the new state.
        _activeMenu = !_activeMenu;
        ReplacePicture();
	}

	private void AddCameraListener()
	{
		UICamera.onPress += OnPresss;
	}

	private void RemoveCameraListener()
	{
		UICamera.onPress -= OnPresss;
	}
	
	private void OnPresss(GameObject sender, bool isPressed)
	{
		if (_activeMenu && isPressed && sender.CompareTag("CloseMusicPlayer"))
		{
            CloseWindow();
		}
	}

	public void CloseWindowNotMute()
	{
		if (MusicPlayer.Source.mute)
		{
			CloseWindow();
		}		
	}

	public void ReplacePicture()
	{
		if (!MusicPlayer.Source.mute)
		{
			imageOn.sprite2D = _activeMenu ? ButtonSoundOnActive : ButtonSoundOnDontActive;
			imageOn.Update();
		}
		else
		{
			imageOff.sprite2D = _activeMenu ? ButtonSoundOffActive : ButtonSoundOffDontActive;
			imageOff.Update();
		}
	}
    public void CloseWindow()
    {
        playerWidjet.alpha = 0;
        _activeMenu = false;
        ReplacePicture();
    }
	
	private void OnDestroy()
	{
		// Unsubscribing is needed because the static event would otherwise keep calling this
		// destroyed component.
		RemoveCameraListener();
	}
	
	private void OnPress(bool isPressed)
	{
		if (isPressed)
		{
			EnableMusicPlayer();
		}
	}
}
