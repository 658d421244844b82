/*
 * Runs the boss-reward screen, where keys open capsules. Open slides the panel in, grants three
 * keys and picks which reward cells to preview. Each capsule then goes through ChangeCapsule or
 * OpenCapsule, which spend one key and clear the matching preview. During one opening, the screen
 * can give extra keys once from a rewarded video and once from a coin purchase. Those keys count
 * only when their fly-in animation ends. Close slides the panel out and resets the buttons and key
 * markers.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using System.Collections.Generic;

public class CapsulesWindow : MonoBehaviour {

	public Transform infoPanel;
	public SpriteRenderer[] panel;

	public static CapsulesWindow Instance;

	public Text TextKeysAmount;
	/// <summary>
	/// The setter keeps the label in step, so 3 shows as "x3".
	/// </summary>
	public int KeysAmount {
		get
		{
			return keysAmount;
		}
		private set
		{
			keysAmount = value;
			TextKeysAmount.text = "x" + keysAmount;
		}
	}
	int keysAmount = 0;

	public YourReward yourReward;

	public Transform[] Keys;
	public Transform[] Keys2;

	public Transform StartLeft;
	public Transform StartRight;
	public Transform End;

	public Text BuyCost;

	public GameObject ButtonBuy;
	public GameObject ButtonWatch;

	RewardController.Cell[] RewardedCells;
	public Transform[] KeysForOpening;

	Color color;
	Vector3 showPos, hidePos;

	List<int> indexes;

	void Awake()
	{
		// The first living instance wins; later ones keep it.
		if (Instance == null) Instance = this;

		showPos = infoPanel.position;
		hidePos = showPos;
		// The panel is hidden by moving it to world x = 7 and is slid back to the position it had
		// in the scene.
		hidePos.x = 7;
		infoPanel.position = hidePos;
		// This color is saved so that Blink can restore the label after flashing red.
		color = TextKeysAmount.color;
	}

	void Start () {
		BuyCost.text = CostManager.Instance.CostKeyBossDefeat.ToString();
	}

	bool canShowReward = true;
	bool canBuyKeys = true;

	public void Open () {
		canShowReward = true;
		canBuyKeys = true;
		KeysAmount = 3;
		infoPanel.gameObject.SetActive(true);
		infoPanel.DOMove(showPos, 0.5f).SetUpdate(true);

		RewardedCells = RewardController.Instance.GetRewardFromBoss();

		indexes = new List<int>();

		// Only BALL and COINS cells can be previewed. Example: a BALL at 2 and COINS at 5 give
		// [2,5], and padding makes that [2,5,0].
		for (int i = 0; i < RewardedCells.Length; i++)
		{
			if ((RewardedCells[i].Object == RewardController.CellType.BALL || RewardedCells[i].Object == RewardController.CellType.COINS))
			{
				indexes.Add(i);
			}
		}

		while (indexes.Count<3)
		{
			indexes.Add(0);
		}

		// Each position from the end is swapped with a random position anywhere in the list.
		for (int i = indexes.Count - 1; i >= 1; i--)
		{
			int j = Random.Range(0, indexes.Count);
			int tmp = indexes[j];
			indexes[j] = indexes[i];
			indexes[i] = tmp;
		}

		// The loop reads indexes[i] for each panel, so panel.Length must not exceed indexes.Count.
		for (int i = 0; i < panel.Length; i++)
		{
			Sprite reward = null;
			RewardController.Cell cell = RewardedCells[indexes[i]];
			if (cell.Object == RewardController.CellType.BALL)
			{
				reward = RewardedCells[indexes[i]].Ball.Ball.RewardView;
			}
			if (cell.Object == RewardController.CellType.COINS)
			{
				reward = RewardedCells[indexes[i]].CoinSprite;
			}
			if (reward != null)
			{
				panel[i].sprite = reward;
			}
		}
	}

	public void Blink () {
		TextKeysAmount.DOColor(Color.red, 0.3f)
			.SetUpdate(true)
			.SetEase(Ease.InOutExpo)
			.OnComplete(()=> { TextKeysAmount.color = color; })
			.SetLoops(4);
	}

	public void ChangeCapsule (CapsuleOpen capsule) {
		Vector3 start = capsule.transform.position;
		start.z -= 1;
		// The key for this cell flies to one unit in front of the capsule and then shrinks away.
		KeysForOpening[capsule.CellNum].DOMove(start, 0.3f).SetUpdate(true).OnComplete(() => { KeysForOpening[capsule.CellNum].DOScale(0,0.3f).SetUpdate(true); });
		RewardController.Cell reward = RewardedCells[capsule.CellNum];
		// If a ball is already fully collected, the cell is turned into a fixed coin reward
		// instead.
		if (reward.Object == RewardController.CellType.BALL && reward.Ball.Ball.DroppedAmount >= reward.Ball.Ball.NeedToDrop)
		{
			reward.Object = RewardController.CellType.COINS;
			int coins = CostManager.Instance.RewardCoinsIfCollectedAllBall;
			reward.Coins = coins;
			reward.CoinSprite = RewardController.Instance.GetCoinsSprite(coins);
		}

		for (int i = 0; i < panel.Length; i++)
		{
			if (capsule.CellNum == indexes[i])
			{
				panel[i].sprite = null;
				break;
			}
		}

		// KeysAmount goes down here with no check of its own. The guard against zero keys is in
		// CapsuleOpen.
		KeysAmount--;

		Sprite sprite = null;
		int count = 0;

		if (reward.Object == RewardController.CellType.BALL)
		{
			sprite = reward.Ball.Ball.RewardView;
			reward.Ball.Ball.AddDroppedAmount(reward.Ball.count);
			count = reward.Ball.count;
			// A PlayerPrefs flag makes sure the first-drone popup is shown once per install.
			if (!PlayerPrefsUtility.GetBool("IsFirstGetBall", false))
			{
				PlayerPrefsUtility.SetBool("IsFirstGetBall", true);
				YourFirstDrone.Instance.Show(reward.Ball.Ball);
			}

			// This check runs after the add. Example: with NeedToDrop 5, DroppedAmount 3 and count
			// 1, the total becomes 4, one part is left, and the last-detail popup appears.
			if (reward.Ball.Ball.NeedToDrop - reward.Ball.Ball.DroppedAmount == 1)
			{
				LastDetailReward.Instance.Show(reward.Ball.Ball);
			}
		}

		if (reward.Object == RewardController.CellType.COINS)
		{
			sprite = reward.CoinSprite;
			SuperManager.Instance.ScoreManager.AddCoins(reward.Coins);
			SuperManager.Instance.GUIManager.CoinsUpdate();
			count = reward.Coins;
		}

		if (reward.Object == RewardController.CellType.EMPTY)
		{
			sprite = null;
		}

		capsule.Change(sprite, count);

	}

	public void OpenCapsule (int cellNum) {

		for (int i = 0; i < panel.Length; i++)
		{
			if (cellNum == indexes[i])
			{
				panel[i].sprite = null;
				break;
			}
		}

		KeysAmount--;
		yourReward.Open(RewardedCells[cellNum]);
	}

	public void ShowReward () {
		if (canShowReward)
		{
			// canShowReward blocks repeat requests while a video is pending. OnWithError sets it
			// again so the player can retry.
			if (FyberAds.Instance.ShowVideo(OnCompleted, OnWithError))
			{
				canShowReward = false;
			}
			else
			{
				MNPopup p = new MNPopup("Houston, we have a problem".Translate(), "Cannot load content".Translate());
				p.AddAction("Ok", delegate {
					Debug.Log("Ok action callback"); });
				p.AddDismissListener(delegate {
					Debug.Log("dismiss listener"); });
				p.Show();
			}
		}
	}

	private void OnCompleted () {
		// Keys from the video use Keys2 and fly in from the right.
		AddKeys(false, false);
		ButtonWatch.SetActive(false);
		AchievementManager.UnlockAchievment(AchievmentType.Immortal);
		UnityEngine.Analytics.Analytics.CustomEvent("WatchedAddKeys");
	}

	private void OnWithError () {
		canShowReward = true;
	}

	public void BuyKeys () {
		if (canBuyKeys)
		{
			// If Buy fails, the coins are not enough, so the in-app store is opened instead.
			if (SuperManager.Instance.ScoreManager.Buy(CostManager.Instance.CostKeyBossDefeat))
			{
				canBuyKeys = false;
				AddKeys(true, true);
				SuperManager.Instance.GUIManager.CoinsUpdate();
				ButtonBuy.SetActive(false);
				UnityEngine.Analytics.Analytics.CustomEvent("BoughtKeys");
			}
			else
			{
				SuperManager.Instance.GUIManager.OpenInApp();
			}
		}
	}

	/// <summary>
	/// The key objects are placed at the start point and jump to End, each starting 0.2 s after the
	/// one before. When the whole sequence finishes, KeysAmount goes up by one for each object.
	/// Example: three keys start at 0, 0.2 and 0.4 s, and the count rises by 3 at about 1.4 s.
	/// </summary>
	void AddKeys (bool fromLeft, bool fromBuy) {
		Sequence s = DOTween.Sequence().SetUpdate(true);
		Transform[] objects = null;
		if (fromBuy)
		{
			objects = Keys;
		}
		else
		{
			objects = Keys2;
		}

		for (int i = 0; i < objects.Length; i++)
		{
			objects[i].position = fromLeft ? StartLeft.position : StartRight.position;
			objects[i].gameObject.SetActive(true);

			Transform key = objects[i];
			s.Insert(0,
		objects[i].DOJump(End.position, 1, 1, 1)
					.SetDelay(i * 0.2f)
					.OnComplete(delegate
					{
						key.gameObject.SetActive(false);
					}));
		}
		s.OnComplete(delegate
		{
			foreach (Transform item in objects)
			{
				item.gameObject.SetActive(false);
				KeysAmount++;
			}
		});
	}

	public void Close () {
		infoPanel.gameObject.SetActive(true);
		infoPanel.DOMove(hidePos, 1).SetUpdate(true).OnComplete(delegate { infoPanel.gameObject.SetActive(false); });
		ButtonBuy.SetActive(true);
		ButtonWatch.SetActive(true);
		// The key markers are reset to unit scale and local zero, because ChangeCapsule moved and
		// shrank them.
		foreach (var item in KeysForOpening)
		{
			item.localScale = Vector3.one;
			item.transform.localPosition = Vector3.zero;
		}
	}


}
