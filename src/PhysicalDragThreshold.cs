/*
 * Sets the EventSystem's pixel drag threshold once in Start from a centimetre value and the screen
 * DPI, so a drag needs about the same physical distance at any pixel density. If no EventSystem is
 * assigned, it uses one on this GameObject.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class PhysicalDragThreshold : MonoBehaviour
{
    private const float inchToCm = 2.54f;
    
    [SerializeField]
    private EventSystem eventSystem;
    [SerializeField]
    private float dragThresholdCM = 0.5f;

    private void Start()
    {
        if (eventSystem == null)
        {
            eventSystem = GetComponent<EventSystem>();
        }

        SetDragThreshold();
    }

    private void SetDragThreshold()
    {
        if (eventSystem != null && Screen.dpi > 0)
        {
            // 0.5 cm at 326 dpi gives 0.5 * 326 / 2.54 = 64 px. If Screen.dpi reports 0 (unknown),
            // the default threshold stays.
            eventSystem.pixelDragThreshold = (int)(dragThresholdCM * Screen.dpi / inchToCm);
        }
    }

}
