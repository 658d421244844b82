using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The popup for the first drone part ever won: the drone's name and picture. It closes by itself
/// after ShowTime seconds.
/// </summary>
public class YourFirstDrone : MonoBehaviour
{
    public static YourFirstDrone Instance;

    public Text Name;
    public SpriteRenderer Sprite;
    public float ShowTime = 3f;

    private InformationPanel info;

    private void Awake()
    {
        if (Instance == null) Instance = this;
        info = GetComponent<InformationPanel>();
    }

    public void Show(BallObject ball)
    {
        Name.text = ball.Name;
        Sprite.sprite = ball.RewardView;
        info.Show();
        StartCoroutine(hide());
    }

    private IEnumerator hide()
    {
        yield return new WaitForSecondsRealtime(ShowTime);
        info.Hide();
    }
}
