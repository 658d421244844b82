/*
 * Builds reward cells from rewards configured in the inspector and from random boss drops, and
 * picks a coin sprite whose index grows with the coin amount. A Cell is a struct tagged by
 * CellType that carries either a coin count with its sprite or a ball reward fetched from
 * SkinContainer. The boss path also reads its coin amounts from CostManager and uses the current
 * GameState level. Instance is claimed by the first RewardController to wake.
 */
using UnityEngine;
using EZ_Pooling;

public class RewardController : MonoBehaviour
{
    public static RewardController Instance;
	[SerializeField] private Reward[] Rewards;
    public Sprite[] CointSprites;
    public int MaxCoinsSpriteCount = 100;

    public Cell GetPreloadedReward(int index)
    {
        // A default Cell has Object set to NONE, the enum's first value, until a case fills it in;
        // a valid index whose reward type matches neither case is returned that way.
        Cell cell = new Cell();
        if (index >= 0 && index < Rewards.Length)
        {
            switch (Rewards[index].RewardType)
            {
                    case Reward.rewardtype.COINS:
                    cell.Object = CellType.COINS;
                    cell.Coins = Rewards[index].count;
                    cell.CoinSprite = GetCoinsSprite(Rewards[index].count);
                    break;
                    case Reward.rewardtype.BALL:
                    cell.Object = CellType.BALL;
                    var ball = SkinContainer.Instance.GetBallByType(Rewards[index].BallType);
                    var rewardCell = new SkinContainer.RewardCell();
                    rewardCell.Ball = ball;
                    rewardCell.count = Rewards[index].count;
                    cell.Ball = rewardCell;
                    break;
            }
        }
        else
        {
            Debug.LogError("Reward in RewardController doesn't exist!");
            cell.Object = CellType.NONE;
        }
        return cell;
    }
    void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
    }
    public Cell[] GetRewardFromBoss()
    {
        // Because Cell is a struct, the nine elements exist as soon as the array is created and
        // can be written in place. Random.Range(0, 3) returns 0, 1 or 2, so each cell has an equal
        // chance of each of the three outcomes.
        var rewards = new Cell[9];
        for (int i = 0; i < rewards.Length; i++)
        {
            switch (UnityEngine.Random.Range(0, 3))
            {
                case 0:
                    rewards[i].Object = CellType.COINS;
                    int coins = CostManager.Instance.RewardEmptyBossCell;
                    rewards[i].Coins = coins;
                    rewards[i].CoinSprite = GetCoinsSprite(coins);
                    break;
                case 1:
                    rewards[i].Object = CellType.COINS;
                    coins = CostManager.Instance.RewardCoinsBossCell;
                    rewards[i].Coins = coins;
                    rewards[i].CoinSprite = GetCoinsSprite(coins);
                    break;
                case 2:
                    rewards[i].Object = CellType.BALL;
                    rewards[i].Ball = SkinContainer.Instance.GetBallsReward(GameState.Level);
                    break;
            }
        }
        return rewards;
    }
    public Sprite GetCoinsSprite(int amount)
    {
        // Integer division scales the amount onto the sprite array. With 5 sprites and
        // MaxCoinsSpriteCount 100, 40 coins gives 200/100 = 2, and 150 coins gives 7, which the
        // clamp cuts to 4. A negative amount clamps to 0. The array must hold at least one sprite.
        int i = (amount*CointSprites.Length)/MaxCoinsSpriteCount;
        i = Mathf.Clamp(i, 0, CointSprites.Length-1);
        return CointSprites[i];
    }
    [System.Serializable]
    public class Reward
    {
        public rewardtype RewardType;
        public BallType.Type BallType;
        public int count;
        
        public enum rewardtype
        {
            COINS,
            BALL
        }
    }
    public enum CellType
    {
        NONE,
        COINS,
        BALL,
        EMPTY
    }
    [System.Serializable]
    public struct Cell
    {
        public CellType Object;
        public SkinContainer.RewardCell Ball;
        public int Coins;
        public Sprite CoinSprite;
    }
}
