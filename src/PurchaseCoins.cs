/*
 * Adds a bought pack's amount to the saved Coins or Supply count in PlayerPrefs, or sets a no-ads
 * flag to 1. Each handler takes an index into its own table, and a missing saved count starts from
 * 0.
 */
using UnityEngine;

/// <summary>
/// Credits what the store sold, in the saved values; sits on the Purchaser's object.
/// </summary>
public class PurchaseCoins : MonoBehaviour
{
    /// <summary>
    /// Index 2 adds 17500 coins; an index past the end of the table throws.
    /// </summary>
    private static readonly int[] CoinPacks = { 2500, 7500, 17500, 50000 };
    private static readonly int[] SupplyPacks = { 100, 250, 500, 1000 };
    private static readonly string[] NoAdsKeys = { "NoAds", "NoAdsForever" };

    public void PurchaseCompleted(int pack)
    {
        PlayerPrefs.SetInt("Coins", PlayerPrefs.GetInt("Coins") + CoinPacks[pack]);
    }

    public void PurchaseCompletedSupply(int pack)
    {
        PlayerPrefs.SetInt("Supply", PlayerPrefs.GetInt("Supply") + SupplyPacks[pack]);
    }

    public void PurchaseNonConsumableCompleted(int product)
    {
        PlayerPrefs.SetInt(NoAdsKeys[product], 1);
    }

    public void PurchaseFailed()
    {
        Debug.Log("Purchase failed");
    }
}
