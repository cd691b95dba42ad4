/*
 * Runs the storage room scene, reached from the laboratory, with links back, to two zoom views and
 * to a fluids minigame. Start and OnZoomClose both hide the microscope zone and the fluids portal
 * once their minigame flags are set in GameState. Two rat animations replay one after another on
 * random timers.
 */
using System;
using UnityEngine;

public class Scene_102_storage_room : QuestScene
{
    [SerializeField]
    private ActiveZone m_zoneZoomMicroscope;
    [SerializeField]
    private ActiveZone m_zoneZoomShelf;
    
    [SerializeField]
    private ActiveZone m_portalMgFluids;
    [SerializeField]
    private CompositionSequence m_animationRats1;
    [SerializeField]
    private CompositionSequence m_animationRats2;

    public override void Awake()
    {
        base.Awake();
        m_returnLocationID = "101_laboratory";
        AudioSystem.PlayInternoise("02/internoise");
        CreateLevelLink("portal_back", "101_laboratory", Cursor.Type.MoveDown);

        CreateZoomLink(m_zoneZoomMicroscope, "102_zoom_microscope");
        CreateZoomLink(m_zoneZoomShelf, "102_zoom_shelf");
        CreateMGLink(m_portalMgFluids, "102_mg_fluids", Cursor.Type.Zoom);
        // Both rat animations start stopped here so that only the random timers in Start play
        // them.
        m_animationRats1.Stop();
        m_animationRats2.Stop();
    }

    public override void Start()
    {
        base.Start();
        ValidateLayers();
        RandomAnimationRats(m_animationRats1);
        RandomAnimationRats(m_animationRats2);
    }

    /// <summary>
    /// Waits Randomizer.Int(5, 15), then plays the animation and a sound. When it finishes, the
    /// loop schedules itself again, so each rat repeats on its own random delay.
    /// </summary>
    void RandomAnimationRats(CompositionSequence anim)
    {
        AddTimer(Randomizer.Int(5, 15), delegate (Timer t)
        {
            anim.Play();
            PlaySound("02/mouses", false);
            // This assigns the handler rather than adding one, so repeated loops do not pile up
            // handlers.
            anim.onFinish = delegate (CompositionSequence a)
            {
                RandomAnimationRats(anim);
            };
        });
    }

    public override void OnZoomClose(ZoomScene zoom)
    {
        base.OnZoomClose(zoom);
        // A minigame opened from a zoom can set a completion flag, so the hide checks run again
        // when the zoom closes.
        ValidateLayers();
    }

    private void ValidateLayers()
    {
        if (GameState.Has("102_mg_microcircuit_complete"))
            m_zoneZoomMicroscope.Hide();
        if (GameState.Has("102_mg_fluids_complete"))
            m_portalMgFluids.Hide();
    }
}
