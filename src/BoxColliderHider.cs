/*
 * Keeps the BoxCollider's enabled flag equal to the widget's visibility by polling every 0.2
 * seconds from a coroutine started in Start. When a Draggable sits on the same object, the check
 * is skipped while that piece is picked up, so the collider is not switched mid-drag.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BoxColliderHider : MonoBehaviour
{
    #region Variables

        private GameObject cachedGameObject;
        private UIWidget cachedWidjet;
        private BoxCollider cachedCollider;
        private Draggable draggable;
        private UIScrollView scroll;
        private UIGrid grid;

        #endregion

        #region Unity methods

        private void Awake()
        {
            cachedGameObject = gameObject;
            cachedWidjet = cachedGameObject.GetComponent<UIWidget>();
            cachedCollider = cachedGameObject.GetComponent<BoxCollider>();
            draggable = GetComponent<Draggable>();
        }

        // Use this for initialization
        private void Start()
        {
            StartCoroutine(UpdateColliderCoroutine());
        }

        private IEnumerator UpdateColliderCoroutine()
        {
            // With a Draggable present this loop never exits, so the plain loop below runs only on
            // objects without one.
            if (draggable)
            {
                while (true)
                {
                    yield return new WaitForSeconds(0.2f);
                    UpdatePieceCollider();
                }
            }

            while (true)
            {
                yield return new WaitForSeconds(0.2f);
                UpdateCollider();

            }
        }

        private void UpdatePieceCollider()
        {
            if (draggable.IsPicked())
                return;

            UpdateCollider();
        }

        private void UpdateCollider()
        {
            // Writes only when the values differ, so unchanged polls leave the collider alone.
            if (cachedCollider.enabled != cachedWidjet.isVisible)
            {
                cachedCollider.enabled = cachedWidjet.isVisible;
            }
        }

        void OnDestroy()
        {
            StopAllCoroutines();
        }
        #endregion
}
