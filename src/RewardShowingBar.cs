using UnityEngine;

/// <summary>
/// Announces a reached achievement: its name with the AchieveBeauty animation.
/// </summary>
public class RewardShowingBar : MonoBehaviour
{
    public static RewardShowingBar Instance;

    public AchieveBeauty Beauty;
    public TextMesh AchieveName;

    private void Awake()
    {
        if (Instance == null) Instance = this;
    }

    public void Show(string achieveType)
    {
        AchieveName.text = achieveType.Translate();
        Beauty.gameObject.SetActive(true);
        Beauty.Show();
    }
}
