using UnityEngine;

/// <summary>
/// Runs in edit mode too, so the anchor fields take effect in the editor.
/// </summary>
[ExecuteInEditMode]
public class AnimatedAnchorNGUI : MonoBehaviour {

    public float AnchorLeft;
    public float AnchorRight;
    public float AnchorTop;
    public float AnchorBottom;


    UI2DSprite _object;


    void Awake()
    {
        _object = GetComponent<UI2DSprite>();
        // Called from Awake so the anchors apply before the first frame.
        LateUpdate();
    }

    void LateUpdate()
    {
        if (_object != null)
        {
            // Each field is the anchor's relative position, with a zero pixel offset.
            _object.leftAnchor.Set(AnchorLeft, 0f);
            _object.rightAnchor.Set(AnchorRight, 0f);
            _object.topAnchor.Set(AnchorTop, 0f);
            _object.bottomAnchor.Set(AnchorBottom, 0f);
            _object.Update();
        }
    }
}
