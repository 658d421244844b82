/*
 * A pooled field pickup that, when a ball that is not bonused touches it, asks the game controller
 * to add gun balls and then plays its removal. Hit acts once per life: isHitted gates it, and the
 * collider is switched off at once. Die starts coroutineDying, which dissolves the mesh and plays
 * a text pop if the pickup was hit. It then resets flags and renderers and despawns the object to
 * the pool. Subclasses reuse these fields and override Hit and coroutineDying.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG;
using DG.Tweening;

public class BonusAdd : FieldObject {
	public TextMesh text;
	private int amount = 1;
	public MeshRenderer mRenderer;
	[SerializeField]
	private MeshRenderer msign;
	[SerializeField]
	private MeshRenderer mshield;
	public override int Count {
		get {
			return amount;
		}
		set {
			amount = 1;
		}
	}
	public Collider2D mCollider;
	bool isHitted = false;

	private void OnTriggerEnter2D(Collider2D other) {
		if (other.GetComponentInParent<Ball>().IsBonused){
			return;
		};
		Hit();
	}

	public override void Hit (int count = 1)
	{
		if (!isHitted) {
			mCollider.enabled = false;
			isHitted = true;
			SuperManager.Instance.GameController.BonusIncreaseGunBalls ();
			Die ();
		}
	}

	protected override void Die (){
		StartCoroutine (coroutineDying ());
	}

	virtual protected IEnumerator coroutineDying(){
		float time = 1;
		Sequence seq = null;
		if (isHitted) {
			Color col = text.color;
			col.a = 0;
			text.color = col;
			Color fin = col;
			fin.a = 1;
			seq = DOTween.Sequence ();
			// The text fades in over 0.5 s and back out over 0.5 s. The rise of 0.5 units is
			// inserted at 0.5 s, so the text moves while it fades out.
			seq.Append (DOTween.To (() => text.color, x => text.color = x, fin, 0.5f).OnStart(()=>{
				text.gameObject.SetActive(true);
			}));
			seq.Append(DOTween.To (() => text.color, x => text.color = x, col, 0.5f).OnComplete(()=>{
				text.gameObject.SetActive(false);
			}));
			seq.Insert (0.5f, transform.DOMoveY (transform.position.y + 0.5f, 0.5f));
		}
		// The dissolve runs from 1 down past -0.5 at 7 per second, about 0.21 s or roughly 13
		// frames at 60 fps. Any text sequence keeps playing meanwhile, and the wait below lets it
		// finish before the object is reset.
		while (time > -0.5f) {
			yield return new WaitForEndOfFrame ();
			mRenderer.material.SetFloat ("_DissolvePower", time);
			time -= 7 * Time.deltaTime;
			mshield.enabled = false;
			msign.enabled = false;
		}
		if (seq != null) {
			yield return seq.WaitForCompletion ();
		}
		isHitted = false;
		RowNum = 1;
		ColNum = 0;
		mRenderer.material.SetFloat ("_DissolvePower", 1);
		mCollider.enabled = true;
		mshield.enabled = true;
		msign.enabled = true;
		text.gameObject.SetActive (false);
		EZ_Pooling.EZ_PoolManager.Despawn (transform);
	}

	/// <summary>
	/// Stopping coroutines can cut a dying run short, so isHitted is cleared here before MoveOut
	/// starts.
	/// </summary>
	protected override void OnGameRestart(){
		OnDisable ();
		StopAllCoroutines();
		isHitted = false;
		StartCoroutine (MoveOut ());
	}
}
