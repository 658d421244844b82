/*
 * A dropped bonus carrying one of four types. Choose draws a type, and Drop enables it on the
 * controller, flies its icon in on BonusBar and despawns this object.
 */
using UnityEngine;

public class BonusDropDown : MonoBehaviour {
	private SpriteRenderer sp;
	private int Id;
	public DropDownObjectType type = DropDownObjectType.TRAJECTORY;

	string Name = "BonusDropDown";
	// Use this for initialization
	void Awake () {
		sp = GetComponent<SpriteRenderer> ();
		sp.enabled = false;
	}
	
	void Start () {
		
	}

	public void Choose(){
		// The integer Random.Range excludes 4, so only values 0 to 3 come out.
		type = (DropDownObjectType)Random.Range (0, 4);
	}


	public void Drop(Vector2 pos){
		AudioManager.PlayAudio (Name);
		SuperManager.Instance.GameController.EnabledDropDownBonus (type);
		transform.position = pos;
		BonusBar.Instance.SetActiveBonus (type, pos);
		EZ_Pooling.EZ_PoolManager.Despawn (transform);
	}
}
