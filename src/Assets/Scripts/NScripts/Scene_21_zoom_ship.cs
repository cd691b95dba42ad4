/*
 * Runs a two-step close-up on a ship. Applying the cane handle reveals the remote control zone,
 * and applying the remote control then swaps the idle animation for the floating one and disables
 * the view when it ends. Applying the remote control to the handle zone before the handle is
 * fitted is caught in OnWrongTool. That path drops the tool, records the attempt, plays the same
 * float animation with the handle-floats layer hidden, and closes the view instead.
 */
using UnityEngine;

public class Scene_21_zoom_ship : ZoomScene
{
    [SerializeField]
    private ActiveZone m_zoneApplyCaneHandle;
    [SerializeField]
    private ActiveZone m_zoneApplyRemoteControl;
    [SerializeField]
    private CompositionSequence m_animationShipFloats;
    [SerializeField]
    private CompositionSequence m_animationShipIdle;
    [SerializeField]
    private CompositionElement m_layerApplyCaneHandle;
    [SerializeField]
    private CompositionElement m_layerCaneHandleIdle;
    [SerializeField]
    private CompositionElement m_layerCaneHandleFloats;

    public override void Awake()
    {
        base.Awake();

        // The remote zone stays hidden until the handle task's callback shows it, which forces the
        // handle to be fitted first.
        m_zoneApplyRemoteControl.Hide();

        ShowTipOnClick(m_zoneApplyCaneHandle, "21_ship_click");
        ShowTipOnClick(m_zoneApplyRemoteControl, "21_ship_click");
        m_animationShipFloats.Stop();
        m_animationShipFloats.Hide();
        m_layerCaneHandleIdle.Hide();
        m_layerApplyCaneHandle.Hide();
    }

    public override void Start()
    {
        base.Start();

        AddApplyToolTask("20_cane_handle", m_zoneApplyCaneHandle, delegate(Task task) {
            m_zoneApplyCaneHandle.Hide();
            m_zoneApplyRemoteControl.Show();
            if (!task.complete) {
                GameState.Set("21_cane_handle_used", true);
                PlaySoundAt("21/insert_tube_to_ship", 0.3f);
                // Input is blocked for the one-second insertion. The timer then swaps the
                // insertion layer for the idle handle layer, restarts the idle animation and
                // unblocks input.
                m_inputBlocker.Show();
                m_animationShipIdle.Stop();
                m_animationShipIdle.Rewind(false);
                m_layerApplyCaneHandle.Show();
                m_animationShipIdle.Play();
                AddTimer(1.0f, delegate(Timer t) {
                    m_animationShipIdle.Stop();
                    m_layerApplyCaneHandle.Hide();
                    m_layerCaneHandleIdle.Show();
                    m_animationShipIdle.Play();
                    m_inputBlocker.Hide();
                });
                ShowTip("21_handle_on");
            } else
                m_layerCaneHandleIdle.Show();
        }, false);
        AddApplyToolTask("20_remote_control", m_zoneApplyRemoteControl, delegate(Task task) {
            if (!task.complete) {
                PlaySound("21/zoom_ship_apply_console", false);
                GameState.Set("21_water_drain_off", true);
                m_animationShipIdle.StopAndHide();
                m_animationShipFloats.ShowAndPlay();
                // Disable waits for the float animation's onFinish, so the view stays open for the
                // whole sequence.
                m_animationShipFloats.onFinish = delegate(CompositionSequence a) {
                    Disable();
                };
            }
        }, false);
    }

    public override void OnWrongTool(ApplyToolTask task)
    {
        string name = GenericPanel<InventoryPanel>.instance.activeTool.name;
        // Only the remote control applied to the handle zone is special-cased; every other
        // mismatch goes to the base handling.
        if (task.trigger == m_zoneApplyCaneHandle && name == "20_remote_control") {
            GenericPanel<InventoryPanel>.instance.DropActiveTool(true, true);
            GameState.Set("21_try_without_handle", true);
            PlaySound("21/zoom_ship_apply_console", false);
            m_animationShipIdle.StopAndHide();
            m_animationShipFloats.ShowAndPlay();
            m_layerCaneHandleFloats.Hide();
            // This path uses Close(null) rather than Disable, and sets "21_try_without_handle"
            // instead of "21_water_drain_off".
            m_animationShipFloats.onFinish = delegate(CompositionSequence a) {
                Close(null);
            };
        } else
            base.OnWrongTool(task);
    }
}
