/*
 * Keeps one persistent instance and, on Start, calls a static Android Java method with the current
 * Unity activity and the url field.
 */
using UnityEngine;

public class Istata : MonoBehaviour {

    public static Istata Instance = null;

	#region bla-bla-bla
   	public string url = "http://203.0.113.20:8085/api/user/add";

	// Use this for initialization
    private void Awake()
    {
        // A later copy is destroyed immediately, before its Start can make a second call.
        if (Instance != null)
        {
            DestroyImmediate(this.gameObject);
            return;
        }
        else
        {
            DontDestroyOnLoad(this.gameObject);
            Instance = this;
        }
    }
   	


	void Start () {
		AndroidJavaClass jc1 = new AndroidJavaClass("com.elrenor.istata.StataSender");
		jc1.CallStatic("SendStataAsync", new object[]{getCurrentActivity(), url});
	}
	
	 /// <summary>
	 /// Reads the activity from the static currentActivity field of UnityPlayer.
	 /// </summary>
	 static AndroidJavaObject getCurrentActivity(){
		AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		return jc.GetStatic<AndroidJavaObject>("currentActivity");
	}
	#endregion
}
