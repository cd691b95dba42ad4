/*
 * Holds the rock breaker and the deaf Benny spot. The apply zone starts hidden and only the
 * breaker find callback shows it, so Benny cannot be placed before the breaker is taken. A fresh
 * take sets 112_rock_breaker_took for Scene_112_ufo_inside. Applying 107_benny_deaf sets
 * 107_benny_deaf_took, plays the Benny animation and disables the zoom once its duration has
 * passed.
 */
using SerializeField = UnityEngine.SerializeField;

public class Scene_112_zoom_tumba_right : ZoomScene
{
    [SerializeField] private ActiveZone m_zoneApplyBenny;
    [SerializeField] private ActiveZone m_zoneTakeBreaker;
    [SerializeField] private Sprite m_layerBreaker;
    [SerializeField] private CompositionSequence m_animationApplyBenny;

    public override void Awake()
    {
        base.Awake();
        m_zoneApplyBenny.Hide();
        m_animationApplyBenny.Stop();
        ShowTipOnClick(m_zoneApplyBenny, "112_benny_deaf", "112_benny_deaf1");
    }

    public override void Start()
    {
        base.Start();

        AddFindToolTask("112_rock_breaker", m_layerBreaker.gameObject, m_zoneTakeBreaker, (Task task) =>
        {
            m_zoneApplyBenny.Show();
            if (!task.complete)
            {
                GameState.Set("112_rock_breaker_took", true);
            }
        });

        AddApplyToolTask("107_benny_deaf", m_zoneApplyBenny, (Task task) =>
        {
            m_zoneApplyBenny.Hide();
            if (!task.complete)
            {
                PlaySound("112/benny", false);
                GameState.Set("107_benny_deaf_took", true);
                m_animationApplyBenny.Play();
                DisableAt(m_animationApplyBenny.duration);
            }
        }, false);
    }
}
