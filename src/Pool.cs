/*
 * Spawns pooled copies of the game's prefabs through EZ_PoolManager, picking the prefab from an
 * ObjectType. Each of the four enemy types picks at random among an array of variants, while the
 * ball, bonus and boss types each map to a single prefab. Every spawn is placed at the origin with
 * no rotation, so callers must position the returned Transform themselves.
 */
using UnityEngine;
using EZ_Pooling;

public class Pool : MonoBehaviour
{
	/// <summary>
	/// Variant arrays for the four enemy types; each needs at least one prefab, because with an
	/// empty array Random.Range(0, 0) returns 0 and reading element 0 throws.
	/// </summary>
	[SerializeField] private Transform[] EnemiesPrefab;
	[SerializeField] private Transform[] EnemiesCut;
	[SerializeField] private Transform[] EnemiesTrian;
	[SerializeField] private Transform[] EnemiesTrianInv;
	[SerializeField] private Transform BallPrefab;
	[SerializeField] private Transform bonusAddPrefab;
	[SerializeField] private Transform bossPrefab;
	[SerializeField] private Transform bonusRandomaizerPrefab;
	[SerializeField] private Transform bonusVertical;
	[SerializeField] private Transform bonusHorizontal;
	[SerializeField] private Transform bonusBomb;
	[SerializeField] private Transform bonusLineUp;
	[SerializeField] private Transform bonusDownSide;
	[SerializeField] private Transform bonusCollector;
	[SerializeField] private Transform bonusBlackhole;
	[SerializeField] private Transform bonusCoin;
	[SerializeField] private Transform bonusDropDown;
	[SerializeField] private Transform[] bosses;

    public Transform GetEnemy(ObjectType type)
    {
        switch (type)
        {
			case ObjectType.ENEMY:
				// The integer Random.Range excludes its upper bound, so with three prefabs i is 0,
				// 1 or 2 and every variant is equally likely.
				int i = UnityEngine.Random.Range(0, EnemiesPrefab.Length);
				return EZ_PoolManager.Spawn(EnemiesPrefab[i], Vector2.zero, Quaternion.identity);
			case ObjectType.ENEMY_CUT:
				i = UnityEngine.Random.Range(0, EnemiesCut.Length);
				return EZ_PoolManager.Spawn(EnemiesCut[i], Vector2.zero, Quaternion.identity);
			case ObjectType.ENEMY_TRIAN:
				i = UnityEngine.Random.Range(0, EnemiesTrian.Length);
				return EZ_PoolManager.Spawn(EnemiesTrian[i], Vector2.zero, Quaternion.identity);
			case ObjectType.ENEMY_TRIANINVERS:
				i = UnityEngine.Random.Range(0, EnemiesTrianInv.Length);
				return EZ_PoolManager.Spawn(EnemiesTrianInv[i], Vector2.zero, Quaternion.identity);
			case ObjectType.BALL:
                // Non-enemy types have no variants and always spawn the same single prefab from
                // the matching field.
                return EZ_PoolManager.Spawn(BallPrefab, Vector2.zero, Quaternion.identity);
			case ObjectType.BONUS_ADD:
                return EZ_PoolManager.Spawn(bonusAddPrefab, Vector2.zero, Quaternion.identity);
			case ObjectType.BOSS:
				return EZ_PoolManager.Spawn(bossPrefab, Vector2.zero, Quaternion.identity);
			case ObjectType.BONUS_RANDOMAIZER:
				return EZ_PoolManager.Spawn(bonusRandomaizerPrefab, Vector2.zero, Quaternion.identity);
			case ObjectType.BONUS_HORIZONTAL:
				return EZ_PoolManager.Spawn(bonusHorizontal, Vector2.zero, Quaternion.identity);
			case ObjectType.BONUS_VERTICAL:
				return EZ_PoolManager.Spawn(bonusVertical, Vector2.zero, Quaternion.identity);
			case ObjectType.BONUS_BOMB:
				return EZ_PoolManager.Spawn(bonusBomb, Vector2.zero, Quaternion.identity);
			case ObjectType.BONUS_LINEUP:
				return EZ_PoolManager.Spawn(bonusLineUp, Vector2.zero, Quaternion.identity);
			case ObjectType.BONUS_DOWNSIDE:
				return EZ_PoolManager.Spawn(bonusDownSide, Vector2.zero, Quaternion.identity);
			case ObjectType.BONUS_COLLECTOR:
				return EZ_PoolManager.Spawn(bonusCollector, Vector2.zero, Quaternion.identity);
			case ObjectType.BONUS_BLACKHOLE:
				return EZ_PoolManager.Spawn(bonusBlackhole, Vector2.zero, Quaternion.identity);
			case ObjectType.BONUS_COIN:
				return EZ_PoolManager.Spawn(bonusCoin, Vector2.zero, Quaternion.identity);
			case ObjectType.BONUS_DROPDOWN:
				return EZ_PoolManager.Spawn(bonusDropDown, Vector2.zero, Quaternion.identity);
        }
        // An ObjectType with no case above, such as NONE, falls through to here and yields null,
        // so callers have to handle a null Transform.
        return null;
    }
	/// <summary>
	/// Spawns whichever boss prefab the caller passes, skipping the ObjectType lookup, and likewise
	/// places it at the origin with no rotation.
	/// </summary>
	public Transform GetBoss(Transform prefab)
	{
		return EZ_PoolManager.Spawn(prefab, Vector2.zero, Quaternion.identity);
	}
}
