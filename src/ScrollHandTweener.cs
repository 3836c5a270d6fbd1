/*
 * Loops a hand animation: Play hides the arrow, adds a position tween and a scale tween, and
 * starts a cycle of shrink to 0.6 (0.1 s), slide x 400 to 0 (0.2 s), grow to 1 (0.1 s), slide back
 * to 400 (0.5 s). Each tween's finish callback starts the next step, so the cycle has no end of
 * its own. OnDisable destroys both tweens, which breaks the chain; Play must then be called again.
 */
using UnityEngine;

public class ScrollHandTweener : MonoBehaviour
{
    [SerializeField]
    private GameObject Arrow;

    private TweenPosition _tweenPosition;
    private TweenScale _tweenScale;
    private float yPosition;

    private void Awake()
    {
        // Captured once, so every slide keeps the height the object had at Awake.
        yPosition = transform.localPosition.y;
    }

    private void OnDisable()
    {
        Destroy(_tweenPosition);
        Destroy(_tweenScale);
    }

    public void Play()
    {
        Arrow.SetActive(false);
        // Each Play adds new components, and the fields then point at the newest ones.
        _tweenPosition = gameObject.AddComponent<TweenPosition>();
        _tweenScale = gameObject.AddComponent<TweenScale>();
        PlayDecreaseHandScale();
    }

    private void PlayFirstStatePosition()
    {
        Vector2 from = new Vector2(400f, yPosition);
        Vector2 to = new Vector2(0f, yPosition);
        float duration = 0.2f;
        PlayTweenPosition(
            from,
            to,
            duration,
            new EventDelegate(PlayIncreaseHandScale));
    }

    private void PlaySecondStatePosition()
    {
        Vector2 from = new Vector2(0f, yPosition);
        Vector2 to = new Vector2(400f, yPosition);
        float duration = 0.5f;

        PlayTweenPosition(
            from,
            to,
            duration,
            new EventDelegate(PlayDecreaseHandScale));
    }

    private void PlayDecreaseHandScale()
    {
        Vector2 from = Vector2.one;
        Vector2 to = new Vector2(0.6f, 0.6f);
        float duration = 0.1f;
        PlayTweenScale(
            from,
            to,
            duration,
            new EventDelegate(PlayFirstStatePosition));
    }

    private void PlayIncreaseHandScale()
    {
        // Starts from the current scale, which is 0.6 after the shrink step.
        Vector2 from = transform.localScale;
        Vector2 to = Vector2.one;
        float duration = 0.1f;

        PlayTweenScale(
            from,
            to,
            duration,
            new EventDelegate(PlaySecondStatePosition));
    }

    private void PlayTweenPosition(Vector2 from, Vector2 to, float duration, EventDelegate onFinishedDelegate)
    {
        // Resetting tweenFactor makes the reused component start again from "from"; SetOnFinished
        // replaces the previous callback, and ignoreTimeScale keeps the tween running while the
        // game is paused.
        _tweenPosition.tweenFactor = 0f;
        _tweenPosition.duration = duration;
        _tweenPosition.from = from;
        _tweenPosition.to = to;
        _tweenPosition.ignoreTimeScale = true;
        _tweenPosition.SetOnFinished(onFinishedDelegate);
        _tweenPosition.PlayForward(); 
    }

    private void PlayTweenScale(Vector2 from, Vector2 to, float duration, EventDelegate onFinishedDelegate)
    {
        _tweenScale.tweenFactor = 0f;
        _tweenScale.duration = duration;
        _tweenScale.from = from;
        _tweenScale.to = to;
        _tweenScale.ignoreTimeScale = true;
        _tweenScale.SetOnFinished(onFinishedDelegate);
        _tweenScale.PlayForward();
    }
}
