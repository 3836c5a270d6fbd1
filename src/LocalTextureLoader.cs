/*
 * Queues texture loads by path and runs them as coroutines on a lazily created singleton object. A
 * request for a path already queued or loading merges its targets into that request instead of
 * downloading twice. Each frame, Update moves one queued request into the active set while fewer
 * than 30 are active. A finished load applies the texture and hides the loading screen when
 * nothing else is active. A failed load is requeued until it has failed more than 1000 times.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Loader of local and remote textures
/// </summary>
public class LocalTextureLoader : MonoBehaviour
{
	private	 Dictionary<string, LocalTextureRequest> _scheduled = new Dictionary<string, LocalTextureRequest> ();
	
	private Dictionary<string, LocalTextureRequest> _active = new Dictionary<string, LocalTextureRequest> ();
	
	private const int MAX_ATTEMPS_TO_LOAD = 1000;
	
	private const int _POOL_SIZE = 30;
	
	private static bool _isDestroyed;
	
	public static LocalTextureLoader Instance {
		get {
			// A destroyed loader is replaced by a new host object on the next access.
			if (_instance == null || _isDestroyed) {
				var go = new GameObject ("LocalTextureLoader");
				_instance = go.AddComponent<LocalTextureLoader> ();
				_isDestroyed = false;
			}

			return _instance;
		}
	}
	
	void OnDestroy ()
	{
		// Clearing these lets the next Instance access build a fresh loader instead of returning
		// the destroyed one.
		_instance = null;
		_isDestroyed = true;
		StopAllCoroutines ();
	}
	
	void Awake ()
	{

	}
	
	void Update ()
	{
		
		if (_scheduled.Count > 0) {
			if (_active.Count < _POOL_SIZE) {
				// At most one request starts per frame. With 50 queued and an empty pool, it takes
				// 30 frames to fill the pool.
				StartTask (_scheduled.First().Value);
			}
		}
	}
	
	/// <summary>
	/// Counts only queued requests, not the ones currently downloading.
	/// </summary>
	public static int ActiveRequests {
		get {
			return Instance._scheduled.Count;
		}
	}
	
	public static void RequestTexture (IHaveTexture author, string path, UITexture victim)
	{
		RequestTexture (author, path, victim, false, Color.white);
	}
	/// <summary>
	/// Returns _img's texture only if _img is in the list, otherwise null.
	/// </summary>
	public static Texture GetTextureFromVictims(List<UITexture> _victims ,UITexture _img)
	{
		foreach(var vic in _victims)
		{
			if( vic != null && vic == _img)
			{
				return vic.mainTexture;
			}
		}
		return null;
	}
	public static void RequestTexture (IHaveTexture author, string path, UITexture victim, bool hidden, Color32 color)
	{
		// When merging, the hidden flag of a later caller is applied, but its color is not used;
		// the first request's color wins.
		if (Instance._scheduled.ContainsKey (path)) {
			Instance._scheduled [path].Merge (author, victim, hidden);
		} else if (Instance._active.ContainsKey (path)) {
			Instance._active [path].Merge (author, victim, hidden);
		} else {
			RequestTexture (new LocalTextureRequest (author, path, victim, hidden, color));
		}
	}
	
	public static void RequestTexture (LocalTextureRequest request)
	{
		// Dictionary.Add throws on a path that is already queued, so direct callers must not pass
		// a duplicate.
		Instance._scheduled.Add (request.Path, request);
	}
	
	void  RemoveLoadingScreen ()
	{
		if(_active.Count == 0)
			if(LoadingScreen.Instance != null)
				if(LoadingScreen.isVisible)
					LoadingScreen.Instance.DisableLoadingScreen ();
	}
	
	public static void StartTask (LocalTextureRequest request)
	{
		Instance._scheduled.Remove (request.Path);
		// StartCoroutine runs LoadTexture only up to its first yield, which waits on the download,
		// so the path is in _active before any completion code removes it.
		Instance.StartCoroutine (Instance.LoadTexture (request));
		Instance._active.Add (request.Path, request);
	}
	
	private	IEnumerator LoadTexture (LocalTextureRequest request)
	{
		using (WWW www = new WWW(request.PrefixedPath)) 
		{
			yield return www;
			
			if (www.isDone && string.IsNullOrEmpty (www.error)) 
			{
				request.OnCompleted (www);
				_active.Remove (request.Path);
				RemoveLoadingScreen ();
				// The texture is applied and the request ended before saving to disk, so a write
				// failure comes after the pictures are already shown.
				request.saveImageToLocal(www.bytes);
			}
			else 
			{
				// On failure the request, with all merged targets, goes back to the queue. With
				// the limit of 1000, the 1001st failure drops it and only the loading screen check
				// runs.
				_active.Remove(request.Path);
				request.Retries++;
				if(request.Retries <= MAX_ATTEMPS_TO_LOAD)
				{
					RequestTexture(request);
				}
				else
				{
					RemoveLoadingScreen ();
				}
			}
		}
	}
	
	static	LocalTextureLoader _instance = null;
}
