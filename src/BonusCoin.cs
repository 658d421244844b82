/*
 * A coin pickup built on BonusAdd. A ball that is not bonused triggers one collection, gated by
 * isActivate instead of the parent's isHitted. The dissolve plays first. A collected coin then
 * stops following the field's up and down moves, draws its light and sign in front, flies up the
 * screen and only then credits one coin. After that it is reset and returned to the pool.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG;
using DG.Tweening;

public class BonusCoin : BonusAdd {
	private bool isActivate = false;
	[SerializeField]
	private MeshRenderer mlightRen;
	[SerializeField]
	private MeshRenderer mSignRen;

	private void OnTriggerEnter2D(Collider2D other) {
		if (other.GetComponentInParent<Ball>().IsBonused){
			return;
		};
		Hit();
	}

	public override void Hit (int count = 1)
	{
		if (!isActivate) {
			isActivate = true;
			Die ();
		}
	}
    protected override void Die (){
		StartCoroutine (coroutineDying ());
	}

	override protected IEnumerator coroutineDying(){
		float time = 1;
		while (time > 0) {
			yield return new WaitForEndOfFrame ();
			mRenderer.material.SetFloat ("_DissolvePower", time);
			time -= 5 * Time.deltaTime;
		}
		RowNum = 1;
		ColNum = 0;
		if (isActivate) {
			EventManager.OnMoveDown -= MoveDown;
			EventManager.OnMoveUp -= MoveUp;
			// Render queue 3001 and a z of -0.1 draw the light and sign over other objects during
			// the flight; both go back to 2000 and zero afterwards.
			mlightRen.material.renderQueue = 3001;
			mSignRen.material.renderQueue = 3001;
			mlightRen.transform.localPosition = new Vector3 (0, 0, -0.1f);
			mSignRen.transform.localPosition = new Vector3 (0, 0, -0.1f);
			yield return StartCoroutine (coroutineMoveUp ());
		}
		mRenderer.material.SetFloat ("_DissolvePower", 1);
		isActivate = false;
		mCollider.enabled = true;
		mlightRen.material.renderQueue = 2000;
		mSignRen.material.renderQueue = 2000;
		mlightRen.transform.localPosition = Vector3.zero;
		mSignRen.transform.localPosition = Vector3.zero;
		EZ_Pooling.EZ_PoolManager.Despawn (transform);
	}

	IEnumerator coroutineMoveUp(){
		yield return new WaitForSeconds(0.2f);
		Vector3 pos = transform.position;
		// After 0.2 s the coin rises 0.1 per frame until y reaches 6, which takes about 40 frames
		// starting from y = 2.
		while (transform.position.y < 6) {
			yield return new WaitForEndOfFrame ();
			pos.y += 0.1f;
			transform.position = pos;
		}
		SuperManager.Instance.GameController.BonusAddCoins (1);
	}
}
