/*
 * Coordinates the assemble page. It logs to Flurry on start and on destroy, and refetches content
 * when focus returns and the loader reports it expired. It broadcasts toolbar toggles to child
 * objects until congratulations finish.
 */
using UnityEngine;
using DLC;
/// <summary>
/// Manager class of Assemble page
/// </summary>
public class AssemblePageUIManager: MonoBehaviour
{
	public static AssemblePageUIManager instance;
	
	private void ChangeToolbarState()
	{
		if(toolbarLocked)
		{
			return;
		}
		BroadcastMessage("AnimateToolbarState");
	}

	void Awake()
	{
		instance = this;
	}

	void Start()
	{
		StatisticsLogger.LogStartInFlurry(false);
	}

	void OnApplicationFocus(bool focus)
	{
		if(focus)
		{
			if(ContentLoader.IsExpired)
			{
				ContentLoader.Fetch();
			}
		}
	}
	
	private void CongratulationFinished()
	{
		// Nothing in this class clears the lock, so the toolbar stops responding for the rest of
		// the page.
		toolbarLocked = true;
	}
	
	bool toolbarLocked;

	void OnDestroy()
	{
		StatisticsLogger.LogStartInFlurry(true);
	}
}
