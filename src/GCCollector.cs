/*
 * Keeps one object alive across scenes; when it starts and after each level load, it logs heap
 * size, forces a full collection and unloads unused assets.
 */
using UnityEngine;

public class GCCollector : MonoBehaviour {

    static GCCollector Instance = null;

    public static bool isAddedOnScene;

	void Awake() {
		if (Instance != null) {
			DestroyImmediate(gameObject);
		} else {
			DontDestroyOnLoad(gameObject);
			Instance = this;
		}		
	}

	void Start(){
        isAddedOnScene = true;
		GCCollect ();
	}

	void OnLevelWasLoaded(int level){
		GCCollect ();
	}

	static void GCCollect(){
        Debug.Log("Total Memory:" + System.GC.GetTotalMemory(false));

        System.GC.Collect();
		System.GC.WaitForPendingFinalizers ();
		// The second pass frees objects whose finalizers just ran.
		System.GC.Collect ();
		UIDrawCall.ReleaseInactive ();
		Resources.UnloadUnusedAssets ();

        Debug.Log("Total Memory after collect:" + System.GC.GetTotalMemory(false));
    }

}
