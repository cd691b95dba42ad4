/*
 * Drives a close-up where the player tears a scheme open in two clicks, then takes a detonator
 * handle and a beetle revealed behind it. Awake hides the later zones and all layers, so among the
 * puzzle zones only the first break zone and the tip zone start active. Start wires a chain of
 * tasks in which each callback shows the zone for the next step. Every callback branches on
 * task.complete: false plays sounds and fades and, for most steps, records a GameState flag, while
 * true sets the same end layout at once. Start also registers an eye through Beholder with its
 * hide, come and idle zones and sequences.
 */
using UnityEngine;

public class Scene_39_zoom_scheme : ZoomScene
{
    [SerializeField]
    private ActiveZone m_zoneTakeBeetle;

    [SerializeField]
    private ActiveZone m_zoneTip;

    [SerializeField]
    private ActiveZone m_zoneTakeDetonatorHandle;

    [SerializeField]
    private ActiveZone m_zoneBreakScheme1;

    [SerializeField]
    private ActiveZone m_zoneBreakScheme2;

    [SerializeField]
    private Sprite m_layerBeetle;

    [SerializeField]
    private Sprite m_layerDetonatorHandle;

    [SerializeField]
    private Sprite m_layerHoleFirst;

    [SerializeField]
    private Sprite m_layerHole;

    [SerializeField]
    private Sprite m_layerHoleLight;

    [SerializeField]
    private ActiveZone m_zoneEyeHide;

    [SerializeField]
    private ActiveZone m_zoneEyeIdle;

    [SerializeField]
    private CompositionSequence m_eyeCome;

    [SerializeField]
    private CompositionSequence m_eyeHide;

    [SerializeField]
    private CompositionSequence m_eyeIdle;

    public override void Awake()
    {
        base.Awake();

        ShowTipOnClick(m_zoneTip, new []{"39_scheme_1", "39_scheme_2", "39_scheme_3"});

        m_zoneTakeBeetle.Hide();
        m_zoneTakeDetonatorHandle.Hide();
        m_zoneBreakScheme2.Hide();

        m_layerBeetle.Hide();
        m_layerDetonatorHandle.Hide();
        m_layerHole.Hide();
        m_layerHoleLight.Hide();
        m_layerHoleFirst.Hide();
    }

    public override void Start()
    {
        base.Start();

        Beholder.AddBeholderEye(name, 110,
            m_zoneEyeHide, m_eyeHide, m_eyeCome, m_zoneEyeIdle, m_eyeIdle);

        // The first break swaps to the second break zone and shows the first hole. The hole fades
        // in only on a fresh break; otherwise it just appears.
        AddTriggerTask(m_zoneBreakScheme1, task =>
        {
            m_zoneBreakScheme1.Hide();
            m_zoneBreakScheme2.Show();
            m_layerHoleFirst.Show();

            if (!task.complete)
            {
                m_layerHoleFirst.FadeIn();
                PlaySound("39/tear_scheme");
            }
        }, Cursor.Type.HandAnimated);

        // The second break reveals the hole, its light, the handle and the beetle together, but
        // only the handle's zone. The beetle zone waits until the handle has been taken.
        AddTriggerTask(m_zoneBreakScheme2, task =>
        {
            m_zoneBreakScheme2.Hide();
            m_zoneTakeDetonatorHandle.Show();
            m_layerHole.Show();
            m_layerHoleLight.Show();
            m_layerDetonatorHandle.Show();
            m_layerBeetle.Show();

            if (!task.complete)
            {
                GameState.Set("39_break_scheme", true);
                PlaySound("39/tear_scheme");
                m_layerHoleFirst.FadeOutAndHide();
                m_layerHole.FadeIn();
                m_layerHoleLight.FadeIn();
                m_layerDetonatorHandle.FadeIn();
                m_layerBeetle.FadeIn();
            }
            else
            {
                // The first break's callback showed this layer. When restoring, it is hidden
                // directly instead of faded out.
                m_layerHoleFirst.Hide();
            }
        }, Cursor.Type.HandAnimated);

        // Taking the handle is what opens the beetle's take zone, so the beetle can only be picked
        // up second.
        AddFindToolTask("39_detonator_handle", m_layerDetonatorHandle.gameObject,
            m_zoneTakeDetonatorHandle, task =>
        {
            m_zoneTakeBeetle.Show();

            if (!task.complete)
                GameState.Set("39_take_handle", true);
        });

        AddFindToolTask("35_beetle#4", m_layerBeetle.gameObject, m_zoneTakeBeetle, task =>
        {
            if (!task.complete)
                GameState.Set("39_take_beetle", true);
        });
    }
}
