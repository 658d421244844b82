/*
 * Plays the game without a player. Each frame in READY it aims the gun at -90 and fires it, and in
 * WAIT it sets the time scale to 2. After a game over it presses start, and after a boss defeat it
 * waits for the reward window and goes back to the menu. When EnableClicker is set, it also cycles
 * through pause, sound toggle and continue.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AI : MonoBehaviour {

    public bool EnableClicker = false;

	void OnEnable ()
    {
        // Handlers are added here and removed in OnDisable, so each enable is paired with one
        // subscription.
        EventManager.OnGameOver += OnGameOver;
        EventManager.OnBossDefeat += OnBossDefeated;

        if (EnableClicker)
            StartCoroutine(Clicker());

	}

    void OnDisable()
    {
        EventManager.OnGameOver -= OnGameOver;
        EventManager.OnBossDefeat -= OnBossDefeated;
    }

    void Update()
    {
        if(GameState.Status == GameState.State.READY)
        {
            var angle = -90f;
            var randomSpeed = 1f;
            SuperManager.Instance.Gun.Rotate(angle, randomSpeed);
            SuperManager.Instance.Gun.Run();
        }

        if (GameState.Status == GameState.State.WAIT)
        {
            Time.timeScale = 2;
        }
    }

    IEnumerator Clicker()
    {
        // Realtime waits ignore Time.timeScale, so these delays still elapse after the pause click
        // and at double speed.
        yield return new WaitForSecondsRealtime(Random.Range(1.5f, 30f));
        SuperManager.Instance.GUIManager.OnPauseButtonClick();

        yield return new WaitForSecondsRealtime(1.5f);
        SuperManager.Instance.GUIManager.OnSoundToggleClick();

        yield return new WaitForSecondsRealtime(1f);
        SuperManager.Instance.GUIManager.OnContinueClick();

        // The coroutine restarts itself, so the cycle repeats indefinitely with a new random first
        // delay of 1.5 to 30 seconds.
        StartCoroutine(Clicker());
    }

    void OnGameOver()
    {
        StartCoroutine(Restart());
    }

    void OnBossDefeated()
    {
        StartCoroutine(Next());
    }

    IEnumerator Restart()
    {
        yield return new WaitForSecondsRealtime(1f);
        SuperManager.Instance.GUIManager.OnStartButtonClick();
    }

    IEnumerator Next()
    {
        yield return new WaitForSecondsRealtime(1.5f);
        // The reward window opens once the boss has dissolved, and takes input 2 s after that.
        while (GameState.MenuStatus != GameState.MenuState.BOSSDEFEAT || !SuperManager.Instance.GUIManager.CanPush) yield return null;
        SuperManager.Instance.GUIManager.OnBackToMenuClick();
    }

}
