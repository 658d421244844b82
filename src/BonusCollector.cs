/*
 * A collector that absorbs hits and later releases them as one bonused ball. The first HitMeBaby
 * call of a life raises the controller's CanContinue, stores the incoming velocity and activates
 * the collector. Each call adds one charge, which the amountToBoom setter shows as text and a
 * shield material. When CheckToLive finds it activated, Die spawns a pooled ball carrying all
 * charges along that velocity. After a restart, Die spawns nothing and gives back the CanContinue
 * step if the collector is still activated.
 */
using UnityEngine;
using DG.Tweening;

public class BonusCollector : BonusMoveRandomizer {
	[SerializeField]
	private TextMesh text;
	private int _amountToBoom = 0;
	[SerializeField]
	private Material signMat;
	[SerializeField]
	private Material shieldMat;
	[SerializeField]
	private MeshRenderer Shield;
	int IdCollector;
	bool isCanBurn = true;
	bool isFirst = true;

	Vector2 speed = Vector2.zero;

	string NameSoundCollector = "BonusCollector";

	int amountToBoom{
		get{ 
			return _amountToBoom;
		}
		// Zero shows empty text and the plain shield; any other value shows the number on the sign
		// material.
		set{ 
			_amountToBoom = value;
			if (_amountToBoom == 0) {
				text.text = string.Empty;
				Shield.material = shieldMat;
			} else {
				text.text = _amountToBoom.ToString ();
				Shield.material = signMat;
			}
		}
	}
	// Use this for initialization
	protected override void Start () {
		amountToBoom = 0;
	}

	public void HitMeBaby(Vector2 spd){
		if (isFirst) {
			SuperManager.Instance.GameController.CanContinue++;
			isActivated = true;
			isFirst = false;
			speed = spd;
		}
        AudioManager.PlayAudio (NameSoundCollector);
		amountToBoom++;
	}

	protected override void CheckToLive(){
		if (isActivated) {
			isActivated = false;
			Die ();
		}
	}
	protected override void Die(){
		if (amountToBoom > 0 && isCanBurn) {
			// For example, three hits give a ball with Bonused(3) and a drone view attached,
			// moving along the first hit's direction.
			Transform spawned = SuperManager.Instance.Pool.GetEnemy (ObjectType.BALL);
			spawned.position = transform.position;

			Ball ball = spawned.GetComponent<Ball> ();
			ball.Bonused (amountToBoom);
			Transform droneView = EZ_Pooling.EZ_PoolManager.Spawn(SuperManager.Instance.Gun.standartDrones, Vector2.zero, Quaternion.identity);
			droneView.parent = spawned;
			droneView.localPosition = Vector2.zero;
			ball.SetView (droneView);
			ball.SetDirection (speed.normalized);
			SuperManager.Instance.GameController.BonusCollector ();
		}
		if(!isCanBurn && isActivated){
			SuperManager.Instance.GameController.CanContinue--;
		}
		isCanBurn = true;
		isFirst = true;
		amountToBoom = 0;
		ColNum = 0;
		StartCoroutine (coroutineDying ());
	}

	protected override void OnGameRestart(){
		isCanBurn = false;
		StopAllCoroutines();
		StartCoroutine (MoveOut ());
	}
}
