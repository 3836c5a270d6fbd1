/*
 * Checks downloading and unpacking. The tests cover MonoDownloader retrying a failed download; an
 * archive going from RequestArchive to an available set, and back to NOT_DOWNLOADED when
 * truncated; UnZip refusing an archive with an entry outside its folder; and LocalTextureLoader
 * fetching a texture once and then caching it. Each test waits with Engine.RunUntil, under a
 * limit, for a callback or a status change before it asserts.
 */
using System.Collections.Generic;
using System.IO;
using DLC;
using DLC.Downloader;
using Ionic.Zip;
using UnityEngine;
using Xunit;

public class DownloadTests : EngineTest
{
    [Fact]
    public void FailedDownloadIsRetriedOnceAndSaved()
    {
        // The source does not exist yet, so the first attempt fails; the file is written only
        // after the duplicate request has been checked.
        string source = Path.Combine(Persistent, "server", "cover.jpg");
        string target = Path.Combine(Persistent, "Local", "cover.jpg");
        DownloaderTask finished = null;

        DownloaderTask first = MonoDownloader.Instance.StartDownload(source, target, task => finished = task);
        Assert.True(Engine.RunUntil(() => first.Started && first.Failed, 10));
        Engine.Frames(2);
        // Asked again while it waits for the retry: not queued a second time.
        Assert.Null(MonoDownloader.Instance.StartDownload(source, target, null));
        // One task and no callback yet: while a failed attempt waits for its retry, it is neither
        // finished nor queued twice.
        Assert.Equal(1, MonoDownloader.Instance.TotalTasks);
        Assert.Null(finished);

        Directory.CreateDirectory(Path.GetDirectoryName(source));
        File.WriteAllBytes(source, new byte[] { 1, 2, 3 });
        Assert.True(Engine.RunUntil(() => finished != null, 20));
        // CurrentAttempt 2 shows that the file was saved on the retry.
        Assert.Equal(2, finished.CurrentAttempt);
        Assert.Equal(new byte[] { 1, 2, 3 }, File.ReadAllBytes(target));
        Assert.Empty(Debug.Lines.FindAll(l => l.Key == LogType.Exception));
    }

    [Fact]
    public void ArchiveIsDownloadedUnpackedAndTheSetBecomesAvailable()
    {
        RunLoader();
        FetchCatalogue();
        PictureSet flowers = Content.GetPictureSet("Flowers");
        Assert.False(flowers.FilesFound);

        ContentLoader.RequestArchive("Flowers");
        // The status is already DOWNLOADING right after the call, before any frame runs.
        Assert.Equal(PictureSetStatus.DOWNLOADING, flowers.Status);
        Assert.True(Engine.RunUntil(() => flowers.Status == PictureSetStatus.AVAILABLE, 20));
        Assert.True(flowers.FilesFound);
        Assert.True(File.Exists(flowers.ArchivePath));
        // The server's covers and banner were fetched with the catalogue.
        Assert.True(File.Exists(Content.GetPictureSet("Flowers").CoverPath));
        Assert.True(File.Exists(LocalFile("Banners", "subscribe.jpg")));

        // An archive cut in half fails to unpack when the fetch resumes it: the set is to be downloaded again.
        byte[] archive = File.ReadAllBytes(flowers.ArchivePath);
        // The range keeps the first half of the bytes, so 1000 bytes become bytes 0 to 499. A
        // texture is then deleted and the status set to NOT_UNPACKED, so the set needs unpacking
        // again.
        File.WriteAllBytes(flowers.ArchivePath, archive[..(archive.Length / 2)]);
        File.Delete(flowers.Pictures[1].TexturePath);
        flowers.Status = PictureSetStatus.NOT_UNPACKED;
        ContentLoader.Fetch();
        Assert.True(Engine.RunUntil(() => flowers.Status != PictureSetStatus.NOT_UNPACKED, 20));
        Assert.Equal(PictureSetStatus.NOT_DOWNLOADED, flowers.Status);
    }

    [Fact]
    public void ArchiveWithAnEntryOutsideTheFolderIsNotExtracted()
    {
        string zipPath = Path.Combine(Persistent, "evil.zip");
        using (var zip = new ZipFile())
        {
            zip.AddEntry("Set/Set_1.jpg", new byte[] { 1 });
            // This entry's path climbs out of the export folder. unZipFile must report false and
            // write neither entry, not even the valid Set/Set_1.jpg.
            zip.AddEntry("../outside.jpg", new byte[] { 2 });
            zip.Save(zipPath);
        }
        string export = Path.Combine(Persistent, "export");
        bool? completed = null;
        UnZip.unZipFile(zipPath, export, "Set", (ok, alias) => completed = ok);
        Assert.True(Engine.RunUntil(() => completed.HasValue, 10));
        Assert.False(completed.Value);
        Assert.False(File.Exists(Path.Combine(export, "Set", "Set_1.jpg")));
        Assert.False(File.Exists(Path.Combine(Persistent, "outside.jpg")));
    }

    /// <summary>
    /// Test double for IHaveTexture that only records that LocalTextureLoaded was called, which is
    /// what each request waits on.
    /// </summary>
    class Holder : MonoBehaviour, IHaveTexture
    {
        public bool loaded;
        public void LocalTextureLoaded(List<UITexture> victims) { loaded = true; }
        public bool IsTextureLoaded() { return loaded; }
    }

    [Fact]
    public void TextureLoadsFromTheServerOnceThenFromDisk()
    {
        var first = Add<Holder>("first");
        UITexture image = Add<UITexture>("image");
        LocalTextureLoader.RequestTexture(first, "Banners/subscribe.jpg", image);
        Assert.True(Engine.RunUntil(() => first.loaded, 10));
        // Width 8 is the server's banner. The cached copy is then overwritten with a 2-pixel-wide
        // cover, so a width of 2 on the second request shows it came from disk.
        Assert.Equal(8, image.mainTexture.width);
        Assert.True(File.Exists(LocalFile("Banners", "subscribe.jpg")), "cached under the local folder");

        File.WriteAllBytes(LocalFile("Banners", "subscribe.jpg"), File.ReadAllBytes(CatalogueTests.ServerFile("BrightColors/Covers/BrightColors_1.jpg")));
        var second = Add<Holder>("second");
        LocalTextureLoader.RequestTexture(second, "Banners/subscribe.jpg", image);
        Assert.True(Engine.RunUntil(() => second.loaded, 10));
        Assert.Equal(2, image.mainTexture.width);

        // A file two folders down is cached in its own folder; the colour asked for tints it.
        var third = Add<Holder>("third");
        LocalTextureLoader.RequestTexture(third, "Animals/Covers/Animals_1.jpg", image, false, new Color(1f, 0f, 0f, 1f));
        Assert.True(Engine.RunUntil(() => third.loaded, 10));
        Assert.True(File.Exists(LocalFile("Animals", "Covers", "Animals_1.jpg")));
        Assert.Equal(new Color(1f, 0f, 0f, 1f), image.color);

        // A texture that cannot be cached still ends its request, so it can be asked for again.
        File.WriteAllText(LocalFile("BrightColors"), "not a folder");
        var fourth = Add<Holder>("fourth");
        LocalTextureLoader.RequestTexture(fourth, "BrightColors/Covers/BrightColors_1.jpg", image);
        Assert.True(Engine.RunUntil(() => fourth.loaded, 10));
        var fifth = Add<Holder>("fifth");
        LocalTextureLoader.RequestTexture(fifth, "BrightColors/Covers/BrightColors_1.jpg", image);
        Assert.True(Engine.RunUntil(() => fifth.loaded, 10));

        // The loading screen goes once the last request has used up its retries.
        Add<LoadingScreen>("Loading").ShowLoadingScreenImmediately();
        LocalTextureLoader.RequestTexture(Add<Holder>("sixth"), "file://" + LocalFile("missing.jpg"), image);
        Assert.True(Engine.RunUntil(() => !LoadingScreen.isVisible, 20));
    }
}
