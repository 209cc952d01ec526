/*
 * Xunit tests for the menu scene's level popup, house ad, more-games button, start points and
 * music. Each test builds its objects in Build under a root that stays inactive until every
 * reference is set. Open records the scene name reported through SceneManager.sceneLoaded, and the
 * Theory cases run each behaviour with and without an ad, a manager or a saved mute state.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using Xunit;

public class MenuTests : SceneTest
{
    LevelSelection menu;
    GameObject[] games = new GameObject[3];
    GameObject ad;
    MoreButtonClick more;
    Music music;
    string loaded;

    void Open(bool manager = true, bool withAd = true)
    {
        // The handler is added before the load, so it also sees this scene's load; later loads
        // overwrite loaded.
        SceneManager.sceneLoaded += (s, m) => loaded = s.name;
        Load("Menu", () => Build(manager, withAd));
        Engine.Frame();
    }

    void Build(bool manager, bool withAd)
    {
        var root = new GameObject("Menu");
        root.SetActive(false);
        Node("GUIManager", root, typeof(GUIManager));
        menu = Node("Popup", root, typeof(LevelSelection)).GetComponent<LevelSelection>();
        for (int i = 0; i < 3; i++)
        {
            (games[i] = Node("Game", menu.gameObject)).SetActive(false);
        }
        menu.buttonGame = games;
        (ad = Node("HouseAd", root)).SetActive(false);
        menu.HouseAd = withAd ? ad : null;
        more = Node("More", root, typeof(MoreButtonClick)).GetComponent<MoreButtonClick>();
        // With manager false, the MoreGamesManager sits on a node named Other, and the more button
        // then logs no request to show.
        Node(manager ? "MoreGamesManager" : "Other", root, typeof(MoreGamesManager));
        var m = new GameObject("Music", typeof(AudioSource));
        m.GetComponent<AudioSource>().clip = new AudioClip { name = "Theme" };
        music = m.AddComponent<Music>();
        root.SetActive(true);
    }

    [Fact]
    public void MenuOpensWithGamesOneByOne()
    {
        Open();
        Assert.NotNull(menu.GetComponent<WelbeVel.HouseAds.Api.SwitchScene>());
        // Games appear one at a time: none by 0.09 seconds, the first at 0.1, and the second by
        // 0.2.
        Engine.Frame(0.09f);
        Assert.False(games[0].activeSelf);
        Engine.Frame(0.01f);
        Assert.True(games[0].activeSelf && !games[1].activeSelf);
        Engine.Frame(0.1f);
        Assert.True(games[1].activeSelf && !games[2].activeSelf);
    }

    [Theory, InlineData(true), InlineData(false)]
    public void ChoosingAGameLoadsIt(bool ads)
    {
        Open();
        (ads ? (System.Action<string>)menu.SwitchToScene : menu.SwitchToSceneWithoutAds)("Laundry");
        Engine.Frame();
        // Only the path with ads logs "no ad". Both paths load Laundry, report it through
        // sceneLoaded and destroy the menu.
        Assert.Equal(ads, Log.ToString().Contains("no ad"));
        Assert.True(Application.loadedLevelName == "Laundry" && loaded == "Laundry" && !menu);
    }

    [Theory, InlineData(true), InlineData(false)]
    public void ClosingThePopupShowsTheAd(bool withAd)
    {
        Open(withAd: withAd);
        menu.HidePopup();
        Assert.False(menu.gameObject.activeSelf);
        Assert.Equal(withAd, ad.activeSelf);
    }

    [Theory, InlineData(true), InlineData(false)]
    public void MoreButtonShowsMoreGames(bool manager)
    {
        Open(manager);
        more.OnPointerClick(new PointerEventData(EventSystem.current));
        Assert.Equal(manager, Log.ToString().Contains("asked to show"));
    }

    [Fact]
    public void StartPointsAreAllMarkedEmpty()
    {
        AllStartPoints first = null;
        StartPoint a = null, b = null;
        Load("Room", () =>
        {
            var root = new GameObject("Room");
            root.SetActive(false);
            a = Node("Point", root, typeof(StartPoint)).GetComponent<StartPoint>();
            first = Node("All", root, typeof(AllStartPoints)).GetComponent<AllStartPoints>();
            Node("All", root, typeof(AllStartPoints));
            b = Node("Point", a.gameObject, typeof(StartPoint)).GetComponent<StartPoint>();
            root.SetActive(true);
        });
        // With two AllStartPoints, the first one created becomes Instance, and every StartPoint,
        // nested or not, is marked empty.
        Assert.True(first == AllStartPoints.Instance && a.empty && b.empty);
    }

    [Theory, InlineData(true), InlineData(false)]
    public void MusicPlaysOnAcrossLoads(bool saved)
    {
        // The mute state comes from the saved preference. After Menu reloads, the first Music
        // survives and the new one is destroyed, and the theme has been played only once.
        PlayerPrefs.SetString("MusicMuted", saved.ToString());
        Open();
        var first = music;
        Assert.Equal(saved, first.muted);
        first.Unmute();
        Assert.False(first.muted);
        first.Mute();
        Assert.True(first.muted);
        menu.SwitchToSceneWithoutAds("Menu");
        Engine.Frame();
        Engine.Frame();
        Assert.True(first && !music && first == Music.Instance && first.GetComponent<AudioSource>().isPlaying);
        Assert.Single(AudioSource.Played);
    }
}
