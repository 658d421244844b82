/*
 * Base behaviour for pooled objects placed on a row/column grid. While enabled, it listens to
 * EventManager's move, restart and erase events and tweens itself to the world position that
 * Field.FieldToWorldPos gives for its cell. It leaves play through Die, which despawns it to the
 * EZ pool. Non-boss objects skip row 0 in both directions and call the MovedUp or MovedDown hooks
 * instead. Reaching Field.Row ends the game for enemy-like types and despawns any other type.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using EZ_Pooling;
using UnityEngine;
#pragma warning disable 0618

public abstract class FieldObject : MonoBehaviour
{
	#region Variables

	public ObjectType	Type;
	protected BonusDropDown bonus;
	protected float		SpeedY = 0.5f;
	protected float		SpeedAddMin = 0.1f;
	protected float		SpeedAddMax = 0.01f;
	protected bool		canCallGameOver = true;

	#endregion

	#region Properties

	public int	RowNum { get; set; }
	public int	ColNum { get; set; }
	public virtual int	Count { get; set; }

	#endregion

	#region Change Method

	protected virtual void MoveUp()
	{
		RowNum--;
		// From row 1 the decrement gives 0, so a non-boss object runs MovedUp and lands on -1
		// instead; only a boss can rest on row 0.
		if (RowNum == 0 && Type != ObjectType.BOSS)
		{
			MovedUp();
			RowNum = -1;
		}
		transform.DOMoveY(Field.FieldToWorldPos(ColNum, RowNum).y, SpeedY);
	}

	protected virtual void MovedUp(){
	}

	protected virtual void MovedDown(){
		
	}

	public virtual void SetDouble(){
		
	}
	public virtual void SetSpecial(){
		
	}
    public void SetDropDownBonus(Transform obj){
        bonus = obj.GetComponent<BonusDropDown>();
        bonus.Choose();
    }

	protected void MoveDown()
	{
		RowNum++;
		// This mirrors MoveUp: coming down from -1 gives 0, which becomes 1, so row 0 is never a
		// resting row for a non-boss object.
		if (Type != ObjectType.BOSS && RowNum == 0)
		{
			MovedDown();
			RowNum = 1;
		}
		transform.DOMoveY(Field.FieldToWorldPos (ColNum, RowNum).y, SpeedY).OnComplete(() =>
			{
				// The check runs when the tween ends, so the object visibly reaches the last row
				// before the game ends or it is despawned.
				if(RowNum == Field.Row)
				{
					if(Type == ObjectType.BOSS || Type == ObjectType.ENEMY || Type == ObjectType.SECOND_HERO || Type == ObjectType.ENEMY_CUT ||
						Type == ObjectType.ENEMY_TRIAN || Type == ObjectType.ENEMY_TRIANINVERS)
					{
						if(canCallGameOver)
						{
							SuperManager.Instance.GameController.GameOver();
						}
					}
					else
					{
						Die();
					}
				}
			});
	}

	public void MoveToStart(int row)
	{
		RowNum = row;
		transform.DOMove(Field.FieldToWorldPos(ColNum, RowNum), SpeedY + Random.Range(SpeedAddMin, SpeedAddMax));
	}
	#endregion

	#region Die

	protected virtual void OnGameRestart()
	{
		// Unsubscribing first stops move events from restarting tweens while the object slides
		// away; a later -= on disable has no further effect.
		OnDisable ();
		StopAllCoroutines();
		StartCoroutine(MoveOut());
	}

	protected virtual IEnumerator MoveOut()
	{
		bool toLeft = false;
		if(transform.position.x < 0) {
			toLeft = true;
		}
		// An object left of x = 0 exits to the left past -8, any other to the right past 8,
		// sinking 5 units per second, and then despawns.
		while((transform.position.x > -8 && toLeft) || (transform.position.x < 8 && !toLeft))
		{
			yield return new WaitForEndOfFrame();
			float speed = toLeft ? 7 : -7;
			transform.position += Vector3.left * speed * Time.deltaTime;
			transform.position += Vector3.down * 5f * Time.deltaTime;
		}
		Die();
	}

	public virtual void Hit(int	count = 1)
	{
		
	}
	
	protected virtual void Start()
	{
		
	}

	protected virtual void Die()
	{
		// Resets state so a respawned pooled instance starts on row 1, column 0, with Count 0 and
		// game over allowed again.
		RowNum = 1;
		ColNum = 0;
		canCallGameOver = true;
		Count = 0;
		EZ_PoolManager.Despawn(transform);
		
	}

	protected void OnErase()
	{
		if(RowNum >= Field.Row)
		{
			Die();
		}
	}

	#endregion


	protected virtual void OnDisable()
	{
		EventManager.OnMoveDown -= MoveDown;
		EventManager.OnMoveUp -= MoveUp;
		EventManager.OnGameRestart -= OnGameRestart;
		EventManager.OnErase -= OnErase;
		AdditionalDisables ();
	}

	protected virtual void OnEnable()
	{
		EventManager.OnMoveDown += MoveDown;
		EventManager.OnMoveUp += MoveUp;
		EventManager.OnGameRestart += OnGameRestart;
		EventManager.OnErase += OnErase;
		AdditionalEnables ();
	}

	protected virtual void AdditionalEnables()
	{

	}

	protected virtual void AdditionalDisables()
	{

	}




}
