/*
 * Keeps a single instance alive across scene loads and forwards event names with string parameters
 * as a message to components on that instance's GameObject.
 */
using System.Collections.Generic;
using UnityEngine;

public class FlurryBridge : MonoBehaviour
{
	private static FlurryBridge instance;

	public void Awake()
	{
		if (instance != null && instance != this)
		{
			Destroy(gameObject);
		}
		else
		{
			DontDestroyOnLoad(gameObject);
			instance = this;
		}
	}

	public static FlurryBridge Instance()
	{
		return instance;
	}

	public static void LogEvent(string name, Dictionary<string,string> @params)
	{
		// This throws if no Awake has set the instance yet, and the name and parameters arrive
		// together as one array argument to each LogEvent receiver.
		instance.gameObject.SendMessage("LogEvent", new object[] { name, @params });
	}
}
