/*
 * Drives the street scene's puzzle progress from saved GameState flags. Awake sets up the
 * navigation links and hides every element of a later stage. Start registers three beholder eyes
 * and calls ValidateLayers, which also runs from OnZoomClose after each zoom closes.
 * ValidateLayers goes through the stages in order: once the planets mini-game is complete, the UFO
 * arrives and the vertex mini-game portal appears. Once the vertex mini-game is complete, the door
 * opens and the forward portal appears. The water layer shows once the zoom hole has set its flag.
 */
using SerializeField = UnityEngine.SerializeField;

public class Scene_111_ufo_street : QuestScene
{
    [SerializeField] private ActiveZone m_portalMgPlanets;
    [SerializeField] private ActiveZone m_portalMgVertex;
    [SerializeField] private ActiveZone m_portalForward;
    [SerializeField] private ActiveZone m_zoneZoomHole;
    [SerializeField] private ActiveZone m_zoneTipAirstrip;
    [SerializeField] private Sprite m_layerPlanetsFirst;
    [SerializeField] private Sprite m_layerPlanetsSecond;
    [SerializeField] private Sprite m_layerWater;
    [SerializeField] private CompositionSequence m_animationUfoCome;
    [SerializeField] private CompositionSequence m_animationUfoIdle;
    [SerializeField] private CompositionSequence m_animationUfoDoorOpen;
    [SerializeField] private CompositionSequence m_eyeCome1;
    [SerializeField] private CompositionSequence m_eyeHide1;
    [SerializeField] private CompositionSequence m_eyeIdle1;
    [SerializeField] private ActiveZone m_zoneEyeHide1;
    [SerializeField] private ActiveZone m_zoneEyeIdle1;
    [SerializeField] private CompositionSequence m_eyeCome2;
    [SerializeField] private CompositionSequence m_eyeHide2;
    [SerializeField] private CompositionSequence m_eyeIdle2;
    [SerializeField] private ActiveZone m_zoneEyeHide2;
    [SerializeField] private ActiveZone m_zoneEyeIdle2;
    [SerializeField] private CompositionSequence m_eyeCome3;
    [SerializeField] private CompositionSequence m_eyeHide3;
    [SerializeField] private CompositionSequence m_eyeIdle3;
    [SerializeField] private ActiveZone m_zoneEyeHide3;
    [SerializeField] private ActiveZone m_zoneEyeIdle3;

    public override void Awake()
    {
        base.Awake();
        // Until the vertex mini-game is complete, the return location is forced to the roof. After
        // that, the base class value is left unchanged.
        if (!GameState.Has("111_mg_vertex_complete"))
        {
            m_returnLocationID = "107_roof";
        }
        ShowTipOnClick(m_zoneTipAirstrip, "111_airstrip");
        CreateLevelLink("portal_back", "107_roof", Cursor.Type.MoveDown);
        CreateMGLink(m_portalMgPlanets, "111_mg_planets", Cursor.Type.Zoom);
        CreateMGLink(m_portalMgVertex, "111_mg_vertex", Cursor.Type.Zoom);
        CreateZoomLink(m_zoneZoomHole, "111_zoom_hole");
        CreateLevelLink(m_portalForward, "112_ufo_inside", Cursor.Type.MoveRightUp);
        // Later-stage elements start hidden so that ValidateLayers alone decides what is revealed.
        m_portalForward.Hide();
        m_portalMgVertex.Hide();
        m_layerPlanetsSecond.Hide();
        m_layerWater.Hide();
        m_animationUfoCome.StopAndHide();
        m_animationUfoIdle.StopAndHide();
        m_animationUfoDoorOpen.StopAndHide();
        AudioSystem.PlayInternoise("111/idle");
    }

    public override void Start()
    {
        base.Start();
        Beholder.AddBeholderEye(this.name, 129, m_zoneEyeHide1, m_eyeHide1, m_eyeCome1, m_zoneEyeIdle1, m_eyeIdle1);
        Beholder.AddBeholderEye(this.name, 130, m_zoneEyeHide2, m_eyeHide2, m_eyeCome2, m_zoneEyeIdle2, m_eyeIdle2);
        Beholder.AddBeholderEye(this.name, 131, m_zoneEyeHide3, m_eyeHide3, m_eyeCome3, m_zoneEyeIdle3, m_eyeIdle3);
        // The count of three matches the three eyes registered above.
        Beholder.SetLevelBeholdersCount(this.name, 3);
        // Runs after Awake has hidden everything, so a scene loaded with saved progress reveals
        // its stages here.
        ValidateLayers();
    }

    public override void OnZoomClose(ZoomScene zoom)
    {
        base.OnZoomClose(zoom);
        ValidateLayers();
    }

    private void ValidateLayers()
    {
        if (GameState.Has("111_mg_planets_complete"))
        {
            m_portalMgPlanets.Hide();
            m_zoneTipAirstrip.Hide();
            m_layerPlanetsFirst.Hide();
            m_layerPlanetsSecond.Show();
            // The flag is set before the arrival animation ends. Leaving mid-flight and coming
            // back therefore takes the else branch and shows the idle UFO directly.
            if (!GameState.Has("111_ufo_flied"))
            {
                PlaySound("111/ufo", false);
                GameState.Set("111_ufo_flied", true);
                m_animationUfoCome.ShowAndPlay();
                m_animationUfoCome.onFinish = (CompositionSequence a) =>
                {
                    PlaySound("111/ufo_idle", true);
                    m_animationUfoCome.Hide();
                    m_animationUfoIdle.ShowAndPlay();
                    // On the first visit, the vertex portal appears only after the arrival
                    // sequence finishes.
                    m_portalMgVertex.Show();
                };
            }
            else
            {
                PlaySound("111/ufo_idle", true);
                m_animationUfoIdle.ShowAndPlay();
                m_portalMgVertex.Show();
            }
        }

        // When both mini-game flags are set, the block above shows m_portalMgVertex and this block
        // hides it again in the same call, so the block order matters.
        if (GameState.Has("111_mg_vertex_complete"))
        {
            m_portalMgVertex.Hide();
            if (!GameState.Has("111_ufo_door_open"))
            {
                GameState.Set("111_ufo_door_open", true);
                // The door opens 1.5 seconds after the check, and the forward portal appears only
                // when the door sequence finishes.
                AddTimer(1.5f, (Timer t) =>
                {
                    m_animationUfoDoorOpen.ShowAndPlay();
                    m_animationUfoDoorOpen.onFinish = (CompositionSequence a) => { m_portalForward.Show(); };
                });
            }
            else
            {
                // Later visits show the door sequence without the timer and reveal the forward
                // portal at once.
                m_animationUfoDoorOpen.Show();
                m_animationUfoDoorOpen.Rewind(true);
                m_portalForward.Show();
            }
        }

        // Scene_111_zoom_hole sets this flag when water is applied. Nothing in ValidateLayers
        // hides the layer again.
        if (GameState.Has("111_water_applied"))
        {
            m_layerWater.Show();
        }
    }
}
