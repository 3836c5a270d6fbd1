/*
 * Scales carousel items by their distance from the scroll view's centre. Init chooses the axis
 * from the grid arrangement, sets the largest counted distance to cell size × childsInvolved, and
 * collects the CaroselItem children. Each frame, every item gets a strength from 1 at the centre
 * down to 0 at that distance, and then grows, moves forward in depth and changes alpha. With one
 * item the scaling is removed, and there is no per-frame work. Dispose stops the scaling until the
 * next Init.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using System.Linq;

    namespace Carosel
    {

        public class CaroselItem : MonoBehaviour
        {
            [SerializeField]
            AnimatedAlpha alpha;
            [SerializeField]
            UIWidget widget;
            [SerializeField]
            float scaleIncreaseBy = 0.3f;

            Vector3 StartingScale = Vector3.zero;

            float _alphaMinValue = 0.5f;

            void Awake()
            {
                StartingScale = transform.localScale;
            }

            public void UpdateScale(float modifierStrength)
            {
                if(modifierStrength > 0)
                {
                    // Stronger items draw on top, e.g. strength 0.74 gives depth 7.
                    widget.depth = (Mathf.RoundToInt(modifierStrength * 10));
                    // With a start scale of 1, scaleIncreaseBy 0.3 and strength 0.5, each axis
                    // becomes 1.15.
                    transform.localScale = new Vector3(StartingScale.x + scaleIncreaseBy * modifierStrength, StartingScale.y + scaleIncreaseBy * modifierStrength, StartingScale.z + scaleIncreaseBy * modifierStrength);
                }
                else
                {
                    widget.depth = 0;
                    transform.localScale = StartingScale;
                }

                UpdateItemColor();
            }

            public void DeleteScale()
            {
                transform.localScale = Vector3.one;
                alpha.alpha = 0;
            }

            void UpdateItemColor()
            {
                // Scale 1.15 gives 1 − 0.15 × 6 = 0.1; scale 1 gives 1, which the Min caps at 0.5,
                // so alpha never exceeds 0.5.
                float scaledAlpha = (1 - (transform.localScale.x - 1)*6);
                alpha.alpha = Math.Min(_alphaMinValue, scaledAlpha);
            }

        }

        public class UICarosel : MonoBehaviour
        {
            [SerializeField]
            UIGrid grid;
            [SerializeField]
            int childsInvolved = 1;

            [HideInInspector]
            public bool isInit;
            List<CaroselItem> CaroselItemsList = new List<CaroselItem>();
            private float maxOffset;
            private bool scrollViewIsHorizontal;
            [SerializeField]
            private UIScrollView mDrag;

            public void Init()
            {
                if (grid.arrangement == UIGrid.Arrangement.Horizontal)
                {
                    // With cellWidth 200 and one child involved, items 200 or more from the centre
                    // get no scaling.
                    maxOffset = grid.cellWidth * childsInvolved;
                    scrollViewIsHorizontal = true;
                }
                else
                {
                    scrollViewIsHorizontal = false;
                    maxOffset = grid.cellHeight * childsInvolved;
                }
                UpdateItems();
                isInit = true;
            }

            void Update()
            {
                ScaleItems();
            }

            public void UpdateItems()
            {
                // Inactive children are included, and the list is rebuilt on every call.
                CaroselItemsList =  GetComponentsInChildren<CaroselItem>(true).ToList();
                DeleteScaling();
            }

            
            public void Dispose()
            {
                isInit = false;
                CaroselItemsList.Clear();
            }

            void DeleteScaling()
            {
                // Only a lone item is reset; with more items ScaleItems sets each scale every
                // frame.
                if (CaroselItemsList.Count == 1)
                {
                    foreach (var item in CaroselItemsList)
                    {
                        item.DeleteScale();
                    }
                }
            }

            private void ScaleItems()
            {
                // Nothing runs before Init or after Dispose, or with fewer than two items.
                if (!isInit || CaroselItemsList.Count <= 1)
                {
                    return;
                }

                Transform mTrans = mDrag.panel.cachedTransform;
                Vector3 mCenteredObject = mTrans.localPosition;
                Transform selfTransform = this.transform;

                foreach (var item in CaroselItemsList)
                {
                    if(item != null)
                    {
                        // The offset is zero when the panel position is the negative of the item's
                        // position. For example, a panel at x −400 and an item at x 400 give 0 and
                        // strength 1, and an item at 600 gives 200.
                        float offset = scrollViewIsHorizontal? Mathf.Abs(mCenteredObject.x + item.transform.localPosition.x) : Mathf.Abs(mCenteredObject.y + item.transform.localPosition.y);
                        // Beyond maxOffset the strength is negative, and UpdateScale restores the
                        // start scale and depth 0.
                        float strongness = 1 - offset / maxOffset;
                        item.UpdateScale(strongness);
                    }
                }
            }
        }
    }
