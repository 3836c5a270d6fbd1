/*
 * Slider that redraws its foreground and places its thumb whenever ForceUpdate runs. A Filled
 * sprite has its fill amount set, with a horizontal or vertical fill direction forced to match the
 * slider's orientation; any other foreground is clipped through drawRegion. The thumb track is
 * built from the foreground's corners, or the background's if there is no foreground, moved in by
 * the border and extra offsets and turned into world space, and the thumb is placed along it by
 * value.
 */
using UnityEngine;

public class UISliderCalvevel : UISlider
{
    public override void ForceUpdate()
    {
        // Clearing the flag marks this pass as the pending refresh.
        mIsDirty = false;

        if (mFG != null)
        {
            UIBasicSprite bs = mFG as UIBasicSprite;

            if (isHorizontal)
            {
                if (bs != null && bs.type == UIBasicSprite.Type.Filled)
                {
                    // Other fill directions, such as radial ones, keep their setting and only get
                    // fillAmount.
                    if (bs.fillDirection == UIBasicSprite.FillDirection.Horizontal ||
                        bs.fillDirection == UIBasicSprite.FillDirection.Vertical)
                    {
                        bs.fillDirection = UIBasicSprite.FillDirection.Horizontal;
                        bs.invert = isInverted;
                    }
                    bs.fillAmount = value;
                }
                else
                {
                    // drawRegion is the left, bottom, right and top fractions: value 0.3 draws the
                    // left 30% (0,0,0.3,1), or inverted the right 30% (0.7,0,1,1).
                    mFG.drawRegion = isInverted
                        ? new Vector4(1f - value, 0f, 1f, 1f)
                        : new Vector4(0f, 0f, value, 1f);
                    // Hidden below 0.001 so that no sliver is drawn when the slider is empty.
                    mFG.enabled = value > 0.001f;
                }
            }
            else if (bs != null && bs.type == UIBasicSprite.Type.Filled)
            {
                if (bs.fillDirection == UIBasicSprite.FillDirection.Horizontal ||
                    bs.fillDirection == UIBasicSprite.FillDirection.Vertical)
                {
                    bs.fillDirection = UIBasicSprite.FillDirection.Vertical;
                    bs.invert = isInverted;
                }
                bs.fillAmount = value;
            }
            else
            {
                // Vertical clipping: 0.3 shows the bottom 30%, or inverted the top 30%.
                mFG.drawRegion = isInverted
                    ? new Vector4(0f, 1f - value, 1f, 1f)
                    : new Vector4(0f, 0f, 1f, value);
                mFG.enabled = value > 0.001f;
            }
        }

        if (thumb != null)
        {
            if (mFG != null || mBG != null)
            {
                // NGUI corners run bottom-left, top-left, top-right, bottom-right.
                var corners = mFG != null ? mFG.localCorners : mBG.localCorners;
                var padding = mFG != null ? mFG.border : mBG.border;
              
                // Only corners 0 and 2 get the extra 70 units, so the midpoint of each side edge
                // moves in by 35 units beyond the border inset.
                corners[0].x += padding.x + 70;
                corners[1].x += padding.x;
                corners[2].x -= padding.z + 70;
                corners[3].x -= padding.z;
                corners[0].y += padding.y;
                corners[1].y -= padding.w;
                corners[2].y -= padding.w;
                corners[3].y += padding.y;

                var trans = mFG != null ? mFG.cachedTransform : mBG.cachedTransform;
                for (int i = 0; i < 4; ++i)
                {
                    // Moved to world space because SetThumbPosition takes a world position.
                    corners[i] = trans.TransformPoint(corners[i]);
                }

                if (isHorizontal)
                {
                    Vector3 start = Vector3.Lerp(corners[0], corners[1], 0.5f);
                    Vector3 end = Vector3.Lerp(corners[2], corners[3], 0.5f);
                    SetThumbPosition(Vector3.Lerp(start, end, isInverted ? 1f - value : value));
                }
                else
                {
                    // These offsets are in world units because the corners were already
                    // transformed; the track runs 40% of the way across, from 0.18 above the
                    // bottom to 0.14 below the top.
                    var buffer = new Vector3(0f, -0.14f, 0f);
                    var buffer2 = new Vector3(0f, -0.18f, 0f);

                    var start = Vector3.Lerp(corners[0] - buffer2, corners[3], 0.4f);
                    var end = Vector3.Lerp(corners[1] + buffer, corners[2], 0.4f);

                    SetThumbPosition(Vector3.Lerp(start, end, isInverted ? 1f - value : value));
                }
            }
        }
    }
}
