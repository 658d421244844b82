/*
 * The shop opened from the pause menu must list its lots. A purchase adds coins only once
 * StoreCatalog is set to pay.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

public class InAppPanelManagerTests
{
    [Fact]
    public void TheShopListsEachLotAndAPurchaseAddsCoinsOnlyWhenPaid()
    {
        using var play = new Play().Launch(Scenes.First, 7);
        play.Click("PauseButton");
        play.Wait(1.5f);
        play.Click("MoreCoins");
        play.Wait(1.5f);
        // Each lot is read as its reward text and cost text joined by a space.
        var lots = Object.FindObjectsOfType<Lot>().Select(l => l.Reward.text + " " + l.Cost.text);
        Assert.Equal(new[] { "100 USD 0.99", "300 USD 2.99", "700 USD 4.99", "1500 USD 9.99", "4000 USD 19.99" }, lots);

        play.Click("BuyLot1");
        play.Wait(1);
        Assert.Contains("purchase coins_300 (USD 2.99): unpaid", play.Lines);
        // An unpaid purchase is printed and adds no coins.
        Assert.Equal(0, SuperManager.Instance.ScoreManager.Coins);

        StoreCatalog.PurchasesPay = true;
        play.Click("BuyLot1");
        play.Wait(3);
        // Once paid, lot 1 adds its 300 coins and the coin text shows them.
        Assert.Equal(300, SuperManager.Instance.ScoreManager.Coins);
        Assert.Equal("300", SuperManager.Instance.GUIManager.CoinText.text);
    }
}
