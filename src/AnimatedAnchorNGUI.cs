/*
 * Copies the four public anchor values into the attached UI2DSprite's anchors each LateUpdate, in
 * edit mode as well, so animating these fields moves the sprite's edges.
 */
using UnityEngine;

[ExecuteInEditMode]
public class AnimatedAnchorNGUI : MonoBehaviour {

    public float AnchorLeft;
    public float AnchorRight;
    public float AnchorTop;
    public float AnchorBottom;


    UI2DSprite _sprite;


    void Awake()
    {
        _sprite = GetComponent<UI2DSprite>();
        // Applies the values right away rather than waiting for the first LateUpdate.
        LateUpdate();
    }

    void LateUpdate()
    {
        if (_sprite != null)
        {
            _sprite.leftAnchor.Set(AnchorLeft, 0f);
            _sprite.rightAnchor.Set(AnchorRight, 0f);
            _sprite.topAnchor.Set(AnchorTop, 0f);
            _sprite.bottomAnchor.Set(AnchorBottom, 0f);
            _sprite.Update();
        }
    }
}
