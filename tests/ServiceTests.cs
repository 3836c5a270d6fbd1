using System.Collections.Generic;
using System.IO;
using System.Linq;
using Assets.Scripts.Shared.Statistics;
using DLC;
using UnityEngine;
using Xunit;

public class ServiceTests : EngineTest
{
    [Fact]
    public void FeatureManagerSetsUpTheAndroidBuildsSdksFromTheirPrefabs()
    {
        Add<FeatureManager>("FeatureManager");
        Engine.Frames(3);

        Assert.Equal(new[] { FeatureManager.AVAILABLE_SDK.VUNGLE, FeatureManager.AVAILABLE_SDK.ONE_SIGNAL, FeatureManager.AVAILABLE_SDK.APP_FLYER,
            FeatureManager.AVAILABLE_SDK.FLURRY, FeatureManager.AVAILABLE_SDK.ADMOB, FeatureManager.AVAILABLE_SDK.APPLOVIN, FeatureManager.AVAILABLE_SDK.VIDEO_REWARDED_UPDATER },
            FeatureManager.UsedFeature.Where(f => f.Value != null).Select(f => f.Key).ToArray());
        Assert.All(FeatureManager.UsedFeature.Values.Where(f => f != null), f => Assert.True(f.IsActive));
        Assert.NotNull(Object.FindObjectOfType<VungleHelper>());
        Assert.NotNull(Object.FindObjectOfType<OneSignalManager>());
        Assert.NotNull(Object.FindObjectOfType<FlurryReporter>());
        Assert.NotNull(Object.FindObjectOfType<ManagerAdMob>());
        Assert.NotNull(Object.FindObjectOfType<AppLovinCallback>());
        Assert.NotNull(Object.FindObjectOfType<VideoRewardedUpdater>());
        Assert.False(SharingButtonBehavior.NeedDestroyMMSButton);
        Assert.NotNull(FlurryReporter.Instance);

        // The iOS build has Chartboost and no MMS button.
        Engine.Reset();
        FeatureManager.UsedFeature.Clear();
        GameObject ios = new GameObject("FeatureManager iOS");
        ios.SetActive(false);
        SetField(ios.AddComponent<FeatureManager>(), "CurrentVersion", FeatureManager.AVAILABLE_VERSIONS.YOUR_JIGSAW_PUZZLES_IOS);
        ios.SetActive(true);
        Engine.Frames(3);
        Assert.Contains(FeatureManager.AVAILABLE_SDK.CHARBOOST, FeatureManager.UsedFeature.Keys);
        Assert.NotNull(Object.FindObjectOfType<ChartboostSDK.Chartboost>());
        Assert.Equal("YOUR_CHARTBOOST_APP_ID", ChartboostSDK.CBSettings.Instance.iOSAppId);
        Assert.True(SharingButtonBehavior.NeedDestroyMMSButton);
    }

    [Fact]
    public void StatisticsCountGamesAndKeepTheBestTime()
    {
        Add<Statistics>("Statistics");
        Engine.Frames(1);
        Assert.Equal(1, Statistics.AppRunningCounter);
        Assert.True(Statistics.IsFirstGameRun);

        PlayGame(seconds: 5);
        Assert.Equal(1, Statistics.GamesCompletedCount);
        Assert.Equal(5, new BestGameTime().GetBestTime("BrightColors", 0, 12, false));
        Assert.Contains(Debug.Lines, l => l.Value.StartsWith("Facebook event Puzzle_finished") && l.Value.Contains("time=5"));

        PlayGame(seconds: 8);
        Assert.Equal(5, new BestGameTime().GetBestTime("BrightColors", 0, 12, false));
        PlayGame(seconds: 3);
        Assert.Equal(3, new BestGameTime().GetBestTime("BrightColors", 0, 12, false));
        Assert.Equal(3, Statistics.GamesCompletedCount);

        // A purchase inside the first days is recorded once; the window's end is another value.
        Statistics.TrackSubscriptionPurchased();
        Assert.True(SettingsManager.GetBoolean(SettingsManager.WasPurchase));
        Assert.False(SettingsManager.GetBoolean(SettingsManager.PurchaseWindowExpired));
        Assert.Contains(Debug.Lines, l => l.Value.StartsWith("Facebook event In_game_time_before_first_purchase"));

        // Leaving the game ends the first run.
        Engine.Reset();
        Assert.False(SettingsManager.GetBoolean(SettingsManager.IsFirstGameRun, true));
    }

    // A game that starts just after a timer tick and lasts the given seconds (ticks).
    static void PlayGame(int seconds)
    {
        bool ticked = false;
        System.Action tick = () => ticked = true;
        Statistics.OnTimerSecondTick += tick;
        Engine.RunUntil(() => ticked, 5);
        Statistics.OnTimerSecondTick -= tick;
        Statistics.TrackGameStart(true, "BrightColors", new[] { 4, 3 }, 0, false);
        Engine.Frames(seconds * 30 + 15);
        Statistics.TrackGameComplete("BrightColors", new[] { 4, 3 }, 0, false);
    }

    [Fact]
    public void ExpiredPurchaseWindowIsReportedOnceWithoutAPurchase()
    {
        SettingsManager.SetString(SettingsManager.FirstGameRunDate, System.DateTime.Now.AddDays(-4).ToString());
        Add<Statistics>("Statistics");
        Engine.Frames(62 * 30);
        Assert.True(SettingsManager.GetBoolean(SettingsManager.PurchaseWindowExpired));
        Assert.False(SettingsManager.GetBoolean(SettingsManager.WasPurchase));
        Assert.Single(Debug.Lines, l => l.Value.StartsWith("Facebook event Purchase_for_first48_hours") && l.Value.Contains("was_purchase=False"));
    }

    [Fact]
    public void MusicPlaysTheCataloguesTracksInTurnAndKeepsTheSettings()
    {
        new GameObject("MusicPlayer", typeof(AudioSource), typeof(MusicPlayer));
        RunLoader();
        Assert.Equal("1-compressed.mp3", MusicPlayer.Source.clip.name);
        FetchCatalogue();
        Assert.True(File.Exists(LocalFile("1.mp3")) && File.Exists(LocalFile("2.mp3")));

        var played = new List<string>();
        Engine.RunUntil(() =>
        {
            string name = MusicPlayer.Source.clip.name;
            if (played.Count == 0 || played[played.Count - 1] != name) played.Add(name);
            return played.Count >= 5;
        }, 20);
        // The bundled track, then the catalogue's tracks in turn, and round again.
        int first = played.IndexOf("1.mp3");
        Assert.Equal(new[] { "1.mp3", "2.mp3", "1-compressed.mp3" }, played.Skip(first).Take(3).ToArray());

        var toggles = new GameObject("Music Buttons");
        var buttons = toggles.AddComponent<MusicButtonBehaviourNGUI>();
        buttons.ButtonPlayer = new GameObject("Player Button");
        buttons.StateButtonMute = Add<UIToggle>("Mute");
        buttons.StateButtonLoop = Add<UIToggle>("Loop");
        MenuMusicPlayerNGUI menu = Add<UIWidget>("Menu Music").gameObject.AddComponent<MenuMusicPlayerNGUI>();
        buttons.menuMusic = menu;
        Engine.Frames(1);
        // Looping keeps the song; next and previous move along the list, and the music comes back
        // after the congratulations sound they interrupt.
        UICamera.Click(buttons.StateButtonLoop.gameObject);
        SetField(MusicPlayer.Instance, "congratulationsTrack", MusicPlayer.Source.clip);
        MusicPlayer.PlayCongratulations();
        Assert.Equal(0f, MusicPlayer.Source.volume);
        string[] cycle = { "1-compressed.mp3", "1.mp3", "2.mp3" };
        int before = MusicPlayer.CurrentSong;
        buttons.SetNextSong();
        Assert.Equal((before + 1) % 3, MusicPlayer.CurrentSong);
        Assert.True(Engine.RunUntil(() => MusicPlayer.Source.clip.name == cycle[(before + 1) % 3], 5));
        buttons.SetPrevSong();
        Assert.Equal(before, MusicPlayer.CurrentSong);
        Assert.True(Engine.RunUntil(() => MusicPlayer.Source.clip.name == cycle[before], 5));
        Assert.Equal(MusicPlayer.CurrentSong, SettingsManager.GetInt(SettingsManager.CurrentSong));
        Assert.True(Engine.RunUntil(() => MusicPlayer.Source.volume == 0.65f, 5));
        UICamera.Click(buttons.StateButtonMute.gameObject);
        Assert.True(MusicPlayer.Source.mute && MusicPlayer.Source.loop);
        Assert.True(SettingsManager.GetBoolean(SettingsManager.isMusicMuted) && SettingsManager.GetBoolean(SettingsManager.isMusicLoop));
        Assert.True(buttons.ButtonPlayer.activeSelf);
    }

    [Fact]
    public void SharingSendsTheActivePictureAndTheBuildVersionHidesTheMmsButton()
    {
        RunLoader();
        GameState.PictureSetAlias = "BrightColors";
        GameState.SetIndex(1);
        SharingButtonBehavior.SetupPuzzlesText(FeatureManager.AVAILABLE_VERSIONS.YOUR_JIGSAW_PUZZLES_IOS);
        SharingButtonBehavior.NeedDestroyMMSButton = true;
        SharingButtonBehavior sharing = Add<SharingButtonBehavior>("Sharing");
        UIButton mms = Add<UIButton>("MMS");
        SetField(sharing, "MMMButton", mms);
        Engine.Frames(2);
        Assert.True(mms == null);

        EmailSender.Sent.Clear();
        sharing.OnEmailButtonClick();
        string[] mail = EmailSender.Sent.Single();
        Assert.Equal("Your Jigsaw Puzzle", mail[0]);
        Assert.Equal(Content.GetPictureSet("BrightColors").Pictures[1].TexturePath, mail[2]);
        Assert.True(File.Exists(mail[2]));

        WallPaperHelper.SetImgAsWallPaper();
        Assert.Contains(Debug.Lines, l => l.Value.Contains("SetImageAsWallPaper"));
    }
}
