/*
 * A pooled black hole that swallows balls. A ball that is neither bonused nor marked
 * IsHateBlackHole is removed through DieFromBlackHole; the hole then marks itself activated and
 * starts its react coroutine once. Dying shrinks the hole to nothing before despawning, so the
 * scale saved in Awake is restored whenever it is enabled again. While enabled, it listens for
 * end-of-move and enemy-trigger-end events through CheckToLive.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BonusBlackHole : BonusMoveRandomizer {
	

	private int amountToBoom = 0;
	private Vector3 scale;

	public Transform InLayer;
	public float InLayerSpeed = 2;
	public float OutLayerSpeed = 5;

	string NameSoundBlackHole = "BonusBlackHole"; 

	private void Awake() {
		scale = transform.localScale;
	}
	
	// Use this for initialization
	protected override void Start () {
		amountToBoom = 0;
	}

	private void Update() {
		InLayer.Rotate(InLayer.forward * InLayerSpeed * Time.deltaTime);
	}

	protected override void Play(){
		AudioManager.Instance.Play (NameSoundBlackHole);
	}

	private void OnTriggerEnter2D(Collider2D other) {
        Ball b = other.GetComponentInParent<Ball>();
        if (b.IsBonused || b.IsHateBlackHole) {
			return;
		}
		isActivated = true;
		amountToBoom++;
		b.DieFromBlackHole(transform.position, false);
	    if (mCoroutineReact == null) {
	        mCoroutineReact = StartCoroutine(coroutineReact());
	    }
	}

	/// <summary>
	/// Left empty to replace the base class's stay handling, so only the entering contact acts on a
	/// ball.
	/// </summary>
	protected override void OnTriggerStay2D(Collider2D other) {
	
	}

	protected override void Die(){
		StartCoroutine (death ());
	}

	IEnumerator death(){
		float time = 0;
		Vector3 scale = transform.localScale;
		// time rises by 5 per second, so the shrink lasts about 0.2 s.
		while (time < 1) {
			yield return new WaitForEndOfFrame ();
			transform.localScale = Vector3.Lerp (scale, Vector3.zero, time);
			time += (5 * Time.deltaTime);
		}
		amountToBoom = 0;
		RowNum = 1;
		ColNum = 0;
		isActivated = false;
		EZ_Pooling.EZ_PoolManager.Despawn (transform);
	}

	protected override void AdditionalEnables(){
		transform.localScale = scale;
		EventManager.OnEndMove += CheckToLive;
		EventManager.OnEnemyTriggerEnd += CheckToLive;
	}

	protected override void AdditionalDisables(){
		EventManager.OnEndMove -= CheckToLive;
		EventManager.OnEnemyTriggerEnd -= CheckToLive;
		IsMadeByStuck = false;
	}
}
