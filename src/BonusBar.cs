/*
 * Shows the icon for an active drop-down bonus. Each of the four bonus types has its own icon
 * object, which flies from the point where the bonus dropped back to the place it sat at Awake,
 * pulsing in size on the way. Awake records those home positions. While the bar is enabled, the
 * wait and game-restart events fade every icon out and deactivate it. IsActive reports whether a
 * type's icon is showing.
 */
using UnityEngine;
using DG.Tweening;

public class BonusBar : MonoBehaviour {
	public static BonusBar Instance = null;
	public GameObject FreezeLineMoving;
	public GameObject BallsHitEncrease;
	public GameObject GunUpgrade;
	public GameObject TrajectoryPredicion;

	private Vector3 x2StartPos;
	private Vector3 tripleStartPos;
	private Vector3 aimStartPos;
	private Vector3 stopStartPos;
	private Vector3 lineUpStartPos;

	public float Speed = 5;

	private Vector3 one = new Vector3(0.04f, 0.04f, 0.04f);
	// Use this for initialization
	void Awake () {
		// Only the first instance registers; later ones keep working but are not reachable through
		// Instance.
		if (Instance == null) {
			Instance = this;
		}
		x2StartPos = BallsHitEncrease.transform.localPosition;
		aimStartPos = TrajectoryPredicion.transform.localPosition;
		tripleStartPos = GunUpgrade.transform.localPosition;
		stopStartPos = FreezeLineMoving.transform.localPosition;
	}

	public void SetActiveBonus(DropDownObjectType type, Vector3 pos){
		GameObject obj = null;
		Vector3 endPos = new Vector3();
		// The type must match one of the four cases so that obj and endPos get set.
		switch (type) {
		case DropDownObjectType.FREEZE: 
			obj = FreezeLineMoving;
			endPos = stopStartPos;
			break;
		case DropDownObjectType.GUNUPGRADE: 
			obj = GunUpgrade;
			endPos = tripleStartPos;
			break;
		case DropDownObjectType.HITINCREASE: 
			obj = BallsHitEncrease;
			endPos = x2StartPos;
			break;
		case DropDownObjectType.TRAJECTORY: 
			obj = TrajectoryPredicion;
			endPos = aimStartPos;
			break;
		}
		// Kills only tweens whose id is this bar, which are the Hide fades. Without this, a fade
		// still running could deactivate and whiten the icon being shown now.
		DOTween.Kill(this, false);

		Color col = Color.white;
		obj.GetComponent<SpriteRenderer>().color = col;
		// Keeps the icon's own depth, so only x and y come from the drop point.
		pos.z = endPos.z;
		obj.transform.position = pos;
		obj.transform.localScale = Vector3.zero;
		// SetUpdate(true) runs the tween on unscaled time, so it plays even while Time.timeScale
		// is 0. The move back home takes 2 s.
		obj.transform.DOLocalMove(endPos, 2).SetUpdate(true).OnStart(()=>{
			obj.SetActive(true);
		});
		// Scale grows from 0 to 0.1 (0.04 × 2.5) over 1 s, then shrinks to 0.04 over the next
		// second, matching the 2 s move.
		obj.transform.DOScale(one * 2.5f, 1).OnComplete(()=>{
			obj.transform.DOScale(one, 1).SetUpdate(true);
		}).SetUpdate(true);
	}

	void Hide(GameObject obj){
		Color col = Color.white;
		col.a = 0;
		SpriteRenderer sp = obj.GetComponent<SpriteRenderer>();
		// Fades alpha to 0 in 0.4 s, then deactivates the icon and restores white so the next
		// SetActiveBonus starts opaque. SetId(this) is what lets SetActiveBonus cancel this fade.
		DOTween.To(()=>sp.color, x=>sp.color = x, col, 0.4f).OnComplete(()=>{
			obj.SetActive(false);
			obj.GetComponent<SpriteRenderer>().color = Color.white;
		}).SetId(this);
	}

	void SetInactive(){
		Hide(FreezeLineMoving);
		Hide(BallsHitEncrease);
		Hide(GunUpgrade);
		Hide(TrajectoryPredicion);
	}
	public bool IsActive(DropDownObjectType type){
		GameObject obj = null;
		switch (type) {
		case DropDownObjectType.FREEZE: 
			obj = FreezeLineMoving;
			break;
		case DropDownObjectType.GUNUPGRADE: 
			obj = GunUpgrade;
			break;
		case DropDownObjectType.HITINCREASE: 
			obj = BallsHitEncrease;
			break;
		case DropDownObjectType.TRAJECTORY: 
			obj = TrajectoryPredicion;
			break;
		}
		return obj.activeInHierarchy;
	}


	void OnEnable(){
		EventManager.OnWait += SetInactive;
		EventManager.OnGameRestart += SetInactive;
	}

	void OnDisable(){
		EventManager.OnWait -= SetInactive;
		EventManager.OnGameRestart -= SetInactive;
	}
}
