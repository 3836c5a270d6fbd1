/*
 * Drives a showcase page: after a short delay it lays out its image grid, and when shown it waits
 * until every child image has loaded its texture before playing the showcase animation. Two flags
 * stop each coroutine from starting again while it is already running.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class ShowcasePageBehaviour : PageBehaviour
{
    public ScrollHorizontalSnap scrollSnap;
    public UILabel txt;
    public bool isMyImagesPackageActive;
    public UIGrid grid;

    private bool isRepositionActive;
    private bool isCorutineActive;

    void Start()
    {
        RepositionPackageGrid();
    }

    public void RepositionPackageGrid()
    {
        if (!isRepositionActive)
            this.StartCoroutine(RepositionPackageCorutine());
    }

    public void OnBecameVisible()
    {
        Debug.Log("IS OBJECT VISIBLE !!!!!!!!!!!!!!!!!!");
    }

    IEnumerator RepositionPackageCorutine()
    {
        isRepositionActive = true;

        UIWidget widjet = this.GetComponent<UIWidget>();
        // Zero offsets anchor this widget to its parent's edges before the grid is measured.
        widjet.SetAnchor(widjet.cachedTransform.parent.gameObject, 0, 0, 0, 0);

        yield return new WaitForSeconds(0.2f);

        if (grid.transform.childCount > 0)
        {
            // Every cell uses the first child's width plus 50 spacing; a 300-wide first child
            // gives 350-wide cells.
            grid.cellWidth = grid.transform.GetChild(0).GetComponent<UIWidget>().width + 50;
            grid.Reposition();
        }

        isRepositionActive = false;
    }

    public void SetListener(int imagesCount, GameObject positionListener)
    {
        scrollSnap.Screens = imagesCount;       
        scrollSnap.PositionListener = positionListener;
    }

    public void ShowPage()
    {
        if (!isCorutineActive)
            StartCoroutine(ShowPageCorutine());
    }

    private IEnumerator ShowPageCorutine()
    {
        isCorutineActive = true;
        List<ImageBehavior> imageBehaviorsList = grid.GetComponentsInChildren<ImageBehavior>().ToList();

        if (imageBehaviorsList != null && imageBehaviorsList.Count > 0)
        {
            var isAllTexturesLoaded = false;
            // Each pass copies every item's flag in turn and stops at the first unloaded one, so
            // the loop exits only once all are loaded. It rechecks every fixed update.
            while (!isAllTexturesLoaded)
            {
                foreach (var item in imageBehaviorsList)
                {
                    isAllTexturesLoaded = item.TextureLoaded;
                    if (!item.TextureLoaded)
                        break;
                }

                yield return new WaitForFixedUpdate();
            }
            yield return new WaitForSeconds(0.2f);
            UIManager.Instance.PlayShowCaceAnimation(true);
            isCorutineActive = false;
        }
        else
        {
            // With no images, the animation plays at once.
            UIManager.Instance.PlayShowCaceAnimation(true);
            isCorutineActive = false;
        }
    }
}
