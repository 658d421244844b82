/*
 * Decides what each new row of the field holds. A row is either a normal row of random enemies and
 * bonuses or, once the level equals the next boss number, one of a run of boss rows that are empty
 * apart from a single BONUS_ADD. Enemies on the field are counted through GetEnemy, EnemyIn,
 * EnemyOut and EnemyDie, and the GameController is told when that count reaches zero with no boss
 * present. Restart and boss-defeat events clear the boss state, which switches the music through
 * BossOnField. A counter that spaces out BONUS_ADD cells is kept in PlayerPrefs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class Spawner : MonoBehaviour
{
    public static Spawner Instance;
    private bool bossOnField;
    private int NextBossNum;
    private IEnumerator nextBossLine;
    public bool bossIsComming;
    private BossObject currentBoss;
    private int _lastLine;
    [SerializeField] private BonusProbably[] bonusesProbably;

    [Tooltip("Implementing chance to spawn enemy by curve in range 0..EnemyChanceCurve")]
    public AnimationCurve EnemyChanceCurve;
    [Tooltip("Max value of EnemyChanceCurve")]
    [Range(0, 1000)] public int MaxEnemyChanceLevel = 500;
    [Range(0, 1)] public float ChanceToSpawnDifferentEnemy = 0.2F;
    [Range(0, 10)] public float ChanceToSpawnNormalBonus = 0.1F;
    public int SpawnNextBossEvery = 100;

    public bool BossOnField
    {
        get
        { 
            return bossOnField; 
        }
        // Every assignment calls PlayControllable, even when the value is unchanged: true plays
        // BossTheme and false plays MainTheme on the MainTrack channel.
        private set 
        {
            if (value)
                AudioManager.Instance.PlayControllable("BossTheme", "MainTrack");
            else
            if(AudioManager.Instance!=null)
                AudioManager.Instance.PlayControllable("MainTheme", "MainTrack");
            bossOnField = value;
        }
    }
    private int EnemyOnField { get; set; }
    private void Awake()
    {
        if (Instance == null) Instance = this;
        // An iterator body runs only on MoveNext, so creating this enumerator draws no offset and
        // does not call SetBossView yet.
        nextBossLine = GetNextBossLine();
        // Turns each bonus's percentage into a slice of one cumulative range: probabilities 5, 10
        // and 20 become [0, 0.05), [0.05, 0.15) and [0.15, 0.35). The array must have at least one
        // entry.
        bonusesProbably[0].downlevel = 0F;
        bonusesProbably[0].uplevel = bonusesProbably[0].probability / 100F;
        for (int i = 1; i < bonusesProbably.Length; i++)
        {
            bonusesProbably[i].downlevel = bonusesProbably[i - 1].uplevel;
            bonusesProbably[i].uplevel = bonusesProbably[i].probability / 100F + bonusesProbably[i].downlevel;
        }
        // GetInt returns 0 when the key is missing, so a first session starts the bonus spacing
        // counter from zero.
        lastLine = PlayerPrefs.GetInt("LASTLINE");
    }
    void Start()
    {
        BossOnField = false;
        // This runs in Start because all Awake calls in the scene finish before any Start, so
        // SuperManager.Instance is already set when it is read here.
        NextBossNum = SuperManager.Instance.BossController.CurrentBoss.BossSpawnNum;
        currentBoss = SuperManager.Instance.BossController.CurrentBoss.Boss;
    }
    void OnDisable()
    {
        EventManager.OnGameRestart -= OnGameRestart;
        EventManager.OnBossDefeat -= BossDefeat;
    }
    void OnEnable()
    {
        EventManager.OnGameRestart += OnGameRestart;
        EventManager.OnBossDefeat += BossDefeat;
    }
    public Transform GetEnemy(ObjectType type)
    {
        // Only the four enemy types are counted; balls, bonuses and bosses are spawned without
        // changing EnemyOnField.
        if (type == ObjectType.ENEMY || type == ObjectType.ENEMY_CUT || type == ObjectType.ENEMY_TRIAN || type == ObjectType.ENEMY_TRIANINVERS)
            EnemyOnField++;
        return SuperManager.Instance.Pool.GetEnemy(type);
    }
    public void EnemyOut()
    {
        EnemyOnField--;
    }
    public void EnemyIn()
    {
        EnemyOnField++;
    }
    public void EnemyDie()
    {
        EnemyOnField--;
        // The field counts as cleared only when no enemies remain and no boss is present.
        if (EnemyOnField == 0 && !BossOnField)
        {
            SuperManager.Instance.GameController.FieldBecameEmpty();
        }
    }
    public void ChangeBoss()
    {
        NextBossNum = SuperManager.Instance.BossController.CurrentBoss.BossSpawnNum;
        currentBoss = SuperManager.Instance.BossController.CurrentBoss.Boss;
        // Moves the boss level forward in steps of SpawnNextBossEvery until it is no longer behind
        // the current level, and stores it back on the current boss. With BossSpawnNum 100, a step
        // of 100 and level 250, the value becomes 300.
        while (GameState.Level > NextBossNum)
        {
            NextBossNum += SpawnNextBossEvery;
            SuperManager.Instance.BossController.CurrentBoss.BossSpawnNum = NextBossNum;
        }
    }
    public ObjectType[] GetNextEnemyLine()
    {
        // Only an exact match with the level starts the boss sequence. A fresh enumerator is
        // created here, so each boss draws a new offset.
        if (NextBossNum == GameState.Level)
        {
            nextBossLine = GetNextBossLine();
            bossIsComming = true;
            BossOnField = true;
        }

        // While a boss is coming, each call returns the next boss row. Once the enumerator runs
        // out, bossIsComming is cleared and a normal row is returned in the same call.
        if (bossIsComming && nextBossLine.MoveNext())
        {
            return (ObjectType[])nextBossLine.Current;
        }
        if (bossIsComming)
        {
            bossIsComming = false;
            return CalculateNormalLine();
        }
        else //next regular line
        { 
            return CalculateNormalLine();
        }
    }
    IEnumerator GetNextBossLine()
    {
        // The offset runs from 1 up to Cols - MaxWidth - 1. With 7 columns and MaxWidth 3, an
        // offset of 1 leaves gap columns 0, 5 and 6. Because the offset is at least 1, column 0 is
        // always a gap and the list is never empty.
        var offset = UnityEngine.Random.Range(1, Field.Cols - currentBoss.MaxWidth);
        EnemyManager.Instance.SetBossView(offset);
        List<int> gaps = new List<int>();
        for (int j = 0; j < offset; j++)
        {
            gaps.Add(j);
        }
        for (int j = offset + currentBoss.MaxWidth + offset; j < Field.Cols; j++)
        {
            gaps.Add(j);
        }
        // Yields Rows + 2 rows, since i runs from 0 through Rows + 1, and each row is empty except
        // for one BONUS_ADD in a random gap column.
        for (int i = 0; i <= currentBoss.Rows + 1; i++)
        {
            ObjectType[] line = new ObjectType[Field.Cols];
            for (int j = 0; j < Field.Cols; j++)
            {
                line[j] = ObjectType.NONE;
            }
            line[gaps[UnityEngine.Random.Range(0, gaps.Count)]] = ObjectType.BONUS_ADD;
            yield return line;
        }
    }
    ObjectType[] CalculateNormalLine()
    {
        ObjectType[] line = new ObjectType[Field.Cols];
        for (int i = 0; i < Field.Cols; i++)
        {
            line[i] = ObjectType.NONE;
        }
        // One random column first gets the result of CalculateAddBonus. When that result is NONE,
        // the column is filled by the loop below like any other.
        line[UnityEngine.Random.Range(0, Field.Cols)] = CalculateAddBonus(GameState.Level);
        int countEnemy = 0;
        for (int i = 0; i < Field.Cols; i++)
        {
            if (line[i] == ObjectType.NONE)
            {
                // InverseLerp maps the level onto 0..1 and clamps it. With MaxEnemyChanceLevel
                // 500, level 250 samples the curve at 0.5, and every level above 500 uses the
                // curve's end value.
                float t = Mathf.InverseLerp(0F, MaxEnemyChanceLevel, GameState.Level);
                float chanceToSpawn = EnemyChanceCurve.Evaluate(t);
                if (chanceToSpawn >= UnityEngine.Random.value)
                {
                    countEnemy++;
                    // About a ChanceToSpawnDifferentEnemy share of the spawned enemies become one
                    // of the three special shapes, each picked with equal chance.
                    if (ChanceToSpawnDifferentEnemy >= UnityEngine.Random.value)
                        switch (UnityEngine.Random.Range(0, 3))
                        {
                            case 0:
                                line[i] = ObjectType.ENEMY_CUT;
                                break;
                            case 1:
                                line[i] = ObjectType.ENEMY_TRIAN;
                                break;
                            case 2:
                                line[i] = ObjectType.ENEMY_TRIANINVERS;
                                break;
                        }
                    else
                        line[i] = ObjectType.ENEMY;
                }
                else
                {
                    // The draw is compared against the cumulative slices built in Awake. A value
                    // past the last uplevel matches no slice, and FirstOrDefault then returns
                    // default(ObjectType). With the default 0.1 limit, only bonuses whose slice
                    // starts below 0.1 can appear.
                    var val = UnityEngine.Random.Range(0F, ChanceToSpawnNormalBonus);
                    line[i] = bonusesProbably.Where(bonus => bonus.downlevel <= val && bonus.uplevel > val).Select(bonus => bonus.type).FirstOrDefault();
                }
            }
        }
        // Ensures the row gets an enemy: if no cell drew one, the leftmost empty column becomes
        // ENEMY. If bonuses filled every column, the row keeps no enemy.
        if (countEnemy == 0)
            for (int i = 0; i < Field.Cols; i++)
            {
                if (line[i] == ObjectType.NONE)
                {
                    line[i] = ObjectType.ENEMY;
                    break;
                }
            }
        return line;
    }
    /// <summary>
    /// The setter saves on every write, so the counter survives between sessions and is read back
    /// in Awake.
    /// </summary>
    private int lastLine
    {
        get { return _lastLine; }
        set { _lastLine = value; PlayerPrefs.SetInt("LASTLINE", _lastLine); }
    }
    /// <summary>
    /// Below level 200, every row gets BONUS_ADD. From 200 to 249, six BONUS_ADD rows are followed
    /// by one NONE row, and from 250 to 299 the pattern is three and one. The counter carries over
    /// between bands, so it can cut the first cycle of a new band short.
    /// </summary>
    private ObjectType CalculateAddBonus(int level)
    {
        if (level < 200)
        {
            lastLine = 0;
            return ObjectType.BONUS_ADD;
        }
        else
        if (level >= 200 && level < 250)
        {
            if (lastLine >= 6)
            {
                lastLine = 0;
                return ObjectType.NONE;
            }
            else
            {
                lastLine++;
                return ObjectType.BONUS_ADD;
            }
        }
        else
        if (level >= 250 && level < 300)
        {
            if (lastLine >= 3)
            {
                lastLine = 0;
                return ObjectType.NONE;
            }
            else
            {
                lastLine++;
                return ObjectType.BONUS_ADD;
            }
        }
        else
        if (level >= 300 && level < 400)
        {
            // Tracing from 0, levels 300 to 399 give nine NONE rows and then two BONUS_ADD rows,
            // at counter values 9 and 10. Level 400 and above gives ten NONE rows and then one
            // BONUS_ADD row.
            if(lastLine == 9)
            {
                lastLine++;
                return ObjectType.BONUS_ADD;
            }
            if (lastLine >= 10)
            {
                lastLine = 0;
                return ObjectType.BONUS_ADD;
            }
            else
            {
                lastLine++;
                return ObjectType.NONE;
            }
        }
        else
        {
            if (lastLine >= 10)
            {
                lastLine = 0;
                return ObjectType.BONUS_ADD;
            }
            else
            {
                lastLine++;
                return ObjectType.NONE;
            }
        }
    }
    private void OnGameRestart()
    {
        bossIsComming = false;
        BossOnField = false;
        // The enemy count is reset directly here rather than counted down through EnemyDie, so a
        // restart never triggers FieldBecameEmpty.
        EnemyOnField = 0;
    }
    private void BossDefeat()
    {
        BossOnField = false;
    }
    /// <summary>
    /// probability is a percentage for each bonus. downlevel and uplevel are computed in Awake and
    /// hidden from the inspector.
    /// </summary>
    [System.Serializable]
    public struct BonusProbably
    {
        public ObjectType type;
        [Range(0, 100)] public float probability;
        [HideInInspector] public float downlevel;
        [HideInInspector] public float uplevel;
    }
}
