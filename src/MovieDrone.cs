/// <summary>
/// The menu drone beside the sound drone.
/// </summary>
public class MovieDrone : MenuMover
{
    public static MovieDrone Instance;

    protected override void Awake()
    {
        Instance = Instance ?? this;
        base.Awake();
    }
}
