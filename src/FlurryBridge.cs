using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class FlurryBridge : MonoBehaviour
{
	[NonSerialized]
	private static FlurryBridge instance;

	public FlurryBridge() { }

	public void Awake()
	{
		// Any later copy destroys its own GameObject, so the first instance survives scene loads.
		if (instance != null && instance != this)
		{
			UnityEngine.Object.Destroy(gameObject);
		}
		else
		{
			UnityEngine.Object.DontDestroyOnLoad(gameObject);
			instance = this;
		}
	}

	public static FlurryBridge Instance()
	{
		return instance;
	}

	public static void LogEvent(string name, Dictionary<string,string> @params)
	{
		object[] args = { name, @params };
		// SendMessage passes one argument, so name and params travel as a single object array; a
		// receiver must accept object[].
		instance.gameObject.SendMessage("LogEvent", args);
	}

	public void Main() { }
}
