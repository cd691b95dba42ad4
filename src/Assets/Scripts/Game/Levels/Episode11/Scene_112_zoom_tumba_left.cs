/*
 * Applying the 104_benny_blind tool hides the zone, plays the Benny sound and animation, and sets
 * 104_benny_blind_took. Scene_112_ufo_inside reads that flag to show the blind Benny layer. The
 * zoom disables itself once the animation's duration has passed.
 */
using SerializeField = UnityEngine.SerializeField;

public class Scene_112_zoom_tumba_left : ZoomScene
{
    [SerializeField] private ActiveZone m_zoneApplyBenny;
    [SerializeField] private CompositionSequence m_animationApplyBenny;

    public override void Awake()
    {
        base.Awake();
        m_animationApplyBenny.Stop();
        ShowTipOnClick(m_zoneApplyBenny, "112_benny_blind", "112_benny_blind1");
    }

    public override void Start()
    {
        base.Start();
        AddApplyToolTask("104_benny_blind", m_zoneApplyBenny, (Task task) =>
        {
            m_zoneApplyBenny.Hide();
            if (!task.complete)
            {
                PlaySound("112/benny", false);
                GameState.Set("104_benny_blind_took", true);
                m_animationApplyBenny.Play();
                DisableAt(m_animationApplyBenny.duration);
            }
        }, false);
    }
}
