/// <summary>
/// Provides a set of global, parameterless game events, each paired with a Trigger method that
/// fires it only when it has subscribers. Handlers run synchronously in the order they subscribed.
/// EnemyManager subscribes to the restart and move-up events in OnEnable and unsubscribes in
/// OnDisable, so a disabled manager ignores them.
/// </summary>
public class EventManager
{
    public delegate void VoidEvent();

    public static event VoidEvent OnReady;

    public static void TriggerOnReady()
    {
        if (OnReady != null)
        {
            OnReady();
        }
    }

    public static event VoidEvent OnWait;

    public static void TriggerOnWait()
    {
        if (OnWait != null)
        {
            OnWait();
        }
    }

    /// <summary>
    /// EnemyManager.MoveDown fires this first, before it fills a new top line or uses up a pending
    /// move-up.
    /// </summary>
    public static event VoidEvent OnMoveDown;

    public static void TriggerMoveDown()
    {
        if (OnMoveDown != null)
        {
            OnMoveDown();
        }
    }

    /// <summary>
    /// Each firing lets EnemyManager skip one later line fill, because its counter goes up by one.
    /// </summary>
    public static event VoidEvent OnMoveUp;

    public static void TriggerMoveUp()
    {
        if (OnMoveUp != null)
        {
            OnMoveUp();
        }
    }

    public static event VoidEvent OnGameOver;

    public static void TriggerGameOver()
    {
        if (OnGameOver != null)
        {
            OnGameOver();
        }
    }

    /// <summary>
    /// EnemyManager resets its boss choice and its pending fill count here.
    /// </summary>
    public static event VoidEvent OnGameRestart;

    public static void TriggerGameRestart()
    {
        if (OnGameRestart != null)
        {
            OnGameRestart();
        }
    }

    public static event VoidEvent OnErase;

    public static void TriggerErase()
    {
        if (OnErase != null)
        {
            OnErase();
        }
    }

    public static event VoidEvent OnPartDie;

    public static void TriggerPartDie()
    {
        if (OnPartDie != null)
        {
            OnPartDie();
        }
    }

    public static event VoidEvent OnBossDefeat;

    public static void TriggerBossDefeat()
    {
        if (OnBossDefeat != null)
        {
            OnBossDefeat();
        }
    }

    public static event VoidEvent OnEndMove;

    public static void TriggerEndMove()
    {
        if (OnEndMove != null)
        {
            OnEndMove();
        }
    }

    public static event VoidEvent OnEnemyTrigger;

    public static void TriggerEnemyTrigger()
    {
        if (OnEnemyTrigger != null)
        {
            OnEnemyTrigger();
        }
    }

    public static event VoidEvent OnEnemyTriggerEnd;

    public static void TriggerEnemyTriggerEnd()
    {
        if (OnEnemyTriggerEnd != null)
        {
            OnEnemyTriggerEnd();
        }
    }

    public static event VoidEvent OnBossPartHit;

    public static void TriggerBossPartHit()
    {
        if (OnBossPartHit != null)
        {
            OnBossPartHit();
        }
    }

    /// <summary>
    /// EnemyManager.Stuck fires this at most once per ThresholdTime seconds.
    /// </summary>
    public static event VoidEvent OnDieRandomStuck;

    public static void TriggerDieRandomStuck()
    {
        if (OnDieRandomStuck != null)
        {
            OnDieRandomStuck();
        }
    }
}
