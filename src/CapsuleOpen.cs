/*
 * A clickable capsule that idles with a random bob and a recurring shake, then opens to show a
 * reward. For type 0, a click spends a key through CapsulesWindow, which calls Change back with
 * the reward sprite and count. For type 1, the capsule opens itself, locks YourReward and starts a
 * particle loop. All tweens run on unscaled time. Awake caches children and their start values,
 * OnEnable starts the idle motion, and OnDisable resets everything for the next showing.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CapsuleOpen : MonoBehaviour {

	private string Name = "CapsuleOpen";

	public int CapsuleType; // 0 - shop, 1 - end reward
	public Transform Up;
	public int CellNum;

	private bool isOpened;


	public ParticleSystem core;

	// for shop capsule
	private SpriteRenderer mSR;
	private TextMesh text;
	private Vector3 textPos, textScale, msrScale, msrPos;

	// fo both
	private Transform capsule;
	private Quaternion startCapsuleRotation;

	private void Awake() {
		// Children 2 and 3 (a SpriteRenderer and a TextMesh) exist only on shop capsules. Their
		// start scale and position are saved so that OnDisable can restore them after Change
		// zeroes them.
		if(transform.childCount>2)
		{
			mSR = transform.GetChild(2).GetComponent<SpriteRenderer>();
			if(mSR != null)
			{
				msrScale = mSR.transform.localScale;
				msrPos = mSR.transform.position;
				text = transform.GetChild(3).GetComponent<TextMesh>();
				textPos = text.transform.localPosition;
				textScale = text.transform.localScale;
			}
		}

		// Child 1 is the body that shakes, bobs and shrinks. Its rotation is saved so that
		// OnEnable can undo a shake left half done.
		capsule = transform.GetChild(1);
		startCapsuleRotation = capsule.rotation;
	}

	private void Start () {
	}
	
	/// <summary>
	/// Each shake waits 1 to 19 whole seconds, because the integer Random.Range excludes 20. It
	/// reschedules itself when done, so it repeats until it is killed by id or by DOKill.
	/// </summary>
	private void Shake() {
		capsule.DOShakeRotation(1, 30, 5, 90, true)
			.SetDelay(Random.Range(1,20))
			.SetUpdate(true)
			.OnComplete(()=> { Shake(); })
			.SetId("shake");
	}
	
	public void OnCapsuleClick () {
		if(!isOpened && !YourReward.Instance.IsOpened)
		{
			switch (CapsuleType)
			{
				case 0:
					// With no keys, the click only flashes the counter. isOpened stays false, so
					// the capsule can be clicked again once keys arrive.
					if (CapsulesWindow.Instance.KeysAmount>0)
					{
						AudioManager.PlayAudio(Name);
						isOpened = true;
						CapsulesWindow.Instance.ChangeCapsule(this);
					}
					else
					{
						CapsulesWindow.Instance.Blink();
					}

					break;
				case 1:
					Open();
					AudioManager.PlayAudio(Name);
					// This kills every tween tagged "shake", so all capsules stop shaking, not
					// only this one.
					DOTween.Kill("shake");
					YourReward.Instance.IsOpened = true;
					cor = StartCoroutine(particle());
					isOpened = true;
					break;
			}
		}
	}
	
	private Coroutine cor;
	/// <summary>
	/// After a half-second realtime pause, the system is stepped by hand with unscaled delta.
	/// Particles therefore keep moving while the time scale is zero. The loop runs until OnDisable
	/// stops it.
	/// </summary>
	private IEnumerator particle() {
		core.Play();
		yield return new WaitForSecondsRealtime(0.5f);
		while (true)
		{
			yield return new WaitForEndOfFrame();
			if (core != null)
			{
				core.Simulate(Time.unscaledDeltaTime, true, false);
			}
		}
	}

	/// <summary>
	/// The lid lifts, and from 0.5 s the sprite grows back to its saved scale. When count is above
	/// zero, the label also grows and slides from the centre to its place. After that the body
	/// shrinks to zero.
	/// </summary>
	public void Change (Sprite sprite, int count) {
		if (mSR != null)
		{
			mSR.sprite = sprite;
			mSR.transform.localScale = Vector3.zero;
			text.transform.localScale = Vector3.zero;
			text.transform.localPosition = Vector3.zero;
			text.text = "x" + count;
		}

		Sequence s = DOTween.Sequence();
		s.SetUpdate(true);
		s.Append(Up.DOLocalMoveY(0.005f, 1).SetEase(Ease.InOutElastic));
		if (mSR != null)
		{
			s.Insert(0.5f, mSR.transform.DOScale(msrScale, 0.5f)).OnPlay(delegate
			{
				if (sprite != null)
				{
					mSR.gameObject.SetActive(true);
				}
			});
			if (count>0)
			{
				s.Insert(0.5f, text.transform.DOScale(textScale, 0.5f).OnPlay(delegate { text.gameObject.SetActive(true); }));
				s.Insert(0.5f, text.transform.DOLocalMove(textPos, 1));
			}
			
			s.Append(capsule.DOScale(Vector3.zero, 0.5f));
		}
	}

	private void Open () {
		Sequence s = DOTween.Sequence();
		s.SetUpdate(true);
		s.Append(Up.DOLocalMoveY(0.005f, 1).SetEase(Ease.InOutElastic));
		switch (CapsuleType)
		{
			case 0:
				s.AppendCallback(delegate { CapsulesWindow.Instance.OpenCapsule(CellNum); });
				break;
			case 1:
				s.AppendCallback(delegate { RewardObject.Instance.OnCapsuleClick(); });
				break;
		}
		s.Play();
	}

	private void OnDisable() {
		capsule.DOKill();
		isOpened = false;
		Up.localPosition = Vector3.zero;
		if (cor != null)
		{
			core.Stop();
			StopCoroutine(cor);
			cor = null;
		}
		if(mSR != null)
		{
			mSR.gameObject.SetActive(false);
			mSR.transform.position = msrPos;
			text.transform.localPosition = textPos;
			text.transform.localScale = textScale;
			text.gameObject.SetActive(false);
		}
		capsule.localScale = Vector3.one;
	}

	/// <summary>
	/// The bob starts after a random 1 to 5 s delay and loops int.MaxValue yoyo cycles, so it keeps
	/// going until it is killed.
	/// </summary>
	private void OnEnable() {
		capsule.localScale = Vector3.one;
		capsule.rotation = startCapsuleRotation;
		capsule.DOLocalMoveY(0.0005f, 1)
			.SetUpdate(true)
			.SetLoops(int.MaxValue, LoopType.Yoyo)
			.SetEase(Ease.Linear)
			.SetDelay(Random.Range(1f,5f));
		Shake();
	}
}
