/*
 * Runs a zoomed hollow scene where the player clicks termites that appear after random delays,
 * then applies a bottle and opens it to finish. Awake hides every zone and stops every animation.
 * Start then restores what GameState flags say, sets click tips, starts the termite loops and
 * registers the bottle tasks. Each termite click adds a piece to the "23_termites" tool. When the
 * count reaches the tool's piece total, the "23_get_termites_tool" flag is set and no termite is
 * shown again.
 */
using System;
using UnityEngine;
using UnityEngine.Serialization;

public class Scene_23_zoom_hollow : ZoomScene
{
    // @ Zones

    [SerializeField] private ActiveZone   m_zoneApplyBottleOfGlows;
    [SerializeField] private ActiveZone   m_zoneOpenBottle        ;

    [SerializeField] private ActiveZone[] m_zoneTakeTermite       ;

    // @ Effects

    [SerializeField] private CompositionSequence   m_animationBottleIdle    ;
    [SerializeField] private CompositionSequence   m_animationBottleOpening ;
    [SerializeField] private CompositionSequence   m_animationGlow          ;

    [SerializeField] private CompositionSequence[] m_animationTermite       ;

    // @ Layers

    [SerializeField] private Sprite[] m_layerTermite;

    //==================================================================================================================

    public override void Awake()
    {
        base.Awake();

        #region Глобальная подсказка для запуска МГ, если нет инструмента

        // The hint's flag "23_if_no_termites_tool" is cleared by CheckTermitesTool once every
        // termite piece is found.
        GlobalHint.RegisterMiniQuestInfo(name, m_zoneApplyBottleOfGlows.name, "23_if_no_termites_tool", true);

        #endregion

        m_zoneOpenBottle       .Hide();
        m_animationGlow        .Stop();

        m_animationBottleIdle   .StopAndHide();
        m_animationBottleOpening.StopAndHide();

        // Index loops here and below expect the zone and animation arrays to hold at least four
        // entries each.
        for(int i = 0; i < 4; i++)
        {
            m_zoneTakeTermite  [i].Hide();
            m_animationTermite [i].StopAndHide();
        }
    }

    //==================================================================================================================

    public override void Start()
    {
        base.Start();

        if (!GameState.Has("23_zoom_hollow_first_in"))
        {
            GameState.Set("23_zoom_hollow_first_in", true);

            ShowTip("23_zoom_hollow_first_in");
        }

        // The tip depends on two flags. With no tool, the tip is "23_termites_yet". With the tool
        // but no "23_take_off_web", three no-termites tips are set. With both flags, the tip is
        // "23_hollow".
        if (!GameState.Has("23_get_termites_tool"))
        {
            ShowTipOnClick(m_zoneApplyBottleOfGlows, "23_termites_yet");
        }
        else
        {
            m_animationGlow.Rewind(true);

            if (!GameState.Has("23_take_off_web"))
            {
                ShowTipOnClick(m_zoneApplyBottleOfGlows, "23_no_termites_1", "23_no_termites_2", "23_no_termites_3");
            }
            else
            {
                ShowTipOnClick(m_zoneApplyBottleOfGlows, "23_hollow");
            }
        }

        TermitesLogic();

        AddApplyToolTask("23_bottle_of_glows", m_zoneApplyBottleOfGlows, task => 
        {
            m_zoneApplyBottleOfGlows.Hide();
            m_zoneOpenBottle        .Show();

            m_animationBottleIdle   .ShowAndPlay();

        }, false);


        AddTriggerTask(m_zoneOpenBottle, task =>
        { 
            m_zoneOpenBottle.Hide();

            // On an incomplete task, the hollow is marked done and Disable waits for the opening
            // animation to end. On a completed task, the scene disables at once.
            if (!task.complete)
            {
                GameState.Set("23_hollow_done", true);

                PlaySound("23/zoom_hollow_glow");

                m_animationBottleIdle   .StopAndHide();
                m_animationBottleOpening.ShowAndPlay();

                m_animationBottleOpening.onFinish = a => Disable();
            }
            else
            {
                Disable();
            }

        }, Cursor.Type.HandAnimated);
    }

    //==================================================================================================================

    private void TermitesLogic()
    {
        // Clicks are wired and loops started only while the tool is incomplete. Slots flagged
        // "hide_termite_i" on earlier clicks get no loop.
        if (!GameState.Has("23_get_termites_tool"))
        {
            foreach (ActiveZone zone in m_zoneTakeTermite)
            {
                zone.cursor       = Cursor.Type.HandAnimated;
                zone.onMouseClick = OnZoneTermiteClick;
            }

            for (int i = 0; i < 4; i++)
            {
                if (!GameState.Has("hide_termite_" + i))
                {
                    PlayRandomAnimationTermites(m_animationTermite[i], m_zoneTakeTermite[i]);                
                }
            }
        }
        else
        {
            for (int i = 0; i < 4; i++)
            {
                m_zoneTakeTermite[i].Hide();
                m_animationTermite[i].StopAndHide();
            }
        }
    }

    private void OnZoneTermiteClick(MouseResponder m)
    {
        // The clicked zone needs an IndexedZone component whose Index selects the matching sprite
        // and animation.
        int index = m.GetComponent<IndexedZone>().Index;

        Tool termites = null;

        // The first click creates the tool. Later clicks reuse the same instance.
        if (!Tools.HaveAlive("23_termites"))
        {
            termites = Tools.Add("23_termites");
        }
        else
        {
            termites = Tools.Get("23_termites");
        }

        // Counting and checking happen before the respawn below. On the completing click, the flag
        // is therefore already set, and the queued timer shows nothing.
        termites.piecesFound++;
        CheckTermitesTool(termites);

        Sprite b = m_layerTermite[index].Clone();

        ToolFoundScreen.FlyToPanel(b, "23_termites", tfs => InventoryPanel.Reload(true));


        m_animationTermite[index].StopAndHide();
        
        ((ActiveZone)m).Hide();

        // Below seven pieces the slot loops again. From the seventh click on, each clicked slot is
        // marked so later visits skip it. For example, piecesFound 6 restarts the slot, and 7
        // marks it.
        if(termites.piecesFound < 7)
        {
            PlayRandomAnimationTermites(m_animationTermite[index], (ActiveZone)m);
        }
        else
        {
            GameState.Set("hide_termite_" + index, true);
        }
    }

    private void CheckTermitesTool(Tool termites)
    {
        // Equality means only the click that reaches the exact total completes the tool.
        if(termites.piecesFound == termites.pieces)
        {
            GameState.Set("23_get_termites_tool", true);

            if ((bool)GameState.Get("23_if_no_termites_tool", false))
            {
                GameState.Set("23_if_no_termites_tool", false);
            }

            PlaySound("23/hollow_glow");
            m_animationGlow.Play();

            ShowTip("23_get_all_termites");

            ShowTipOnClick(m_zoneApplyBottleOfGlows, "23_no_termites_1", "23_no_termites_2", "23_no_termites_3");
        }
    }

    private void PlayRandomAnimationTermites(CompositionSequence animTermite, ActiveZone zoneTake)
    {
        // The delay is a whole number of seconds. The flag is read again when it fires, so a
        // completion during the wait leaves the zone hidden.
        AddTimer((float)Randomizer.Int(0, 3), t => 
        {
            if (!GameState.Has("23_get_termites_tool"))
            {
                zoneTake.Show();

                PlaySound("23/zoom_hollow");
                animTermite.ShowAndPlay();

                // The handler is set again on each cycle. The loop re-arms itself after each play
                // until the tool flag appears.
                animTermite.onFinish = a =>
                {
                    animTermite.Hide();
                    zoneTake.Hide();

                    if (!GameState.Has("23_get_termites_tool"))
                    {
                        PlayRandomAnimationTermites(animTermite, zoneTake);
                    }
                };
            }
        });
    }
}
