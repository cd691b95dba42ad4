/// <summary>
/// Zoom on the arena where taking the brown pencil reveals a crystal socket, and applying the
/// crystal tool sets "40_crystal_applied". Before the crystal is applied, clicking the socket shows
/// tips. On the first application the crystal animation starts after its sound ends, and the zoom
/// disables itself after the animation's duration. On an already completed task it disables at
/// once. The arena's ValidateLayers reads the flag when this zoom closes.
/// </summary>
public class Scene_40_zoom_arena : ZoomScene
{
    [UnityEngine.SerializeField]
    private ActiveZone m_zoneTakeBrownPencil;
    [UnityEngine.SerializeField]
    private ActiveZone m_zoneApplyCrystal;

    [UnityEngine.SerializeField]
    private Sprite m_layerBrownPencil;
    [UnityEngine.SerializeField]
    private CompositionSequence m_animationCrystal;

    public override void Awake()
    {
        base.Awake();

        ShowTipOnClick(m_zoneApplyCrystal, new string[] { "40_no_crystal_1", "40_no_crystal_2" });

        m_zoneApplyCrystal.Hide();
        m_animationCrystal.StopAndHide();

    }

    public override void Start()
    {
        base.Start();

        AddFindToolTask("40_brown_pencil", m_layerBrownPencil.gameObject, m_zoneTakeBrownPencil, (Task task) =>
        {
            m_zoneApplyCrystal.Show();
        });

        AddApplyToolTask("16_crystal", m_zoneApplyCrystal, (Task task) =>
        {
            m_zoneApplyCrystal.Hide();

            if (!task.complete)
            {
                GameState.Set("40_crystal_applied", true);
                m_animationCrystal.Show();
                PlaySound("40/apply_crystal").onFinish = delegate (AudioItem a)
                {
                    PlaySound("40/zoom_arena");
                    m_animationCrystal.Play();
                };
                DisableAt(m_animationCrystal.duration);
            }
            else
            {
                Disable();
            }
        }, false);
    }
}
