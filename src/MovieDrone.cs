/// <summary>
/// The menu drone beside the sound drone.
/// </summary>
public class MovieDrone : MenuMover
{
    public static MovieDrone Instance;

    protected override void Awake()
    {
        if (Instance == null) Instance = this;
        base.Awake();
    }
}
