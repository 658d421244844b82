/*
 * Forwards hits from its collider to the linked FieldObject and switches that collider between
 * trigger and solid. NonPerforator makes it solid; leaving a collision or the end-of-move event
 * makes it a trigger again.
 */
using UnityEngine;

public class EnemyPerforator : MonoBehaviour {
    [SerializeField]
    private FieldObject enemy;
    private Collider2D mCollider;

    private void Awake()
    {
        mCollider = GetComponent<Collider2D>();
    }

    public void Hit(int amount)
    {
        enemy.Hit(amount);
    }

    public void NonPerforator()
    {
        mCollider.isTrigger = false;
    }
    private void OnCollisionExit2D(Collision2D other)
    {
        mCollider.isTrigger = true;
    }

    private void Recycle()
    {
        mCollider.isTrigger = true;
    }

    private void OnEnable()
    {
        EventManager.OnEndMove += Recycle;
    }

    private void OnDisable()
    {
        EventManager.OnEndMove -= Recycle;
    }
}
