/*
 * An empty component: its Awake does nothing and it holds no state.
 */
using UnityEngine;
using Assets.UTime;

public class DailyReward : MonoBehaviour {

	private void Awake()
	{
	}
}
