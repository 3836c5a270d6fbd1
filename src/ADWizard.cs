/*
 * Keeps one persistent instance across scene loads and, on Start, spawns one of two prefabs from
 * Resources, chosen by the serialized enableAndroidBanner flag.
 */
using UnityEngine;

public class ADWizard : MonoBehaviour
{
	GameObject LanlalioSdk;
	public static ADWizard Instance = null;
	[SerializeField]
	private bool enableAndroidBanner = true;

	void Awake ()
	{
		// A later copy destroys its own object, so the first instance stays in place.
		if (Instance != null && Instance != this) {
			Destroy (this.gameObject);
			return;
		} else {
			DontDestroyOnLoad (this.gameObject);
			Instance = this;
		}
	}

	void Start ()
	{
		if (enableAndroidBanner) {
			LanlalioSdk = Resources.Load ("Prefabs/NiceSdkBanner") as GameObject;
		} else {
			LanlalioSdk = Resources.Load ("Prefabs/GateServiceStarter") as GameObject;
		}
		Instantiate (LanlalioSdk);
	}

	void Update ()
	{
		
	}

	public void DestroyGameobject ()
	{
		Destroy(this.gameObject);
	}
}
