/*
 * Central statistics component: one instance, assigned in Awake and kept across scene loads, owns
 * the trackers and exposes static Track methods for the rest of the game. Start counts app
 * launches, adds PurchaseIn48Hours, TimeBeforeFirstPurchase and GameTime to the same GameObject,
 * and starts a coroutine that raises OnTimerSecondTick every second and OnTimerMinuteTick on every
 * sixtieth second tick. Game start and completion go through GameTime and BestGameTime, with
 * difficulty taken as the product of the first two field size values. Methods that need the
 * instance check sharedInstance and do nothing without it, and persisted counters go through
 * SettingsManager.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Shared.Statistics
{
    /// <summary>
    /// Manages the statistics
    /// </summary>
    public class Statistics : MonoBehaviour
    {
        /// <summary>
        /// Raised by TrackGameComplete after the best time is updated, and carries the field size
        /// array that was passed in.
        /// </summary>
        public static System.Action<CompleteGameEventArgs> OnGameComplete;

        /// <summary>
        /// Static, so trackers subscribe in their Init and must remove themselves in Dispose, or
        /// their handlers stay attached after they are gone.
        /// </summary>
        public static System.Action OnTimerSecondTick;
        public static System.Action OnTimerMinuteTick;

        /// <summary>
        /// Assigned in Awake; the static entry points reach the trackers only through it.
        /// </summary>
        private static Statistics sharedInstance;

        private StatisticsData data;

        private PurchaseIn48Hours purchaseIn48Hours;
        private TimeBeforeFirstPurchase timeBeforeFirstPurchase;
        private BestGameTime bestTime;

        GameTime gameTimer;

        /// <summary>
        /// Runs from 0 to 59 and is reset by the coroutine when it wraps.
        /// </summary>
        int minuteTickCounter;

        void Awake()
        {
            sharedInstance = this;
            // Its CompletedGameCount field starts at zero for each new instance, so that count
            // covers only the current run.
            data = ScriptableObject.CreateInstance<StatisticsData>();
            DontDestroyOnLoad(gameObject);

        }


        void Start()
        {
            // A first launch reads 0 and stores 1, so values 2 and 3 mean the second and third
            // launch.
            AppRunningCounter++;
            if(AppRunningCounter == 2)
            {
                StatisticsLogger.TrackSecondAppRunning();
            }
            else if(AppRunningCounter == 3)
            {
                StatisticsLogger.TrackThirdAppRunning();
            }


            purchaseIn48Hours = gameObject.AddComponent<PurchaseIn48Hours>();
            purchaseIn48Hours.Init();
            timeBeforeFirstPurchase = gameObject.AddComponent<TimeBeforeFirstPurchase>();
            timeBeforeFirstPurchase.Init();
            gameTimer = gameObject.AddComponent<GameTime>();
            gameTimer.Init();
            bestTime = new BestGameTime();

            // The trackers are created and subscribed before the coroutine starts, so the first
            // tick already reaches them.
            StartCoroutine(statisticsTimer());
        }

        void OnDestroy()
        {
            // Clearing the flag here means the next launch's IsFirstGameRun reads false from
            // settings.
            TrackFirstGameRunEnd();
            StopAllCoroutines();

            if (purchaseIn48Hours != null)
            {
                purchaseIn48Hours.Dispose();
            }
            if (timeBeforeFirstPurchase != null)
            {
                timeBeforeFirstPurchase.Dispose();
            }
            if (gameTimer != null)
            {
                gameTimer.Dispose();
            }
        }

        private IEnumerator statisticsTimer()
        {
            while (true)
            {
                // WaitForSeconds uses scaled game time, so the ticks, and therefore the counted
                // play time, follow Time.timeScale.
                yield return new WaitForSeconds(1f);
                if (OnTimerSecondTick != null)
                {
                    OnTimerSecondTick();
                }


                // Minute subscribers fire on every 60th second tick, when the counter wraps.
                if (minuteTickCounter < 59)
                {
                    minuteTickCounter++;
                }
                else
                {
                    minuteTickCounter = 0;
                    if(OnTimerMinuteTick != null)
                    {
                        OnTimerMinuteTick();
                    }
                }
            }
        }

        /// <summary>
        /// This is the end of `first open time` 
        /// so we need to save that
        /// </summary>
        private static void TrackFirstGameRunEnd()
        {
            if (IsFirstGameRun)
            {
                IsFirstGameRun = false;
            }
        }

        /// <summary>
        /// User start a new game
        /// </summary>
        public static void TrackGameStart(bool isNewGame, string alias, int[] size, int picIndex, bool isRotating)
        {

            // Calls made before Start has created gameTimer are ignored.
            if (sharedInstance != null)
            {
                if(sharedInstance.gameTimer != null)
                {
                    // Field size {4, 3} gives 12; keys use only this product, so 4x3 and 3x4
                    // fields share time entries.
                    int difficult = size[0] * size[1];
                    if (isNewGame)
                    {
                        sharedInstance.gameTimer.StartNewTimer(alias, picIndex, difficult, isRotating);
                    }
                    else
                    {
                        sharedInstance.gameTimer.StartContinueGameTimer(alias, picIndex, difficult, isRotating);
                    }
                }
            }
        }


        public static int AppRunningCounter
        {
            get
            {
                return SettingsManager.GetInt(SettingsManager.AppRunningCount);
            }
            set
            {
                SettingsManager.SetInt(SettingsManager.AppRunningCount, value);
            }
        }

        public static bool IsFirstGameRun
        {
            get
            {
                if (sharedInstance != null && sharedInstance.data != null)
                {
                    return sharedInstance.data.IsFirstGameRun;

                }
                return false;

            }
            private set
            {
                if (sharedInstance != null && sharedInstance.data != null)
                {
                    sharedInstance.data.IsFirstGameRun = value;
                }
            }
        }

        public static int GamesCompletedCount
        {
            get
            {
                return SettingsManager.GetInt(SettingsManager.GamesCompleted);
            }
            set
            {
                SettingsManager.SetInt(SettingsManager.GamesCompleted, value);
            }
        }

        /// <summary>
        /// when USER complete a CURRENT game
        /// </summary>
        public static void TrackGameComplete(string alias, int[] size, int picIndex, bool isRotating)
        {
            if (sharedInstance != null && sharedInstance.data != null && sharedInstance.bestTime != null)
            {
                // This count is saved in settings and persists across launches, while
                // data.CompletedGameCount below counts only this run.
                GamesCompletedCount++;
                // The time is read before StopTimer because StopTimer clears the key and a later
                // read would return 0.
                int time = sharedInstance.gameTimer.GetCurrentTime();
                sharedInstance.gameTimer.StopTimer();
                int difficult = size[0] * size[1];
                sharedInstance.data.CompletedGameCount++;
                sharedInstance.bestTime.UpdateBestTime(time, alias, picIndex, difficult, isRotating);
                if (OnGameComplete != null)
                {
                    OnGameComplete(new CompleteGameEventArgs() {
                        gameFieldSize = size,
                    });
                }
				// Logs the seconds measured by GameTime, which StopTimer above has not reset.
				StatisticsLogger.TrackPuzzleFinished(alias, difficult, time);
            }
        }

        public static void TrackSubscriptionPurchased()
        {
            if(sharedInstance != null)
            {
                // Both trackers ignore purchases their own state rules out; the completed-game
                // count is then sent as the event's value.
                sharedInstance.purchaseIn48Hours.TrackPurchaseEvent();
                sharedInstance.timeBeforeFirstPurchase.TrackPurchaseEvent();
                StatisticsLogger.TrackGamesCompleted(GamesCompletedCount);
            }
        }

        public static void TrackPuzzlesGalleryButtonPressed()
        {
            StatisticsLogger.TrackPuzzlesGalleryButtonPressed();
        }

        /// <summary>
        /// User leave game. Game will be paused. 
        /// </summary>
        public static void TrackGameEnd()
        {
			// Only counting stops; the stored seconds remain, so StartContinueGameTimer resumes
			// from them.
			if(sharedInstance != null && sharedInstance.gameTimer != null)
			{
				sharedInstance.gameTimer.StopTimer();
			}
        }

        public static bool IsEmbededPackageOpen
        {
            get
            {
                if(sharedInstance != null && sharedInstance.data != null)
                {
                    return sharedInstance.data.IsEmbededPackageOpen;
                }
                return false;

            }
            set
            {
                if (sharedInstance != null && sharedInstance.data != null)
                {
                    sharedInstance.data.IsEmbededPackageOpen = value;
                }
            }
        }

		public static void TrackCoinsRewarded()
		{

		}
    }

    /// <summary>
    /// Carries a reference to the size array that TrackGameComplete received.
    /// </summary>
    public class CompleteGameEventArgs : EventArgs
    {
        public int[] gameFieldSize;
    }
}
