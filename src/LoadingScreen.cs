using System.Collections;
using UnityEngine;

/// <summary>
/// The full-screen loading overlay. It sets the alpha of the widget or panel beside it and blocks
/// input through its collider while visible.
/// </summary>
public class LoadingScreen : MonoBehaviour
{
    public static LoadingScreen Instance;
    public static bool isVisible;

    [SerializeField]
    private float fadeTime = 0.3f;

    void Awake()
    {
        Instance = this;
    }

    void OnDestroy()
    {
        if (Instance == this)
        {
            Instance = null;
            isVisible = false;
        }
    }

    public void ShowLoadingScreen()
    {
        isVisible = true;
        StopAllCoroutines();
        StartCoroutine(Fade(1f));
    }

    public void ShowLoadingScreenImmediately()
    {
        isVisible = true;
        StopAllCoroutines();
        SetAlpha(1f);
    }

    public void HideLoadingScreenImmediately()
    {
        isVisible = false;
        StopAllCoroutines();
        SetAlpha(0f);
    }

    /// <summary>
    /// Fades the overlay out; it counts as hidden from the start of the fade.
    /// </summary>
    public void DisableLoadingScreen()
    {
        isVisible = false;
        StopAllCoroutines();
        StartCoroutine(Fade(0f));
    }

    IEnumerator Fade(float target)
    {
        UIRect rect = GetComponent<UIRect>();
        float start = rect != null ? rect.alpha : 1f - target;
        for (float t = 0f; t < fadeTime; t += Time.deltaTime)
        {
            SetAlpha(Mathf.Lerp(start, target, t / fadeTime));
            yield return null;
        }
        SetAlpha(target);
    }

    void SetAlpha(float alpha)
    {
        UIRect rect = GetComponent<UIRect>();
        if (rect != null)
        {
            rect.alpha = alpha;
        }
        Collider blocker = GetComponent<Collider>();
        if (blocker != null)
        {
            blocker.enabled = alpha > 0f;
        }
    }
}
