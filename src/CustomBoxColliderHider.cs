/*
 * Every 0.2 seconds, turns the BoxCollider on or off to match whether the widget is visible. For a
 * Draggable object the check is skipped while the piece is picked, so its collider is not switched
 * during a drag. Whether a Draggable exists is decided once, when the coroutine starts. Subclasses
 * can override UpdateVisibility, which runs only when the state changes.
 */
using UnityEngine;
using System.Collections;
/// <summary>
/// Enables the box collider only while the widget is visible
/// </summary>
public class CustomBoxColliderHider : MonoBehaviour 
{
    GameObject cachedGameObject;
    UIWidget cachedWidjet;
    BoxCollider cachedCollider;

    UIScrollView scroll;
    UIGrid grid;
    Draggable draggable;

    void Awake()
    {
        cachedGameObject = this.gameObject;
        cachedWidjet = cachedGameObject.GetComponent<UIWidget>();
        cachedCollider = cachedGameObject.GetComponent<BoxCollider>();
        draggable = GetComponent<Draggable>();
    }

    void Start()
    {
        StartCoroutine(this.UpdateColliderCoroutine());
    }

    IEnumerator UpdateColliderCoroutine()
    {
        if (draggable)
        {
            while(true)
            {
                yield return new WaitForSeconds(0.2F);
                UpdatePieceCollider();
            }
        }
        else
        {
            while (true)
            {
                yield return new WaitForSeconds(0.2F);
                UpdateCollider();
            }
        }
    }

   

    void UpdatePieceCollider()
    {
        if (draggable.IsPicked())
        {
            return;
        }
        else
        {
            UpdateCollider();
        }
    }

    void UpdateCollider()
    {
        // Comparing first means UpdateVisibility fires only on a change, not on every tick.
        if (cachedCollider.enabled != cachedWidjet.isVisible)
        {
            cachedCollider.enabled = cachedWidjet.isVisible;
            UpdateVisibility(cachedWidjet.isVisible);
        }
    }

    protected virtual void UpdateVisibility(bool isVisible)
    {
        if (isVisible)
        { 
            Debug.Log("TURORIAL BECOME VISIBLE !!!!!!!!");
        }
    }

    void OnDestroy()
    {
        // Stops the endless polling loop along with this component.
        this.StopAllCoroutines();
    }
}
