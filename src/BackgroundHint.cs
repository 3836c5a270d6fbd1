/*
 * Shows a texture through the required UITexture, fades it by switching its alpha between the
 * opacity field and zero, and can shrink its widget by a fixed fraction. Start installs a blank
 * texture, so calls that touch the image must come after Start. OnDestroy destroys whatever
 * texture is assigned at that moment.
 */
using UnityEngine;

[RequireComponent(typeof(UITexture))]
public class BackgroundHint : MonoBehaviour
{
    UITexture _image;
    bool _visible = false;
    UIWidget _widget;

    public float opacity = 1.0f;
    public bool IsInitializedHintSize = false;

    private float persentOfWidthWholePicture = 0.0137f;

    void Awake()
    {
        _widget = GetComponent<UIWidget>();
    }

    void Start()
    {
        _image = gameObject.GetComponent<UITexture>();
        _image.mainTexture = TextureWizard.GetBlankTexture();
    }

    void OnDestroy()
    {
        DestroyImmediate(_image.mainTexture);
        _image = null;
    }

    public void ChangeState(bool newState)
    {
        _visible = newState;
        UpdateOpacity();
    }

    public void UpdateOpacity()
    {
        Color temp = _image.color;
        // Hiding sets alpha to zero and leaves the object active. A new opacity value takes effect
        // only on the next UpdateOpacity or ChangeState call.
        temp.a = _visible ? opacity : 0f;
        _image.color = temp;
    }

    public void SetTexture(Texture2D tex)
    {
        _image.mainTexture = tex;
    }

    public Texture GetTexture()
    {
        return _image.mainTexture;
    }

    public void ChangeSizeHint()
    {
        // Each call trims about 1.37% from each side length, rounded: a 1000x500 widget becomes
        // 986x493, since 13.7 rounds to 14 and 6.85 rounds to 7. Repeated calls compound.
        _widget.height = _widget.height - Mathf.RoundToInt((_widget.height * persentOfWidthWholePicture));
        _widget.width = _widget.width - Mathf.RoundToInt((_widget.width * persentOfWidthWholePicture));
    }

    public int Width
    {
        get
        {
            return _widget.width;
        }
    }

    public int Height
    {
        get
        {
            return _widget.height;
        }
    }

    public float AspectRatio
    {
        get
        {
            return _widget.aspectRatio;
        }
    }
}
