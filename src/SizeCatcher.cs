/*
 * Resizes a target widget and its box collider to fit the bounds of a victim transform whenever
 * Redraw is set, including in edit mode. Update runs the resize, then the registered redraw
 * callbacks, then makes the parent widget opaque. On the next frame the collider is measured again
 * from the resized target.
 */
using UnityEngine;
using System.Collections.Generic;

[ExecuteInEditMode]
public class SizeCatcher : MonoBehaviour 
{
	public Transform Victim;
	public UIWidget Target;
	public BoxCollider Collider;
	[SerializeField] public bool Redraw;

	private bool _innerSize;
	private bool _outerSize;

	public UIWidget InterceptorParentWidget;
	private List<EventDelegate> Events = new List<EventDelegate>();

	void Start () 
	{
		Redraw = true;
		
	}

	void Update () 
	{
		if (Redraw)
		{
			UpdateSize();
			EventDelegate.Execute(Events);
			if(InterceptorParentWidget != null)
			{
				InterceptorParentWidget.alpha = 1;
			}
		}
		if(_innerSize)
		{
			UpdateCollider();
		}
	}

	public void SetOnRedrawFinished(EventDelegate onRedrawFinished)
	{
		Events.Clear();
		EventDelegate.Add(Events, onRedrawFinished);
	}

	private void UpdateSize()
	{
		Bounds bounds = NGUIMath.CalculateRelativeWidgetBounds(Victim);
		// The extent is truncated before doubling: an extents.x of 100.7 gives 100, so the width
		// is 200.
		int width = (int)bounds.extents.x * 2;
		int height = (int)bounds.extents.y * 2;
		Target.SetDimensions(width, height);
		Collider.size = NGUIMath.CalculateRelativeWidgetBounds(Target.transform).extents * 2;
		Redraw = false;
		_innerSize = true;
	}

	private void UpdateCollider()
	{
		Collider.size = NGUIMath.CalculateRelativeWidgetBounds(Target.transform).extents * 2;
		_innerSize = false;
	}
}
