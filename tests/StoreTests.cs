/*
 * Tests the store's purchase flow. Open builds and activates a Purchaser with one price text, and
 * StoreStandIn.Prices supplies the listed prices. StoreStandIn.AnswerPaid decides whether
 * purchases succeed. Results are read from PlayerPrefs keys and from the console output captured
 * in Log.
 */
using System;
using CompleteProject;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

public class StoreTests : SceneTest
{
    /// <summary>
    /// Same order as Buys, so index i pairs a product id with its buy method.
    /// </summary>
    static readonly string[] Ids = { "coins_pack1", "coins_pack2", "coins_pack3", "coins_pack4",
        "supply_pack1", "supply_pack2", "supply_pack3", "supply_pack4", "no_ads", "no_ads_forever" };

    /// <summary>
    /// Builds the root inactive and sets the fields, then activates it and runs one frame so the
    /// Purchaser starts with them in place.
    /// </summary>
    static Purchaser Open(bool ios = false)
    {
        var root = new GameObject("Store");
        root.SetActive(false);
        var p = Node("Purchaser", root, typeof(PurchaseCoins), typeof(Purchaser)).GetComponent<Purchaser>();
        p.PrizeTxts = new[] { Node("Price", root, typeof(Text)).GetComponent<Text>() };
        p.PrizeSTxts = new[] { Node("PriceS", root, typeof(Text)).GetComponent<Text>() };
        p.isIOS = ios;
        p.BundleIdIOS = "com.kids";
        root.SetActive(true);
        Engine.Frame();
        return p;
    }

    /// <summary>
    /// Loading another scene tears the store down; a later Open builds a fresh one.
    /// </summary>
    static void Leave()
    {
        Application.LoadLevel("Menu");
        Engine.Frame();
    }

    /// <summary>
    /// Each entry holds a buy method, the PlayerPrefs key it credits and the amount expected.
    /// </summary>
    static (Action, string, int)[] Buys(Purchaser p)
    {
        return new (Action, string, int)[] { (p.Buy2500Coins, "Coins", 2500), (p.Buy7500Coins, "Coins", 7500),
            (p.Buy17500Coins, "Coins", 17500), (p.Buy50000Coins, "Coins", 50000), (p.Buy100Supply, "Supply", 100),
            (p.Buy250Supply, "Supply", 250), (p.Buy500Supply, "Supply", 500), (p.Buy1000Supply, "Supply", 1000),
            (p.BuyNoAds, "NoAds", 1), (p.BuyNoAdsForever, "NoAdsForever", 1) };
    }

    [Fact]
    public void StoreOpensWithTheNoAdsPriceAndReopensWithTheStoredOne()
    {
        StoreStandIn.Prices["no_ads"] = ("USD", 2.99m);
        Assert.Equal("USD 2.99", Open().PrizeTxts[0].text);
        Leave();
        // With no prices left, the second store can only show a price the first one kept.
        StoreStandIn.Prices.Clear();
        Assert.Equal("USD 2.99", Open().PrizeTxts[0].text);
    }

    [Fact]
    public void IosStoreSellsAllTenProductsUnderTheBundleId()
    {
        // On iOS the lookup id is BundleIdIOS plus "." plus the product id.
        StoreStandIn.Prices["com.kids.no_ads"] = ("EUR", 1.49m);
        var p = Open(true);
        Assert.Equal("EUR 1.49", p.PrizeTxts[0].text);
        var buys = Buys(p);
        for (int i = 0; i < 10; i++)
        {
            buys[i].Item1();
            // Log grows across iterations, so each check asks only that this id's line appears.
            Assert.Contains($"asychronously: 'com.kids.{Ids[i]}'", Log.ToString());
        }
    }

    [Fact]
    public void ReopenedIosStoreStillSells()
    {
        Open(true);
        Leave();
        var p = Open(true);
        StoreStandIn.AnswerPaid(true);
        p.Buy2500Coins();
        Assert.Equal(2500, PlayerPrefs.GetInt("Coins"));
    }

    [Fact]
    public void UnpaidPurchaseFailsAndCreditsNothing()
    {
        // AnswerPaid is not called here, and the test expects the purchase to fail.
        Open().Buy50000Coins();
        Assert.Contains("Purchase failed", Log.ToString());
        Assert.Equal(0, PlayerPrefs.GetInt("Coins"));
    }

    [Fact]
    public void PaidPurchaseCreditsItsOwnPack()
    {
        // Starting at 40 checks that a purchase adds to the balance rather than overwriting it.
        // The two no-ads entries each expect 1.
        PlayerPrefs.SetInt("Coins", 40);
        StoreStandIn.AnswerPaid(true);
        foreach (var (buy, key, n) in Buys(Open()))
        {
            int before = PlayerPrefs.GetInt(key);
            buy();
            Assert.Equal(before + n, PlayerPrefs.GetInt(key));
        }
        Assert.DoesNotContain("failed", Log.ToString());
    }

    [Fact]
    public void UnknownProductIsAFailure()
    {
        // "gems_pack1" is not among Ids.
        Open().ProcessPurchase(new PurchaseEventArgs(new Product("gems_pack1")));
        Assert.Contains("Purchase failed", Log.ToString());
        Assert.Equal(0, PlayerPrefs.GetInt("Coins") + PlayerPrefs.GetInt("Supply"));
    }

    [Fact]
    public void RestoreIsNotSupportedOffApple()
    {
        Open().RestorePurchases();
        Assert.Contains("Not supported on this platform. Current = LinuxPlayer", Log.ToString());
    }

    [Fact]
    public void RestoreOnAppleLogsTheExtensionsAnswer()
    {
        var p = Open();
        foreach (var platform in new[] { RuntimePlatform.IPhonePlayer, RuntimePlatform.OSXPlayer })
        {
            Application.platform = platform;
            p.RestorePurchases();
        }
        // Two restores give three pieces when split on the message, hence Length - 1 equals 2.
        Assert.Equal(2, Log.ToString().Split("RestorePurchases continuing: False.").Length - 1);
    }
}
