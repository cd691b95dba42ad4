/*
 * Runs the poster view, where a rune is rebuilt in stages. Applying rune parts and a brush, in
 * either order, completes the composite task 107_can_paste, which opens a collect zone. Collecting
 * plays the assembly animation and then offers the finished rune for pickup, which closes the
 * view. The 107_can_collect_rune flag separates the first completion, where the collect zone waits
 * for the brush animation's duration, from later runs, where it appears at once.
 */
using Tasks;
using UnityEngine;

//Плакат.
public class Scene_107_zoom_poster : ZoomScene {
    [SerializeField]
    private ActiveZone m_zoneApplyRunes;
    [SerializeField]
    private ActiveZone m_zoneApplyBrush;
    [SerializeField]
    private ActiveZone m_zoneCollectRune;
    [SerializeField]
    private ActiveZone m_zoneTakeRune1;
    [SerializeField]
    private CompositionSequence m_animationApplyBrush;
    [SerializeField]
    private CompositionSequence m_animationCollectRune;
    [SerializeField]
    private CompositionSequence m_animationRuneParts;
    [SerializeField]
    private CompositionSequence m_animationRune;

    public override void Awake() {
        base.Awake();
        m_zoneCollectRune.Hide();
        m_zoneTakeRune1.Hide();
        m_animationApplyBrush.Stop();
        // The collect zone, the pickup zone and the assembly animations start hidden. The
        // composite handler and the collect callback reveal them in turn.
        m_animationCollectRune.StopAndHide();
        m_animationRuneParts.StopAndHide();
        // Before the tools are applied, clicks on their zones show these tips instead.
        ShowTipOnClick(m_zoneApplyRunes, new[] { "107_broken_rune" });
        ShowTipOnClick(m_zoneApplyBrush, new[] { "107_bank_glue_without_brush", "107_bank_glue_without_brush1" });
    }

    public override void Start() {
        base.Start();
        // The onComplete handler below is attached to the task that MakeCompositeTask returns for
        // the two apply tasks.
        MakeCompositeTask("107_can_paste",
                          AddApplyToolTask("105_rune_parts", m_zoneApplyRunes, task => {
                                                                                   // This callback has no complete check, so the rune
                                                                                   // parts animation plays on both paths.
                                                                                   m_zoneApplyRunes.Hide();
                                                                                   m_animationRuneParts.ShowAndPlay();
                                                                               }, false),
                          AddApplyToolTask("110_brush", m_zoneApplyBrush, task => {
                                                                              m_zoneApplyBrush.Hide();
                                                                              if (!task.complete) {
                                                                                  GameState.Set("107_brush_applied", true);
                                                                                  PlaySound("107/smear");
                                                                                  m_animationApplyBrush.Play();
                                                                              }
                                                                              else {
                                                                                  // On the completed path the smear is not replayed;
                                                                                  // the sequence is only rewound.
                                                                                  m_animationApplyBrush.Rewind();
                                                                                  m_animationApplyBrush.Rewind(true);
                                                                              }
                                                                          }, false)).onComplete += a => {
                                                                                                    // The first time, the collect zone appears after a
                                                                                                    // timer equal to the brush animation length, counted
                                                                                                    // from when this handler runs. For example, with a 2
                                                                                                    // s smear it appears 2 s later. Once the flag is
                                                                                                    // stored, later runs show the zone immediately.
                                                                                                    if (
                                                                                                        !GameState.Has
                                                                                                            ("107_can_collect_rune"))
                                                                                                    {
                                                                                                        GameState.Set(
                                                                                                            "107_can_collect_rune",
                                                                                                            true);
                                                                                                        AddTimer(
                                                                                                            m_animationApplyBrush
                                                                                                                .duration,
                                                                                                            t => m_zoneCollectRune
                                                                                                                .Show());
                                                                                                    }
                                                                                                    else
                                                                                                        m_zoneCollectRune
                                                                                                            .Show();
                                                                                                };
        AddTriggerTask(m_zoneCollectRune,
                       task =>
                       {
                           m_zoneCollectRune.Hide();
                           // Earlier layers are cleared so that only the collect animation is
                           // visible during assembly.
                           m_animationRuneParts.StopAndHide();
                           m_animationApplyBrush.Hide();
                           m_animationCollectRune.Show();
                           if (!task.complete)
                           {
                               PlaySound("107/rune");
                               m_animationCollectRune.Play();
                               // The pickup zone opens only when the assembly finishes. On the
                               // completed path it is shown right after rewinding.
                               m_animationCollectRune.onFinish = a =>
                                                                 {
                                                                     m_zoneTakeRune1.Show();
                                                                 };
                           }
                           else
                           {
                               m_animationCollectRune.Rewind(true);
                               m_zoneTakeRune1.Show();
                           }}, Cursor.Type.HandAnimated);
        // The pickup target is the rune animation's object. A fresh pickup closes the view after
        // 1.5 s, and a completed one closes it at once.
        AddFindToolTask("107_rune_1", m_animationRune.gameObject, m_zoneTakeRune1,
                        task => {
                            if (!task.complete) {
                                DisableAt(1.5f);
                            }
                            else {
                                Disable();
                            }});
    }
}
