/*
 * A grill zoom run as a strict chain of tasks: take the scoop, open the cover, pour gasoline,
 * light it with the lighter, melt the mug of snow, then use the scarf to take the boiled water.
 * Each callback hides its own zone and shows the next, and on a fresh run sets a GameState flag.
 * Scene_14_boat_station reads those flags to redraw the grill and to decide which tools close this
 * zoom. Taking the boil gives the "14_boil" tool, which the lock zoom needs. OnWrongTool adds
 * specific tips for two likely mistakes.
 */
using UnityEngine;

public class Scene_14_zoom_grill : ZoomScene {
    #region layers
    [SerializeField] Sprite m_layerScoop;
    [SerializeField] Sprite m_layerGrate;
    [SerializeField] Sprite m_layerGrateFire;
    [SerializeField] Sprite m_layerCarbons;
    [SerializeField] Sprite m_layerCarbonsFire;
    [SerializeField] Sprite m_layerBoil;
    #endregion layers

    #region zones
    [SerializeField] ActiveZone m_zoneTakeScoop;
    [SerializeField] ActiveZone m_zoneOpenCover;
    [SerializeField] ActiveZone m_zoneApplyLighter;
    [SerializeField] ActiveZone m_zoneApplyGasoline;
    [SerializeField] ActiveZone m_zoneApplyMugOfSnow;
    [SerializeField] ActiveZone m_zoneTakeBoil;
    #endregion zones

    #region animations
    [SerializeField] CompositionSequence m_animationFire;
    [SerializeField] CompositionSequence m_animationApplyGasoline;
    [SerializeField] CompositionSequence m_animationApplyLighter;
    [SerializeField] CompositionSequence m_animationApplyMugOfSnow;
    [SerializeField] CompositionSequence m_animationBoilIdle;
    [SerializeField] CompositionSequence m_animationTakeBoil;
    [SerializeField] CompositionSequence m_animationCoverUp;
    #endregion animations

    [SerializeField] ActiveZone m_zoneEyeHide;
    [SerializeField] ActiveZone m_zoneEyeIdle;
    [SerializeField] CompositionSequence m_eyeCome;
    [SerializeField] CompositionSequence m_eyeHide;
    [SerializeField] CompositionSequence m_eyeIdle;

    #region system
    public override void Awake() {
        base.Awake();
        // Each tip key hints at the next step. For example, clicking the lighter zone before using
        // it shows the gasoline tip.
        ShowTipOnClick(m_zoneApplyGasoline, new string[] { "14_zoom_grill" });
        ShowTipOnClick(m_zoneApplyLighter, new string[] { "14_zoom_grill_apply_gasoline" });
        ShowTipOnClick(m_zoneApplyMugOfSnow, new string[] { "14_zoom_grill_burning_flames" });
        ShowTipOnClick(m_zoneTakeBoil, new string[] { "14_take_boil" });

        m_layerGrateFire.Hide();
        m_layerCarbonsFire.Hide();
        m_layerBoil.Hide();

        #region hide
        m_zoneOpenCover.Hide();
        m_zoneApplyLighter.Hide();
        m_zoneApplyGasoline.Hide();
        m_zoneApplyMugOfSnow.Hide();
        m_zoneTakeBoil.Hide();
        #endregion hide

        #region stop and hide
        m_animationCoverUp.Stop();
        m_animationApplyGasoline.Stop();
        m_animationApplyGasoline.Hide();
        m_animationApplyLighter.Stop();
        m_animationApplyLighter.Hide();
        m_animationApplyMugOfSnow.Stop();
        m_animationApplyMugOfSnow.Hide();
        m_animationBoilIdle.Stop();
        m_animationBoilIdle.Hide();
        m_animationTakeBoil.Stop();
        m_animationTakeBoil.Hide();
        m_animationFire.Stop();
        m_animationFire.Hide();
        #endregion stop and hide
    }

    /// <summary>
    /// Eye 31. Its key "find_beholder_31" is checked when the boil is taken.
    /// </summary>
    public override void Start() {
        base.Start();
        int eyeNum = 31;

        Beholder.AddBeholderEye(name, eyeNum, m_zoneEyeHide, m_eyeHide, m_eyeCome, m_zoneEyeIdle, m_eyeIdle);

        // Covers the order where the boil was taken before the eye was clicked.
        m_zoneEyeIdle.onMouseClick += delegate {
            if (GameState.Has("14_zoom_grill_boil_taked")) {
                DisableAt(1.5f);
            }
        };

        // Shows the cover zone in both branches. "14_find_scoop" is written only on a fresh
        // pickup, and the boat station uses it to hide its own scoop layer.
        AddFindToolTask("14_scoop", m_layerScoop.gameObject, m_zoneTakeScoop, delegate(Task task) {
            m_zoneOpenCover.Show();
            if (task.complete == false) {
                GameState.Set("14_find_scoop");
            }
        });

        // A fresh open sets "14_grill_cover_open" and shows the gasoline zone after the cover
        // animation. The boat station then swaps its grill layer and registers "14_gasoline" as a
        // closing tool.
        AddTriggerTask(m_zoneOpenCover, delegate(Task task) {
            m_zoneOpenCover.Hide();
            if (task.complete == false) {
                PlaySound("14/zoom_grill_opening", false);
                GameState.Set("14_grill_cover_open");
                m_animationCoverUp.Play();
                m_animationCoverUp.onFinish = delegate(CompositionSequence a) {
                    m_zoneApplyGasoline.Show();
                };
            } else {
                m_animationCoverUp.Rewind(false);
                m_animationCoverUp.Rewind(true);
                m_zoneApplyGasoline.Show();
            }
        }
            );

        // "14_gasoline_found" is set here, when the gasoline is poured, not when it is picked up.
        // The boat station uses this flag to register the lighter.
        AddApplyToolTask("14_gasoline", m_zoneApplyGasoline, delegate(Task task) {
            m_zoneApplyGasoline.Hide();
            if (task.complete == false) {
                GameState.Set("14_gasoline_found");
                PlaySound("14/zoom_grill_watering_gasoline", false);
                m_animationApplyGasoline.Show();
                m_animationApplyGasoline.Play();
                m_animationApplyGasoline.onFinish = delegate(CompositionSequence a) {
                    m_animationApplyGasoline.Hide();
                    ShowTip("14_zoom_grill_apply_gasoline");
                    m_zoneApplyLighter.Show();
                }; 
            } else {
                m_zoneApplyLighter.Show();
            }
        }, false);

        // Both branches hide the cold grate and coals. A fresh light sets "14_grill_fire", and the
        // fire layers, looping burn sound and mug zone appear only after the lighter animation.
        // The restore branch shows them at once.
        AddApplyToolTask("13_lighter", m_zoneApplyLighter, delegate(Task task) {
            m_zoneApplyLighter.Hide();
            m_layerCarbons.Hide();
            m_layerGrate.Hide();
            if (task.complete == false) {
                PlaySound("14/zoom_grill_set_fire", false);
                GameState.Set("14_grill_fire");
                m_animationApplyLighter.Show();
                m_animationApplyLighter.Play();
                m_animationApplyLighter.onFinish = delegate(CompositionSequence a) {
                    m_animationApplyLighter.Hide();
                    m_layerGrateFire.Show();
                    m_layerCarbonsFire.Show();
                    m_animationFire.Show();
                    m_animationFire.Play();
                    ShowTip("14_zoom_grill_burning_flames");
                    PlaySound("14/zoom_grill_burning", true);
                    m_zoneApplyMugOfSnow.Show();
                };
            } else {
                // The burning sound is looping, so the restore branch must start it again each
                // time the zoom is rebuilt.
                PlaySound("14/zoom_grill_burning", true);
                m_layerGrateFire.Show();
                m_layerCarbonsFire.Show();
                m_animationFire.Show();
                m_animationFire.Play();
                m_zoneApplyMugOfSnow.Show();
            }
        }, false);

        // Both paths end with the looping boiling sound, the idle boil animation and the take
        // zone. On a fresh run, these wait for the melt animation to finish.
        AddApplyToolTask("14_mug_of_snow", m_zoneApplyMugOfSnow, delegate(Task task) {
            m_zoneApplyMugOfSnow.Hide();
            if (task.complete == false) {
                PlaySound("14/zoom_grill_melting_snow", false);
                m_animationApplyMugOfSnow.Show();
                m_animationApplyMugOfSnow.Play();
                m_animationApplyMugOfSnow.onFinish = delegate(CompositionSequence a) {
                    PlaySound("14/zoom_grill_boiling_water", true);
                    m_animationApplyMugOfSnow.Hide();
                    m_animationBoilIdle.ShowAndPlay();
                    m_zoneTakeBoil.Show();
                };
            } else {
                PlaySound("14/zoom_grill_boiling_water", true);
                m_animationBoilIdle.ShowAndPlay();
                m_zoneTakeBoil.Show();
            }
        }, false);
        
        // The scarf is the tool applied to take the boil. Both branches stop the boil animation
        // and its looping sound first. On a fresh take, the tool is added only in the FlyToPanel
        // callback, after the take animation finishes.
        AddApplyToolTask("13_scarf", m_zoneTakeBoil, delegate(Task task) {
            m_zoneTakeBoil.Hide();
            m_animationBoilIdle.StopAndHide();
            StopSound("14/zoom_grill_boiling_water");
            if (task.complete == false) {
                GameState.Set("14_zoom_grill_boil_taked");
                m_animationTakeBoil.ShowAndPlay();
                m_animationTakeBoil.onFinish = delegate(CompositionSequence a) {
                    m_animationTakeBoil.Hide();
                    m_layerBoil.Show();
                    ToolFoundScreen.FlyToPanel(m_layerBoil, delegate {
                        Tools.Add("14_boil");
                        InventoryPanel.Reload(true);
                    });
                };
                // Adds 1.5 s to the animation duration so the take animation can finish before the
                // zoom closes.
                if (GameState.Has("find_beholder_" + eyeNum)) {
                    DisableAt(m_animationTakeBoil.duration + 1.5f);
                }
            }
        }, false);

        RecalcTasksFlag();
    }

    /// <summary>
    /// Two wrong-tool cases get their own tip and drop the active tool. The lighter on the gasoline
    /// zone picks one of two tips at random, and the mug on the lighter zone shows the mug tip.
    /// Every other mismatch goes to the base handler.
    /// </summary>
    public override void OnWrongTool(ApplyToolTask task) {
        string toolName = InventoryPanel.instance.activeTool.name;
        if (task.trigger == m_zoneApplyGasoline && toolName == "13_lighter") {
            if (Randomizer.Bool()) {
                ShowTip("14_lighter");
            } else {
                ShowTip("14_lighter1");
            }
            InventoryPanel.instance.DropActiveTool();
        } else if (task.trigger == m_zoneApplyLighter && toolName == "14_mug_of_snow") {
            ShowTip("14_zoom_grill_wrong_apply_mug");
            InventoryPanel.instance.DropActiveTool();
        } else {
            base.OnWrongTool(task);
        }
    }
    #endregion system
}
