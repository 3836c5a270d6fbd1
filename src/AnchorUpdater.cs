/*
 * On the first pause of the application, switches the widget to keep its aspect ratio based on
 * height and removes all four of its anchors; the flag stops later pauses from repeating this.
 */
using UnityEngine;

public class AnchorUpdater : MonoBehaviour
{

    private UIWidget widget;

    private bool anchorsDeleted = false;

    void Awake()
    {
        widget = GetComponent<UIWidget>();
    }

    void OnApplicationPause(bool pauseState)
    {
        if (pauseState && !anchorsDeleted)
            UpdateAnchors();
    }



    private void UpdateAnchors()
    {
        widget.keepAspectRatio = UIWidget.AspectRatioSource.BasedOnHeight;
        widget.leftAnchor = null;
        widget.rightAnchor = null;
        widget.topAnchor = null;
        widget.bottomAnchor = null;
        anchorsDeleted = true;
    }

}
