/*
 * Checks how the content catalogue is installed, merged, saved and parsed. The tests cover the
 * loader's first and second starts, merging the server catalogue fetched after RunLoader, the
 * round trip through ContentLoader.Save and Load, and how ContentStoreParser handles newer
 * versions, missing kinds, duplicates and bad entries. Some tests reset static state themselves:
 * Content.Instance and the loader's _initialized flag before a second start, and
 * Application.internetReachability in a finally block.
 */
using System.IO;
using System.Linq;
using DLC;
using DLC.Marshalling;
using UnityEngine;
using Xunit;

public class CatalogueTests : EngineTest
{
    [Fact]
    public void FirstRunInstallsPrepackedSetsAndSecondRunRestoresThem()
    {
        RunLoader();
        PictureSet set = Content.GetPictureSet("BrightColors");
        Assert.Equal(PictureSetStatus.AVAILABLE, set.Status);
        Assert.True(set.FilesFound);
        Assert.True(File.Exists(LocalFile("Content_v2.xml")));

        // A second start: the saved catalogue is loaded, nothing is copied again.
        File.Delete(set.Pictures[1].TexturePath);
        Engine.Reset();
        Content.Instance = null;
        // Clearing Content.Instance and the private static _initialized flag makes the second
        // RunLoader run the loading path again instead of keeping the first run's Content.
        SetStatic(typeof(ContentLoader), "_initialized", false);
        RunLoader();
        Assert.True(Content.GetPictureSet("BrightColors").FilesFound, "a set with a missing file is copied again");
        Assert.Equal(PictureSetStatus.AVAILABLE, Content.GetPictureSet("BrightColors").Status);
        Assert.Equal(new[] { "BrightColors" }, Content.Regular.Keys.ToArray());
    }

    [Fact]
    public void FetchMergesTheServerCatalogueAndSavesIt()
    {
        RunLoader();
        FetchCatalogue();

        Assert.Equal(new[] { "Animals", "BrightColors", "Flowers" }, Content.Regular.Keys.OrderBy(k => k).ToArray());
        Assert.Equal(PictureSetStatus.AVAILABLE, Content.GetPictureSet("Animals").Status);
        Assert.Equal(PictureSetStatus.NOT_DOWNLOADED, Content.GetPictureSet("Flowers").Status);
        Assert.True(Content.GetPictureSet("Flowers").IsPaid);
        Assert.Equal(3, Content.Instance.StoreSections.Count);
        // The offer types for t1 are compared in order: the purchase comes before the Vungle
        // unlock.
        Assert.Equal(new[] { StoreOfferType.PURCHASE, StoreOfferType.UNLOCK_ACTIVE_PICTURE_VUNGLE }, Content.GetOffersFor("t1").Select(o => o.Type).ToArray());

        // The saved catalogue loads back equal, with the pictures' progress.
        Content.GetPictureSet("Animals").Pictures[1].SetStatus(3, PictureStatusState.COMPLETED);
        Content.GetPictureSet("Animals").Pictures[1].SetRotationState(3, true);
        ContentLoader.Save();
        Content saved = Content.Instance;
        // Content.Instance is cleared before Load, so NotSame proves that Load built a new object
        // from the saved file.
        Content.Instance = null;
        ContentLoader.Load();
        Assert.NotSame(saved, Content.Instance);
        Assert.Equal(saved.PictureSets.Keys.OrderBy(k => k), Content.Instance.PictureSets.Keys.OrderBy(k => k));
        Assert.Equal(saved.StoreSections["premium"].ContentIDs, Content.Instance.StoreSections["premium"].ContentIDs);
        Assert.Equal(StoreSectionContentType.BANNER, Content.Instance.StoreSections["news"].ContentType);
        Assert.Equal(PictureSetStatus.AVAILABLE, Content.GetPictureSet("Animals").Status);
        Assert.Equal("com.example.puzzles.subscription", Content.Instance.subscriptionItems["sub1"].ProductID);
        Assert.Equal(2.99f, Content.Instance.subscriptionItems["sub1"].Cost);
        Assert.Equal(0.99f, Content.Instance.TradingItems["t1"].Cost);
        Assert.True(Content.GetPictureSet("Flowers").Pictures[0].IsStrictlyFree);
        Assert.Equal(PictureStatusState.COMPLETED, Content.GetPictureSet("Animals").Pictures[1].GetStatus(3));
        Assert.True(Content.GetPictureSet("Animals").Pictures[1].GetRotationState(3));
        // A picture read without a rotation map takes a rotation setting; an unknown alias has no status.
        Picture bare = new Picture();
        bare.SetRotationState(3, true);
        Assert.True(bare.GetRotationState(3));
        Assert.False(Content.HasSetStatus("Removed", PictureSetStatus.AVAILABLE));

        // A bundle's items are saved as an Items list of Item elements, and read back.
        var bundleXml = new System.Xml.Serialization.XmlSerializer(typeof(StoreBundle));
        var text = new StringWriter();
        bundleXml.Serialize(text, new StoreBundle { BundleID = "b1", ItemsID = new[] { "t1", "t2" } });
        Assert.Contains("<Items>", text.ToString());
        Assert.Contains("<Item>t2</Item>", text.ToString());
        Assert.Equal(new[] { "t1", "t2" }, ((StoreBundle)bundleXml.Deserialize(new StringReader(text.ToString()))).ItemsID);
    }

    [Fact]
    public void NewerVersionsReplaceAndMissingKindsAreRemoved()
    {
        // The v16 sample file is parsed first, so the newer JSON is merged into Content that this
        // file already filled; there, Animals shows one picture.
        Content content = ContentStoreParser.Parse(File.ReadAllText(ServerFile("packages.your.puzzles.droid.v16.json")), new Content());
        Assert.Equal(1, content.PictureSets["Animals"].AvailableSize);
        string newer = "{\"picture_sets\":[{\"package_id\":\"Animals\",\"version\":2,\"name\":\"Wild animals\",\"size\":2,\"availability\":true}],"
            + "\"sections\":[{\"section_id\":\"free\",\"version\":1,\"name\":\"Changed\",\"content_type\":\"SET\",\"items\":[\"Animals\"]}]}";
        // The Animals set at version 2 replaces the earlier one. The free section, given at
        // version 1 under the name Changed, keeps its name "Free Puzzles".
        content = ContentStoreParser.Parse(newer, content);

        Assert.Equal(new[] { "Animals" }, content.PictureSets.Keys.ToArray());
        Assert.Equal("Wild animals", content.PictureSets["Animals"].Name);
        // The newer pictures are all shown.
        Assert.Equal(2, content.PictureSets["Animals"].AvailableSize);
        Assert.Equal("Free Puzzles", content.StoreSections["free"].Name);
        // Trading items and sound tracks that the newer JSON leaves out are empty afterwards, just
        // as only Animals remains among the sets.
        Assert.Empty(content.TradingItems);
        Assert.Empty(content.SoundTracks);
    }

    [Fact]
    public void OfflineARandomCoverIsOneOnDisk()
    {
        // The set has two pictures and a randomized cover, but only Wild_Cats_2.jpg is written to
        // disk. Offline, the cover must therefore be Pictures[1]'s.
        string json = "{\"picture_sets\":[{\"package_id\":\"Wild_Cats\",\"size\":2,\"availability\":true,\"cover_index_is_randomized\":true}]}";
        PictureSet set = ContentStoreParser.Parse(json, new Content()).PictureSets["Wild_Cats"];
        Directory.CreateDirectory(LocalFile("Textures", "Packages", "Wild_Cats", "Covers"));
        File.WriteAllBytes(LocalFile("Textures", "Packages", "Wild_Cats", "Covers", "Wild_Cats_2.jpg"), new byte[1]);
        Application.internetReachability = NetworkReachability.NotReachable;
        try
        {
            Assert.Equal(set.Pictures[1].CoverPath, set.CoverPath);
        }
        finally
        {
            // Reachability is static, so it is set back in finally even when the assertion fails,
            // and later tests run online.
            Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        }

    }
    internal static string ServerFile(string name)
    {
        return Path.Combine(ContentServer.StaticFileServer.SampleRoot(), "Puzzles", name);
    }

    [Fact]
    public void BadEntriesAreDroppedAndADuplicateIdStopsTheRest()
    {
        // The JSON holds a cost-0 trading item named free next to t1, the set A twice (size 1,
        // then size 2) and the section s twice.
        string json = "{\"trading_items\":[{\"item_id\":\"free\",\"product_id\":\"p0\",\"purchase_cost\":0},{\"item_id\":\"t1\",\"product_id\":\"p1\",\"purchase_cost\":1}],"
            + "\"picture_sets\":[{\"package_id\":\"A\",\"size\":1,\"availability\":true},{\"package_id\":\"A\",\"size\":2,\"availability\":true}],"
            + "\"sections\":[{\"section_id\":\"s\",\"content_type\":\"SET\",\"items\":[]},{\"section_id\":\"s\",\"content_type\":\"SET\",\"items\":[]}]}";
        Content content = ContentStoreParser.Parse(json, new Content());
        // Sections come first: the duplicate throws, and nothing after it is read.
        Assert.Single(content.StoreSections);
        Assert.Empty(content.TradingItems);
        Assert.Empty(content.PictureSets);
        // Parse still returns normally: the duplicate section shows up only as a logged exception.
        Assert.Contains(Debug.Lines, l => l.Key == LogType.Exception);

        // Replacing the second section plus its closing bracket with "]" leaves a single s
        // section, so parsing now reaches the trading items and sets.
        content = ContentStoreParser.Parse(json.Replace(",{\"section_id\":\"s\",\"content_type\":\"SET\",\"items\":[]}]", "]"), new Content());
        // The cost-0 item named free is dropped and t1 is kept. Of the two A entries, the first
        // one (size 1) stays.
        Assert.Equal(new[] { "t1" }, content.TradingItems.Keys.ToArray());
        Assert.Equal(1, content.PictureSets["A"].Size);
    }
}
