using UnityEngine;


public class AdsWatcher : MonoBehaviour {

 

		
	// Use this for initialization
	void Start () {
		checkAdsIsBuying ();
	}
	
	// checkt ads is buying and destory ads GA
	void checkAdsIsBuying (){
		// Runs on every Start, so a stored no-ads purchase removes ads again in each scene that
		// has this component.
		if (AdsDestroyer.isNoAdsPurchased ()) {
			AdsDestroyer.destroyAds();
		}
	}
}
