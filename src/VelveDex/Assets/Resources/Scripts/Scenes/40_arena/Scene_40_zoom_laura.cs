/// <summary>
/// Laura's zoom opens the hand zoom and checks, on start and after any zoom closes, whether the
/// dreamcatcher has been applied; if it has, it stops the background audio and loads the outro
/// scene.
/// </summary>
public class Scene_40_zoom_laura : QuestScene
{
    [UnityEngine.SerializeField]
    private ActiveZone m_zoneZoomHand;

    public override void Awake()
    {
        base.Awake();

        m_returnLocationID = "40_arena";

        AudioSystem.PlayInternoise("40/zoom_laura");

        CreateLevelLink("portal_back", "40_arena", Cursor.Type.MoveDown);
        CreateZoomLink(m_zoneZoomHand, "40_zoom_hand");
    }

    public override void Start()
    {
        base.Start();

        ValidateLayers();
    }

    public override void OnZoomClose(ZoomScene zoom)
    {
        base.OnZoomClose(zoom);
        ValidateLayers();
    }

    private void ValidateLayers()
    {
        if(GameState.Has("40_dreamcatcher_applied"))
        {
            AudioSystem.StopInternoise();
            AudioSystem.StopMusic();
            App.LoadLevel("77_outro");
        }
    }
}
