/*
 * Buying, coin saving and the best score are checked on a lone ScoreManager.
 */
using UnityEngine;
using Xunit;

public class ScoreManagerTests
{
    [Fact]
    public void BuyDebitsAndKeepsTheCoinsOnlyWhenTheyCoverTheCost()
    {
        using var play = new Play();
        var score = new GameObject("ScoreManager").AddComponent<ScoreManager>();
        score.AddCoins(30);
        // 31 is more than the 30 held, so the buy is refused and the coins are kept.
        Assert.False(score.Buy(31));
        Assert.Equal(30, score.Coins);
        Assert.True(score.Buy(30));
        Assert.Equal((0, 0), (score.Coins, PlayerPrefs.GetInt("coins")));
        score.UpdateScore(7);
        score.UpdateScore(3);
        // The current score is the last value given, 3, while the best keeps 7.
        Assert.Equal((3, 7), (score.CurrentScore, score.BestScore));
    }
}
