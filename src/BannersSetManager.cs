/*
 * Drives a scrollable strip of banners. It caches the scroll view, the child grid and the grid's
 * centering component. The carousel starts only when there is more than one banner; otherwise
 * scrolling is disabled. UpdateGrid refreshes the carousel and re-sorts and repositions the grid
 * after items change. Next and RecenterScroll move the centered item, and IsCalled becomes true on
 * the scroll view's first momentum move.
 */
using System;
using UnityEngine;

public class BannersSetManager : MonoBehaviour
{
    [SerializeField]
    Carosel.UICarosel carosel;

    UIScrollView _scroll;

    UIGrid _grid;

    private bool updateBannersManually = false;
    public bool IsCalled = false;

    UICenterOnChild _centerScroll;

    int _gridChild;

    bool _lerp;

    private void Awake()
    {
        this._scroll = GetComponent<UIScrollView>();
        this._grid = GetComponentInChildren<UIGrid>();

        // Needs a UICenterOnChild on the grid's GameObject.
        this._centerScroll = _grid.GetComponent<UICenterOnChild>();
        this._scroll.onMomentumMove += OnMomentumMove;
    }

    private void Start()
    {
        updateBannersManually = true;

        if (_grid.GetChildList().Count > 1)
            carosel.Init();
        else
            _scroll.enabled = false;
    }

    private void OnMomentumMove()
    {
        IsCalled = true;
    }

    public void UpdateGrid()
    {
        carosel.UpdateItems();
        if (_grid == null)
        {
            this._grid = GetComponentInChildren<UIGrid>();
        }
        _grid.GetComponent<UIWrapContent>().SortBasedOnScrollMovement();
        _grid.Reposition();
        // With one banner or none, scrolling is turned off; nothing in this class turns it back
        // on.
        if (_grid.GetChildList().Count <= 1)
        {
            _scroll.enabled = false;
        }
    }

    public void UpdateGridAndResetScroll()
    {
        UpdateGrid();
        _scroll.ResetPosition();
    }

    public void RecenterScroll()
    {
        _centerScroll.Recenter();
    }

    public void Next(Transform nextObject)
    {
        updateBannersManually = true;
        _centerScroll.Recenter();

        _centerScroll.CenterOn(nextObject);
    }

    public bool IsCurrentBanner(GameObject currentBanner)
    {
        return Equals(currentBanner, _centerScroll.centeredObject);
    }

    private void OnDestroy()
    {
        // Unsubscribes so the scroll view stops calling into a destroyed component.
        _scroll.onMomentumMove -= OnMomentumMove;
        StopAllCoroutines();
    }
}
