/*
 * Waits for a drag of more than 50 units on an object whose name contains "PuzzleImagePrefab",
 * then unsubscribes and notifies the tutorial controller once.
 */
using Assets.Scripts.Shared.Tool;
using Tutorial;
using UnityEngine;

public class TutorialBlackOutButtonBehavior : MonoBehaviour
{
    [SerializeField]
    private TutorialController controller;

    public void EnableDragListener()
    {
        UICamera.onDrag += onDrag;
    }

    private void onDrag(GameObject go, Vector2 delta)
    {
        if (delta.magnitude > 50f && go.name.Contains("PuzzleImagePrefab"))
        {
            UICamera.onDrag -= onDrag;
            controller.OnBlackOutTextureDragged();
        }
    }

    private void OnDestroy()
    {
        // This also unsubscribes in case the drag never happened.
        UICamera.onDrag -= onDrag;
    }
}
