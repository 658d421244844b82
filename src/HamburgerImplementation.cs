using UnityEngine;

/// <summary>
/// The menu's share, rate and other games links, opened through the application.
/// </summary>
public class HamburgerImplementation : MonoBehaviour
{
    public static HamburgerImplementation Instance;

    public string ShareLink;
    public string RateLink;
    public string OtherGamesLink;

    private void Awake()
    {
        if (Instance == null) Instance = this;
    }

    public void ShareScreen()
    {
        Application.OpenURL(ShareLink);
    }

    public void OpenRateLink()
    {
        Application.OpenURL(RateLink);
    }

    public void OpenOtherGamesLink()
    {
        Application.OpenURL(OtherGamesLink);
    }
}
