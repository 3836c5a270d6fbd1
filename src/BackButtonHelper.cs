/*
 * Persistent singleton that maps the Escape or Q key to an action chosen by a static back-button
 * state. Other code sets the state through SetCurrentState or by assigning it directly. Each
 * Update checks the key and, based on CurrentState, quits, loads the previous scene, closes a
 * package, or closes a dialog, settings box or quit dialog. ReserveState remembers the last
 * non-overlay state so that closing a dialog box can return to it, and OnLevelWasLoaded resets the
 * state for the menu and puzzle scenes.
 */
using UnityEngine;


public class BackButtonHelper : MonoBehaviour
{
    /// <summary>
    /// ClOSE_DIALOGBOX, CLOSE_UI_BOX and CLOSE_INTERCEPTOR_PANEL act as overlay states:
    /// SetCurrentState never replaces them and never stores them in ReserveState.
    /// </summary>
    public enum BACK_BUTTON_STATE
    {
        EXIT,
        LOAD_PREVIOUSSCENE,
        EXIT_FROM_PACKAGE,
        ClOSE_DIALOGBOX,
        CLOSE_UI_BOX,
        OPEN_QUIT_DIALOG,
        CLOSE_QUIT_DIALOG,
        CLOSE_INTERCEPTOR_PANEL



    }

    static BackButtonHelper Instance;
    public static bool isBackSceneLoaded = false;
    public static BACK_BUTTON_STATE CurrentState;
    public static BACK_BUTTON_STATE ReserveState;
    /// <summary>
    /// Stays -1 until a level other than the menu scene loads.
    /// </summary>
    public static int PreviousLevelLoaded = -1;



    void Awake()
    {
        if (Instance != null && Instance != this)
        {
            Destroy(this.gameObject);
        }
        else
        {
            DontDestroyOnLoad(this.gameObject);
            Instance = this;
        }
    }

    public static void SetCurrentState(BACK_BUTTON_STATE State)
    {
       


        // While an overlay is current, new states go only to ReserveState. For example, with
        // CurrentState CLOSE_UI_BOX, SetCurrentState(EXIT_FROM_PACKAGE) leaves CurrentState as it
        // is and sets ReserveState to EXIT_FROM_PACKAGE. Leaving an overlay needs CloseDialogBox,
        // a scene handled by OnLevelWasLoaded, Start or a direct assignment.
        if (CurrentState != BACK_BUTTON_STATE.ClOSE_DIALOGBOX &&
            CurrentState != BACK_BUTTON_STATE.CLOSE_UI_BOX &&
             CurrentState != BACK_BUTTON_STATE.CLOSE_INTERCEPTOR_PANEL)
            CurrentState = State;

        // An overlay passed in still becomes CurrentState when the current state is not an
        // overlay, while ReserveState keeps the screen to return to.
        if (State != BACK_BUTTON_STATE.ClOSE_DIALOGBOX && State != BACK_BUTTON_STATE.CLOSE_UI_BOX && State != BACK_BUTTON_STATE.CLOSE_INTERCEPTOR_PANEL)
            ReserveState = State;

       
    }

    private void ExitFromApplication()
    {
        Debug.Log("CALLED EXIT");
        Application.Quit();
    }

    private void CloseRestorePurhases()
    {
        if (UIManager.Instance != null)
        {
            // DontRequireReceiver lets the broadcast reach components under UIManager without
            // error when none has SettingsHide; CurrentState is not changed here.
            UIManager.Instance.BroadcastMessage("SettingsHide", SendMessageOptions.DontRequireReceiver);
        }
    }

    private void CloseDialogBox()
    {
        DialogBox.GeneratorBehaviour.DestroyPurchaseBox();
        // Returns to the screen state that was saved before the dialog opened.
        CurrentState = ReserveState;
    }

    private void closePackage()
    {
        StatisticsLogger.LogPackageClosed(null, StatisticsLogger.PackageEvent.BACK);
        UIManager.Instance.DestroyDialogBox();
        UIManager.Instance.HidePage();
    }

    void Start()
    {
        isBackSceneLoaded = false;
        // Both states start at EXIT, and clearing isBackSceneLoaded allows a back-load.
        ReserveState = CurrentState = BACK_BUTTON_STATE.EXIT;
    }
    
    void computeBackButtonEvent() 
	{

        // GetKeyDown is true only in the frame the key goes down, so one press triggers one
        // action; Q is handled the same as Escape.
        if (Input.GetKeyDown(KeyCode.Escape) || Input.GetKeyDown(KeyCode.Q))
        {

            switch (CurrentState)
            {
                case BACK_BUTTON_STATE.EXIT:
                    ExitFromApplication();
                    break;
                case BACK_BUTTON_STATE.LOAD_PREVIOUSSCENE:
                    LoadPreviousScene();
                    break;
                case BACK_BUTTON_STATE.EXIT_FROM_PACKAGE:
                    InterstitialUpdater.ShowInterstitial();
                    closePackage();
                    break;
                case BACK_BUTTON_STATE.ClOSE_DIALOGBOX:
                    CloseDialogBox();
                    break;
                case BACK_BUTTON_STATE.CLOSE_UI_BOX:

                    CloseRestorePurhases();
                    break;

                // The key is ignored while the interceptor panel is up.
                case BACK_BUTTON_STATE.CLOSE_INTERCEPTOR_PANEL:
                    break;
                case BACK_BUTTON_STATE.OPEN_QUIT_DIALOG:
                    InterstitialUpdater.ShowInterstitial();
                    // During play the back key opens the quit dialog; otherwise it leaves the
                    // puzzle scene.
                    if (Puzzle.Instance.IsGamePlaying)
                        Puzzle.Instance.ShowQuitDialog();
                    else
                        LoadPreviousScene();
                    break;
                case BACK_BUTTON_STATE.CLOSE_QUIT_DIALOG:
                    Puzzle.Instance.DestroyDialogBox();
                    break;
                default:
                    ExitFromApplication();
                    break;
                    

            }

            
        
        }	
        
	}

    private void LoadPreviousScene()
    {
        // Prevents starting a second load while isBackSceneLoaded is true; it is cleared in Start
        // and when the menu scene loads.
        if (!isBackSceneLoaded)
        {
            StartCoroutine(GoHomeHelper.LoadPreviousScene());
        }
    }

    void OnLevelWasLoaded(int level)
    {
        // The menu level is never recorded, so PreviousLevelLoaded holds the last other level.
        if (level != (int)GlobalConst.SceneName.StartScene)
            PreviousLevelLoaded = level;


        switch (level)
        {
            // Back in the menu scene, the key exits and a new back-load is allowed.
            case (int)GlobalConst.SceneName.StartScene:
                isBackSceneLoaded = false;
                BackButtonHelper.CurrentState = BackButtonHelper.BACK_BUTTON_STATE.EXIT;
                break;
            case (int)GlobalConst.SceneName.LevelScene:
                // In the puzzle scene a feature flag chooses between the quit dialog and going
                // straight back.
                if (FeatureManager.IsShowQuitDialog())
                    BackButtonHelper.CurrentState = BackButtonHelper.BACK_BUTTON_STATE.OPEN_QUIT_DIALOG;
                else
                    BackButtonHelper.CurrentState = BackButtonHelper.BACK_BUTTON_STATE.LOAD_PREVIOUSSCENE;
                break;
            default:
                
                break;
        }
    }



    void Update()
    {
        computeBackButtonEvent();
    }
}
