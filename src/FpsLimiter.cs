/*
 * Turns off vsync at startup so the frame-rate cap, 60 by default, applies.
 */
using UnityEngine;

public class FpsLimiter : MonoBehaviour {
    [SerializeField]
    private int MaxFrameRate = 60;

    private void Awake()
    {
        QualitySettings.vSyncCount = 0;
        Application.targetFrameRate = MaxFrameRate;
    }
}
