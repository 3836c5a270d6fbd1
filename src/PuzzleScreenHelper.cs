/*
 * Sets the UIRoot's manual layout size to 800 by 600 in Awake, before other components start.
 */
using UnityEngine;

public class PuzzleScreenHelper : MonoBehaviour
{
    public UIRoot root;
    public Transform toolbarHolder;

    void Awake()
    {
        changeScreenSize();
    }


    private void changeScreenSize()
    {
        root.manualWidth = 800;
        root.manualHeight = 600;
    }
}
