/// <summary>
/// Markers of a preview image, by their index in PreviewImageBehaviour's markers.
/// </summary>
public enum marker
{
    PAID = 0
}
