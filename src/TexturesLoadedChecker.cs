using UnityEngine;

/// <summary>
/// Tells whether every texture holder under this object has its texture.
/// </summary>
public class TexturesLoadedChecker : MonoBehaviour
{
    public bool AllTexturesLoaded
    {
        get
        {
            foreach (MonoBehaviour behaviour in GetComponentsInChildren<MonoBehaviour>())
            {
                IHaveTexture holder = behaviour as IHaveTexture;
                if (holder != null && !holder.IsTextureLoaded())
                {
                    return false;
                }
            }
            return true;
        }
    }
}
