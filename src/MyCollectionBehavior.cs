/*
 * Opens the special package section: it shows the loading screen, records NameSection as the last
 * open section, updates the top panel background and builds the section. Each enabled instance
 * adds OpenSpecial to a static action. The static OpenMyCollectionMode therefore opens the section
 * through every enabled instance and does nothing when none is enabled.
 */
using System;
using UnityEngine;

public class MyCollectionBehavior : MonoBehaviour
{
	
	private TopPanelBackgroundManager topPanelMananager;
    private static Action OpenMyCollectionAction;
    public static string NameSection = "Special Package";
    
    void Start()
    {
        topPanelMananager = UIManager.Instance.GetComponentInChildren<TopPanelBackgroundManager>();
    }

    void OnEnable()
    {
        OpenMyCollectionAction += OpenSpecial;
    }

    void OnDisable()
    {
        OpenMyCollectionAction -= OpenSpecial;
    }


    public static void OpenMyCollectionMode()
    {
        if (OpenMyCollectionAction != null)
        {
            OpenMyCollectionAction();
        }
    }
    public void OnMyCollectionButtonClick()
    {
        OpenSpecial();
    }

    public void OpenSpecial()
    {
        LoadingScreen.Instance.ShowLoadingScreenImmediately();
        DLC.Content.LastOpenSection = NameSection;
        // Uses the top panel cached in Start.
        topPanelMananager.UpdateBackgdound(true);
        PackageSelectorBuilder.instance.CreateContainsSpecialSection();
    }
}
