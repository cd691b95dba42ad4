/*
 * Runs a zoomed crystal view where the player picks up two items, breaks the crystal with one tool
 * and inserts a second tool to get a sign item. The rock breaker zone is the gate: its callback
 * reveals the medal parts zone, either after the break animation finishes or at once when that
 * task is already complete. Each of the three pickups records a GameState flag. DisableIfNeeded
 * closes the view only when all three flags exist, so the pickups can happen in any order.
 */
using Tasks;
using UnityEngine;

//Кристалл.
public class Scene_106_zoom_crystal : ZoomScene {
    [SerializeField]
    private ActiveZone m_zoneApplyMedalParts;
    [SerializeField]
    private ActiveZone m_zoneApplyRockBreaker;
    [SerializeField]
    private ActiveZone m_zoneTakeBenny2;
    [SerializeField]
    private ActiveZone m_zoneTakeSun;
    [SerializeField]
    private Sprite m_layerSign;
    [SerializeField]
    private Sprite m_layerBenny2;
    [SerializeField]
    private Sprite m_layerSun;
    [SerializeField]
    private CompositionSequence m_animationApplyRockBreaker;
    [SerializeField]
    private CompositionSequence m_animationApplyMedalParts;

    public override void Awake() {
        base.Awake();
        // The medal parts zone starts hidden and is reachable only through the rock breaker
        // callback below.
        m_zoneApplyMedalParts.Hide();
        m_animationApplyRockBreaker.Stop();
        m_animationApplyMedalParts.Stop();
        // Until the tool is applied, clicking the zone shows one of these tip keys instead.
        ShowTipOnClick(m_zoneApplyRockBreaker, new[] {
            "106_unless_break_crystal1",
            "106_unless_break_crystal2",
            "106_unless_break_crystal3"
        });
        ShowTipOnClick(m_zoneApplyMedalParts, new[] { "106_medal_part" });
    }

    public override void Start() {
        base.Start();
        // The callback sets its flag only on a fresh pickup, then checks whether this was the last
        // of the three flags needed to close the view.
        AddFindToolTask("106_benny_silent", m_layerBenny2.gameObject, m_zoneTakeBenny2,
                        task => {
                            if (!task.complete) {
                                GameState.Set("106_take_benny_silent", true);
                                DisableIfNeeded();
                            }});
        AddFindToolTask("106_sun", m_layerSun.gameObject, m_zoneTakeSun,
                        task => {
                            if (!task.complete) {
                                GameState.Set("106_take_sun", true);
                                DisableIfNeeded();
                            }});
        AddApplyToolTask(
            "112_rock_breaker", m_zoneApplyRockBreaker, task => {
                                                            m_zoneApplyRockBreaker.Hide();
                                                            if (!task.complete) {
                                                                PlaySound("106/rock_breaker");
                                                                m_animationApplyRockBreaker.Play();
                                                                // The medal parts zone opens only when the break
                                                                // animation ends, so it cannot be clicked while the
                                                                // crystal is still breaking.
                                                                m_animationApplyRockBreaker.onFinish =
                                                                    finish => { m_zoneApplyMedalParts.Show(); };
                                                            }
                                                            else {
                                                                // For an already completed task the break is not
                                                                // replayed: the sequence is rewound and the next
                                                                // zone is shown at once.
                                                                m_animationApplyRockBreaker.Rewind();
                                                                m_animationApplyRockBreaker.Rewind(true);
                                                                m_zoneApplyMedalParts.Show();
                                                            }
                                                        },
                        false);
        AddApplyToolTask("104_medal_parts", m_zoneApplyMedalParts,
                         task => {
                             m_zoneApplyMedalParts.Hide();
                             if (!task.complete) {
                                 ShowTip("106_applied_medal_part");
                                 // The flag is set before DisableIfNeeded runs below, so this
                                 // pickup already counts toward the three-flag check.
                                 GameState.Set("106_take_sign", true);
                                 PlaySound("106/medal_parts");
                                 m_animationApplyMedalParts.Play();
                                 m_animationApplyMedalParts.onFinish =
                                     finish => {
                                         // Adding the sign to Tools and reloading the panel happen
                                         // in the fly callback, so the item appears in the
                                         // inventory only after the flight ends.
                                         ToolFoundScreen.FlyToPanel(m_layerSign,
                                                                    a => {
                                                                        Tools.Add("106_sign");
                                                                        InventoryPanel.Reload();
                                                                        AchievementsScreen.FindNewAchievementPart(13);
                                                                    });
                                     };
                                 // The delay is the animation length plus 1.5 s. For example, a 2
                                 // s animation closes the view at 3.5 s, but only if both other
                                 // flags are already set.
                                 DisableIfNeeded(m_animationApplyMedalParts.duration + 1.5f);
                             }
                             else {
                                 m_animationApplyMedalParts.Rewind();
                                 m_animationApplyMedalParts.Rewind(true);
                             }
                         }, false);
    }

    /// <summary>
    /// A default of 1.5 s is used by the two pickup callbacks. The medal callback passes a longer
    /// delay so the view does not close mid-animation.
    /// </summary>
    void DisableIfNeeded(float time = 1.5f) {
        if (GameState.Has("106_take_benny_silent") && GameState.Has("106_take_sun") && GameState.Has("106_take_sign")) {
            DisableAt(time);
        }
    }
}
