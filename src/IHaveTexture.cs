/*
 * Callback for loaded local textures on UITexture targets, plus a loaded-state query.
 */
using System.Collections.Generic;
using UnityEngine;

public interface IHaveTexture 
{

    void LocalTextureLoaded(List<UITexture> victims);
    bool IsTextureLoaded();

}
