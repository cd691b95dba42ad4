/*
 * The door needs the rust remover first. Applying it plays the spray animation and then loops the
 * static-lock animation and shows the bar zone. Clicking the bar sets 06_door_opened, plays the
 * unlock animation and disables the zoom, after which the main scene opens the garage. The pliers
 * can be picked up independently.
 */
using UnityEngine;

public class Scene_06_zoom_door : ZoomScene
{
    [SerializeField] private Sprite m_layerPliers;
    [SerializeField] private ActiveZone m_zoneApplyRustRemover;
    [SerializeField] private ActiveZone m_zoneBarOpen;
    [SerializeField] private ActiveZone m_zoneTakePliers;
    [SerializeField] private CompositionSequence m_animationApplyRustRemover;
    [SerializeField] private CompositionSequence m_animationOpenLock;
    [SerializeField] private CompositionSequence m_animationStaticLock;

    public override void Awake()
    {
        base.Awake();
        // Подсказки
        ShowTipOnClick(m_zoneApplyRustRemover, "06_zoom_hasp");

        // Зоны
        m_zoneBarOpen.Hide();
        
        // Анимации
        m_animationApplyRustRemover.Stop();
        m_animationOpenLock.Stop();
        m_animationOpenLock.Hide();
        m_animationStaticLock.Stop();
        m_animationStaticLock.Hide();
    }

    public override void Start()
    {
        base.Start();

        // The goal is added on every Start and removed again by the rust-remover callback in both
        // branches, so it stays only until the remover has been used.
        Profiles.current.journal.GoalsAdd("goals_006_click_door");

        // FindTool
        AddFindToolTask("06_cutting_pliers", m_layerPliers.gameObject, m_zoneTakePliers, (task) =>
        {
            if (!task.complete)
            {
            }
        });

        // ApplyTool
        AddApplyToolTask("08_rust_remover", m_zoneApplyRustRemover, (task) =>
        {
            m_zoneApplyRustRemover.Hide();
            Profiles.current.journal.GoalsRemove("goals_006_click_door");
            // The first use plays the spray animation and reaches the locked state in its finish
            // handler; the completed branch jumps straight to that state without sound or
            // animation.
            if (!task.complete)
            {
                this.PlaySound("06/zoom_pish_pish");
                m_animationApplyRustRemover.Play();
                m_animationApplyRustRemover.onFinish = a =>
                {
                    m_animationApplyRustRemover.Hide();
                    m_animationStaticLock.Show();
                    m_animationStaticLock.Play();
                    m_zoneBarOpen.Show();
                    ShowTip("06_after_pish_pish");
                };
            }
            else
            {
                m_animationApplyRustRemover.Hide();
                m_animationStaticLock.Show();
                m_animationStaticLock.Play();
                m_zoneBarOpen.Show();
            }
        }, false);

        // Trigger
        AddTriggerTask(m_zoneBarOpen, (task) =>
        {
            m_zoneBarOpen.Hide();
            m_animationStaticLock.Stop();
            m_animationStaticLock.Hide();
            if (!task.complete)
            {
                // The flag is set before the animation plays; the main scene's ValidateLayers
                // picks it up once this zoom closes.
                GameState.Set("06_door_opened", true);
                this.PlaySound("06/zoom_garage_open");
                m_animationOpenLock.Show();
                m_animationOpenLock.Play();
                m_animationOpenLock.onFinish = a =>
                {
                    Disable();
                };
            }
            else
            {
                Disable();
            }
        }, Cursor.Type.HandAnimated);

        RecalcTasksFlag();
    }
}
