using UnityEngine;

/// <summary>
/// Container of Stars on CongratulationsPopup
/// </summary>
public class StarsContainerBehaviour:MonoBehaviour
{
	public float period = 5;
	
	public void BlinkStart()
	{
		gameObject.BroadcastMessage("StartBlinking",period);
	}
	
	public void BlinkStop()
	{
		gameObject.BroadcastMessage("StopBlinking");
	}
}
