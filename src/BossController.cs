/*
 * Picks the boss asset for a level and counts that boss's remaining parts. Each part-die event
 * lowers the count, and reaching zero raises boss defeat. The defeat handler saves a control
 * point, notifies the enemy manager and chooses the next boss for the current level.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BossController : MonoBehaviour
{

    public struct CurBoss
    {
        public int BossSpawnNum;
        public BossObject Boss;
        public int BossNumInOrder;
    }

    [SerializeField]
    int[] BossSpawnNums;
    [SerializeField]
    BossObject[] Bosses;

    [HideInInspector]
    public CurBoss CurrentBoss;

    int liveParts;

    private void PartDie()
    {
        liveParts--;
        if (liveParts==0)
        {
            EventManager.TriggerBossDefeat();
        }
    }

    private void BossDefeat()
    {
        SuperManager.Instance.GameController.SaveControlPoint();
        EnemyManager.Instance.BossDefeat();
        ChooseBoss(GameState.Level);
    }

    public void ChooseBoss (int level)
    {
        // Takes the first entry whose spawn number is at least the level, else the last entry.
        // With BossSpawnNums {10, 20}, level 15 and level 25 both give index 1.
        int bossIndex = BossSpawnNums.Length - 1;
        for (int i=0;i<BossSpawnNums.Length;++i)
        {
            if (level<=BossSpawnNums[i])
            {
                bossIndex = i;
                break;
            }
        }
        CurrentBoss.Boss = Bosses[bossIndex];
        CurrentBoss.BossSpawnNum = BossSpawnNums[bossIndex];
        CurrentBoss.BossNumInOrder = bossIndex;

        Spawner.Instance.ChangeBoss();
        EnemyManager.Instance.ChooseBoss();

        StartCoroutine(DelayedChoose());
    }

    private IEnumerator DelayedChoose()
    {
        // The part count is set only after 2 real seconds, unaffected by time scale, so part
        // deaths in that window are applied to the previous count.
        yield return new WaitForSecondsRealtime(2f);

        liveParts = CurrentBoss.Boss.Parts;
    }

    private void OnEnable()
    {
        EventManager.OnPartDie += PartDie;
        EventManager.OnBossDefeat += BossDefeat;
    }
    private void OnDisable()
    {
        EventManager.OnPartDie -= PartDie;
        EventManager.OnBossDefeat -= BossDefeat;
    }
}
