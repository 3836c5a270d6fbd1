using UnityEngine;

public class Rotating : MonoBehaviour {

    /// <summary>
    /// Tracks whether a drag moved the piece; releasing the mouse clears that flag.
    /// </summary>
    public int pieceId;

    public PuzzlePiece puzzlePiece;

	// Use this for initialization
	void Start () {
	
	}

    void OnMouseDown()
    {

    }

    void OnMouseUp()
    {
        // The moved flag is reset on release, so the next press starts clean.
        if (!puzzlePiece.moved)
        {
        }
        else
        {
            puzzlePiece.moved = false;
        }
    }

    private void RotateMe()
    {
    }
	
	// Update is called once per frame
	void Update () {
	
	}
}
