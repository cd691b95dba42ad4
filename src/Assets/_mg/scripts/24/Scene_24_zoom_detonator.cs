/*
 * Runs the detonator close-up. Inserting the handle tool shows the handle, then reveals either the
 * push zone or a tip zone, depending on whether the dynamite minigame is complete. Pushing sets
 * 24_push_handle, which the main location turns into the explosion cutscene and the opened door.
 */
using UnityEngine;

public class Scene_24_zoom_detonator : ZoomScene
{
    #region Zones

    [SerializeField]
    private ActiveZone m_zoneApplyDetonatorHandle;

    [SerializeField]
    private ActiveZone m_zonePushHandle;

    [SerializeField]
    private ActiveZone m_zoneTipHandle;

    #endregion

    #region Layers

    [SerializeField]
    private Sprite m_layerDetonatorHandle;

    #endregion

    public override void Awake()
    {
        base.Awake();

        // After registering the mini-quest entry for the push zone, 25_dynamite_done is reset to
        // false whenever this zoom wakes.
        GlobalHint.RegisterMiniQuestInfo(name, m_zonePushHandle.name, "25_dynamite_done", true);

        if ((bool)GameState.Get("25_dynamite_done", false))
            GameState.Set("25_dynamite_done", false);

        ShowTipOnClick(m_zoneApplyDetonatorHandle, "24_detonator_handle");
        ShowTipOnClick(m_zoneTipHandle, "24_push_handle");

        m_zonePushHandle.Hide();
        m_zoneTipHandle.Hide();

        m_layerDetonatorHandle.Hide();
    }

    public override void Start()
    {
        base.Start();

        AddApplyToolTask("39_detonator_handle", m_zoneApplyDetonatorHandle, task =>
        {
            m_zoneApplyDetonatorHandle.Hide();
            // Both branches fade the handle in and call ShowNewZones. The live branch also sets
            // the flag and plays the insert sound.
            m_layerDetonatorHandle.ShowAndFadeIn();

            if (!task.complete)
            {
                GameState.Set("24_detonator_handle_applied", true);
                PlaySound("24/insert_handle");
                ShowNewZones();
            }
            else
            {
                ShowNewZones();
            }
        }, false);

        AddTriggerTask(m_zonePushHandle, task =>
        {
            m_zonePushHandle.Hide();

            if (!task.complete)
            {
                GameState.Set("24_push_handle", true);
                GameState.SetIfNot("24_arena_portal_done", true);

                // The handle slides to local (535, 435) over 0.5 s, keeping its z. The zoom is
                // disabled just as the slide ends.
                m_layerDetonatorHandle.RunAction(Actions.LocalMoveTo.Create(0.5f, new Vector3(535f, 435f, m_layerDetonatorHandle.z)));

                DisableAt(0.5f);
            }
            else
            {
                Disable();
            }
        }, Cursor.Type.HandAnimated);
    }

    /// <summary>
    /// Runs again every time the handle task fires, so the push zone appears once the dynamite
    /// minigame is complete. Until then only the tip is offered.
    /// </summary>
    private void ShowNewZones()
    {
        if (GameState.Has("25_mg_dynamite_complete"))
            m_zonePushHandle.Show();
        else
            m_zoneTipHandle.Show();
    }
}
