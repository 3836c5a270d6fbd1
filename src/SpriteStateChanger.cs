/*
 * Returns a copy of the struct with only pressedSprite replaced.
 */
using UnityEngine;
using UnityEngine.UI;

public class SpriteStateChanger
{
    public static SpriteState changeSpriteState(SpriteState st, Sprite sprite)
    {
        st.pressedSprite = sprite;

        return st;
    }
}
