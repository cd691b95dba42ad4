/*
 * Runs the cradle view reached from the roof, where lifting the cradle exposes three pickups. The
 * lift is triggered by the 107_cradle_lifted flag set in the wires zoom. ValidateLayers runs in
 * Start and after each zoom closes; it detects the flag and plays the lift once, using
 * 107_cradle_lifting as a guard so later runs go straight to the lifted idle state. The find tasks
 * only record flags, which the lifted branch uses to keep the zones of items already taken hidden.
 */
using System;
using Tasks;
using UnityEngine;

//Платформа.
public class Scene_107_zoom_cradle : QuestScene {
    [SerializeField]
    private ActiveZone m_zoneZoomWires;
    [SerializeField]
    private ActiveZone m_zoneTakeWater;
    [SerializeField]
    private ActiveZone m_zoneTakeWeedSpray;
    [SerializeField]
    private ActiveZone m_zoneTakeBenny3;
    [SerializeField]
    private Sprite m_layerWeedSpray;
    [SerializeField]
    private Sprite m_layerWater;
    [SerializeField]
    private Sprite m_layerBenny3;
    [SerializeField] 
    private Sprite m_layerHandle;
    [SerializeField]
    private Sprite m_layerWire;
    [SerializeField]
    private Sprite m_layerWireWithTape;
    [SerializeField]
    private CompositionSequence m_animationCradleLift;
    [SerializeField]
    private CompositionSequence m_animationIdleFirst;
    [SerializeField]
    private CompositionSequence m_animationIdleSecond;

    public override void Awake() {
        base.Awake();
        m_returnLocationID = "107_roof";
        AudioSystem.PlayInternoise("107/idle");
        CreateLevelLink("portal_back", "107_roof", Cursor.Type.MoveDown);
        CreateZoomLink(m_zoneZoomWires, "107_zoom_wires");
        // The lift and lifted-idle animations, the taped wire and all three pickup zones start
        // hidden. Only ValidateLayers reveals them, once the cradle is lifted.
        m_animationCradleLift.StopAndHide();
        m_animationIdleSecond.StopAndHide();
        m_layerWireWithTape.Hide();
        m_zoneTakeWater.Hide();
        m_zoneTakeWeedSpray.Hide();
        m_zoneTakeBenny3.Hide();
    }

    public override void Start() {
        base.Start();
        ValidateLayers();
        AddFindToolTask("107_benny_deaf", m_layerBenny3.gameObject, m_zoneTakeBenny3,
                        task => {
                            if (!task.complete) {
                                GameState.Set("107_take_benny_deaf", true);
                            }});
        AddFindToolTask("107_weed_spray", m_layerWeedSpray.gameObject, m_zoneTakeWeedSpray,
                        task => {
                            if (!task.complete) {
                                GameState.Set("107_take_weed_spray", true);
                            }});
        AddFindToolTask("107_water", m_layerWater.gameObject, m_zoneTakeWater,
                        task => {
                            if (!task.complete) {
                                GameState.Set("107_take_water", true);
                            }});
    }

    public override void OnZoomClose(ZoomScene zoom) {
        base.OnZoomClose(zoom);
        ValidateLayers();
    }

    void ValidateLayers() {
        if (GameState.Has("107_take_handle")) {
            m_layerHandle.Hide();
        }
        // The lifted branch first swaps the first idle and bare wire for the taped wire, on every
        // run.
        if (GameState.Has("107_cradle_lifted")) {
            m_animationIdleFirst.StopAndHide();
            m_layerWire.Hide();
            m_layerWireWithTape.Show();
            // The 107_cradle_lifting flag is set before the animation plays, so a second
            // ValidateLayers call, for example after another zoom closes, takes the else branch
            // instead of replaying the lift.
            if (!GameState.Has("107_cradle_lifting")) {
                GameState.Set("107_cradle_lifting", true);
                PlaySound("107/cradle_lifting");
                m_animationCradleLift.ShowAndPlay();
                // The pickup zones and the tip appear only after the lift animation ends.
                m_animationCradleLift.onFinish = finish =>
                                                 {
                                                     m_animationCradleLift.Hide();
                                                     m_animationIdleSecond.ShowAndPlay();
                                                     m_zoneTakeWater.Show();
                                                     m_zoneTakeWeedSpray.Show();
                                                     m_zoneTakeBenny3.Show();
                                                     ShowTip("107_cradle_lifted");
                                                 };
            }
            else {
                // On later runs, only zones for items not yet taken are shown. For example, with
                // 107_take_water set, only the spray and Benny zones appear.
                m_animationIdleSecond.ShowAndPlay();
                if (!GameState.Has("107_take_water")) m_zoneTakeWater.Show();
                if (!GameState.Has("107_take_weed_spray")) m_zoneTakeWeedSpray.Show();
                if (!GameState.Has("107_take_benny_deaf")) m_zoneTakeBenny3.Show();
            }
        }
    }
}
