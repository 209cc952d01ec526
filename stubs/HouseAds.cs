// Stand-in for the house-ads library's scene switcher and "more games" panel: ads are not rebuilt.
// SwitchScene loads the scene (with no ad and no loading screen); MoreGamesManager only logs that
// it was asked to show.
using UnityEngine;
using UnityEngine.SceneManagement;

namespace WelbeVel.HouseAds.Api
{
    public class SwitchScene : MonoBehaviour
    {
        public void LoadLevel(string name)
        {
            SceneManager.LoadScene(name);
        }

        public void LoadLevelWithLoadingScreenAndAd(string name)
        {
            Debug.Log("SwitchScene: no ad in the stand-in, loading " + name);
            LoadLevel(name);
        }
    }
}

public class MoreGamesManager : MonoBehaviour
{
    public void Show()
    {
        Debug.Log("MoreGamesManager: asked to show more games");
    }
}
