/*
 * Shows or hides the video prompt by its widget alpha; the play button starts a Vungle video
 * through UIManager and then hides the prompt.
 */
using UnityEngine;

public class ClosedImageVideoPlayer : MonoBehaviour
{
	void Start () 
    {
	
	}

    public void openVideoPlayer()
    {
        GetComponent<UIWidget>().alpha = 1;
    }

    public void closeVideoPlayer()
    {
        GetComponent<UIWidget>().alpha = 0;
    }

    public void OnPlayVideoButton()
    {
        UIManager.PlayVungleVideo();
        closeVideoPlayer();
    }
}
