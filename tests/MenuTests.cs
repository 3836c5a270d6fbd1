using System.Linq;
using DLC;
using UnityEngine;
using Xunit;

public class MenuTests : EngineTest
{
    static MenuScene StartMenu()
    {
        // The catalogue is fetched first, so the menu is built once, from it.
        ContentLoader.Init();
        FetchCatalogue();
        MenuScene scene = MenuScene.OnMenuLevel();
        RunLoader();
        Assert.True(Engine.RunUntil(() => scene.Builder != null && !ContentLoader.IsExpired && !LoadingScreen.isVisible, 30));
        Engine.Frames(30);
        return scene;
    }

    [Fact]
    public void MenuBuildsTheSectionsAndPackageTilesFromTheCatalogue()
    {
        MenuScene scene = StartMenu();
        string errors = string.Join("\n", Debug.Lines.Where(l => l.Key == LogType.Exception || l.Key == LogType.Error).Select(l => l.Value));
        Assert.True(errors.Length == 0, errors);
        Assert.True(false, string.Join(",", scene.TileAliases) + " | sections " + string.Join(",", scene.UI.GetComponentsInChildren<SectionBehaviour>(true).Select(x => x.name + ":" + x.sectionName.text)) + " | page " + (scene.UI.ActivePage == null ? "none" : scene.UI.ActivePage.code + " " + scene.UI.ActivePage.GetType().Name) + " | level " + Application.loadedLevel + " | " + string.Join("\n", Debug.Lines.Skip(0).Select(l => l.Value).Where(v => !v.StartsWith("PRESSED")).Take(60)));
    }
}
