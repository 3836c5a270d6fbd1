/*
 * Plays a FadeIn animation; an animation event that calls OnPreloaderFullyAnimated then starts the
 * game.
 */
using UnityEngine;

public class PreloaderBehavior : MonoBehaviour {

	public PreloaderBehavior(){}

	public void ShowPreloader()
	{
		GetComponent<Animation> ().Play ("FadeIn");
	}

	public void OnPreloaderFullyAnimated()
	{
		GameState.StartGame ();
	}
}
