using UnityEngine;


/// <summary>
/// Resizeable field behavior.
/// Provides dynamic size handling for game objects field and puzzle background
/// </summary>
public class ResizeableFieldBehaviour : MonoBehaviour
{
	
	
	private UIWidget _widjet;
	
	private TweenAlpha _twinApha;
	// Use this for initialization
	void Awake ()
	{
		_widjet = gameObject.GetComponent<UIWidget>();
		_twinApha = GetComponent<TweenAlpha>();	
	}
	
	/// <summary>
	/// Resizes the field according rects for adjustable sizes for GameObjects field 
	/// </summary>
	public void ResizeField (Vector3[] corners)
	{
		var upperCornerX = corners [2].x - corners [0].x;
		var upperCornerY = corners [2].y - corners [0].y;
		
		var vectorMin = new Vector2(0.5f - (PuzzleGrid.getMinMaxRect()[1].x - PuzzleGrid.getMinMaxRect()[0].x) / (2 * upperCornerX), 0.5f - (PuzzleGrid.getMinMaxRect()[1].y - PuzzleGrid.getMinMaxRect()[0].y) / (2 * upperCornerY));
		
		var vectorMax = new Vector2(0.5f + (PuzzleGrid.getMinMaxRect()[1].x - PuzzleGrid.getMinMaxRect()[0].x) / (2 * upperCornerX), 0.5f + (PuzzleGrid.getMinMaxRect()[1].y - PuzzleGrid.getMinMaxRect()[0].y) / (2 * upperCornerY));


		
		_widjet.ResetAnchors();
		_widjet.leftAnchor.target = transform.parent;
		_widjet.leftAnchor.Set(vectorMin.x, 0);
		
		_widjet.rightAnchor.target = transform.parent;
		_widjet.rightAnchor.Set(vectorMax.x, 0);
		
		_widjet.bottomAnchor.target = transform.parent;
		_widjet.bottomAnchor.Set(vectorMin.y, 0);
		
		_widjet.topAnchor.target = transform.parent;
		_widjet.topAnchor.Set(vectorMax.y, 0);
		
		_widjet.ResetAnchors();
		
		_widjet.UpdateAnchors();

		
		// Restarts the fade from zero after every resize.
		_twinApha.tweenFactor = 0;
		_twinApha.Play();
	}
}
