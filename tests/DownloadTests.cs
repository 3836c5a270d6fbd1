using System.IO;
using DLC;
using DLC.Downloader;
using UnityEngine;
using Xunit;

public class DownloadTests : EngineTest
{
    [Fact]
    public void FailedDownloadIsRetriedAndSaved()
    {
        string source = Path.Combine(Persistent, "server", "cover.jpg");
        string target = Path.Combine(Persistent, "Local", "cover.jpg");
        DownloaderTask finished = null;

        DownloaderTask first = MonoDownloader.Instance.StartDownload(source, target, task => finished = task);
        Assert.True(Engine.RunUntil(() => first.Started && first.Failed, 10));
        Engine.Frames(2);
        Assert.Null(finished);
        Assert.False(File.Exists(target));

        Directory.CreateDirectory(Path.GetDirectoryName(source));
        File.WriteAllBytes(source, new byte[] { 1, 2, 3 });
        Assert.True(Engine.RunUntil(() => finished != null, 20));
        Assert.Equal(2, finished.CurrentAttempt);
        Assert.Equal(new byte[] { 1, 2, 3 }, File.ReadAllBytes(target));
    }
}
