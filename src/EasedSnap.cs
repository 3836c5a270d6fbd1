/*
 * Snaps a puzzle piece to a grid cell by handing the piece an eased move whose duration grows with
 * distance. It also sets the piece's isMouseDown on any left-button press.
 */
using UnityEngine;
using System.Collections;

public class EasedSnap : MonoBehaviour
{
    public PuzzlePiece piece;

    public float easingLength = 1;
    public float easingTime = 0.2f;

    private Vector2 target;
    private Vector2 targetCoordinates;
    private Transform transformation;

    #region UNITY

    void Start()
    {
        transformation = transform;
    }

    public void snapTo(Vector2 _target)
    {
        target = _target;
        targetCoordinates = PuzzleGrid.coordinatesToPosition(target);

        // Duration scales with distance: easingTime 0.2, easingLength 1 and a distance of 2.5 give
        // 0.5 seconds, and zero distance gives zero.
        float time = easingTime * (new Vector2(transformation.position.x, transformation.position.y) - targetCoordinates).magnitude / easingLength;

        piece.easingStart(transformation.position, targetCoordinates, time, target);
    }

    public void snapAfterRotate(Vector2 _target)
    {
        StartCoroutine(snapCoroutine(_target));
    }

    IEnumerator snapCoroutine(Vector2 _target)
    {
        // Rotation easing starts 0.05 seconds after the request.
        yield return new WaitForSeconds(0.05f);
        piece.easingRotation(_target);
    }

    void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            piece.isMouseDown = true;
        }
    }

    private void OnDestroy()
    {
        StopAllCoroutines();
        piece = null;
    }

    #endregion
}
