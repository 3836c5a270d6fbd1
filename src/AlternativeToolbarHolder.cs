using UnityEngine;

/// <summary>
/// Replaces the real toolbar holder with an alternative toolbar
/// </summary>
public class AlternativeToolbarHolder : MonoBehaviour
{
	[SerializeField]
	private GameObject RealToolbarHolder;
	
	private GameObject alternativePanel;
	
	/// <summary>
	/// Sets the back button to load the previous scene before the toolbar is swapped. Assumes the
	/// alternative prefab's second child carries MusicButtonBehaviourNGUI.
	/// </summary>
	public void ShowAlternativeToolbarHolder ()
	{
		BackButtonHelper.CurrentState = BackButtonHelper.BACK_BUTTON_STATE.LOAD_PREVIOUSSCENE;
		RealToolbarHolder.SetActive (false);
		AddAlternativeToolbarHolderToScene ();
		alternativePanel.transform.GetChild(1).GetComponent<MusicButtonBehaviourNGUI>().enabled = true;
	}
	// Use this for initialization
	void Start ()
	{
		Puzzle.Instance.SetToolbarHolder (this);
	}
	
	private void AddAlternativeToolbarHolderToScene ()
	{
		var localPrefab = PrefabsManager.LoadPrefab (PrefabsManager.PREFABS_FEATURES.ALTERNATIVE_TOOLBAR);
		
		// The null check on alternativePanel keeps repeated calls from adding a second copy.
		if (localPrefab != null && alternativePanel == null) {
			alternativePanel = NGUITools.AddChild (this.gameObject, localPrefab); // takes the prefab game object and makes it a child of current object
			alternativePanel.name = "Alternative Toolbar Holder NGUI";
			UIWidget widget = alternativePanel.GetComponent<UIWidget> ();
			UIWidget realWidget = RealToolbarHolder.GetComponent<UIWidget>();
			// Copying the four anchors makes the new panel occupy exactly the area of the hidden
			// real toolbar.
			widget.topAnchor = realWidget.topAnchor;
			widget.bottomAnchor = realWidget.bottomAnchor;
			widget.rightAnchor = realWidget.rightAnchor;
			widget.leftAnchor = realWidget.leftAnchor;
		}
	}
}
