/*
 * Drives a close-up where three tools (the big button, the fin and the teeth) are applied to zones
 * on a shark. Each apply task hides its zone and shows the matching layer, and a composite task
 * waits for all three. When the composite completes, the separate parts give way to the finished
 * shark, and the dreamcatcher layer and its take zone appear. Taking the dreamcatcher through a
 * trigger task sets its flags and flies the layer to the panel. If that trigger is already
 * complete, the layer is destroyed and the view disables at once.
 */
using UnityEngine;
using System;

public class Scene_21_zoom_shark : ZoomScene
{
    [SerializeField]
    private ActiveZone m_zoneApplyEye;
    [SerializeField]
    private ActiveZone m_zoneApplyFin;
    [SerializeField]
    private ActiveZone m_zoneApplyTeeth;
    [SerializeField]
    private ActiveZone m_zoneTakeDreamcatcher;
    [SerializeField]
    private Sprite m_layerDreamcatcher;
    [SerializeField]
    private Sprite m_layerDreamcatcherPart;
    [SerializeField]
    private Sprite m_layerEye;
    [SerializeField]
    private Sprite m_layerFin;
    [SerializeField]
    private Sprite m_layerShark;
    [SerializeField]
    private Sprite m_layerSharkDone;
    [SerializeField]
    private Sprite m_layerTeeth;

    public override void Awake()
    {
        base.Awake();

        ShowTipOnClick(m_zoneApplyTeeth, "21_click_teeth_1", "21_click_teeth_2", "21_click_teeth_3");
        ShowTipOnClick(m_zoneApplyEye, "21_eye");
        ShowTipOnClick(m_zoneApplyFin, "21_click_fin");
        // The take zone and every layer that depends on progress start hidden. The base shark and
        // the dreamcatcher part layer stay visible until the composite task completes.
        m_zoneTakeDreamcatcher.Hide();
        m_layerDreamcatcher.Hide();
        m_layerEye.Hide();
        m_layerFin.Hide();
        m_layerTeeth.Hide();
        m_layerSharkDone.Hide();
    }

    public override void Start()
    {
        base.Start();

        // The "21_big_button" tool fills the eye slot. Sound and state flags run only when
        // task.complete is false, while the hide/show lines run in both cases, so the visuals
        // match either way.
        MakeCompositeTask("21_shark_done", new Task[] {AddApplyToolTask("21_big_button", m_zoneApplyEye, delegate(Task task) {
            m_zoneApplyEye.Hide();
            m_layerEye.Show();
            if (!task.complete) {
                PlaySound("21/insert_eye", false);
                GameState.Set("21_insert_eye", true);
            }
        }, false), AddApplyToolTask("21_fin", m_zoneApplyFin, delegate(Task task) {
            m_zoneApplyFin.Hide();
            m_layerFin.Show();
            if (!task.complete) {
                PlaySound("21/insert_fin", false);
                GameState.Set("21_insert_fin", true);
            }
        }, false), AddApplyToolTask("21_teeth", m_zoneApplyTeeth, delegate(Task task) {
            m_zoneApplyTeeth.Hide();
            m_layerTeeth.Show();
            if (!task.complete) {
                PlaySound("21/insert_teeth", false);
                GameState.Set("21_insert_teeth", true);
            }
        }, false)}).onComplete += delegate(Task a) {
            // Runs when "21_shark_done" completes. It hides the individual parts, the plain shark
            // and the dreamcatcher part in favour of the finished shark, then exposes the
            // dreamcatcher for taking.
            PlaySound("21/shark_open_mouth", false);
            GameState.Set("21_shark_open", true);
            m_layerEye.Hide();
            m_layerFin.Hide();
            m_layerTeeth.Hide();
            m_layerShark.Hide();
            m_layerDreamcatcherPart.Hide();
            m_layerSharkDone.Show();
            m_layerDreamcatcher.Show();
            m_zoneTakeDreamcatcher.Show();
        };
        AddTriggerTask(m_zoneTakeDreamcatcher, delegate(Task task) {
            m_zoneTakeDreamcatcher.Hide();
            if (!task.complete) {
                GameState.Set("21_finished", true);
                GameState.Set("dreamcatcher_part4", 1.0f);
                PlaySound("common/dreamcatcher_fly", false);
                // The 1.5 second flight matches DisableAt(1.5f) below, so the view closes as the
                // flight ends. The panel's dreamcatcher is activated from the fly callback.
                ToolFoundScreen.FlyToPanel(m_layerDreamcatcher, 1.5f, new Vector3(985, 135, -5750), delegate(ToolFoundScreen tfs) {
                    IngamePanel.instance.ActivateDreamCatcher();
                });
                DisableAt(1.5f);
            } else {
                // For an already-complete trigger, the layer is destroyed and the field nulled,
                // then the view disables immediately with no delay.
                UnityEngine.Object.Destroy(m_layerDreamcatcher.gameObject);
                m_layerDreamcatcher = null;
                Disable();
            }
        }, Cursor.Type.HandAnimated);
    }
}
