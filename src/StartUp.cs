using UnityEngine;

public class StartUp : MonoBehaviour
{

	// Use this for initialization
	void Start ()
	{
		//AppFlyer initiallization
		AppsFlyer.setAppsFlyerKey ("YOUR_APPSFLYER_DEV_KEY_HERE");
		// Logged right after the key is set so the id shown reflects this launch.
		print("AppsFlyerId = " + AppsFlyer.getAppsFlyerId());
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
