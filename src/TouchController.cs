/*
 * Turns a press-and-drag-down gesture into an aim angle and a power for the gun while the status
 * is READY; releasing fires if any power was built up. While the status is WAIT and canRun is set,
 * holding the button doubles Time.timeScale. Subscriptions made in Awake set and clear canRun and
 * are removed in OnDestroy.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using EZ_Pooling;

public class TouchController : MonoBehaviour
{
    public Camera cam;
    public float LengthToMaxRotate = 530F;
    public float AngleToMaxRotate = 180;
    public float MaxPowerLength = 200F;
	public float Sensitivity = 2;
	public int QueueCount = 10;
	private Vector2? startMousePos;
	private float power = 0;
	private bool canRun;
	private Queue<float> angles;

	private void Awake()
	{
		EventManager.OnEndMove += EndMove;
		EventManager.OnWait += StartMove;
		EventManager.OnEnemyTrigger += ContinueCanMove;
		EventManager.OnEnemyTriggerEnd += ContinueCanMoveEnd;
		angles = new Queue<float>();
    }
    void ContinueCanMove()
    {
        canRun = true;
    }
    void ContinueCanMoveEnd()
    {
        canRun = false;
        Time.timeScale = 1;
    }
	void Update () 
	{
		// isOverUI starts true, so on mobile with no active touch all input is ignored.
		var isOverUI = true;
		if (GameState.IsMobile)
		{
			if (Input.touchCount > 0)
				isOverUI = EventSystem.current.IsPointerOverGameObject(Input.GetTouch(0).fingerId);
		}
		else
		{
			isOverUI = EventSystem.current.IsPointerOverGameObject();
		}
		if (GameState.Status == GameState.State.READY && !isOverUI)
		{
			GetTouch();
		}
		if (GameState.Status == GameState.State.WAIT && canRun && !isOverUI)
		{
			GetSpeedBoost();
		}
	}

	private void GetTouch()
	{
		if (Input.GetMouseButtonDown(0))
		{
			startMousePos = Input.mousePosition; //Take the position where the player press the left button
			startMousePos = cam.ScreenToWorldPoint((Vector3)startMousePos);
		}
		if (Input.GetMouseButton(0))
		{
			var mousePos = (Vector2)Input.mousePosition;
			if (startMousePos != null)
			{
				var curMouseP = (Vector2)cam.ScreenToWorldPoint(mousePos);
				// Power is how far the pointer has moved down from the press point in world units,
				// capped at MaxPowerLength. With the default of 200, a 50-unit drag gives 0.25,
				// and dragging upward gives 0.
				float powerLength = Mathf.Clamp(startMousePos.Value.y - curMouseP.y, 0f, MaxPowerLength);
				power = Mathf.InverseLerp(0f, MaxPowerLength, powerLength);
				// Keeps the pointer at least 0.5 units below the press point, so the aim vector
				// from pointer to press point always points upward. Its angle to transform.up is
				// negated when the pointer is left of the press point, and dragging straight down
				// gives 0.
				if (curMouseP.y > startMousePos.Value.y || (startMousePos.Value.y-curMouseP.y) < 0.5F)
				{
					curMouseP.y = startMousePos.Value.y - 0.5F;
				}

				var calibratedPos = startMousePos.Value - curMouseP;
				var angle = Vector2.Angle(transform.up, calibratedPos);
				if (curMouseP.x < startMousePos.Value.x)
				{
					angle *= -1;
				}
				angle*=Sensitivity;
				SuperManager.Instance.Gun.Rotate(angle, power);
				// Keeps only the last QueueCount angles. On release the oldest one is used, so
				// movement in the last few frames before lifting does not change the shot. A
				// positive power means this branch ran, so the queue is non-empty.
				angles.Enqueue(angle);
				if(angles.Count>QueueCount)
				{
					angles.Dequeue();
				}
			}
		}
		if (Input.GetMouseButtonUp(0))
		{
			startMousePos = null;
			if (power > 0)
			{
				SuperManager.Instance.Gun.Rotate(angles.Dequeue(), power);
				SuperManager.Instance.Gun.Run();
				SuperManager.Instance.GameController.StopHand();
				angles.Clear();
			}
			else
			{
				// Releasing without pulling down resets the gun to angle 0 and power 0.
				SuperManager.Instance.Gun.Rotate(0, 0);
				angles.Clear();
			}
			power = 0;
		}
    }

    private void GetSpeedBoost()
    {
        if (Input.GetMouseButtonDown(0))
        {
            // Time runs at double speed while the button is held. ContinueCanMoveEnd also sets it
            // back to 1.
            Time.timeScale = 2;
        }
        if (Input.GetMouseButtonUp(0))
        {
            Time.timeScale = 1;
        }
    }
	
	private void EndMove()
	{

	}

	private void StartMove()
	{
		canRun = true;
	}

	private void OnDestroy()
	{
		EventManager.OnEndMove -= EndMove;
		EventManager.OnWait -= StartMove;
		EventManager.OnEnemyTrigger -= ContinueCanMove;
		EventManager.OnEnemyTriggerEnd -= ContinueCanMoveEnd;
	}
}
