/*
 * Singleton MonoBehaviour that runs the package-page UI. PackageWasClicked picks or creates a
 * showcase or preview page and passes it to ShowPage, and HidePage plays the matching hide
 * animation. The locked and packagesVisible flags gate these transitions, and OnPageShown and
 * OnPageHidden reset them. Purchase requests go through PurchaseRequired, which shows store
 * offers, then interceptor banners, then a plain purchase box, in that order of preference.
 * RebuildPackage reopens the active page through the PageReopen coroutine once transitions settle.
 * Static helpers relay events to child components by BroadcastMessage, and only while Instance is
 * set.
 */
using UnityEngine;
using DLC;
using System.Linq;
using System.Collections;
using Tutorial;
using DialogBox;
using System.Collections.Generic;
using System;
using System.IO;

[RequireComponent(typeof(PackageSelectorBuilder))]
public class UIManager : MonoBehaviour {
	/// <summary>
	/// Set false by ShowPage and true again only by OnPageHidden. Together with locked, it decides
	/// PackageCanBeChanged.
	/// </summary>
	private bool packagesVisible = true;
	public static Action<string> OnBannerPurchased = null;
	public bool isPackageSpecial;
	/// <summary>
	/// The page currently shown. ShowPage destroys the previous one when the code differs, and
	/// OnPageHidden destroys preview pages.
	/// </summary>
	private PageBehaviour	activePage = null;
	public bool	isPackageChild;
	/// <summary>
	/// True while a rebuild started by RebuildPackage is pending. ChangeLoadingScreenVisibity then
	/// ignores hide requests, so the loading screen stays up until PageReopen finishes.
	/// </summary>
	private bool	_isPackageRebuild = false;
	/// <summary>
	/// Set by ShowPage and HidePage so a second transition cannot start mid-animation. OnPageShown
	/// and OnPageHidden clear it.
	/// </summary>
	private bool	locked = false;
	/// <summary>
	/// Snapshot of child PackageBehavior components. It is filled only by UpdatePackageStorage, and
	/// the cover, download and archive relays work on it.
	/// </summary>
	private List<PackageBehavior>	packagesStorage = new List<PackageBehavior>();
	PreloaderBehavior	preloader;
	[SerializeField] private GameButtonsBehavior	gameButtonsHelper;

	public ModeToggleBehavior[]	modeSelectors;
	public PageBehaviour ActivePage{
		get { return activePage; }
	}

	/// <summary>
	/// Returns 1. OnScrollerPositionChanged uses it as the default mode when no mode of the picture
	/// is STARTED, and StartGame stores it as the last used mode.
	/// </summary>
	int	lastUsedMode	{ 
		get {
				return 1;
		}
	}

	public PreviewPageHelper previewPageHelper {
		get { return activePage.previewPageHelper; }
	}

	public ArrowController arrowController {
		get { return _arrowController; }
	}

	/// <summary>
	/// True only between Awake and OnDestroy of a live instance.
	/// </summary>
	public static bool Available {
		get { return Instance != null && _isAvailable; }
	}

	/// <summary>
	/// Writes the alpha of the MyCollection panel. 0 hides it while a showcase is open, and
	/// HidePage sets it back to 1.
	/// </summary>
	public int AnimatedMyCollection {
		set { animatedMyCollection.alpha = value; }
	}


	public static UIManager Instance;
	static bool _isAvailable = false;
	private DialogBoxBehaviour	dialogBox;

	public PreviewButtonBehavior PreviewButton;
	public MusicButtonBehaviourNGUI musicPlayer;

	#region InterceptorPanel

	private GameObject			_activeInterceptor = null;
	private GameObject			_interceptorPrefab = null;
	private GameObject			_interceptorBannerPrefab = null;
	private GameObject			_interceptorContainer = null;
	private GameObject			_offerPrefab = null;

	#endregion
	
	private GameObject			AddToFavouriteButton;
	public GameObject			MyCollection;
	private AnimatedAlpha		animatedMyCollection;

	
	public StoreOffer ConfirmedOffer = null;

	[SerializeField] private GameObject		fullscreen;
	[SerializeField] private AnimatedAlpha	imgOptionsPanelAlpha;
	[SerializeField] private ArrowController	_arrowController;

	public void OpenFullScreenWindow() {
		fullscreen.SetActive(true);
	}

	/// <summary>
	/// Registers the singleton and caches the interceptor and offer prefabs from Resources. If no
	/// object named "UI controlls" exists, the container stays null and both ShowInterceptorPanel
	/// overloads do nothing.
	/// </summary>
	void Awake() {
		MyCollection = GetComponentInChildren<MyCollectionBehavior>().gameObject;
		animatedMyCollection = MyCollection.GetComponent<AnimatedAlpha>();
		Instance = this;
		_isAvailable = true;

		_interceptorPrefab = Resources.Load("Prefabs/InterceptContainer") as GameObject;
		_interceptorBannerPrefab = Resources.Load("Prefabs/InterceptBanner") as GameObject;
		_interceptorContainer = GameObject.Find("UI controlls");
		_offerPrefab = Resources.Load("Prefabs/Offer") as GameObject;
	}
	
	void Start() {
		initPreloader();
		musicPlayer.enabled = true;
		gameObject.AddComponent<AnimationLoader>();

	}


	/// <summary>
	/// Clears the singleton so that the static relays and Available stop reaching a destroyed
	/// instance.
	/// </summary>
	void OnDestroy() {
		_isAvailable = false;
		Instance = null;
	}

	/// <summary>
	/// Refetches content when the app regains focus and ContentLoader reports the loaded content as
	/// expired.
	/// </summary>
	void OnApplicationFocus(bool focus)
	{
		if (focus && ContentLoader.IsExpired)
		{
			ContentLoader.Fetch();
		}
	}


	/// <summary>
	/// Broadcasts to this object and all its children, and does nothing when no instance is
	/// available.
	/// </summary>
	public static void TransmitMessage(string message, object arg, SendMessageOptions options)
	{
		if (_isAvailable && Instance != null)
		{
			Instance.BroadcastMessage(message, arg, options);
		}
	}

	/// <summary>
	/// Creates the purchase box only once. Later calls reuse it while the reference is non-null.
	/// </summary>
	public void CreateDialogBox()
	{
		if (dialogBox == null)
		{
			dialogBox = GeneratorBehaviour.CreatePurchaseBox();
		}
	}
	
	public void DestroyDialogBox () {
		if (dialogBox != null) {
			// Restores the back-button state saved in ReserveState before the dialog goes away.
			BackButtonHelper.CurrentState = BackButtonHelper.ReserveState;
			Destroy(dialogBox.gameObject, 0);
		}
	}

	/// <summary>
	/// With the flag set, it shows the loading screen, refreshes the top background, offers the
	/// subscription banner when no subscription is active, triggers the name-menu back action and
	/// optionally destroys the showcase page. Otherwise it opens the my-collection mode.
	/// </summary>
	public void UpdateGameMode(bool needSetMyCollectionMode, bool needDestroyShowCaseBehavior = true) {
		if (needSetMyCollectionMode) {
			BackButtonBehavior nameMenuBehavior          = GetComponentInChildren<BackButtonBehavior>();
			BannerPuzzlesBehavior bannerPuzzlesBehavior  = GetComponentInChildren<BannerPuzzlesBehavior>();
			TopPanelBackgroundManager bgManager          = GetComponentInChildren<TopPanelBackgroundManager>();
			
			LoadingScreen.Instance.ShowLoadingScreenImmediately();
			
			
			bgManager.UpdateBackgdound(false);
			if(!SubscriptionItem.IsPurchasedActive){
				    bannerPuzzlesBehavior.ShowSubscribePuzzleBanner();
			}
			nameMenuBehavior.ClickNameMenu();
			if(needDestroyShowCaseBehavior){
				DestroyShowCasePageBehavior();
			}
		}else{
			MyCollectionBehavior.OpenMyCollectionMode();
		}
		
	}
	
	public void DestroyShowCasePageBehavior(){
		if(activePage != null){
			DestroyImmediate(activePage.gameObject);
		}
	}

	/// <summary>
	/// Shows the loading screen only when the given set code is the one on the active page.
	/// </summary>
	public static void NeedShowLoadingScreenImeediatly(string code){
		if(Instance != null && Instance.activePage != null){
			if(Instance.activePage.code.Equals(code)){
				LoadingScreen.Instance.ShowLoadingScreenImmediately();
			}
		}
	}
	public static void TransmitMessage(string message, object arg)
	{
		if (_isAvailable && Instance != null)
		{
			Instance.BroadcastMessage(message, arg);
		}
	}

	/// <summary>
	/// Hides the image options panel (alpha 0) when the centered scroll item is the more-puzzles
	/// button, and shows it otherwise.
	/// </summary>
	public void UpdateGamePanelState(GameObject centeredScrollObject){
		MorePuzzlesButtonBehavior moreButton = centeredScrollObject.GetComponent<MorePuzzlesButtonBehavior>();
		imgOptionsPanelAlpha.alpha =  moreButton != null ? 0 : 1;
	}
	
	/// <summary>
	/// Assumes the active page carries a ShowcasePageBehaviour.
	/// </summary>
	public void StartGame(bool needStartNewGame, bool ignoreVideoPlayer = false) {
		
		GameState.isStartedNewGame = needStartNewGame;

	    bool showMyImages = this.activePage.GetComponent<ShowcasePageBehaviour>().isMyImagesPackageActive;

		// In the my-images package the gallery quota is checked for the next count (index + 1). If
		// it is refused, the subscription purchase box opens instead of a game.
		if (showMyImages && !GalleryPurchasedInfo.isNewGameAllowed(GameState.GetIndex() + 1)) {
			 PucrhaseRequiredForUnityIap();	
		} else {
			
			StatisticsLogger.LogPackageClosed(null, StatisticsLogger.PackageEvent.START_PUZZLE);
			
			// Records the mode and picture before the preloader starts. Content.LastUsed is what
			// setGameIndex later uses to scroll back to this picture.
			SettingsManager.SetInt(SettingsManager.lastUsedMode, lastUsedMode);
			Picture lastUsedPicture = Content.GetActivePictureSet().GetAvailablePicture(GameState.GetIndex());
			Content.LastUsed = lastUsedPicture;
			// Forgets the last open section unless the player came from a section or from my
			// collection.
			if (!BackButtonBehavior.isSectionOpened&&!PackageSelectorBuilder.instance.isMyCollectionActive) {
				Content.LastOpenSection = null;
			}
			MusicPlayer.childMode = Content.GetPictureSet(lastUsedPicture.PictureSetAlias).isPackageChild;
			
			StatisticsLogger.TrackPackageGameStarted(lastUsedPicture.PictureSet.Name);
			
			
			
			if (!TutorialController.TutorialCompleted) {
				TutorialController.UpdateTutorialSate();
			}

			// Only a new game wipes the saved progress. Continuing keeps SaveGameManager state.
			if (needStartNewGame)
				SaveGameManager.Reset();

			preloader.ShowPreloader();

		}
	}

	public void ChangeLoadingScreenVisibity(int visibility){
		// Any non-zero value counts as visible.
		bool visible = Convert.ToBoolean(visibility);
		if (visible) {
			LoadingScreen.Instance.ShowLoadingScreenImmediately();
		} else if(!visible && !_isPackageRebuild){
			LoadingScreen.Instance.DisableLoadingScreen();
		}
	}
	

	
	public void OnPageShown() {
		locked = false;
	}
	
	/// <summary>
	/// Preview pages are destroyed once hidden and their assets unloaded. Showcase pages stay until
	/// replaced.
	/// </summary>
	public void OnPageHidden() {
		locked = false;
		packagesVisible = true;
		if (activePage.GetType() == typeof(PreviewPageBehaviour)) {
			Destroy(activePage.gameObject);
			Resources.UnloadUnusedAssets();
		}
	}
	
	public void PackageStatusChanged(PictureSet set) {
		BroadcastMessage("UpdatePackageStatus", set, SendMessageOptions.DontRequireReceiver);
		
	}



	/// <summary>
	/// Ignored while locked. needMoveToNew is true when there is no page yet or the code changes,
	/// and only then is the child difficulty selector recreated.
	/// </summary>
	public void ShowPage(PageBehaviour page, bool needShowPage = true) {
		if (!locked) {

			bool needMoveToNew = activePage == null;

			locked = true;
			packagesVisible = false;

			// Switching to a different package destroys the old page at once and re-arms
			// needMoveToEnd, so the next PackageWasClicked may jump to the image of the day again.
			if (activePage != null && activePage.code != page.code) {
					needMoveToNew = true;
					needMoveToEnd = true;
				
				DestroyImmediate(activePage.gameObject);
				Resources.UnloadUnusedAssets();
			}
			
			activePage = page;
			
			if (activePage.GetType() == typeof(ShowcasePageBehaviour)) {
				// The my-collection panel is hidden while a showcase is open. HidePage restores
				// it.
				AnimatedMyCollection = 0;

				bool showMyImages = activePage.GetComponent<ShowcasePageBehaviour>().isMyImagesPackageActive;

				// needShowPage false means MovePackageToEnd already scrolled the page, so the
				// page's own ShowPage call is skipped. setGameIndex still runs to sync GameState
				// with the scroll.
				if (needMoveToNew) {
					SelectChildDifficultyMode.CreateChildDifficulty(Content.GetPictureSet(activePage.code).isPackageChild);
				}
				
				if (!showMyImages) {
					if (needShowPage) {

							activePage.GetComponent<ShowcasePageBehaviour>().ShowPage();
						_setActiveAddFavoriteButton(page, false);
					}
					setGameIndex();
					
				} else {
					// An empty my-images gallery plays its own show animation instead of the
					// page's ShowPage.
					if (Content.MyImages.Size > 0) {
						activePage.GetComponent<ShowcasePageBehaviour>().ShowPage();
					} else {
						GetComponent<Animation>().Play("ShowcaseShowMyImages");
						_setActiveAddFavoriteButton(page, false);
					}
					
					PlayMyImagesAnimation("ShowGalleryButtons");
					setGameIndex();
				}
				
				
				GameState.PictureSetAlias = page.code;
				PreviewButton.changeButtonSprites(false);

				// The preview page is created after GameState.PictureSetAlias is set for the new
				// code.
				activePage.createPreviewPage(showMyImages);

				activePage.previewPageHelper.changePreviewPageAlpha();

			}
			
			if (activePage.GetType() == typeof(PreviewPageBehaviour)) {

				GetComponent<Animation>().Play("PreviewShow");

				var pSet = GetActivePageSet();
				// Starts as DOWNLOAD with the button disabled. For example, a downloadable,
				// non-purchasable set ends as DOWNLOAD with the button enabled, and a purchasable
				// one ends as PURCHASE with the button disabled.
				bool isDownloadButtonCouldBeShown = false;
				
				PreviewOptionsPanelBehaviour.PreviewOptionsPanelState state = PreviewOptionsPanelBehaviour.PreviewOptionsPanelState.DOWNLOAD;
				
				if (pSet != null) {

					bool isImageOfTHeDay = pSet.IsImageOfTheDay;

					if (pSet.CouldBeDownloaded) {
						isDownloadButtonCouldBeShown = true;
					}
					
					Debug.Log("ISA PICTURE SET COULD BE PURCAHSED = "+pSet.CouldBePurchased);
					if (pSet.CouldBePurchased) {
						state = PreviewOptionsPanelBehaviour.PreviewOptionsPanelState.PURCHASE;
						isDownloadButtonCouldBeShown = false;
					}
					
					// The checks run in order and later ones override earlier ones. A paid set
					// with the paid status suppressed that is not for subscription shows DOWNLOAD,
					// with the button enabled only while it is not downloaded or not unpacked. The
					// image of the day wins over everything.
					if(pSet.CouldBePurchased && pSet.SuppressStatusPaid && !pSet.isForSubscription) {
						isDownloadButtonCouldBeShown  = ((pSet.Status == PictureSetStatus.NOT_DOWNLOADED || pSet.Status == PictureSetStatus.NOT_UNPACKED));
						state = PreviewOptionsPanelBehaviour.PreviewOptionsPanelState.DOWNLOAD;
					}
					
					if (isImageOfTHeDay && pSet.CouldBeDownloaded) {
						isDownloadButtonCouldBeShown = (pSet.Status == PictureSetStatus.NOT_DOWNLOADED || pSet.Status == PictureSetStatus.NOT_UNPACKED) && !pSet.Autoload;
						state = PreviewOptionsPanelBehaviour.PreviewOptionsPanelState.DOWNLOAD;
					}
				}
				
				SetPreviewPageState(state, isDownloadButtonCouldBeShown);
			}
		}
		
	}

	/// <summary>
	/// Only raises alpha from 0 to 1 and never lowers it.
	/// </summary>
	private void ChangeActivePageAlpha(bool needShowPage){
		if (activePage != null) {
			AnimatedAlpha animatedAlpha = activePage.GetComponent<AnimatedAlpha>();
			if(animatedAlpha.alpha == 0 && needShowPage){
				animatedAlpha.alpha = 1;
			}
		}
	}

	public void PlayShowCaceAnimation(bool needPlayShowCaseAnimation){
		if(needPlayShowCaseAnimation){
			GetComponent<Animation>().Play("ShowcaseShow");
			ChangeActivePageAlpha(true);
		}
	}
	#region VUNGLE_SDK

	private void CreateVungleFailedDialogBox(){
		DialogBox.GeneratorBehaviour.CreateInfoDialogBox ("Sorry, no video ad available for your country at this moment. Try again later.");
	}

	/// <summary>
	/// Both messages go to every child, and children without a receiver are skipped.
	/// </summary>
	public void SetPreviewPageState(PreviewOptionsPanelBehaviour.PreviewOptionsPanelState previewPanelState, bool isDownloadButtonInteractable) {

		BroadcastMessage("SetPreviewOptionsPanelState", previewPanelState, SendMessageOptions.DontRequireReceiver);

		BroadcastMessage("SetDownloadButtonState", isDownloadButtonInteractable, SendMessageOptions.DontRequireReceiver);
	}



	#endregion
	
	/// <summary>
	/// Scroll screens are offset by one from picture indices. If the last played picture belongs to
	/// this page, it jumps to screen index + 1. Otherwise the index comes from the current screen,
	/// e.g. screen 3 gives index 2.
	/// </summary>
	void setGameIndex(){
		Picture lastUsedPic = Content.LastUsed;
		if (lastUsedPic != null&&activePage.code == lastUsedPic.PictureSetAlias) {
			PictureSet	pset = Content.GetPictureSet(Content.LastUsed.PictureSetAlias);
			var		index = pset.GetPictureIndexInAvailables(lastUsedPic.IndexInPictureSet);
			gameObject.GetComponentInChildren<ScrollHorizontalSnap>().JumpToScreen(index+1, false);
			GameState.SetIndex(index);
		} else {
			GameState.SetIndex((activePage as ShowcasePageBehaviour).scrollSnap.CurrentScreen - 1 );
		}
	}
	//we don`t want that our GalleryButtonsPanel override play funcitnality by default animation system instead we play it directly
	public void PlayMyImagesAnimation(string animName){
		// Enabling the state on layer 1 at weight 0.2 blends it over layer 0 rather than replacing
		// the clip started by Play.
		AnimationState animationState = GetComponent<Animation>()[animName];
		animationState.layer = 1; 
		animationState.enabled = true; 
		animationState.weight = 0.2f; 
	}

	/// <summary>
	/// The animation part runs only when unlocked and a page exists. The collection panel and
	/// back-button updates below run on every call.
	/// </summary>
	public void HidePage() {
		if (!locked &&activePage != null) {
			
			locked = true;
			
			if (activePage.GetType() == typeof(ShowcasePageBehaviour)) {
				bool showMyImages = activePage.GetComponent<ShowcasePageBehaviour>().isMyImagesPackageActive;

				// Picks the hide clip with or without buttons depending on whether the preview
				// page is flagged to show.
				bool isPreviewPageActive = false;
				if (previewPageHelper != null) {
					isPreviewPageActive = previewPageHelper.needShowPreviewPage;
				}
				if (!showMyImages) {
					GetComponent<Animation>().Play(isPreviewPageActive ? "ShowcaseHide" : "ShowcaseHideWithoutButtons");

					_setActiveAddFavoriteButton(activePage, true);
				} else {
					if(MyImagesGallery.Instance.isGalleryPanelShown){
						MyImagesGallery.Instance.CloseGalleryPanel();
					}
					if (Content.MyImages.Size > 0) {
						GetComponent<Animation>().Play(isPreviewPageActive ? "ShowcaseHide" : "ShowcaseHideWithoutButtons");
					} else {
						GetComponent<Animation>().Play("ShowcaseHideMyImages");
						_setActiveAddFavoriteButton(activePage, true);
					}

					// The gallery buttons are animated out only if the my-images panel is visible.
					if (PackageSelectorBuilder.instance.MyImagesPanel.GetComponent<UIWidget>().alpha > 0) {
						PlayMyImagesAnimation("HideGalleryButtons");
					}

				}
			} else {
				GetComponent<Animation>().Play("PreviewHide");
			}
			
		}
		if(!BackButtonBehavior.isSectionOpened&&!PackageSelectorBuilder.instance.isMyCollectionActive){
			AnimatedMyCollection = 1;
		}
		BackButtonHelper.SetCurrentState(BackButtonHelper.BACK_BUTTON_STATE.EXIT);

	}
	
	/// <summary>
	/// True when no transition is in progress and OnPageHidden has run since the last ShowPage.
	/// </summary>
	public bool PackageCanBeChanged{
		get{
			return !locked && packagesVisible;
		}
	}
	
	/// <summary>
	/// scrollPos is one ahead of the picture index, matching setGameIndex.
	/// </summary>
	public void OnScrollerPositionChanged(int scrollPos) {

		int useMode = lastUsedMode;
		Picture	lastUsedPicture = null;
		
		
			PictureSet set = Content.GetActivePictureSet();
			
			var index = scrollPos-1;
			lastUsedPicture = set.GetAvailablePicture(index);

		if (lastUsedPicture != null) {

			// Walks from the highest mode down, so useMode ends as the lowest STARTED mode. For
			// example, with modes 2 and 0 started it sets 2, then 0. With none started it stays 1.
			for (var i = GameState.TotalModes - 1; i >= 0; --i)
				if (lastUsedPicture.GetStatus(i) == PictureStatusState.STARTED)
					useMode = i;
			
			GameState.SetIndex(index);
			GameState.PictureSetAlias = lastUsedPicture.PictureSetAlias;
			GameState.Mode = useMode;

			bool isChildPack = Content.GetPictureSet(lastUsedPicture.PictureSetAlias).isPackageChild;
			// Child packs drive the child difficulty selector, which special packages first
			// create. Other packs hide that selector on special packages and refresh the
			// difficulty slider and game buttons.
			if(isChildPack){
				if(isPackageSpecial){
					SelectChildDifficultyMode.Create();
				}

				SelectChildDifficultyMode.UpdateGameMode(useMode);
			}else{
				if(isPackageSpecial && !isChildPack){
					SelectChildDifficultyMode.Hide();
				}

				PuzzleDifficultySlider.Instance.ChangeDifficulty(useMode);
				OnModeChanged();
			}

		}
	}
	
	public void OnModeChanged() {
		PictureSet set = Content.GetActivePictureSet();
		Picture pic = set.GetAvailablePicture(GameState.GetIndex());

		// && binds tighter than ||. A picture is open if it is free, if its paid set is no longer
		// purchasable and not for subscription, or if its subscription set is no longer
		// purchasable. For example, a non-free picture in a purchasable subscription set gets
		// LOCKED buttons.
		bool isSetCouldBeSeenInFullMode = (pic.IsFree || (set.IsPaid && !set.CouldBePurchased && !set.isForSubscription)) || set.isForSubscription && !set.CouldBePurchased;

		if (!isSetCouldBeSeenInFullMode) {
			gameButtonsHelper.UpdateGameButtonsStatus(PictureStatusState.LOCKED);
		} else {

			var status = pic.GetStatus(GameState.Mode);
			var rotation = pic.GetRotationState(GameState.Mode);
			
			gameButtonsHelper.UpdateGameButtonsStatus(status);

			gameButtonsHelper.RotationSlider.SetValue(rotation);
		}
	}
	
	/// <summary>
	/// Found by the "Preloader" tag. StartGame needs it, so Start must have run before a game
	/// starts.
	/// </summary>
	void initPreloader() {
		preloader = GameObject.FindGameObjectWithTag("Preloader").GetComponent<PreloaderBehavior>();
		Debug.Log("PRELOADER STATUS ="+preloader);
	}
	
	PictureSet GetActivePageSet() {
		if (activePage != null) {
			return Content.GetPictureSet(activePage.code);
		}
		
		return null;
	}

	public void DownloadRequired() {
		if (activePage != null) {
			DownloadRequired(activePage.code);
		}
	}

	/// <summary>
	/// The icon animation and the disabled download button apply only when the alias is the active
	/// page. The archive request is made for any non-empty alias.
	/// </summary>
	public void DownloadRequired(string alias) {
		if (!string.IsNullOrEmpty(alias)) {
			
			if (activePage != null && alias == activePage.code) {
				BroadcastMessage("LaunchDownloadIconAnimation", SendMessageOptions.DontRequireReceiver);
				BroadcastMessage("SetDownloadButtonState", false, SendMessageOptions.DontRequireReceiver);
			}
			
			ContentLoader.RequestArchive(alias);
		}
	}

	public void PurchaseRequired() {
		if (activePage != null) {
			Debug.Log("Purchase required: " + activePage.code);

			PictureSet pictureSet   = Content.GetPictureSet(activePage.code);
			Picture lastUsedPicture = pictureSet.GetAvailablePicture(GameState.GetIndex());
			
			// "Started" and "Completed" are aggregate pages. For them the trading item comes from
			// the set of the picture at the current index, and subscription sets are skipped.
			if (pictureSet != null && !pictureSet.Alias.Equals("Started") && !pictureSet.Alias.Equals("Completed")) {
				if (pictureSet != null && pictureSet.TradingItem != null && pictureSet.CouldBePurchased) {
					PurchaseRequired(pictureSet.TradingItem);
				} else if(!SubscriptionItem.IsPurchasedActive && pictureSet.isForSubscription && pictureSet.CouldBePurchased){
					// Opens the purchase box for the first active subscription item. When no case
					// applies, the purchase button is re-enabled.
					GeneratorBehaviour.CreatePurchaseBox(Content.Instance.subscriptionItems.Values.ToList().Find((sItem)=>{ return sItem.isActive;}));
				}else{
					BroadcastMessage("SetPurchaseButtonState", true, SendMessageOptions.DontRequireReceiver);
				}
			} else {
				if (lastUsedPicture != null && lastUsedPicture.PictureSet.TradingItem != null && !lastUsedPicture.PictureSet.isForSubscription) {
					PurchaseRequired(lastUsedPicture.PictureSet.TradingItem);
				}
			}

		}
	}
	/// <summary>
	/// Store offers take precedence over interceptor banners. If neither exists for the item, the
	/// purchase box opens directly.
	/// </summary>
	public void PurchaseRequired(TradingItem tradingItem) {
		List<StoreOffer> offers = Content.GetOffersFor(tradingItem.ItemID);
		if (offers.Count > 0) {
			ShowInterceptorPanel(offers);	
			return;
		}
			
		List<StoreBanner> interceptors = Content.GetInterceptorsFor(tradingItem.ItemID);
		if (interceptors.Count > 0) {
			ShowInterceptorPanel(tradingItem, interceptors);
			return;
		}
		
		PurchaseRequestConfirmed(tradingItem);
	}

	/// <summary>
	/// Removes any interceptor panel first so it does not stay behind the purchase box.
	/// </summary>
	public void PurchaseRequestConfirmed(TradingItem tradingItem) {
		HideInterceptorsPanel();
		GeneratorBehaviour.CreatePurchaseBox(tradingItem);
	}

	#region VUNGLE_RELATED_CODE
	
	/// <summary>
	/// The loading screen stays up while the video updater handles the request. Without an updater
	/// it is hidden and an info dialog is shown.
	/// </summary>
	public static void PlayVungleVideo() {
		LoadingScreen.Instance.ShowLoadingScreenImmediately();
		
		if(VideoRewardedUpdater.Instance != null){
				VideoRewardedUpdater.Instance.changeVideo();
				return;
		}
		LoadingScreen.Instance.HideLoadingScreenImmediately();
		Instance.CreateVungleFailedDialogBox();
	}

	public static void isUserCompleteSeeVideo(bool isCompleted){
			Debug.Log("IS USER COMPLETED  SEE VIDEO = "+isCompleted);
			// For a set that is not the image of the day, progress is saved and the page rebuilt
			// whether or not the video completed.
			if(!Content.GetActivePictureSet().IsImageOfTheDay){
						
						ContentLoader.Save();
						Instance.needMoveToEnd = false;
						Instance.RebuildPackage(true);
			}else{
				// For the image of the day, the reward requires a confirmed offer for the active
				// set (or the Started/Completed page) and a completed video. The current picture
				// is then marked strictly free.
				if(Instance != null && Instance.ConfirmedOffer != null
					&& (Instance.activePage.code.Equals(Instance.ConfirmedOffer.PictureSet.Alias)||Instance.activePage.code.Equals("Started")||Instance.activePage.code.Equals("Completed"))
					&& isCompleted){
								PictureSet activePictureSet = Content.GetActivePictureSet();
								Picture	pic = activePictureSet.GetAvailablePicture(GameState.GetIndex());
								pic.IsStrictlyFree = true;
								ContentLoader.Save();
								// Clearing needMoveToEnd keeps the reopened page on its current
								// picture instead of jumping to the image of the day. PageReopen
								// sets it back to true.
								Instance.needMoveToEnd = false;
								Instance.RebuildPackage(true);
				}else{
							LoadingScreen.Instance.HideLoadingScreenImmediately();
							Instance.CreateVungleFailedDialogBox();
				}
		}
	}
	#endregion


	#region INTERCEPTION

	public void ShowInterceptorPanel(TradingItem tradingItem, List<StoreBanner> interceptors) {
		
		if (_interceptorContainer != null) {
			// The panel starts at alpha 0, and the widget is passed to AddBanners along with the
			// banners.
			_activeInterceptor = NGUITools.AddChild(_interceptorContainer, _interceptorPrefab);

			UIWidget interceptorWidget = _activeInterceptor.GetComponent<UIWidget>();
			interceptorWidget.alpha = 0;
			InterceptorBehaviour interceptorBehaviour = _activeInterceptor.GetComponent<InterceptorBehaviour>();
			interceptorBehaviour.DefaultItem = tradingItem;
			interceptorBehaviour.AddBanners(interceptors, _interceptorBannerPrefab, interceptorWidget);
		}
	}
	
	
	public void ShowInterceptorPanel(List<StoreOffer> offers) {
		if (_interceptorContainer != null) {
			_activeInterceptor = NGUITools.AddChild(_interceptorContainer, _interceptorPrefab);

			UIWidget interceptorWidget = _activeInterceptor.GetComponent<UIWidget>();
			interceptorWidget.alpha = 0;
			InterceptorBehaviour interceptorBehaviour = _activeInterceptor.GetComponent<InterceptorBehaviour>();
			// Offer panels drop the default purchase button and list only the offers.
			interceptorBehaviour.RemoveDefaultButton();
			interceptorBehaviour.AddOffers(offers, _offerPrefab, interceptorWidget);
		}
	}
	/// <summary>
	/// Unlike HideInterceptorsPanel, it also re-enables the purchase button and restores the
	/// reserved back-button state.
	/// </summary>
	public void CloseInterceptorsPanel() {
	    
		HideInterceptorsPanel();
		BroadcastMessage("SetPurchaseButtonState", true, SendMessageOptions.DontRequireReceiver);
		BackButtonHelper.CurrentState = BackButtonHelper.ReserveState;
	}
	
	public void HideInterceptorsPanel() {
		NGUITools.Destroy(_activeInterceptor);
		_activeInterceptor = null;
	}
	#endregion

    #region PURCHASING
	/// <summary>
	/// Hides the dialog only when the product belongs to the set on the active page.
	/// </summary>
	public static void HidePurchaseDialog(string productID) {
		if (Available)
			Instance._hidePurchaseDialog(productID);
	}

	private void _hidePurchaseDialog(string productID) {
		PictureSet pictureSet = Content.GetPictureSetByProductID(productID);

		if (activePage != null && pictureSet != null && activePage.code == pictureSet.Alias) {
			BroadcastMessage("HideDialog", SendMessageOptions.DontRequireReceiver);
		}
	}

	public void PurchaseCancelled() {
		BroadcastMessage("HideDialog", SendMessageOptions.DontRequireReceiver);
		BroadcastMessage("SetPurchaseButtonState", true, SendMessageOptions.DontRequireReceiver);
	}

	public void PurchaseCancelled(string productID) {
		Debug.Log("PRODUCT ID ="+productID);
		PictureSet pictureSet = Content.GetPictureSetByProductID(productID);

		if (activePage != null && pictureSet != null && activePage.code == pictureSet.Alias) {
			BroadcastMessage("NoButtonClicked", SendMessageOptions.DontRequireReceiver);
		}
	}


	
	/// <summary>
	/// The store purchase is started here only for subscriptions. In every case the purchase button
	/// is re-enabled and the dialog hidden.
	/// </summary>
	public void PurchaseConfirmed(string productID, bool isSubcsriptionChosen = false) {
		if(isSubcsriptionChosen && UnityPluginsPurchase.Instance != null){
			UnityPluginsPurchase.Instance.BuyProductID(productID);
		}
		BroadcastMessage("SetPurchaseButtonState", true, SendMessageOptions.DontRequireReceiver);
		BroadcastMessage("HideDialog", SendMessageOptions.DontRequireReceiver);

	}

	#endregion

	public void RebuildPackage(bool needRebuild = false) {
		// Through UnityEngine.Object's bool conversion, this returns when the page is null or
		// already destroyed.
		if (activePage == false) {
			return;
		}
		// Preview pages, and forced rebuilds that arrive mid-transition, are hidden and reopened.
		// A showcase that can change in place only refreshes its game buttons. Clearing locked
		// right after HidePage lets PageReopen proceed once OnPageHidden marks packages visible.
		if (activePage.GetType() != typeof(ShowcasePageBehaviour) || (needRebuild && !PackageCanBeChanged)) {
			LoadingScreen.Instance.ShowLoadingScreenImmediately();
			_isPackageRebuild = true;
			HidePage();
			locked = false;
			StartCoroutine(PageReopen(activePage.code, needRebuild));
		} else {
				OnModeChanged();
		}
	}

	private void DestroyActivePage() {
		if (activePage != null) {
			DestroyImmediate(activePage.gameObject, true);
		}
	}

	bool needMoveToEnd = true;

	/// <summary>
	/// Polls each fixed update until PackageCanBeChanged. For forced rebuilds it saves the scroll
	/// screen from the page's first child before destroying the page, then reopens after two
	/// seconds and jumps back to that screen.
	/// </summary>
	private IEnumerator PageReopen(string code, bool needRebuild) {

		while (!PackageCanBeChanged) {
			yield return new WaitForFixedUpdate();
		}

		int screen = 0;
		if (needRebuild && activePage != null) {
			screen = activePage.gameObject.transform.GetChild(0).GetComponent<ScrollHorizontalSnap>().CurrentScreen;
			DestroyActivePage();
		}
		yield return new WaitForSeconds(2f);

		PackageWasClicked(code, false, needRebuild, screen);

		// Re-arms the image-of-the-day jump and lets the loading screen be hidden again.
		needMoveToEnd = true;
		_isPackageRebuild = false;
	}
	
	public void HideTopNoAdsButton(){
		TopNoAdsButtonBehavior topNoAdsButtonBehavior  = GetComponentInChildren<TopNoAdsButtonBehavior>();
		if(topNoAdsButtonBehavior != null){
			topNoAdsButtonBehavior.ChangeAlpha(0);
		}
	}

	/// <summary>
	/// Sets that are not regular, or have AVAILABLE status, open as showcase pages. Others open as
	/// preview pages, and their covers are requested when the preview page is first created.
	/// </summary>
	public void PackageWasClicked(string code, bool initiatedByUser, bool needJumpToScreen = false, int ScreenPosition = 0) {
		
		if (!PackageCanBeChanged) {
			return;
		}
		LoadingScreen.Instance.ShowLoadingScreenImmediately();
		HideTopNoAdsButton();
		PageBehaviour page = PackageSelectorBuilder.instance.getPageByCode(code);
		if (!Content.IsSetRegular(code) || Content.HasSetStatus(code, PictureSetStatus.AVAILABLE)) {
			
			if (page == null) {
				page = PackageSelectorBuilder.instance.CreatePage<ShowcasePageBehaviour>(code).GetComponent<PageBehaviour>();
			}
			
			var needShowPage = true;
			
			// The jump to the image of the day is tried only on the first open after a package
			// switch. The flag is cleared right after.
			if (needMoveToEnd) {
				needShowPage = MovePackageToEnd(code, page.gameObject);
			}
			needMoveToEnd = false;

			PictureSet set = Content.GetPictureSet(code);

			// The tutorial starts only for non-empty, non-child sets while it is not completed.
			if (!TutorialController.TutorialCompleted && set.Size > 0 && !set.isPackageChild) {
				TutorialController.InitTutorial();
			}
			
			Instance.ShowPage(page, needShowPage);
			// Runs after ShowPage, so setGameIndex has already used Content.LastUsed before it is
			// cleared for this set.
			ResetLastUsedPictureSet(code);
		} else {
			if (page == null) {
				page = PackageSelectorBuilder.instance.CreatePage<PreviewPageBehaviour>(code).GetComponent<PageBehaviour>();
				
				
				ContentLoader.RequestAllCovers(Content.GetPictureSet(code));
			}
			Instance.ShowPage(page, true);
		}
		StatisticsLogger.currentAlias = code;
		StatisticsLogger.LogCurrentPackage(initiatedByUser);
		BackButtonHelper.SetCurrentState(BackButtonHelper.BACK_BUTTON_STATE.EXIT_FROM_PACKAGE);
		
		PackageCodeKeeper.LastPackageCode = code;
		// Only used by PageReopen, to restore the saved scroll screen.
		if (needJumpToScreen) {
			TransmitMessage("ChangeCurrentScreen", ScreenPosition, SendMessageOptions.DontRequireReceiver);
		}
	}

	/// <summary>
	/// Returns false after scrolling to today's image-of-the-day picture (screen = file index + 1),
	/// which applies when the last played picture is not from this set. Started/Completed pages,
	/// sets without such a picture and any exception during lookup return true.
	/// </summary>
	private bool MovePackageToEnd(string code, GameObject page){
		if (!Content.StartedAlias.Equals(code)&&!Content.CompletedAlias.Equals(code)) {
			try{
				PictureSet set = Content.GetPictureSet(code);
				List<Picture> pictures = set.Pictures.ToList();
				Picture imageOfTheDayPicture = pictures.Find((picture) => {
					return picture.IsActiveTodayForImageOFTheDay;
				});
				if(imageOfTheDayPicture!=null){
					if(Content.LastUsed ==null || (Content.LastUsed != null && !set.Alias.Equals(Content.LastUsed.PictureSetAlias))){
						ScrollHorizontalSnap	scroll = page.GetComponentInChildren<ScrollHorizontalSnap>();
						scroll.JumpToScreen(imageOfTheDayPicture.ImageFileIndex + 1, true);
						return false;
					}
				}
			}catch(Exception){
			}
		}
		return true;
	}

	/// <summary>
	/// Opens the purchase box for the subscription item whose ID matches, and only without an
	/// active subscription.
	/// </summary>
	public void PucrhaseBanner(string BannerItemId){
		if(!SubscriptionItem.IsPurchasedActive){
			GeneratorBehaviour.CreatePurchaseBox(Content.Instance.subscriptionItems.Values.ToList().Find((sItem)=>{ return sItem.ItemID.Equals(BannerItemId);}));
		}
	}

	public void PucrhaseRequiredForUnityIap(){
		if(!SubscriptionItem.IsPurchasedActive){
			GeneratorBehaviour.CreatePurchaseBox(Content.Instance.subscriptionItems.Values.ToList().Find((sItem)=>{ return sItem.isActive;}));
		}
	}




	/// <summary>
	/// Clears the last used picture when it belongs to this set, so later opens follow the scroll
	/// position.
	/// </summary>
	void ResetLastUsedPictureSet(string code) {
		PictureSet set = Content.GetPictureSet(code);
		if (Content.LastUsed != null && set.Alias.Equals(Content.LastUsed.PictureSetAlias)) {
			Content.LastUsed = null;
		}
	}

	#region images_handling

	/// <summary>
	/// Must be called after package objects are created or removed. The cover, download and archive
	/// relays only reach components in this snapshot.
	/// </summary>
	public void UpdatePackageStorage() {
		packagesStorage.Clear();
		PackageBehavior[] packages = GetComponentsInChildren<PackageBehavior>();
		foreach (PackageBehavior package in packages) {
			packagesStorage.Add(package);
		}
	}

	public static void OnPackageCoverReady(string CoverPath) {

		if (Instance != null) {
			// Every package sharing the cover path refreshes its sprite.
			var items = Instance.packagesStorage.FindAll((PackageBehavior value) => {
				return value.getTexturePath() == CoverPath;
			});
			if (items != null) {
				foreach(var item in items){
					item.UpdateCoverSprite();
				}
			}
		}
	}

	public static void StartDownloadingArchives(string alias) {
		if (Instance != null) {
			foreach (PackageBehavior packagesBehavior in Instance.packagesStorage) {
				packagesBehavior.StartArchiveDownload(alias);
			}
		}
	}

	/// <summary>
	/// After the packages are notified, the active page is rebuilt if the processed archive is its
	/// own. Being unforced, this refreshes a showcase in place and reopens a preview.
	/// </summary>
	public void ArchiveProcessed(ContentLoaderEvent loaderEvent) {
		foreach (PackageBehavior pb in packagesStorage) {
			pb.ArchiveProcessed(loaderEvent);
		}
		if (activePage != null && loaderEvent.Alias == activePage.code) {
			RebuildPackage(false);
		}
	}


	#endregion
	
	/// <summary>
	/// Padding is 32x30 when the aspect is not checked or exceeds 1.6, and 20x30 otherwise. Columns
	/// are forced to 3 when ScreenSizeHelper requests it. Otherwise n cells fit when n*child +
	/// (n-1)*pad &lt;= fieldSize, e.g. (1000+32)/(200+32) = 4.45, giving 4.
	/// </summary>
	public static void PrepareGrid(UIGrid grid, int fieldSize, Vector2 childSize, bool isNeedCheckAspect = false) {
		float baseAspect = 1.6f;

		int maxPerLine;
		Vector2 cellPadding;
		
		if (!isNeedCheckAspect || CameraHelper.getAspect() > baseAspect) {
			cellPadding = new Vector2(32f, 30f);
			
		} else {
			cellPadding = new Vector2(20f, 30f);
		}
		
		if(ScreenSizeHelper.NeedChangeScreenSize()){
			maxPerLine = 3;
		}else{
			maxPerLine = Mathf.FloorToInt((fieldSize + cellPadding.x)/(childSize.x + cellPadding.x));
		}
		grid.cellWidth = childSize.x + cellPadding.x;
		grid.cellHeight = childSize.y + cellPadding.y;
		grid.maxPerLine = maxPerLine;
		grid.animateSmoothly = false;
		grid.Reposition();
	}
	#region favorite button

	/// <summary>
	/// Tells the favorite button which package code is current.
	/// </summary>
	private void _setActiveAddFavoriteButton(PageBehaviour page, bool stateButtonAddFavorite) {
		GetComponentInChildren<AddFavoriteButtonBehavior>().PackageClicked(page.code);
	}
	#endregion

	#region "amazon_related_calls"
	/// <summary>
	/// Passes the item ID to OnBannerPurchased subscribers, if any.
	/// </summary>
	public void BuyBanner(string itemID)
	{
		Debug.Log ("BuyBanner " + itemID);
		if (OnBannerPurchased != null) {
			OnBannerPurchased(itemID);
		}
	}
	#endregion
}
