using UnityEngine;

/// <summary>
/// Spawns enemy rows above the grid and raises the level as rows arrive.
/// </summary>
public class EnemyManager : MonoBehaviour
{
    // Начало по Y - откуда появляются поля, начало отсюда и вверх.
    public Transform StartY;
    [Range(0, 15)]
    public int Row = 8;
    [Range(0, 15)]
    public int Col = 7;
    [Range(0, 1f)]
    public float offsetX = 0.1f;
    [Range(0, 1f)]
    public float offsetY = 0.1f;
    public Vector2 sizeEnemy;
    public LayerMask Mask;
    [HideInInspector]
    private int CanFillNextLine;

    // Босс
    private BossFieldObject BossViewObj;
    private int bossNum;
    private BossObject boss;
    private bool bossShown;

    [Range(0, 1)]
    public float ChanceToDoubleCount = 0.5f;

    [Range(0, 1)]
    public float ChanceToSpawnDropDownBonus = 0.5f;

    public static EnemyManager Instance;
    /// <summary>
    /// A stuck randomizer appears at most once every 5 seconds.
    /// </summary>
    private float ThresholdTime = 5;

    private float lastTime;

    void Awake()
    {
        if (Instance == null) Instance = this;
        // The field geometry is set in Awake, so FieldToWorldPos works before any Start.
        Field.Set(0, StartY.position.y, Row, Col, offsetX, offsetY, sizeEnemy.x, sizeEnemy.y);
    }

    void Start()
    {
    }

    public void ChooseBoss()
    {
        bossNum = SuperManager.Instance.BossController.CurrentBoss.BossSpawnNum;
        boss = SuperManager.Instance.BossController.CurrentBoss.Boss;
    }

    void OnGameRestart()
    {
        bossShown = false;
        ChooseBoss();
        CanFillNextLine = 0;
    }

    void OnMoveUp()
    {
        CanFillNextLine++;
    }

    public void BossDefeat()
    {
        bossShown = false;
        ChooseBoss();
    }

    /// <summary>
    /// Двигаем все объекты на один ряд ниже и заполняем верхнюю линию случайными объектами.
    /// </summary>
    public void MoveDown()
    {
        // Listeners shift existing objects before a new line spawns into row -1.
        EventManager.TriggerMoveDown();
        // Если мы попали на уровень с боосом.
        if (bossNum + boss.Rows == GameState.Level && !bossShown)
        {
            // Happens once per boss; only a restart or BossDefeat clears the flag.
            bossShown = true;
        }

        // After two move-ups, three move-downs spawn only one line and raise the level once.
        if (CanFillNextLine == 0)
        {
            FillNextLine();
            GameState.Level++;
        }
        else
        {
            CanFillNextLine--;
        }
    }

    public void ReestablishField()
    {
        // Обновляем поле, каждую ячейку
        for (int i = 0; i < Field.Row; i++)
        {
            for (int j = 0; j < Field.Cols; j++)
            {
                // Берем сначало тип объекта что в ней был. Спавним его из пула. Воостанавливаем позицию, а потом анимацию модернизации
                ObjectType ot = (ObjectType)GamePorgressSaver.GetFieldCellType(j, i);
                Transform t = Spawner.Instance.GetEnemy(ot);
                // A null result leaves that cell empty.
                if (t == null) continue;

                t.transform.position = Field.FieldToWorldPos(j, i);
                FieldObject o = t.GetComponent<FieldObject>();
                o.RowNum = i;
                o.ColNum = j;
                o.Count = GamePorgressSaver.GetFieldCellAmount(j, i);
            }
        }
    }

    public void Stuck(Vector2 pos)
    {
        var f = Field.WorldToFieldPos(pos);

        // lastTime starts at 0, so nothing spawns in the first 5 seconds after launch.
        if (Time.time - lastTime > ThresholdTime)
        {
            EventManager.TriggerDieRandomStuck();
            lastTime = Time.time;
            var t = Spawner.Instance.GetEnemy(ObjectType.BONUS_RANDOMAIZER);
            var script = t.GetComponent<BonusMoveRandomizer>();
            // World positions map to fractional cells, so they are rounded to the nearest cell.
            script.ColNum = Mathf.RoundToInt(f.x);
            script.RowNum = Mathf.RoundToInt(f.y);
            script.IsMadeByStuck = true;
            t.transform.position = pos;
        }
    }

    public void SetBossView(int offset)
    {
        Transform t = SuperManager.Instance.Pool.GetBoss(boss.View);
        // The boss view starts in row -1, above the grid, at its set column plus offset.
        t.position = Field.FieldToWorldPos((int)boss.ViewSpawnPos.x + offset, -1);
        BossViewObj = t.GetComponent<BossFieldObject>();
        BossViewObj.Create();
        BossViewObj.ColNum = (int)boss.ViewSpawnPos.x + offset;
        BossViewObj.MoveToStart(0);
    }

    private void FillNextLine()
    {
        // Получаем ряд
        ObjectType[] nextLine = Spawner.Instance.GetNextEnemyLine();

        // заполняем врагами
        for (int i = 0; i < Col; i++)
        {
            // если в ячейке рандома был записан тип, то спавним не трогая саму ячейку
            // как врага он будет добавлен во фрагмент поля.
            Transform t = Spawner.Instance.GetEnemy(nextLine[i]);

            if (t != null)
            {
                FieldObject enemy = t.GetComponent<FieldObject>();

                // Если выпал шанс иметь дроп бонус - спавним его сначала, для порядка отрисовки
                if (Random.value <= ChanceToSpawnDropDownBonus)
                {
                    Transform dropDown = Spawner.Instance.GetEnemy(ObjectType.BONUS_DROPDOWN);
                    enemy.SetDropDownBonus(dropDown);
                }

                // Если это человечек - треугольник и есть шанс сделать его особым.
                if (enemy.Type == ObjectType.ENEMY_CUT ||
                    enemy.Type == ObjectType.ENEMY_TRIAN ||
                    enemy.Type == ObjectType.ENEMY_TRIANINVERS)
                {
                    enemy.SetSpecial();
                }

                int mult = 1;

                // Задаем объекту его ХП врага
                if (GameState.Level % 10 == 0 && ChanceToDoubleCount >= Random.value)
                {
                    mult = 2;
                    enemy.SetDouble();
                }

                // At level 20 a doubled enemy gets Count 40; otherwise Count equals the level.
                enemy.Count = GameState.Level*mult;

                //позиционируем врага в  колонке поля заполнением.
                enemy.ColNum = i;

                // задаем реальную позицию врагу
                t.transform.position = Field.FieldToWorldPos(i, -1);

                // вычисляем сколько деилете нужно подниматься - уровень + 1, дабы не остался на текущем ряду
                  int offset = 1;
                if (enemy.Type == ObjectType.BOSS)
                {
                    offset = 0;
                }

                enemy.MoveToStart(offset);
            }
        }
    }

    public void EraseLastLine()
    {
        EventManager.TriggerErase();
    }

    /// <summary>
    /// Each cell has four corner points, so v.Length / 4 is the cell count. This also resets Field
    /// from the inspector values.
    /// </summary>
    void Debugging()
    {
        Field.Set(0, StartY.position.y, Row, Col, offsetX, offsetY, sizeEnemy.x, sizeEnemy.y);
        Vector2[,] v = Field.GetFieldDrawPoints();
        for (int i = 0; i < v.Length / 4; i++)
        {
            Debug.DrawLine(v[i, 0], v[i, 1]);
            Debug.DrawLine(v[i, 1], v[i, 3]);
            Debug.DrawLine(v[i, 2], v[i, 3]);
            Debug.DrawLine(v[i, 2], v[i, 0]);
        }
    }

    void OnDisable()
    {
        EventManager.OnGameRestart -= OnGameRestart;
        EventManager.OnMoveUp -= OnMoveUp; 
    }

    /// <summary>
    /// Subscribing here and unsubscribing in OnDisable keeps the static events from holding a
    /// disabled manager.
    /// </summary>
    void OnEnable()
    {
        EventManager.OnGameRestart += OnGameRestart;
        EventManager.OnMoveUp += OnMoveUp;
    }
}
