/*
 * Builds the banner row of a store section whose content type is BANNER or BANNERS_SET. Old
 * children are destroyed, and a container is made: either a plain widget as wide as all the
 * banners plus a margin, or an instance of the banner-set prefab. One banner prefab is added per
 * StoreBanner. Plain rows are chained side by side with anchors, while sets hand layout to
 * BannersSetManager. The list is then given to the section, and sets start rotating.
 * UpdateBannerSetPrefab has to be called before a BANNERS_SET section is built, since that prefab
 * field is only set there.
 */
using System.Collections.Generic;
using UnityEngine;

public class BannerLayout
{
    /// <summary>
    /// This one list object is assigned to every section built, so a later CreateBanners call
    /// clears and refills what an earlier section holds.
    /// </summary>
    List<GameObject> bannersList;
    GameObject bannerPrefab;
    int bannersLength;
    GameObject BannerSetPrefab;
    string pathBannersSet = "Prefabs/BannersSet";

    public BannerLayout(GameObject bannerPrefab)
    {
        bannersList = new List<GameObject>();
        this.bannerPrefab = bannerPrefab;
        bannersLength = 0;
    }

    public void UpdateBannerSetPrefab(GameObject BannerSetPrefab)
    {
        this.BannerSetPrefab = BannerSetPrefab;
    }

    public void CreateBanners(SectionBehaviour uiSection, DLC.StoreSection section)
    {
        if (section.ContentType != DLC.StoreSectionContentType.BANNER && section.ContentType != DLC.StoreSectionContentType.BANNERS_SET)
        {
            return;
        }

        // Destroy is deferred to the end of the frame, so the old children still exist while the
        // new ones are added.
        foreach (Transform oldBannerContainer in uiSection.itemsList)
        {
            GameObject.Destroy(oldBannerContainer.gameObject);
        }
        // The banners of the destroyed rows leave the list with them.
        bannersList.Clear();

        CreateBannerHorizontalLayout(uiSection, section);

        // The section's type, filter flag and list are set only when at least one banner was
        // created.
        if (bannersList.Count != 0 )
        {
            uiSection.ContentType = section.ContentType;
            uiSection.ShowInFilter = section.AlwaysShowInFilter;
            uiSection.bannersList = this.bannersList;

            if (section.ContentType == DLC.StoreSectionContentType.BANNERS_SET)
            {
                uiSection.StartChangeBanners();
            }
        }
    }

    GameObject AddBannerToRow(DLC.StoreBanner banner, Transform row)
    {
        GameObject bannerInstance = NGUITools.AddChild(row.gameObject, bannerPrefab);
        var bannerbehaviour = bannerInstance.GetComponent<BannerBehaviour>();
        bannerbehaviour.SetBannerProperties(banner);
        return bannerInstance;
    }

    void CreateBannerHorizontalLayout(SectionBehaviour uiSection, DLC.StoreSection section)
    {
        var banners = section.Banners;

        // A section with no banners is hidden and keeps its fields.
        if (banners.Count == 0)
        {
            uiSection.gameObject.SetActive(false);
            return;
        }

        uiSection.gameObject.SetActive(true);

        // With widths 300 and 200 the total is 500, and AddBannerContainer makes the row 500 + 20
        // × 2 = 540 wide.
        bannersLength = GetMaxBannersLength(banners);
        GameObject BannerContainer;

        if (section.ContentType == DLC.StoreSectionContentType.BANNERS_SET)
        {
            BannerContainer = NGUITools.AddChild(uiSection.gameObject, BannerSetPrefab);
        }
        else
        {
            BannerContainer = AddBannerContainer(uiSection.gameObject, bannersLength, banners.Count);
        }

        foreach (var banner in banners)
        {
            if (section.ContentType == DLC.StoreSectionContentType.BANNERS_SET)
            {
                     // Banners of a set go under the prefab's UIGrid, so the prefab must contain
                     // one.
                     var grid = BannerContainer.GetComponentInChildren<UIGrid>();
                     bannersList.Add(AddBannerToRow(banner, grid.transform));
            }
            else
            {
                    bannersList.Add(AddBannerToRow(banner, BannerContainer.gameObject.transform));
            }
        }

        if (bannersList.Count == 0)
        {
            NGUITools.DestroyImmediate(uiSection.gameObject);
        }
        if (section.ContentType != DLC.StoreSectionContentType.BANNERS_SET && bannersList.Count != 0)
        {
            UpdateBannersSize(BannerContainer.transform);
        }
        else if (section.ContentType == DLC.StoreSectionContentType.BANNERS_SET && bannersList.Count != 0)
        {
            BannerContainer.GetComponent<BannersSetManager>().UpdateGrid();
        }
    }

    /// <summary>
    /// A single banner is stretched across the container. Otherwise the first runs from the
    /// container to the next banner, the last from the previous banner to the container, and each
    /// middle one sits between its neighbours.
    /// </summary>
    void UpdateBannersSize(Transform parent)
    {
        if (bannersList.Count == 1)
        {
            UpdateBannerAnchors(bannersList[0], parent, parent, 0);
        }
        else
        {
            for (int i = 0; i < bannersList.Count; i ++)
            {
                if (i == 0)
                {
                    UpdateBannerAnchors(bannersList[i], parent, bannersList[i + 1].transform, i);
                }
                else if (i == (bannersList.Count - 1)) //End Banner
                {
                    UpdateBannerAnchors(bannersList[i], bannersList[i - 1].transform, parent, i);
                }
                else
                {
                    UpdateBannerAnchors(bannersList[i], bannersList[i - 1].transform, bannersList[i + 1].transform, i);
                }
            }
        }
    }

    /// <summary>
    /// Set gives each anchor a 5-unit offset, and the relative values below then pick edges. The
    /// first banner runs from the container's left edge (0) to the next banner's left edge (0). The
    /// last runs from the previous banner's right edge (1) to the container's right edge (1). A
    /// middle banner runs from the previous banner's right edge to the next one's left edge.
    /// </summary>
    void UpdateBannerAnchors(GameObject banner, Transform leftPosition, Transform RightPosition, int currentBannerPosition)
    {
        var uiwidjet = banner.GetComponent<UIWidget>();
        // Width follows height, so anchoring fixes the width and the height comes from the aspect
        // ratio.
        uiwidjet.keepAspectRatio = UIWidget.AspectRatioSource.BasedOnHeight;
        uiwidjet.leftAnchor.Set(0F, 5F);
        uiwidjet.rightAnchor.Set(0F, 5F);

        uiwidjet.leftAnchor.target = leftPosition;
        uiwidjet.rightAnchor.target = RightPosition;

        if (bannersList.Count > 1)
        {
            if (currentBannerPosition == 0)
            {
                uiwidjet.leftAnchor.relative = 0.0F;
                uiwidjet.rightAnchor.relative = 0.0F;
            }
            else if (currentBannerPosition == (bannersList.Count - 1))
            {
                uiwidjet.leftAnchor.relative = 1.0F;
                uiwidjet.rightAnchor.relative = 1.0F;
            }
            else
            {
                uiwidjet.leftAnchor.relative = 1.0F;
                uiwidjet.rightAnchor.relative = 0F;
            }
        }
        else
        {
            uiwidjet.leftAnchor.relative = 0.0F;
            uiwidjet.rightAnchor.relative = 1.0F;
        }

        uiwidjet.ResetAndUpdateAnchors();
    }

    int GetMaxBannersLength(List<DLC.StoreBanner> banners)
    {
        int result = 0;
        foreach(var banner in banners)
        {
            result += (int)banner.Size.x;
        }
        return result;
    }

    GameObject AddBannerContainer(GameObject parent,int containerWidth,int bannersLentgh)
    {
        GameObject bannerContainer = NGUITools.AddChild(parent);
        bannerContainer.name = "bannerLayout";

        var grid = bannerContainer.AddComponent<UIWidget>();
        // 20 units per banner allow for the anchor offsets between them.
        grid.width = containerWidth + 20 * bannersLentgh;
        return bannerContainer;
    }
}
