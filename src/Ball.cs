using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using EZ_Pooling;
using UnityEngine;

public class Ball : MonoBehaviour
{
	[HideInInspector]
	public bool IncreasedHit;

	[HideInInspector]
	public bool IsBonused;

	private bool WasDamage;

	private float nowTime;

	private bool waitForLongStuckX;

	private bool waitForLongStuckY;

	private float lastLongPosX;

	private float lastLongPosY;

	private float nowLongTimeX;

	private float nowLongTimeY;

	private bool wasInc;

	[SerializeField]
	private TrailRenderer normalTrail;

	[SerializeField]
	private TrailRenderer bonusedTrail;

	[SerializeField]
	private LineRenderer[] bomb;

	private Rigidbody2D rb;

	private CircleCollider2D mCollider;

	private ParticleSystem borderHitSystem;

	[HideInInspector]
	public bool IsSlave;

	[HideInInspector]
	public bool IsSeporator;

	[SerializeField]
	private LayerMask Mask;

	[SerializeField]
	private LineRenderer Lr1;

	[SerializeField]
	private LineRenderer Lr2;

	[HideInInspector]
	public bool IsHateBlackHole;

	private bool itWasDownBorder;

	private bool itWasBlackHole;

	private bool isPerforator;

	private bool isRandomator;

	private bool isHunter;

	private bool isNeighbor;

	private bool isLazervert;

	private bool isLazerhor;

	private Collider2D firstPerforatorObjExits;

	private Ball Lead;

	private List<Vector2> PrevVel;

	public float Speed = 0.03f;

	public float SpeedMoving = 10f;

	[Header("StuckParams")]
	public float WaitTime = 10f;

	public float firstLongTime = 15f;

	public float ThresholdLong = 0.05f;

	private int HitTriggerAmount = 1;

	private Coroutine boom;

	private bool isDied;

	private Transform View;

	private Drone drone;

	private Transform mTransform;

	private Coroutine canRandom;

	private Vector3 realLocalScale = new Vector3(0.7f, 0.7f, 0.7f);

	private Vector3[] poses = new Vector3[4]
	{
		Vector2.up,
		Vector2.left,
		Vector2.right,
		Vector2.down
	};

	private void Awake()
	{
		rb = GetComponent<Rigidbody2D>();
		mCollider = GetComponentInChildren<CircleCollider2D>();
		PrevVel = new List<Vector2>();
		mTransform = base.transform;
	}

	private void OnCollisionEnter2D(Collision2D other)
	{
		FieldObject fieldObject = other.collider.GetComponent<FieldObject>();
		if (wasInc && fieldObject != null)
		{
			fieldObject.Hit(100);
		}
		if (isHunter && fieldObject != null)
		{
			fieldObject.Hit(HitTriggerAmount);
		}
		if (other.gameObject.CompareTag("DownBorder"))
		{
			itWasDownBorder = true;
			Die();
		}
		else if (other.gameObject.CompareTag("Enemy"))
		{
			WasDamage = true;
			if (IncreasedHit)
			{
				other.gameObject.GetComponent<FieldObject>().Hit(1);
			}
			if (isRandomator)
			{
				RandomizeReflect();
			}
			if (isNeighbor)
			{
				Explode();
			}
			if (isLazervert)
			{
				Shoot(mTransform.up, -mTransform.up);
			}
			if (isLazerhor)
			{
				Shoot(mTransform.right, -mTransform.right);
			}
		}
		else if (other.gameObject.CompareTag("Boss"))
		{
			if (fieldObject != null && fieldObject.Count > 0)
			{
				WasDamage = true;
				if (IncreasedHit)
				{
					fieldObject.Hit(1);
				}
			}
			if (isRandomator)
			{
				RandomizeReflect();
			}
			if (isNeighbor)
			{
				Explode();
			}
			if (isLazervert)
			{
				Shoot(mTransform.up, -mTransform.up);
			}
			if (isLazerhor)
			{
				Shoot(mTransform.right, -mTransform.right);
			}
		}
	}

	public void RandomizeMove(Vector2 dir)
	{
		if (canRandom == null)
		{
			canRandom = StartCoroutine(RandomWait());
			SetDirection(dir);
		}
	}

	private IEnumerator RandomWait()
	{
		yield return new WaitForSeconds(0.5f);
		canRandom = null;
	}

	private void OnTriggerEnter2D(Collider2D other)
	{
		if (other.gameObject.GetComponent<BonusCollector>() && !IsBonused && !isDied)
		{
			isDied = true;
			mCollider.enabled = false;
			other.gameObject.GetComponent<BonusCollector>().HitMeBaby(rb.velocity);
			DieFromBlackHole(other.transform.position, true);
		}
		if (other.gameObject.layer.Equals(LayerMask.NameToLayer("Enemy")))
		{
			int hitAmount = HitTriggerAmount;
			if (IncreasedHit)
			{
				hitAmount *= 2;
			}
			other.GetComponent<FieldObject>().Hit(hitAmount);
		}
	}

	private void OnEnable()
	{
		WasDamage = false;
		nowTime = Time.time;
		waitForLongStuckX = false;
		waitForLongStuckY = false;
		wasInc = false;
		EventManager.OnGameRestart += OnGameRestart;
		isDied = false;
	}

	private void OnDisable()
	{
		EventManager.OnGameRestart -= OnGameRestart;
	}

	private void Update()
	{
		Vector3 position = mTransform.position;
		CheckForStuck();
		CheckForLongStuckX(position.x);
		CheckForLongStuckY(position.y);
	}

	private void FixedUpdate()
	{
		if (rb.velocity.magnitude < SpeedMoving)
		{
			SetDirection(rb.velocity.normalized);
		}
		if (rb.velocity != Vector2.zero)
		{
			PrevVel.Add(rb.velocity);
		}
		if (PrevVel.Count > SuperManager.Instance.Gun.LaunchDelayStart + 1)
		{
			PrevVel.RemoveAt(0);
		}
		if (IsSlave)
		{
			Vector2 leadVel = Lead.GetLeadVel();
			if (leadVel != Vector2.zero)
			{
				rb.velocity = leadVel;
			}
		}
		if (isPerforator && !firstPerforatorObjExits)
		{
			Collider2D overlapped = Physics2D.OverlapCircle(mTransform.position, 0.35f, Mask);
			if (overlapped)
			{
				firstPerforatorObjExits = overlapped;
				Physics2D.IgnoreCollision(mCollider, overlapped);
			}
		}
	}

	public Vector2 GetLeadVel()
	{
		if (PrevVel.Count > 0)
		{
			return PrevVel[0];
		}
		return Vector2.zero;
	}

	public void SetLead(Ball lead)
	{
		IsSlave = true;
		Lead = lead;
	}

	public void SetSpec(BallType.Type spec)
	{
		switch (spec)
		{
		case BallType.Type.PERFORATOR:
			SetPerforator(true);
			break;
		case BallType.Type.SEPARATOR:
			IsSeporator = true;
			break;
		case BallType.Type.RANDOM:
			isRandomator = true;
			break;
		case BallType.Type.HUNTER:
			isHunter = true;
			break;
		case BallType.Type.NEIGHBOUR:
			isNeighbor = true;
			break;
		case BallType.Type.LAZERHOR:
			isLazerhor = true;
			break;
		case BallType.Type.LAZERVERT:
			isLazervert = true;
			break;
		case BallType.Type.SIZER:
			mTransform.localScale = SuperManager.Instance.GameController.NormalScale;
			break;
		case BallType.Type.SIZERXL:
			mTransform.localScale = new Vector3(1.666f, 1.666f, 1.666f);
			break;
		case BallType.Type.SIZERS:
			mTransform.localScale = SuperManager.Instance.GameController.SmallScale;
			break;
		case BallType.Type.SIZERL:
			mTransform.localScale = SuperManager.Instance.GameController.LargeScale;
			break;
		case BallType.Type.SIZEXS:
			mTransform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
			break;
		}
		realLocalScale = mTransform.localScale;
	}

	public void Die()
	{
		rb.velocity = Vector2.zero;
		rb.isKinematic = true;
		SuperManager.Instance.Gun.BallDie(mTransform);
	}

	public void SetDirection(Vector2 dir)
	{
		if (!IsSlave)
		{
			rb.velocity = dir * SpeedMoving;
		}
	}

	public void SetView(Transform view)
	{
		View = view;
		mCollider = View.GetComponent<CircleCollider2D>();
		drone = View.GetComponent<Drone>();
	}

	public void MoveAndDie()
	{
		SetDirection(Vector2.zero);
		if (itWasDownBorder)
		{
			StartCoroutine(move());
		}
		else
		{
			Recycle();
		}
	}

	public void Bonused(int amount)
	{
		IsBonused = true;
		HitTriggerAmount = amount;
		normalTrail.enabled = false;
		bonusedTrail.enabled = true;
	}

	private void SetPerforator(bool isP)
	{
		isPerforator = isP;
	}

	private void CheckForStuck()
	{
		if (WasDamage)
		{
			nowTime = Time.time;
			WasDamage = false;
		}
		else if (Time.time - nowTime > WaitTime)
		{
			if (!(itWasDownBorder || itWasBlackHole))
			{
				EnemyManager.Instance.Stuck(mTransform.position);
			}
			nowTime = Time.time;
		}
	}

	private void CheckForLongStuckX(float pos)
	{
		if (!waitForLongStuckX)
		{
			waitForLongStuckX = true;
			lastLongPosX = pos;
			nowLongTimeX = Time.time;
		}
		else if (Mathf.Abs(Time.time - nowLongTimeX) > firstLongTime)
		{
			if (Mathf.Abs(lastLongPosX - pos) < ThresholdLong)
			{
				if (!wasInc)
				{
					wasInc = true;
					normalTrail.enabled = false;
					bonusedTrail.enabled = true;
				}
			}
			else
			{
				waitForLongStuckX = false;
				if (wasInc)
				{
					wasInc = false;
					normalTrail.enabled = true;
					bonusedTrail.enabled = false;
				}
			}
		}
	}

	private void CheckForLongStuckY(float pos)
	{
		if (!waitForLongStuckY)
		{
			waitForLongStuckY = true;
			lastLongPosY = pos;
			nowLongTimeY = Time.time;
		}
		else if (Mathf.Abs(Time.time - nowLongTimeY) > firstLongTime)
		{
			if (Mathf.Abs(lastLongPosY - pos) < ThresholdLong)
			{
				if (!wasInc)
				{
					wasInc = true;
					normalTrail.enabled = false;
					bonusedTrail.enabled = true;
				}
			}
			else
			{
				waitForLongStuckY = false;
				if (wasInc)
				{
					wasInc = false;
					normalTrail.enabled = true;
					bonusedTrail.enabled = false;
				}
			}
		}
	}

	public void DieFromBlackHole(Vector3 pos, bool isCollector = false)
	{
		itWasBlackHole = true;
		StartCoroutine(coroutineDieFromBlackHole(pos, isCollector));
	}

	private IEnumerator coroutineDieFromBlackHole(Vector3 pos, bool isCollector)
	{
		SetDirection(Vector2.zero);
		mCollider.enabled = false;
		float time = 0f;
		while (time < 1f)
		{
			yield return new WaitForEndOfFrame();
			if (isCollector)
			{
				pos.z = 2f;
				Vector3 position = mTransform.position;
				position.z = 2f;
				mTransform.position = position;
			}
			mTransform.position = Vector3.Lerp(mTransform.position, pos, time);
			if (!isCollector)
			{
				mTransform.localScale = Vector3.Lerp(realLocalScale, Vector3.zero, time);
				mTransform.RotateAround(pos, Vector3.forward, 500f * Time.deltaTime);
			}
			time += 2f * Time.deltaTime;
		}
		Die();
	}

	private void OnGameRestart()
	{
		IsBonused = false;
		Recycle();
	}

	private void Recycle()
	{
		IncreasedHit = false;
		if (IsBonused)
		{
			IsBonused = false;
			SuperManager.Instance.GameController.CanContinue--;
		}
		mTransform.localScale = new Vector3(0.7f, 0.7f, 0.7f);
		drone.Die();
		IsHateBlackHole = false;
		if (firstPerforatorObjExits)
		{
			Physics2D.IgnoreCollision(mCollider, firstPerforatorObjExits, false);
			firstPerforatorObjExits = null;
		}
		normalTrail.enabled = true;
		bonusedTrail.enabled = false;
		isLazervert = false;
		isLazerhor = false;
		Lr1.enabled = false;
		Lr2.enabled = false;
		boom = null;
		isNeighbor = false;
		isHunter = false;
		isRandomator = false;
		IsSeporator = false;
		SetPerforator(false);
		IsSlave = false;
		PrevVel.Clear();
		HitTriggerAmount = 1;
		rb.isKinematic = false;
		mCollider.enabled = true;
		WasDamage = false;
		waitForLongStuckX = false;
		waitForLongStuckY = false;
		wasInc = false;
		itWasDownBorder = false;
		itWasBlackHole = false;
		if (canRandom != null)
		{
			StopCoroutine(canRandom);
			canRandom = null;
		}
		EZ_PoolManager.Despawn(mTransform);
	}

	private void Explode()
	{
		Vector2[] directions = new Vector2[4]
		{
			mTransform.up,
			-mTransform.up,
			mTransform.right,
			-mTransform.right
		};
		StartCoroutine(Blink());
		for (int i = 0; i < 4; i++)
		{
			RaycastHit2D hit = Physics2D.Raycast(mTransform.position, directions[i], Field.CellWidth, Mask);
			if (!hit)
			{
				continue;
			}
			FieldObject target = hit.transform.GetComponent<FieldObject>();
			if (target == null || (target.Type != ObjectType.BOSS && target.Type != ObjectType.ENEMY && target.Type != ObjectType.ENEMY_CUT && target.Type != ObjectType.ENEMY_TRIAN && target.Type != ObjectType.ENEMY_TRIANINVERS))
			{
				continue;
			}
			int hitCount = target.Count <= HitTriggerAmount ? target.Count : HitTriggerAmount;
			for (int j = 0; j < hitCount; j++)
			{
				target.Hit(1);
			}
		}
	}

	private IEnumerator Blink()
	{
		for (int i = 0; i < 4; i++)
		{
			bomb[i].SetPositions(new Vector3[2]
			{
				mTransform.position,
				mTransform.position + poses[i] * Field.CellWidth
			});
			bomb[i].enabled = true;
		}
		yield return new WaitForSeconds(0.05f);
		for (int j = 0; j < 4; j++)
		{
			bomb[j].enabled = false;
		}
	}

	private void Shoot(Vector2 dir1, Vector2 dir2)
	{
		RaycastHit2D[] hits1 = Physics2D.RaycastAll(mTransform.position, dir1, float.PositiveInfinity);
		RaycastHit2D[] hits2 = Physics2D.RaycastAll(mTransform.position, dir2, float.PositiveInfinity);
		foreach (RaycastHit2D hit in hits1)
		{
			FieldObject target = hit.transform.GetComponent<FieldObject>();
			if (target != null && (target.Type == ObjectType.BOSS || target.Type == ObjectType.ENEMY || target.Type == ObjectType.ENEMY_CUT || target.Type == ObjectType.ENEMY_TRIAN || target.Type == ObjectType.ENEMY_TRIANINVERS))
			{
				target.Hit(1);
			}
			if (hit.transform.tag.Contains("Border"))
			{
				Lr1.SetPosition(0, base.transform.position);
				Lr1.SetPosition(1, hit.point);
				break;
			}
		}
		foreach (RaycastHit2D hit in hits2)
		{
			FieldObject target = hit.transform.GetComponent<FieldObject>();
			if (target != null && (target.Type == ObjectType.BOSS || target.Type == ObjectType.ENEMY || target.Type == ObjectType.ENEMY_CUT || target.Type == ObjectType.ENEMY_TRIAN || target.Type == ObjectType.ENEMY_TRIANINVERS))
			{
				target.Hit(1);
			}
			if (hit.transform.tag.Contains("Border"))
			{
				Lr2.SetPosition(0, mTransform.position);
				Lr2.SetPosition(1, hit.point);
				break;
			}
		}
		if (boom == null)
		{
			boom = StartCoroutine(BoomEffect());
		}
	}

	private void RandomizeReflect()
	{
		float f = Random.Range(0, 360) * Mathf.Deg2Rad;
		SetDirection(new Vector2(Mathf.Sin(f), Mathf.Cos(f)));
	}

	private IEnumerator BoomEffect()
	{
		Lr1.enabled = true;
		Lr2.enabled = true;
		DOTween.To(() => Lr1.widthMultiplier, delegate(float x)
		{
			Lr1.widthMultiplier = x;
		}, 0.1f, 0.009f).OnComplete(delegate
		{
			DOTween.To(() => Lr1.widthMultiplier, delegate(float x)
			{
				Lr1.widthMultiplier = x;
			}, 0f, 0.009f);
		});
		DOTween.To(() => Lr2.widthMultiplier, delegate(float x)
		{
			Lr2.widthMultiplier = x;
		}, 0.1f, 0.009f).OnComplete(delegate
		{
			DOTween.To(() => Lr2.widthMultiplier, delegate(float x)
			{
				Lr2.widthMultiplier = x;
			}, 0f, 0.009f);
		});
		yield return new WaitForSeconds(0.1f);
		Lr1.enabled = false;
		Lr2.enabled = false;
		boom = null;
	}

	private IEnumerator move()
	{
		mCollider.enabled = false;
		Vector2 myPos = mTransform.position;
		Vector2 myNewPos = myPos;
		float time = 0f;
		while (time < 1f)
		{
			yield return new WaitForSeconds(0.01f);
			float distance = Mathf.Abs(SuperManager.Instance.Gun.transform.position.x - myPos.x);
			distance = Mathf.Clamp01(distance);
			myNewPos.y = myPos.y + myPos.y * ((time * time - time) * distance * 0.4f);
			myNewPos.x = Mathf.Lerp(myPos.x, SuperManager.Instance.Gun.transform.position.x, time);
			time += Speed;
			mTransform.position = myNewPos;
		}
		Recycle();
	}
}
