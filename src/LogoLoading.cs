/*
 * Plays a logo animation with its audio, then loads the next scene in the background and switches
 * to it once the animation has left its state. The stored flag picks the path: without it, the
 * intro scene loads and the flag is set. With it, the animation and audio start 65% in and the
 * other scene loads. The language is chosen from the system language before playback starts.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class LogoLoading : MonoBehaviour
{
    private static string PLAYERSTRING = "LogoProcessed3";

    private string SceneToLoad = "StartScene";

    private string StartSceneToLoad = "1_Video1";

    private AsyncOperation op;

    private float LoadDelay;

    public Animator anima;

    public AudioSource audioS;

    private void Awake()
    {
    }

    public void SetLocaleAutomatic()
    {
        switch (Application.systemLanguage)
        {
            case SystemLanguage.Russian:
                TextProcessor.LoadLanguage("ru-RU");
                break;
            default:
                TextProcessor.LoadLanguage();
                break;
        }
    }

    private IEnumerator Start()
    {
        yield return new WaitForSecondsRealtime(0.5f);
        SetLocaleAutomatic();
        float startFrame = 0f;
        if (PlayerPrefsUtility.GetBool(PLAYERSTRING))
        {
            startFrame = 0.65f;
        }
        anima.Play("LogoAnima", 0, startFrame);
        // Seeks the audio to the same fraction as the animation; for example, a 4-second clip
        // starts at 2.6 seconds when startFrame is 0.65.
        audioS.time = Mathf.Lerp(0f, audioS.clip.length, startFrame);
        audioS.Play();
        yield return new WaitForSecondsRealtime(0.5f);
        StartCoroutine(LoadRoutine());
    }

    private IEnumerator LoadRoutine()
    {
        if (PlayerPrefsUtility.GetBool(PLAYERSTRING))
        {
            op = SceneManager.LoadSceneAsync(SceneToLoad);
        }
        else
        {
            op = SceneManager.LoadSceneAsync(StartSceneToLoad);
            // The flag is saved as soon as loading begins, so later launches take the shortened
            // path even if this one closes early.
            PlayerPrefsUtility.SetBool(PLAYERSTRING);
            PlayerPrefs.Save();
        }
        op.allowSceneActivation = false;
        // While activation is held back, Unity's load progress stops at 0.9, so reaching it means
        // only activation remains.
        while (op.progress < 0.9f)
        {
            yield return null;
        }
        yield return StartCoroutine(ActiveScene());
    }

    private IEnumerator ActiveScene()
    {
        yield return new WaitForSeconds(LoadDelay);
        // Waits until layer 0 leaves the LogoAnima state, so the logo finishes before the scene
        // switches.
        while (anima.GetCurrentAnimatorStateInfo(0).IsName("LogoAnima"))
        {
            yield return null;
        }
        op.allowSceneActivation = true;
    }
}
