/*
 * Makes a star blink. Each Blink rotates the star by a random angle up to 90 degrees, waits a
 * random delay between min and max, then plays its animation if blinking is still on. Blinked
 * starts the next cycle only while blinking is on.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Stars behaviour.
/// provides blinking mechanism to evry star object in scene hierarchy
/// </summary>
public class StarsBehaviour : MonoBehaviour
{


	private float delay;
	private float angle;
	private float min = 0.5f;

	private float max = 3f;

	private	Transform _transform;
	
	private bool blinking;
	
	private void StartBlinking()
	{
		blinking = true;
		Blinked();
	}
	
	public void StartBlinking(float period)
	{
		// Example: a period of 5 gives max 4.5, so delays fall between 0.5 and 4.5. A period of
		// 0.5 or less keeps the previous max.
		if(period > min) 
			max = period - min;
		StartBlinking();
	}
	
	public void StopBlinking()
	{
		blinking = false;
	}
	public IEnumerator Blink()
	{
		if(_transform == null)
			_transform = GetComponent<Transform>();
		delay = Random.Range(min, max);
		
		angle = Random.value*90f;
		
		_transform.Rotate(0, 0, angle);
		
		yield return new WaitForSeconds(delay);
		
		// After StopBlinking, a pending wait still finishes, but the animation is not played.
		if(blinking)	
			GetComponent<Animation>().Play();
	}
	
	public void Blinked()
	{
		if(blinking)
			StartCoroutine(Blink());
	}
}
