using UnityEngine;

/// <summary>
/// The menu drone that switches the sound; its mark shows while the sound is off.
/// </summary>
public class SoundDrone : MenuMover
{
    public static SoundDrone Instance;

    public GameObject MuteMark;

    public bool IsMute
    {
        get { return MuteMark.activeSelf; }
        set { MuteMark.SetActive(value); }
    }

    protected override void Awake()
    {
        if (Instance == null) Instance = this;
        base.Awake();
    }
}
