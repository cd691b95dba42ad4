/*
 * Handles Benny on the gate. While 06_no_benny is unset, Benny's idle sound loops. Pushing Benny
 * plays his get-out animation, sets 06_no_benny and then reveals the ornament and its pickup zone;
 * the restore branch reveals them directly. Taking the ornament sets 06_take_ornament and closes
 * the zoom. The gate scene reads both flags in Validatelayers when this zoom closes.
 */
using UnityEngine;

public class Scene_06_zoom_benny : ZoomScene
{
    [SerializeField] private Sprite m_layerOrnament;
    [SerializeField] private ActiveZone m_zoneTakeOrnament;
    [SerializeField] private ActiveZone m_zonePushBenny;
    [SerializeField] private CompositionSequence m_animationBennyGetOut;
    [SerializeField] private Sprite m_animationBennySitting;

    public override void Awake()
    {
        base.Awake();
        // Зоны
        m_zoneTakeOrnament.Hide();

        // Слои
        m_layerOrnament.Hide();

        // Анимации
        m_animationBennyGetOut.Stop();
        m_animationBennyGetOut.Hide();

    }

    public override void Start()
    {
        base.Start();
        // The idle sound loops only while Benny is still sitting.
        if(!GameState.Has("06_no_benny"))
        {
            PlaySound("06/benny_idle", true);
        }

        AddTriggerTask(m_zonePushBenny, (task) =>
        {
            // The sound, the push zone and the sitting sprite go away in both branches; only the
            // first push plays the click and the get-out animation.
            StopSound("06/benny_idle");
            m_zonePushBenny.Hide();
            m_animationBennySitting.Hide();
            if(!task.complete)
            {
                this.PlaySound("06/benny_click");
                GameState.Set("06_no_benny", true);
                m_animationBennyGetOut.Show();
                m_animationBennyGetOut.Play();
                m_animationBennyGetOut.onFinish = a =>
                {
                    m_animationBennyGetOut.Hide();
                    m_layerOrnament.Show();
                    m_zoneTakeOrnament.Show();
                };
            }
            else
            {
                m_layerOrnament.Show();
                m_zoneTakeOrnament.Show();
            }
        }, Cursor.Type.HandAnimated);

        // The #2 in the tool id is passed through as it stands.
        AddFindToolTask("07_ornament#2", m_layerOrnament.gameObject, m_zoneTakeOrnament, (task) =>
        {
            if (!task.complete)
            {
                GameState.Set("06_take_ornament", true);
                DisableAt(1.5f);
            }
        });
    }
}
