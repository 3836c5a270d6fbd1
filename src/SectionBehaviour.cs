/*
 * Drives one store section row. SetSectionProperties loads the row's name, cover texture and
 * toggle from a StoreSection, and the toggle's expanded state swaps graphics and shows or hides
 * the package holder. Opening the section hands it to PackageSelectorBuilder to build packages.
 * For banner-set sections, a coroutine advances a BannersSetManager through bannersList every
 * timeRefresh seconds, and purchases raised through UIManager.OnBannerPurchased remove
 * subscription banners, possibly destroying the whole section. Most state changes end by asking
 * PackageSelectorBuilder to rebuild the sections table.
 */
using UnityEngine;
using System.Collections;
using System.Linq;
using System.Collections.Generic;
using DLC;
using Assets.Scripts.Shared.Tool;

public class SectionBehaviour : MonoBehaviour, IHaveTexture
{
	[SerializeField]
	private UIToggle sectionToggle;
	/// <summary>
	/// Index into bannersList of the banner the set manager was last moved to; changeIndexBanner
	/// keeps it in range.
	/// </summary>
	int currentIndexBanner = 0;
	public Transform itemsList;
	UIWidget packageHolder;
	public UIGrid packageGrid;
	public UIScrollView scroll;
	public UILabel sectionName;
	public UILabel downName;
	
	bool isChangeBannersStarted;
	bool isHide;
	GameObject packagePrefab;
	[SerializeField]
	UI2DSprite graphicOn, graphicOff;
	public StoreSectionContentType ContentType;
	public bool ShowInFilter;

	StoreSection storeSection;

	public UITexture textureSection;
	Texture CachedTexture;

	BackButtonBehavior buttonBack;

	private bool isBannerDeleted = false;
	private bool textureLoaded = true;
	
	private BannersSetManager _managerBannersSet;

	public List<GameObject> bannersList;
	public bool NeedSetTexture = true;

	private int _gridLayoutCellSize;
	private float timeRefresh = 5f;

	private string _name;

	public UILabel TextColor;

	public bool HideToggle
    {
        get {
            return storeSection != null ? storeSection.HideToggle : false;
        }
    }

	public StoreSection StoreSection
	{
		get { return storeSection; }
	}

	public UIToggle SectionToggle
	{
		get { return sectionToggle; }
	}

	public bool IsTextureLoaded()
	{
		return textureLoaded;
	}

	public bool SectionExpanded
	{
		get { return sectionToggle != null ? sectionToggle.value : true; }
		set
		{
			if (sectionToggle != null)
			{
				sectionToggle.value = value;
				graphicOn.enabled = value;
				graphicOff.enabled = !value;				

				if (FeatureManager.CurrentPuzzlesVersion == FeatureManager.AVAILABLE_VERSIONS.YOUR_JIGSAW_PUZZLES_ANDROID || FeatureManager.CurrentPuzzlesVersion == FeatureManager.AVAILABLE_VERSIONS.YOUR_JIGSAW_PUZZLES_IOS)
				{
					ChangeTextColor();
				}

				// The holder is active only while the toggle is off, and the sections table is
				// then rebuilt for the new height.
				packageHolder.cachedGameObject.SetActive(!value);
				PackageSelectorBuilder.instance.UpdateSectionsTable();
			}

		}
	}

	private void RepositionScrollAfterFilters()
	{
		if (scroll)
		{
			scroll.ResetPosition();
		}

		if (_managerBannersSet)
		{
			// findCenterBanner re-syncs currentIndexBanner with whichever banner the manager now
			// reports as current, so Next is called on that banner.
			_managerBannersSet.UpdateGridAndResetScroll();
			findCenterBanner();
			_managerBannersSet.Next(bannersList[currentIndexBanner].transform);
		}
	}

	void Awake()
	{
		// itemsList must carry both a UIWidget and a UIGrid, because UpdateAligment and
		// DelayedAligment read them.
		packageHolder = itemsList.GetComponent<UIWidget>();
		packageGrid = itemsList.GetComponent<UIGrid>();

		if (FeatureManager.CurrentPuzzlesVersion == FeatureManager.AVAILABLE_VERSIONS.YOUR_JIGSAW_PUZZLES_ANDROID || FeatureManager.CurrentPuzzlesVersion == FeatureManager.AVAILABLE_VERSIONS.YOUR_JIGSAW_PUZZLES_IOS)
		{
			if (TextColor != null)
			{
				TextColor.color = Color.white;
			}
		}
	}

	void Start()
	{
		// The handler is removed again in OnDestroy, so a destroyed section stops receiving
		// purchase events.
		UIManager.OnBannerPurchased += DeleteSubscriptionBanner;
		if (sectionToggle != null)
		{
			_gridLayoutCellSize = packageHolder.height;
		}

		PackageSelectorBuilder.instance.UpdateSectionsTable();
	}

	public void SetSectionProperties(StoreSection currentSectionStore, GameObject objectPackage, StoreSectionContentType ContentType)
	{
		// A section without a name only loses its toggle. storeSection stays null, so HideToggle
		// reads false and the rest of the setup is skipped.
		if (string.IsNullOrEmpty(currentSectionStore.Name))
		{
			if (sectionToggle != null)
			{
				Destroy(sectionToggle.gameObject);
			}
		}
		else
		{
			string textureURL = string.Empty;
			_name = currentSectionStore.Name;
			downName.text = "Check it out";
			ShowInFilter = currentSectionStore.AlwaysShowInFilter;
			this.ContentType = currentSectionStore.ContentType;

			storeSection = currentSectionStore;
			packagePrefab = objectPackage;

			if (!string.IsNullOrEmpty(currentSectionStore.ImageURL))
			{
				textureURL = currentSectionStore.ImageURL;
			}
			else
			{
				// Random.Range with ints excludes the upper bound, so with three picture sets the
				// index is 0, 1 or 2.
				textureURL = storeSection.PictureSets[Random.Range(0, storeSection.PictureSets.Count)].CoverPath;
			}

			if (currentSectionStore.HideToggle && sectionToggle != null)
			{
				Destroy(sectionToggle.gameObject);
			}
			
			LocalTextureLoader.RequestTexture(this, textureURL, textureSection);

			buttonBack = FindObjectOfType<BackButtonBehavior>().GetComponent<BackButtonBehavior>();

			GetComponent<UIWidget>().height = 10;

			// When no name label is assigned, the coroutine waits to the end of the frame and then
			// uses the first UILabel among the children, inactive ones included.
			if (sectionName == null)
				StartCoroutine(DelayedName(_name));
			else
				SetSectionName(currentSectionStore.Name);
			
		}
	}

	public void UpdateAligment()
	{
		if (packageHolder == null || packageHolder.cachedTransform == null) return;
		// DelayedAligment reads child 0's size, so an empty holder skips the layout. Otherwise the
		// layout runs 0.1 seconds later.
		if (packageHolder.cachedTransform.childCount == 0)
			return;
		Invoke("DelayedAligment", 0.1F);
	}

	void DelayedAligment()
	{
		UIManager.PrepareGrid(packageGrid, packageHolder.width, packageHolder.cachedTransform.GetChild(0).GetComponent<UIWidget>().localSize, false);
	}

	IEnumerator DelayedName(string name)
	{
		yield return new WaitForEndOfFrame();
		if (sectionName == null)
			sectionName = GetComponentsInChildren<UILabel>(true)[0];
		SetSectionName(name);
	}

	private void SetSectionName(string name)
	{
		if (FeatureManager.CurrentPuzzlesVersion == FeatureManager.AVAILABLE_VERSIONS.YOUR_JIGSAW_PUZZLES_ANDROID || FeatureManager.CurrentPuzzlesVersion == FeatureManager.AVAILABLE_VERSIONS.YOUR_JIGSAW_PUZZLES_IOS)
		{
			sectionName.text = "[b]" + name.ToUpper();
		}
		else
		{
			sectionName.text = name.ToUpper();
		}
	}

	private void OnDestroy()
	{
		UIManager.OnBannerPurchased -= DeleteSubscriptionBanner;
		if (isBannerDeleted && PackageSelectorBuilder.instance != null)
		{
			PackageSelectorBuilder.instance.UpdateSectionsTable();
		}

		// CachedTexture comes from LocalTextureLoaded and is released here together with the
		// section.
		DestroyImmediate(CachedTexture);
		StopAllCoroutines();
		
		if (sectionToggle != null)
		{
			sectionToggle.onChange.Clear();
		}
	}

	void ChangeTextColor()
	{
		if (TextColor != null)
		{
			if (graphicOn.enabled)
			{
				// An alpha of 150/255, about 0.59, dims the text while graphicOn is shown;
				// otherwise the text is fully opaque.
				TextColor.alpha = 150f / 255f;
			}
			else
			{
				TextColor.alpha = 1;
			}
		}
	}

	public void OpenSection()
	{
		// Only this entry point records the last opened section and shows the loading screen.
		// OpenSectionWithCheck opens the section directly when the name matches.
		Content.LastOpenSection = _name;
		UIManager.Instance.HideTopNoAdsButton();
		LoadingScreen.Instance.ShowLoadingScreenImmediately();
		openSection();
	}

	public void OpenSectionWithCheck(string checkName)
	{
		if (checkName == _name)
		{
			openSection();
		}
	}

	public void LocalTextureLoaded(List<UITexture> victims)
	{
		textureLoaded = true;
		CachedTexture = LocalTextureLoader.GetTextureFromVictims(victims, textureSection);
	}

	void openSection()
	{
		Debug.Log("SECTION NAME = " + _name);
		BackButtonBehavior.isSectionOpened = true;
		BackButtonBehavior.isBackMenu = true;
		buttonBack.alphaChange(1);

		// Packages are built for this section. Then the sections container is hidden, and the
		// table and package storage are refreshed.
		PackageSelectorBuilder.instance.CreatePackages(this, storeSection);
		PackageSelectorBuilder.instance.SectionsContainer.gameObject.SetActive(false);
		PackageSelectorBuilder.instance.UpdateSectionsTable();
		UIManager.Instance.UpdatePackageStorage();
	}

	public void StartChangeBanners()
	{
		_managerBannersSet = GetComponentInChildren<BannersSetManager>();
		StartCoroutine(changeBanner());
	}

	void OnEnable()
	{
		// OnDisable stops every coroutine, so the banner loop is restarted here only if it had
		// been started and the object was disabled before.
		if (isHide && isChangeBannersStarted)
		{
			StartCoroutine(changeBanner());
		}
	}
	
	void OnDisable()
	{
		isHide = true;
		StopAllCoroutines();
	}

	IEnumerator changeBanner()
	{
		isChangeBannersStarted = true;
		while (true)
		{
			yield return new WaitForSeconds(timeRefresh);
			Debug.Log("CALLED CORUTINE !!!!");
			// DeleteSubscriptionBanner sets IsCalled. After a deletion, one tick re-syncs the
			// index to the manager's current banner and clears the flag instead of advancing.
			if (_managerBannersSet.IsCalled == false)
			{
				changeIndexBanner();
				_managerBannersSet.Next(bannersList[currentIndexBanner].transform);
				Debug.Log("CALL CHANGE");
			}
			else
			{
				findCenterBanner();
				_managerBannersSet.IsCalled = false;
			}
		}
	}

	void UpdateBanners()
	{
		foreach (GameObject banner in bannersList)
		{
			banner.SetActive(true);
		}
	}

	public void DeleteSubscriptionBanner(string itemID)
	{
		bool isDeleted = false;

		if (ContentType == StoreSectionContentType.UNDEFINED)
			return;

		if (ContentType == StoreSectionContentType.BANNERS_SET)
			_managerBannersSet.IsCalled = true;

		// Passing true includes inactive banners, so hidden subscription banners are removed too.
		BannerBehaviour[] banners = gameObject.GetComponentsInChildren<BannerBehaviour>(true);
		foreach (BannerBehaviour banner in banners)
		{
			if (banner.isSubscriptionBanner)
			{
				isDeleted = true;
				bannersList.Remove(banner.gameObject);
				Destroy(banner.gameObject);
			}
		}

		if (isDeleted)
		{
			// With no banners left, the section object is destroyed at once and the table rebuilt.
			// The return skips the banner-set update, which would otherwise index an empty list.
			if (bannersList.Count() <= 0)
			{
				DestroyImmediate(gameObject);
				PackageSelectorBuilder.instance.UpdateSectionsTable();
				return;
			}
			
			if (ContentType == StoreSectionContentType.BANNERS_SET)
			{
				// The remaining banners are reactivated, the grid is laid out again and the
				// rotation moves on to the next banner.
				UpdateBanners();
				_managerBannersSet.UpdateGrid();
				changeIndexBanner();
				_managerBannersSet.Next(bannersList[currentIndexBanner].transform);
			}
		}
	}

	private void changeIndexBanner()
	{
		currentIndexBanner++;
		// The index wraps to the start: with three banners, index 2 becomes 3 and then 0.
		currentIndexBanner = currentIndexBanner >= bannersList.Count ? 0 : currentIndexBanner;
	}

	private void findCenterBanner()
	{
		// Steps forward cyclically until the index points at the banner the manager reports as
		// current.
		while (_managerBannersSet.IsCurrentBanner(bannersList[currentIndexBanner]) == false)
		{
			changeIndexBanner();
		}
	}
}
