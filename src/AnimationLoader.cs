/*
 * On Start, loads the clip Animations/ShowcaseHideWithoutButtons from Resources and adds it to the
 * attached Animation under that name; if the resource is missing or is not an AnimationClip,
 * nothing is added.
 */
using UnityEngine;

public class AnimationLoader : MonoBehaviour {

    string animationName = "ShowcaseHideWithoutButtons";

    void Start()
    {
        LoadAnimation(animationName);
    }

    void LoadAnimation(string animationName)
    {
        AnimationClip res = Resources.Load("Animations/" + animationName) as AnimationClip;
        if (res != null)
        {
            GetComponent<Animation>().AddClip(res, animationName);
        }
    }
}
