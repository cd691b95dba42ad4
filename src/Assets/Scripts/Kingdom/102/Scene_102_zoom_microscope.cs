/*
 * Shows the microscope close-up, where applying the "101_objective" tool reveals the objective
 * layer and opens the microcircuit minigame portal. GameState flags decide which layers appear. A
 * click handler on the portal checks for the broken microscheme tool.
 */
using UnityEngine;

public class Scene_102_zoom_microscope : ZoomScene
{
    [SerializeField]
    private ActiveZone m_zoneApplyObjective;
    [SerializeField]
    private ActiveZone m_portalMgMicrocircuit;
    [SerializeField]
    private Sprite m_layerMicrochip;
    [SerializeField]
    private Sprite m_layerObjective;

    public override void Awake()
    {
        base.Awake();
        // This handler is registered alongside the minigame link, so it runs when the portal is
        // clicked.
        m_portalMgMicrocircuit.onMouseClick += OnPortalMgMicrocircuitClick;
        
        CreateMGLink(m_portalMgMicrocircuit, "102_mg_microcircuit", Cursor.Type.Zoom);
        ShowTipOnClick(m_zoneApplyObjective, new string[] { "102_microscope_without_objective" });
        // The portal and both layers start hidden, and Start reveals them.
        m_portalMgMicrocircuit.Hide();
        m_layerMicrochip.Hide();
        m_layerObjective.Hide();
    }

    public override void Start()
    {
        base.Start();
        AddApplyToolTask("101_objective", m_zoneApplyObjective, delegate (Task task)
        {
            m_zoneApplyObjective.Hide();
            m_portalMgMicrocircuit.Show();
            m_layerObjective.Show();
        },
        false);
        if (GameState.Has("102_broken_microsheme_applied"))
            m_layerMicrochip.Show();
        // This check runs after the microchip check, so a finished minigame hides the microchip
        // layer even when it was just shown.
        if(GameState.Has ("102_mg_microcircuit_complete"))
        {
            m_portalMgMicrocircuit.Hide();
            m_layerMicrochip.Hide();
        }
    }

    private void OnPortalMgMicrocircuitClick(MouseResponder m)
    {
        Tool tool = InventoryPanel.instance.activeTool;
        // The tool is matched by its exact name string.
        if (tool != null && tool.name == "101_broken_microscheme")
        {
            // This sets the shared static flag only when the broken microscheme is the active
            // tool.
            Scene.m_dontDropTool = true;
        }
    }
}
