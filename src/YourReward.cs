using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The reward popup: shows a reward cell and grants it, coins to the score manager and drone parts
/// to their drone. It closes by itself after ShowTime seconds.
/// </summary>
public class YourReward : MonoBehaviour
{
    public static YourReward Instance;

    public Text What;
    public Text HowMuch;
    public SpriteRenderer Sprite;
    public float ShowTime = 2f;

    [HideInInspector] public bool IsOpened;

    public bool OnScene { get; private set; }

    private InformationPanel info;

    private void Awake()
    {
        if (Instance == null) Instance = this;
        info = GetComponent<InformationPanel>();
    }

    public void Open(RewardController.Cell cell)
    {
        OnScene = true;
        IsOpened = true;
        switch (cell.Object)
        {
            case RewardController.CellType.COINS:
                What.text = "Coins".Translate();
                HowMuch.text = "x" + cell.Coins;
                Sprite.sprite = cell.CoinSprite;
                SuperManager.Instance.ScoreManager.AddCoins(cell.Coins);
                SuperManager.Instance.GUIManager.CoinsUpdate();
                break;
            case RewardController.CellType.BALL:
                What.text = cell.Ball.Ball.Name;
                HowMuch.text = "x" + cell.Ball.count;
                Sprite.sprite = cell.Ball.Ball.RewardView;
                cell.Ball.Ball.AddDroppedAmount(cell.Ball.count);
                break;
        }
        info.Show();
        StartCoroutine(close());
    }

    private IEnumerator close()
    {
        // Realtime, as the menus that open it pause the game.
        yield return new WaitForSecondsRealtime(ShowTime);
        info.Hide();
        OnScene = false;
        IsOpened = false;
    }
}
