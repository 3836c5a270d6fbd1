// The start: does the engine's part and no more. It puts the loader scene's start classes on objects,
// runs frames, and when the game loads the menu level does what the menu scene's PackageSelectorBuilder
// does first when the catalogue has expired. The content server stand-in answers as the HTTP proxy.
using System;
using System.IO;
using System.Linq;
using Assets.Scripts.Shared.Statistics;
using ContentServer;
using DLC;
using DLC.Downloader;
using UnityEngine;

public static class Program
{
    public static int Main(string[] args)
    {
        // With a folder argument the run reuses that folder, so a second run with the same
        // argument finds the first run's files. Without an argument it gets a new temporary folder
        // named by a GUID and starts empty.
        Application.persistentDataPath = args.Length > 0 ? Path.GetFullPath(args[0])
            : Path.Combine(Path.GetTempPath(), "puzzles-" + Guid.NewGuid().ToString("N"));
        Debug.ToConsole = args.Contains("--log");
        using (StaticFileServer server = StaticFileServer.StartAsProxy())
        {
            Console.WriteLine("Data folder: " + Application.persistentDataPath);
            Console.WriteLine("Content server stand-in: " + server.ProxyUrl + " (http_proxy)");
            // This is checked before any start class runs. The saved catalogue file only decides
            // which heading is printed at the end, not what the run does.
            bool firstRun = !File.Exists(Path.Combine(Application.persistentDataPath, "Content_v2.xml"));

            bool menuLoaded = false;
            // Called on each level load with the build index and name. Only the menu index (1)
            // sets the flag, and the catalogue is fetched there only when ContentLoader reports it
            // expired.
            Engine.LevelLoader = (level, name) =>
            {
                if (level == (int)GlobalConst.SceneName.StartScene)
                {
                    menuLoaded = true;
                    if (ContentLoader.IsExpired)
                    {
                        ContentLoader.Fetch();
                    }
                }
            };

            var loader = new GameObject("Loader");
            loader.AddComponent<ImagesSaver>();
            new GameObject("MusicPlayer", typeof(AudioSource), typeof(MusicPlayer));
            // Each start class gets its own object named after its type. ImagesSaver and
            // MusicPlayer are set up separately, MusicPlayer together with an AudioSource.
            foreach (Type type in new[] { typeof(FeatureManager), typeof(Statistics), typeof(BackButtonHelper), typeof(StartUp), typeof(GCCollector), typeof(FpsLimiter) })
            {
                new GameObject(type.Name).AddComponent(type);
            }

            // Two waits in turn: first until the menu level has loaded, then until Done reports
            // that downloads and unpacking are over. They get limits of 30 and 60.
            Engine.RunUntil(() => menuLoaded, 30f);
            Engine.RunUntil(() => Done(), 60f);
            Engine.Frames(10);

            Console.WriteLine(firstRun ? "First start: prepacked sets installed:" : "Second start: saved catalogue restored:");
            foreach (PictureSet set in Content.Regular.Values)
            {
                // Counts only non-null pictures whose cover file exists, so a set of 12 pictures
                // with 3 covers unpacked prints "covers on disk 3".
                int covers = set.Pictures.Count(p => p != null && File.Exists(p.CoverPath));
                Console.WriteLine("  set {0,-13} {1,-15} pictures {2}, covers on disk {3}", set.Alias, set.Status, set.Size, covers);
            }
            Console.WriteLine("Catalogue: {0} sections, {1} banners, {2} trading items, {3} subscription items, {4} offers, {5} networks",
                Content.Instance.StoreSections.Count, Content.Instance.StoreBanners.Count, Content.Instance.TradingItems.Count,
                Content.Instance.subscriptionItems.Count, Content.Instance.StoreOffers.Count, Content.Instance.Networks.Count);
            foreach (Soundtrack track in Content.Tracks.Values)
            {
                string local = FileUtils.CombinePath(Location.Local, track.FileName);
                Console.WriteLine("  soundtrack {0}: {1}", track.FileName, File.Exists(local) ? "on disk" : "missing");
            }
            // Lists only the features whose entry in UsedFeature holds a non-null value.
            Console.WriteLine("SDKs set up: " + string.Join(", ", FeatureManager.UsedFeature.Where(f => f.Value != null).Select(f => f.Key)));
            Engine.ApplicationQuit();
        }
        return 0;
    }

    // The downloads are over and every set whose archive was asked for is unpacked.
    static bool Done()
    {
        // The null check comes first because the catalogue may not be built yet. An empty Regular
        // or Tracks collection passes its test, while one set still UNPACKING keeps the result
        // false.
        return Content.Instance != null && MonoDownloader.Instance.TotalTasks == 0
            && Content.Regular.Values.All(set => set.Status != PictureSetStatus.DOWNLOADING && set.Status != PictureSetStatus.NOT_UNPACKED && set.Status != PictureSetStatus.UNPACKING)
            && Content.Tracks.Values.All(track => File.Exists(FileUtils.CombinePath(Location.Local, track.FileName)));
    }
}
