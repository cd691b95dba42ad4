/*
 * Runs the hourglass location of level 104. It links to three rune zooms and a sand zoom, plays
 * the professor dialog movies, and turns GameState flags set inside those zooms into visible
 * sprite layers here. Awake hides every layer and zone that depends on progress. Start registers
 * the tasks and calls ValidateLayers, which shows them again from the flags. OnZoomClose calls
 * ValidateLayers too, so changes made in a zoom appear as soon as it closes. Before
 * "103_professor_released" the bulb and the first dialog are active; after it, the broken bulb and
 * a one-off second dialog take over.
 */
using System;
using UnityEngine;

public class Scene_104_sandglass : QuestScene
{
    [SerializeField]
    private ActiveZone m_zoneZoomRune1;

    [SerializeField]
    private ActiveZone m_zoneZoomRune2;

    [SerializeField]
    private ActiveZone m_zoneZoomRune3;

    [SerializeField]
    private ActiveZone m_zoneTakeStep;

    [SerializeField]
    private ActiveZone m_zoneTakeMagnet;

    [SerializeField]
    private ActiveZone m_zoneZoomSand;

    [SerializeField]
    private ActiveZone m_zoneProfessorDialog;

    [SerializeField]
    private ActiveZone m_zoneProfessorDialogFirst;

    [SerializeField]
    private ActiveZone m_zoneProfessorDialogSecond;

    [SerializeField]
    private Sprite m_layerStep;

    [SerializeField]
    private Sprite m_layerMagnet;

    [SerializeField]
    private Sprite m_layerRuneSlingshot;

    [SerializeField]
    private Sprite m_layerRuneTape;

    [SerializeField]
    private Sprite m_layerRuneKnife;

    [SerializeField]
    private Sprite m_layerSlingshot;

    [SerializeField]
    private Sprite m_layerTape;

    [SerializeField]
    private Sprite m_layerKnife;

    [SerializeField]
    private Sprite m_layerDiaryPage;

    [SerializeField]
    private CompositionSequence m_animationBulb;

    [SerializeField]
    private CompositionSequence m_animationBulbBroken;

    [SerializeField]
    private CompositionSequence m_animationProfessorSecond;

    public override void Awake()
    {
        base.Awake();
        m_returnLocationID = "103_dreamworld";
        // Ties this scene's mini quest hint to the second professor dialog zone and the
        // "104_professor_saved" key.
        GlobalHint.RegisterMiniQuestInfo(name, m_zoneProfessorDialogSecond.name, "104_professor_saved", true);
        // The ambient loop depends on the release flag from level 103: clock_prof before the
        // release, broken_clock after it.
        if (!GameState.Has("103_professor_released"))
        {
            AudioSystem.PlayInternoise("104/clock_prof");
        }
        else
        {
            AudioSystem.PlayInternoise("104/broken_clock");
        }
        CreateLevelLink("portal_back", "103_dreamworld", Cursor.Type.MoveDown);
        CreateZoomLink(m_zoneZoomRune1, "104_zoom_rune_1");
        CreateZoomLink(m_zoneZoomRune2, "104_zoom_rune_2");
        CreateZoomLink(m_zoneZoomRune3, "104_zoom_rune_3");
        CreateZoomLink(m_zoneZoomSand, "104_zoom_sand");
        // Rune and tool layers start hidden, and ValidateLayers shows them again only when their
        // rune-set flags are present.
        m_layerRuneSlingshot.Hide();
        m_layerRuneTape.Hide();
        m_layerRuneKnife.Hide();
        m_layerSlingshot.Hide();
        m_layerTape.Hide();
        m_layerKnife.Hide();
        m_zoneZoomSand.Hide();
        m_zoneProfessorDialogFirst.Hide();
        m_zoneProfessorDialogSecond.Hide();
        // The first dialog zone uses a plain click handler instead of a task, so it can be clicked
        // any number of times; OnProfessorClick shows it again when its movie ends.
        m_zoneProfessorDialogFirst.cursor = Cursor.Type.Zoom;
        m_zoneProfessorDialogFirst.onMouseClick = OnProfessorClick;
        m_animationBulbBroken.StopAndHide();
        m_animationProfessorSecond.StopAndHide();
    }

    public override void Start()
    {
        base.Start();
        // First talk. While the task is not complete, the full sequence runs: zoom out, fade, then
        // after the same 0.3 s the voice and the movie. The repeatable first dialog zone appears
        // only after the movie ends. Once the task is complete, the zone is shown at once.
        AddTriggerTask(m_zoneProfessorDialog, delegate(Task task)
        {
            m_zoneProfessorDialog.Hide();
            if (!task.complete)
            {
                ZoomOut(0.3f);
                m_movieFade.ShowAndFadeIn();
                AddTimer(0.3f, delegate
                {
                    PlayVoice("104/104_professor_1_voice");
                    Movie movie = PlayMovie("104_professor_1", 8.12f);
                    movie.onFinish = delegate
                    {
                        StopVoice("104/104_professor_1_voice");
                        m_movieFade.FadeOutAndHide();
                        ShowTip("104_after_professor_1");
                        m_zoneProfessorDialogFirst.Show();
                    };
                    movie.LoadSubtitles("104_professor_1.srt");
                });
            }
            else
            {
                m_zoneProfessorDialogFirst.Show();
            }
        }, Cursor.Type.Zoom);
        ValidateLayers();
        // One-off second talk after the release. Setting "104_professor_dialog_second" stops
        // ValidateLayers from showing this zone and the professor animation again. The sand zoom
        // opens only after the movie, or on the complete branch unless "104_zoom_sand_disabled" is
        // set.
        AddTriggerTask(m_zoneProfessorDialogSecond, delegate(Task task)
        {
            m_zoneProfessorDialogSecond.Hide();
            if (!task.complete)
            {
                GameState.Set("104_professor_dialog_second", true);
                GameState.Set("104_professor_saved", false);
                ZoomOut(0.3f);
                m_movieFade.ShowAndFadeIn();
                AddTimer(0.3f, delegate
                {
                    PlaySound("104/104_professor_out_bulb_sound", false);
                    PlayVoice("104/104_professor_out_bulb_voice");
                    Movie movie = PlayMovie("104_professor_out_bulb", 50f);
                    movie.onFinish = delegate
                    {
                        StopSound("104/104_professor_out_bulb_sound");
                        StopVoice("104/104_professor_out_bulb_voice");
                        m_movieFade.FadeOutAndHide();
                        m_animationProfessorSecond.StopAndHide();
                        m_zoneZoomSand.Show();
                        ShowTip("104_professor_disappeared");
                    };
                    movie.LoadSubtitles("104_professor_out_bulb.srt");
                });
            }
            else
            {
                m_animationProfessorSecond.StopAndHide();
                if (!GameState.Has("104_zoom_sand_disabled"))
                {
                    m_zoneZoomSand.Show();
                }
            }
        }, Cursor.Type.Zoom);
        // Step and magnet pickups need no scene-specific follow-up, so their callbacks are empty.
        AddFindToolTask("103_steps#3", m_layerStep.gameObject, m_zoneTakeStep, delegate(Task task)
        {
        });
        AddFindToolTask("104_magnet", m_layerMagnet.gameObject, m_zoneTakeMagnet, delegate(Task task)
        {
        });
    }

    public override void OnZoomClose(ZoomScene zoom)
    {
        base.OnZoomClose(zoom);
        // Zoom scenes set flags such as "104_run1_set" or "104_tape_took", and checking them again
        // here shows the results as soon as the zoom closes.
        ValidateLayers();
    }

    /// <summary>
    /// Maps GameState flags to visibility. The order inside each pair matters: the rune-set check
    /// shows the tool before the took check hides it. With both "104_run1_set" and "104_tape_took"
    /// set, the rune stays visible and the tape stays hidden. Swapping the two checks would show a
    /// tape that was already taken.
    /// </summary>
    private void ValidateLayers()
    {
        if (GameState.Has("104_run1_set"))
        {
            m_layerRuneTape.Show();
            m_layerTape.Show();
        }
        if (GameState.Has("104_tape_took"))
        {
            m_layerTape.Hide();
        }
        if (GameState.Has("104_zoom_take_diary_page"))
        {
            m_layerDiaryPage.Hide();
        }
        if (GameState.Has("104_run2_set"))
        {
            m_layerRuneKnife.Show();
            m_layerKnife.Show();
        }
        if (GameState.Has("104_knife_took"))
        {
            m_layerKnife.Hide();
        }
        if (GameState.Has("104_run3_set"))
        {
            m_layerRuneSlingshot.Show();
            m_layerSlingshot.Show();
        }
        if (GameState.Has("104_slingshot_took"))
        {
            m_layerSlingshot.Hide();
        }
        // After the release the bulb switches to the broken animation, and the second professor
        // and its zone show only until the second dialog flag is set.
        if (GameState.Has("103_professor_released"))
        {
            m_zoneProfessorDialog.Hide();
            m_zoneProfessorDialogFirst.Hide();
            m_animationBulb.StopAndHide();
            m_animationBulbBroken.ShowAndPlay();
            if (!GameState.Has("104_professor_dialog_second"))
            {
                m_animationProfessorSecond.ShowAndPlay();
                m_zoneProfessorDialogSecond.Show();
            }
        }
    }

    /// <summary>
    /// Repeatable second line from the professor, using the same zoom-out, fade and 0.3 s delay as
    /// the first talk. The zone stays hidden while the movie plays, so it cannot be clicked again
    /// until onFinish shows it.
    /// </summary>
    private void OnProfessorClick(MouseResponder m)
    {
        m_zoneProfessorDialogFirst.Hide();
        ZoomOut(0.3f);
        m_movieFade.ShowAndFadeIn();
        AddTimer(0.3f, delegate
        {
            PlayVoice("104/104_professor_2_voice");
            Movie movie = PlayMovie("104_professor_2", 5.91f);
            movie.onFinish = delegate
            {
                StopVoice("104/104_professor_2_voice");
                m_movieFade.FadeOutAndHide();
                // Appends a number from Randomizer.Int(1, 2) to the tip key, for example
                // "104_after_professor_1".
                ShowTip("104_after_professor_" + Randomizer.Int(1, 2));
                m_zoneProfessorDialogFirst.Show();
            };
            movie.LoadSubtitles("104_professor_2.srt");
        });
    }
}
