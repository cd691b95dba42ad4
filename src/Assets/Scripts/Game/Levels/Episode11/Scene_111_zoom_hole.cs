/*
 * Runs the zoom hole. Applying the 107_water tool sets 111_water_applied, which
 * Scene_111_ufo_street reads, and reveals the planet pickup zone. Finding 106_planets#3 there then
 * disables the zoom. The take zone stays hidden until the water task callback shows it.
 */
using SerializeField = UnityEngine.SerializeField;

public class Scene_111_zoom_hole : ZoomScene
{
    [SerializeField] private Sprite m_layerPlanet;
    [SerializeField] private ActiveZone m_zoneApplyWater;
    [SerializeField] private ActiveZone m_zoneTakePlanet;
    [SerializeField] private CompositionSequence m_animationApplyWater;
    [SerializeField] private CompositionSequence m_animationIdleFirst;
    [SerializeField] private CompositionSequence m_animationIdleSecond;

    public override void Awake()
    {
        base.Awake();
        m_animationApplyWater.StopAndHide();
        m_animationIdleSecond.StopAndHide();
        m_zoneTakePlanet.Hide();
        ShowTipOnClick(m_zoneApplyWater, "111_ball", "111_ball1", "111_ball2");
        PlaySound("111/zoom_hole_water", true);
    }

    public override void Start()
    {
        base.Start();
        AddApplyToolTask("107_water", m_zoneApplyWater, (Task task) =>
        {
            m_zoneApplyWater.Hide();
            m_animationIdleFirst.StopAndHide();
            // The not-complete branch is the live action, with sound and the pour animation. The
            // other branch jumps straight to the second idle loop and the take zone.
            if (!task.complete)
            {
                PlaySound("111/water_pour", false);
                GameState.Set("111_water_applied", true);
                m_animationApplyWater.ShowAndPlay();
                m_animationApplyWater.onFinish = (CompositionSequence finish) =>
                {
                    m_animationApplyWater.Hide();
                    m_animationIdleSecond.ShowAndPlay();
                    m_zoneTakePlanet.Show();
                };
            }
            else
            {
                m_animationIdleSecond.ShowAndPlay();
                m_zoneTakePlanet.Show();
            }
        }, false);

        AddFindToolTask("106_planets#3", m_layerPlanet.gameObject, m_zoneTakePlanet, (Task task) =>
        {
            if (!task.complete)
            {
                // A fresh pick disables the zoom after 1.5 seconds, while an already completed
                // task disables it at once.
                DisableAt(1.5f);
            }
            else
            {
                Disable();
            }
        });
    }
}
