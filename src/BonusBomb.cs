/*
 * A pooled bomb that counts the balls colliding with it, shows that count, and when it dies
 * strikes the first target in each of four directions. CheckToLive runs on end-of-move and
 * enemy-trigger-end events and kills the bomb once it has been hit or after three such events. Die
 * unsubscribes first; Explode then deals the hits, flashes the blast lines if any hits were
 * counted, waits for the base dying coroutine and resets counters before despawning. During an
 * enemy trigger phase the collider becomes a trigger, so collisions stop counting.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BonusBomb : BonusMoveRandomizer {
	[SerializeField]
	private TextMesh text;
	[SerializeField]
	private LayerMask Mask;
	private LineRenderer[] LineRenderers;

	int amountToBoom = 0;
	private int liveCount = 3;

	Vector3[] poses = new Vector3[4]{Vector2.up, Vector2.left, Vector2.right, Vector2.down};
	// Use this for initialization
	private void Awake() {
		mCollider = GetComponent<Collider2D>();
		LineRenderers = GetComponentsInChildren<LineRenderer>();
	}
	protected override void Start () {
		amountToBoom = 0;
		text.text = amountToBoom.ToString();
	}

	private void OnCollisionEnter2D(Collision2D other) {
		isActivated = true;
		amountToBoom++;
		text.text = amountToBoom.ToString();
	}

	override protected void Die(){
		// Unsubscribing first keeps further events from calling Die again while the explosion
		// runs.
		EventManager.OnEndMove -= CheckToLive;
		EventManager.OnEnemyTriggerEnd -= CheckToLive;
		StartCoroutine (Explode ());
	}

	private IEnumerator Explode(){
		Vector2[] dirs = new Vector2[4]{transform.up, -transform.up, transform.right, -transform.right};
		for (int i = 0; i < 4; i++) {
			// Each ray reaches 1.5 cells along the bomb's own up, down, right and left axes and
			// stops at the first collider in Mask.
			RaycastHit2D hit = Physics2D.Raycast (transform.position, dirs [i], Field.CellWidth * 1.5f, Mask);
			if (hit) {
				FieldObject fo = hit.transform.GetComponent<FieldObject> ();
				if (fo != null) {
					if (fo.Type == ObjectType.BOSS || 
						fo.Type == ObjectType.ENEMY|| 
						fo.Type == ObjectType.ENEMY_CUT||
						fo.Type == ObjectType.ENEMY_TRIAN||
						fo.Type == ObjectType.ENEMY_TRIANINVERS) {
						// Hits equal the smaller of the charge and the target's Count. With 3
						// charges, an enemy at Count 5 takes 3 hits and one at Count 2 takes 2.
						int hitCount = fo.Count > amountToBoom ? amountToBoom : fo.Count;
						for (int j = 0; j < hitCount; j++) {
							fo.Hit ();
						}
					}
				}

			}
		}
		if (amountToBoom > 0) {
			yield return StartCoroutine(Blink());
		}
		yield return StartCoroutine (coroutineDying ());
		liveCount = 3;
		amountToBoom = 0;
		ColNum = 0;
		text.text = amountToBoom.ToString();
		isActivated = false;
		EZ_Pooling.EZ_PoolManager.Despawn (transform);
	}

	protected override void CheckToLive(){
		// Each event from either source costs one life, so an unhit bomb starting at liveCount 3
		// dies on the third call.
		liveCount--;
		if (isActivated || liveCount <= 0) {
			isActivated = false;
			Die ();
		}
	}

	private void OnTriggerEnable(){
		mCollider.isTrigger = true;
	}

	private void OnTriggerDisable(){
		mCollider.isTrigger = false;
	}

	protected override void AdditionalEnables() {
		EventManager.OnEndMove += CheckToLive;
		EventManager.OnEnemyTriggerEnd += CheckToLive;
		EventManager.OnEnemyTriggerEnd += OnTriggerDisable;
		EventManager.OnEnemyTrigger += OnTriggerEnable;
	}

	protected override void AdditionalDisables() {
		EventManager.OnEndMove -= CheckToLive;
		EventManager.OnEnemyTriggerEnd -= CheckToLive;
		EventManager.OnEnemyTriggerEnd -= OnTriggerDisable;
		EventManager.OnEnemyTrigger -= OnTriggerEnable;
		IsMadeByStuck = false;
		mCollider.isTrigger = false;
		// Expects at least four LineRenderer children, one for each blast direction.
		for (int i = 0; i < 4; i++) {
			LineRenderers [i].enabled = false;
		}
	}


	private IEnumerator Blink(){
		for (int i = 0; i < 4; i++) {
			// The lines follow the fixed world directions in poses, are one cell long and show for
			// 0.1 s.
			LineRenderers [i].SetPositions (new Vector3[2] {transform.position, transform.position + poses [i] * Field.CellWidth });
			LineRenderers [i].enabled = true;
		}
		yield return new WaitForSeconds(0.1f);
		for (int i = 0; i < 4; i++) {
			LineRenderers [i].enabled = false;
		}
	}
}
