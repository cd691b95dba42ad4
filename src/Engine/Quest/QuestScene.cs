// A location (or a full-screen zoom): it scrolls, and a location is where the profile goes on playing.
public class QuestScene : Scene
{
    public override void Awake()
    {
        base.Awake();
        gameObject.AddComponent<ScrolledView>();
    }

    public override void Start()
    {
        base.Start();
        if (!GameState.Has(name + "_is_fs_zoom"))
        {
            Profiles.current.lastLevel = name;
            Profiles.Save();
        }
    }
}
