/*
 * Applying the 106_benny_silent tool hides the zone, plays the Benny sound and animation, and sets
 * 106_benny_silent_took. Scene_112_ufo_inside reads that flag to show the silent Benny layer. The
 * zoom disables itself once the animation's duration has passed.
 */
using SerializeField = UnityEngine.SerializeField;

public class Scene_112_zoom_tumba_center : ZoomScene
{
    [SerializeField] private ActiveZone m_zoneApplyBenny;
    [SerializeField] private CompositionSequence m_animationApplyBenny;

    public override void Awake()
    {
        base.Awake();
        m_animationApplyBenny.Stop();
        ShowTipOnClick(m_zoneApplyBenny, "112_benny_silent", "112_benny_silent1");
    }

    public override void Start()
    {
        base.Start();
        AddApplyToolTask("106_benny_silent", m_zoneApplyBenny, (Task task) =>
        {
            m_zoneApplyBenny.Hide();
            if (!task.complete)
            {
                PlaySound("112/benny", false);
                GameState.Set("106_benny_silent_took", true);
                m_animationApplyBenny.Play();
                DisableAt(m_animationApplyBenny.duration);
            }
        }, false);
    }

}
