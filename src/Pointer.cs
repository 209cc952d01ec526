using UnityEngine;

/// <summary>
/// Hint hand of the laundry game.
/// </summary>
public class Pointer : MonoBehaviour
{
    public void ShowHand()
    {
        gameObject.SetActive(true);
    }

    public void HideHand()
    {
        gameObject.SetActive(false);
    }
}
