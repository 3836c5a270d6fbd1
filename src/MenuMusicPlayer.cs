/*
 * Shows or hides a music player window in a CanvasGroup, driven by a Toggle on the same object,
 * and exposes the last awakened instance through a static field. Awake hides the window, hooks the
 * toggle and builds a SpriteSwapper. CloseWindowNotMute flips the toggle and swaps the button
 * sprites only while the music is muted.
 */
using UnityEngine;
using UnityEngine.UI;

public class MenuMusicPlayer : MonoBehaviour
{
	public static MenuMusicPlayer Instance = null;

	public CanvasGroup CanvasGroupWindow;
	private Toggle toggle;

	[SerializeField] private Sprite[] SpriteGroup1;
	[SerializeField] private Sprite[] SpriteGroup2;
	private SpriteSwapper spriteSwapper;

	private void Awake()
	{
		CanvasGroupWindow.alpha = 0;
		CanvasGroupWindow.interactable = false;
		CanvasGroupWindow.blocksRaycasts = false;
		toggle = GetComponent<Toggle>();
		toggle.onValueChanged.AddListener(EnableMusicPlayer);

		spriteSwapper = new SpriteSwapper(this, SpriteGroup1, SpriteGroup2);
		Instance = this;
	}

	public void EnableMusicPlayer(bool isToggleActive)
	{
	    if(isToggleActive)
	    {
	        CanvasGroupWindow.alpha = 1;
	        CanvasGroupWindow.interactable = true;
	        CanvasGroupWindow.blocksRaycasts = true;
	    }
	    else
	    {
	        CanvasGroupWindow.alpha = 0;
	        CanvasGroupWindow.interactable = false;
	        CanvasGroupWindow.blocksRaycasts = false;
	    }
	}

	public void ChangeToogleState()
	{
		// Setting isOn raises onValueChanged, which runs EnableMusicPlayer.
		toggle.isOn = !toggle.isOn;
	}

	public void ChangeMusicButtonSprites()
	{
		spriteSwapper.ChangeMusicButtonSprites(MusicPlayer.Source.mute);
	}

	public void CloseWindowNotMute()
	{
		if (MusicPlayer.Source.mute)
		{
			ChangeToogleState();
			ChangeMusicButtonSprites();
		}
	}
}


/// <summary>
/// Picks a sprite pair by mute state: SpriteGroup1 when muted, SpriteGroup2 otherwise, with index 0
/// for the object's own image and index 1 for its first child's image, so each array needs two
/// entries.
/// </summary>
public class SpriteSwapper
{
	private Toggle toggle;
	private Image MusicButtonNormalImage;
	private Sprite[] SpriteGroup1;
	private Sprite[] SpriteGroup2;
	private Image MusicButtonPessedImage;

	public SpriteSwapper(MonoBehaviour behaviour, Sprite[] SpriteGroup1, Sprite[] SpriteGroup2)
	{
		toggle = behaviour.GetComponent<Toggle>();
		MusicButtonNormalImage = behaviour.GetComponent<Image>();
		MusicButtonPessedImage = behaviour.gameObject.transform.GetChild(0).GetComponent<Image>();

		this.SpriteGroup1 = SpriteGroup1;
		this.SpriteGroup2 = SpriteGroup2;
	}

	public void ChangeMusicButtonSprites(bool isMusicOff)
	{
		if (isMusicOff)
		{
			MusicButtonNormalImage.sprite = SpriteGroup1[0];
			MusicButtonPessedImage.sprite = SpriteGroup1[1];
		}
		else 
		{
			MusicButtonNormalImage.sprite = SpriteGroup2[0];
			MusicButtonPessedImage.sprite = SpriteGroup2[1];
		}		
	}
}
