/*
 * Shows one achievement's row: the next reward, a progress bar within the current tier, a bar for
 * rewards already collected, and a count label. UpdateView loads the saved state into the shared
 * AchieveObject, applies pending tier resets, and then calls Load to draw. A reward claim opens
 * the reward window, advances the tier, and redraws with tweens that run whatever the time scale.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class Achieve : MonoBehaviour
{
    public string AchieveType;
    public AchieveObject AchieveObject;

    public Text TextAmount;
    public Text TextRewardName;
    public Text TextRewardCount;
    public SpriteRenderer SpriteReward;
    public SpriteRenderer AchieveHover;
    public SpriteRenderer AchievesCount;
    public GameObject Glow;

    AchievementManager.Achievements achieve;

    /// <summary>
    /// Widths of the collected-rewards bar, indexed by GotRewardNum from 0 to 6.
    /// </summary>
    float[] Sizes = new float[]
    {
        0.0f, 0.635f, 1.278f, 1.92f, 2.56f, 3.2f, 3.85f
    };

    float maxHoverWidth = 2.56f;
    float minHoverWidth = 0.19f;

    void Awake()
    {

    }

    public void UpdateView()
    {
        achieve = AchievementManager.GetAchieveState(AchieveType);

        AchieveObject.Achieve = achieve;

        // Order matters because Reset lowers the current tier. With tier 3 current and tiers 2 and
        // 3 flagged, this order ends at 1, while ascending order would end at 2.
        for(int i = achieve.Achievment.Length - 1; i >= 0; i--)
        {
            if(achieve.Achievment[i].ToReset)
            {
                AchieveObject.Reset(i);
                // Clearing the flag keeps the same reset from being applied again on the next
                // UpdateView.
                achieve.Achievment[i].ToReset = false;
            }
        }

        Load();
    }

    void Load(bool withAnimation = false)
    {
        var rew = AchieveObject.RewardToShow;

		// Once every listed reward has been collected, the reward slot is drawn empty.
		if(AchieveObject.GotRewardNum == AchieveObject.RewardNum.Length)
			rew.Object = RewardController.CellType.NONE;

        switch (rew.Object)
        {
            case RewardController.CellType.BALL:
                TextRewardName.text = rew.Ball.Ball.Name;
                SpriteReward.sprite = rew.Ball.Ball.RewardView;
                TextRewardCount.text = "x" + rew.Ball.count.ToString();
                break;

            case RewardController.CellType.COINS:
                TextRewardName.text = "Coins".Translate();
                SpriteReward.sprite = rew.CoinSprite;
                TextRewardCount.text = "x" + rew.Coins.ToString();
                break;

            case RewardController.CellType.NONE:
                TextRewardName.text = string.Empty;
                SpriteReward.sprite = null;
                TextRewardCount.text = string.Empty;
                break;
        }

        if (SpriteReward != null)
        {
            var col = SpriteReward.color;

            // A dimmed icon with no glow marks a reward that cannot be claimed yet.
            if (!AchieveObject.CanGetReward)
            {
                col.a = 0.5f;
                Glow.SetActive(false);
            }
            else
            {
                col.a = 1f;
                Glow.SetActive(true);
            }

            SpriteReward.color = col;
        }

        var curr = AchieveObject.CurrentLineLen;
        var hoverSize = AchieveHover.size;
        // Example: a line length of 0.4 gives 2.56 × 0.4 = 1.024. A length of 0.05 gives 0.128,
        // which is raised to the 0.19 minimum so the bar stays visible.
        hoverSize.x = (maxHoverWidth * curr) < minHoverWidth ? minHoverWidth : maxHoverWidth * curr;

        if (withAnimation)
        {
            var startSize = hoverSize;
            startSize.x = minHoverWidth;
            AchieveHover.size = startSize;

            // The bar grows from its minimum width to the new width over one second.
            // SetUpdate(true) lets the tween run at any time scale.
            DOTween.To(() => AchieveHover.size, x => AchieveHover.size = x, hoverSize, 1.0f).SetUpdate(true);
        }
        else
        {
            AchieveHover.size = hoverSize;
        }

        var countSize = AchievesCount.size;
        countSize.x = Sizes[AchieveObject.GotRewardNum];

        if(withAnimation)
            DOTween.To(() => AchievesCount.size, x => AchievesCount.size = x, countSize, 1.0f).SetUpdate(true);
        else
            AchievesCount.size = countSize;

		// With six rewards collected, the label shows the raw count instead of a capped fraction.
		if(AchieveObject.GotRewardNum == 6)
		{
			TextAmount.text = AchieveObject.RealNum.ToString();
		}
		else
		{
	        TextAmount.text = string.Format("{0}/{1}", AchieveObject.CurrentState, AchieveObject.CurrentTarget);
		}
    }

    public void OnButtonGetRewardClick()
    {
        if (!YourReward.Instance.OnScene && AchieveObject.CanGetReward && achieve.CurrentState >= AchieveObject.CurrentTarget)
        {
        AudioManager.Instance.Play("ButtonPushCommon");

        // The window is opened before OpenReward advances the tier, because RewardToShow reads the
        // current tier.
        YourReward.Instance.Open(AchieveObject.RewardToShow);

        AchieveObject.OpenReward();

        Load(true);

        GameState.RewardToGet = -1;
        }
    }
}
