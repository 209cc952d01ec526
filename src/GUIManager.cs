using UnityEngine;

/// <summary>
/// Menu scene's popup controller.
/// </summary>
public class GUIManager : MonoBehaviour
{
    public static GUIManager Instance { get; private set; }

    void Awake()
    {
        Instance = this;
    }

    public void HidePopUp(GameObject popup)
    {
        popup.SetActive(false);
    }
}
