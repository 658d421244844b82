/*
 * A BonusAdd pickup that, on contact with a ball that is not bonused, asks the controller to show
 * the down border, then dissolves in about 0.2 s and returns to the pool.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BonusDownSide : BonusAdd {

	string NameSound = "BonusDownBorder";
	private void OnTriggerEnter2D(Collider2D other) {
		if (other.GetComponentInParent<Ball>().IsBonused){
			return;
		};
		Hit();
	}

	public override void Hit (int count = 1)
	{	
		SuperManager.Instance.GameController.BonusShowDownBorder ();
		Die ();
	}

	/// <summary>
	/// An empty hook, attached to OnEndMove while enabled, that subclasses can override.
	/// </summary>
	virtual protected void CheckToLive(){

	}
	virtual protected void Play(){
		AudioManager.Instance.Play (NameSound);
	}

	protected override void AdditionalEnables() {
		EventManager.OnEndMove += CheckToLive;
	}

	protected override void AdditionalDisables() {
		EventManager.OnEndMove -= CheckToLive;
	}
	protected override IEnumerator coroutineDying(){
		float time = 1;
		while (time > 0) {
			yield return new WaitForEndOfFrame ();
			mRenderer.material.SetFloat ("_DissolvePower", time);
			time -= 5 * Time.deltaTime;
		}
		RowNum = 1;
		ColNum = 0;
		mRenderer.material.SetFloat ("_DissolvePower", 1);
		mCollider.enabled = true;
		EZ_Pooling.EZ_PoolManager.Despawn (transform);
	}
}
