/*
 * Brings the level buttons in one after another and sends scene changes to a SwitchScene
 * component, with or without an ad. Awake makes sure that component exists before any switch can
 * run. HidePopup closes this popup through the GUI manager.
 */
using UnityEngine;
using System.Collections;
using WelbeVel.HouseAds.Api;


public class LevelSelection : MonoBehaviour
{
    public GameObject HouseAd;
    public GameObject[] buttonGame;
    public string LoadingScene = "Loading";
    private SwitchScene _switchScene;


    void Awake()
    {
        _switchScene = GetComponent<SwitchScene>();
        // If the object has no SwitchScene component, one is added, so _switchScene is never null
        // after Awake.
        if (_switchScene == null)
            _switchScene = gameObject.AddComponent<SwitchScene>();
    }
    void Start()
    {
        StartCoroutine(StartAnimations());
    }
    IEnumerator StartAnimations()
    {
		// The wait comes before each activation, so button i appears at about 0.1 × (i + 1)
		// seconds. With five buttons, the last one shows at about 0.5 s.
		for (int i = 0; i < buttonGame.Length; i++) 
			{
				yield return new WaitForSeconds(0.1f);
				buttonGame[i].SetActive(true);
			}
    }

    public void SwitchToScene(string name)
    {
        SwitchToScene(name, true);
    }


    public void SwitchToSceneWithoutAds(string name)
    {
        SwitchToScene(name, false);
    }


    public void SwitchToScene(string name, bool showAds)
    {
        if (showAds)
            _switchScene.LoadLevelWithLoadingScreenAndAd(name);
        else
            _switchScene.LoadLevel(name);
    }
    public void HidePopup()
    {
        GUIManager.Instance.HidePopUp(this.gameObject);
        // HouseAd is optional. It is shown again only when assigned.
        if (HouseAd != null)
            HouseAd.SetActive(true);
    }
}
