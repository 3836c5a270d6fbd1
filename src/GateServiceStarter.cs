/*
 * Keeps one GateServiceStarter alive across scene loads and calls startGateService from Start.
 */
using UnityEngine;

public class GateServiceStarter : MonoBehaviour 
{
	private static GateServiceStarter Instance = null;
	private void Awake()
	{
		// A later copy, such as one from reloading the scene, destroys its own GameObject at once.
		if (Instance != null)
		{
			DestroyImmediate(gameObject);
		}
		else 
		{
			DontDestroyOnLoad(gameObject);
			Instance = this;
		}
	}
	private void startGateService ()
	{
	}
	
	private AndroidJavaObject getCurrentActivity ()
	{
		AndroidJavaClass actClassObj = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject actObj = actClassObj.GetStatic<AndroidJavaObject>("currentActivity");
		return actObj;
	}
	// Use this for initialization
	void Start () 
	{
		startGateService();
	}
}
