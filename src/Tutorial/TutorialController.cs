/*
 * Runs a two-step first-launch tutorial whose mode is stored as an int through SettingsManager, so
 * it lasts beyond the scene. Static callers reach the enabled controller through static Actions
 * that it subscribes to in OnEnable and leaves in OnDisable; with none enabled, those calls do
 * nothing. ChangeTutorialMode picks the starting mode, and UpdateTutorialSate moves it from FIRST
 * to SECOND to COMPLETED. The first step shows a blackout and a pulsing hand over raised game
 * buttons. The second shows a scroll hand; a drag on the blackout swaps it for a slider hand, and
 * HideSliderHand then returns to the game hand.
 */
using System.Collections;
using UnityEngine;

namespace Tutorial
{
    public class TutorialController : MonoBehaviour
    {
        public enum TUTORIAL_MODE
        {
            UNDEFINED,
            FIRST_TUTORIAL,
            SECOND_TUTORIAL,
            COMPLETED
        };

        /// <summary>
        /// Game buttons are set to this depth outright in ShowGameHand, but the slider widgets have
        /// it added to their own depth.
        /// </summary>
        private const int WIDGET_DEPTH = 100;
        /// <summary>
        /// Set by the first handled drag and never reset here, so later drags do nothing for the
        /// life of this component.
        /// </summary>
        private bool isActive;

        private const string GameHandAnimationName = "ScaleHand";
        private const string SliderHandAnimationName = "MoveSliderHand";
        private const string ScrollAnimationName = "MoveHandAnimation";

        [SerializeField]
        private GameObject pageHolder;

        [SerializeField]
        private Animation GameHandAnimation;

        [SerializeField]
        private ScrollHandTweener ScrollHandAnimation;

        [SerializeField]
        private Animation SliderHandAnimation;

        [SerializeField]
        private Animation MyCollectionHand;

        [SerializeField]
        private GameObject tutorialBlackout;

        [SerializeField]
        private GameObject GameButtonsStorage;

        public static bool TutorialCompleted
        {
            get
            {
                return CurrentTutorialMode == TUTORIAL_MODE.COMPLETED;
            }
        }

        public static TUTORIAL_MODE GetCurrentTutorialMode
        {
            get
            {
                return CurrentTutorialMode;
            }
        }

        private static TUTORIAL_MODE CurrentTutorialMode
        {
            get
            {
                // Stored as the enum's int value, so reordering the enum members changes the
                // meaning of modes already saved.
                return (TUTORIAL_MODE)SettingsManager.GetInt(SettingsManager.TUTORIAL_MODE);
            }
            set
            {
                SettingsManager.SetInt(SettingsManager.TUTORIAL_MODE, (int)value);
            }
        }

        /// <summary>
        /// Static bridges from the static API to the enabled instance; two enabled controllers
        /// would both respond.
        /// </summary>
        private static System.Action OpenTutorialAction;
        private static System.Action HideSliderHandAction;
        private static System.Action HideStoreTutorialAction;

        private void OnEnable()
        {
            OpenTutorialAction += _OpenTutorial;
            HideSliderHandAction += _HideSliderHand;
            HideStoreTutorialAction += _HideStoreTutorial;
        }

        private void OnDisable()
        {
            OpenTutorialAction -= _OpenTutorial;
            HideSliderHandAction -= _HideSliderHand;
            HideStoreTutorialAction -= _HideStoreTutorial;
        }

        private void _OpenTutorial()
        {
            ShowTutorial();
        }

        private void ShowTutorial()
        {
            // Only FIRST_TUTORIAL and SECOND_TUTORIAL show anything; UNDEFINED and COMPLETED do
            // nothing.
            switch (CurrentTutorialMode)
            {
                case TUTORIAL_MODE.FIRST_TUTORIAL:
                    ShowFirstTutorial();
                    break;
                case TUTORIAL_MODE.SECOND_TUTORIAL:
                    ShowSecondTutorial();
                    break;
                default:
                    break;
            }
        }

        private void ShowFirstTutorial()
        {
            tutorialBlackout.SetActive(true);
            ShowGameHand();
        }

        private void _HideStoreTutorial()
        {
            // The activeSelf check leaves the blackout as it is when the store hand was not
            // showing.
            if (MyCollectionHand.gameObject.activeSelf)
            {
                MyCollectionHand.gameObject.SetActive(false);
                tutorialBlackout.SetActive(false);
            }     
        }

        public void ShowStoreTutorial()
        {
            tutorialBlackout.SetActive(true);
            MyCollectionHand.gameObject.SetActive(true);
            MyCollectionHand.Play(GameHandAnimationName);
        }

        private void ShowGameHand()
        {
            GameHandAnimation.gameObject.SetActive(true);
            GameHandAnimation.Play(GameHandAnimationName);
            
            // Passing true includes inactive buttons, so buttons hidden at this moment are raised
            // too.
            UIButton[] uiButtons = GameButtonsStorage.GetComponentsInChildren<UIButton>(true);

            foreach (UIButton btn in uiButtons)
            {
                btn.GetComponent<UIWidget>().depth = WIDGET_DEPTH;
            }
        }

        private void ShowScrollHand()
        {
            // Stops a pending wait from an earlier call, so two waits cannot both start the
            // tweener.
            StopAllCoroutines();
            StartCoroutine(ShowScrollHandCorutine());
        }

        private IEnumerator ShowScrollHandCorutine()
        {
            ScrollHandAnimation.gameObject.SetActive(true);
            ScrollHandAnimation.transform.parent.gameObject.SetActive(true);

            // Checks once per fixed step until the loading screen is gone, then waits one more
            // second before starting the hand loop.
            while(LoadingScreen.isVisible)
            {
                yield return new WaitForFixedUpdate();
            }

            yield return new WaitForSeconds(1f);
            ScrollHandAnimation.Play();
        }

        private void _HideSliderHand()
        {
            if (SliderHandAnimation.gameObject.activeSelf)
            {
                SliderHandAnimation.gameObject.SetActive(false);
                ShowGameHand();
            }
        }

        private void ShowSecondTutorial()
        {
            tutorialBlackout.SetActive(true);
            tutorialBlackout.GetComponentInChildren<TutorialBlackOutButtonBehavior>().EnableDragListener();
            // Inactive panels are not returned, so only active ones get depth 20.
            UIPanel[] uiPanel = pageHolder.GetComponentsInChildren<UIPanel>();

            foreach (UIPanel pnl in uiPanel)
            {
                pnl.depth = 20;
            }

            ShowScrollHand();
        }

        private void ShowSliderHandAnimation()
        {
            SliderHandAnimation.gameObject.SetActive(true);

            GameObject holder = SliderHandAnimation.transform.parent.gameObject;
            UIWidget[] uiWidgets = holder.GetComponentsInChildren<UIWidget>(true);
           

            foreach (UIWidget widget in uiWidgets)
            {
                // The depth is added, so a widget at depth 3 becomes 103.
                widget.depth += WIDGET_DEPTH;
            }

            SliderHandAnimation.Play(SliderHandAnimationName);
        }

        public void OnBlackOutTexturePressed()
        {

        }

        public void OnBlackOutTextureDragged()
        {

            // Acts only during the second tutorial and only on the first drag, which is what stops
            // the slider widgets from being raised twice.
            if (CurrentTutorialMode != TUTORIAL_MODE.SECOND_TUTORIAL)
            {
                return;
            }

            if (isActive)
            {
                return;
            }

            isActive = true;
            ScrollHandAnimation.transform.parent.gameObject.SetActive(false);
            ScrollHandAnimation.gameObject.SetActive(false);
            UIPanel[] uiPanel = pageHolder.GetComponentsInChildren<UIPanel>();

            foreach (UIPanel pnl in uiPanel)
            {
                pnl.depth = 20;
            }

            ShowSliderHandAnimation();
        }

        public static void ChangeTutorialMode()
        {
            // Any saved game sends a new UNDEFINED state straight to COMPLETED; other modes are
            // left alone.
            int savedGamesCount = SaveGameManager.LoadSavedGamesList().ToArray().Length;

            if (CurrentTutorialMode == TUTORIAL_MODE.UNDEFINED)
            {
                if (savedGamesCount > 0)
                {
                    CurrentTutorialMode = TUTORIAL_MODE.COMPLETED;
                }
                else
                {
                    CurrentTutorialMode = TUTORIAL_MODE.FIRST_TUTORIAL;
                }
            }
        }

        public static void UpdateTutorialSate()
        {
            switch (CurrentTutorialMode)
            {
                case TUTORIAL_MODE.FIRST_TUTORIAL:
                    CurrentTutorialMode = TUTORIAL_MODE.SECOND_TUTORIAL;
                    break;
                case TUTORIAL_MODE.SECOND_TUTORIAL:
                    CurrentTutorialMode = TUTORIAL_MODE.COMPLETED;
                    break;
                // From COMPLETED or UNDEFINED this goes to UNDEFINED, so a later
                // ChangeTutorialMode decides again from the saved games.
                default:
                    CurrentTutorialMode = TUTORIAL_MODE.UNDEFINED;
                    break;
            }
        }

        public static void InitTutorial()
        {
            if (OpenTutorialAction != null)
            {
                OpenTutorialAction();
            }
        }

        public static void HideSliderHand()
        {
            // Also requires SECOND_TUTORIAL, so the call is ignored in other modes.
            if (HideSliderHandAction != null && CurrentTutorialMode == TUTORIAL_MODE.SECOND_TUTORIAL)
            {
                HideSliderHandAction();
            } 
        }

        public static void HideStoreTutorial()
        {
            if (HideStoreTutorialAction != null)
            {
                HideStoreTutorialAction();
            }
        }
    }
}
