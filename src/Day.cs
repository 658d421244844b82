/*
 * One cell of the daily-reward calendar. Awake takes children in order (check mark, today mark,
 * number label) and loads this cell's reward from RewardController by RewardNum, so that
 * controller must already exist. Each time the cell is enabled, it asks DailyRewardController for
 * its status and turns on the matching marks.
 */
using UnityEngine;

public class Day : MonoBehaviour {

	public int DayNum;
	public int RewardNum;

	private RewardController.Cell RewardInside;

	private GameObject CheckMark;
	private GameObject TodayMark;

	private GameObject TextMesh;
	private TextMesh Text;

	private void Awake()
	{
		CheckMark = transform.GetChild(0).gameObject;
		TodayMark = transform.GetChild(1).gameObject;
		TextMesh = transform.GetChild(2).gameObject;
		Text = TextMesh.GetComponent<TextMesh>();

		RewardInside = RewardController.Instance.GetPreloadedReward(RewardNum);

	}

	private void Start()
	{
		// DayNum starts at zero, so day 0 is labelled "1".
		Text.text = (DayNum + 1).ToString();
	}

	public RewardController.Cell GetRewardInside()
	{
		return RewardInside;
	}

	void OnEnable()
	{
		OnTimeDownloaded();
	}

	private void OnTimeDownloaded()
	{
		// FUTURE shows the number, NOW adds the today mark, PAST shows a check, and NOWPAST shows
		// both marks. Marks are only switched on here, never off.
		switch (DailyRewardController.Instance.GetItemInfo(DayNum))
		{
			case DailyRewardController.Status.FUTURE:
				TextMesh.SetActive(true);
				break;
			case DailyRewardController.Status.NOW:
				TextMesh.SetActive(true);
				TodayMark.SetActive(true);
				break;
			case DailyRewardController.Status.PAST:
				CheckMark.SetActive(true);
				break;
			case DailyRewardController.Status.NOWPAST:
				TodayMark.SetActive(true);
				CheckMark.SetActive(true);
				break;
		}
	}
}
