/*
 * Runs the beast close-up. Applying the apple tool plays the beast animation and reveals a
 * dynamite pickup, and taking the dynamite closes the zoom. The flags it sets, 24_apple_applied
 * and 24_take_dynamite, are the ones the main location reads to swap its beast layers.
 */
using UnityEngine;

public class Scene_24_zoom_beast : ZoomScene
{

    #region Zones

    [SerializeField]
    private ActiveZone m_zoneApplyApple;

    [SerializeField]
    private ActiveZone m_zoneTakeDynamite;

    #endregion

    #region Layers

    [SerializeField]
    private Sprite m_layerBeast;

    [SerializeField]
    private Sprite m_layerDynamite;

    [SerializeField]
    private Sprite m_layerMaskNoDynamite;

    #endregion

    #region Animations

    [SerializeField]
    private CompositionSequence m_animationApplyApple;

    #endregion

    private int m_maskCount;

    public override void Awake()
    {
        base.Awake();

        ShowTipOnClick(m_zoneApplyApple, "24_beast");

        m_zoneTakeDynamite.Hide();
        m_layerDynamite.Hide();
        m_layerMaskNoDynamite.Hide();
        m_animationApplyApple.StopAndHide();
    }

    public override void Start()
    {
        base.Start();

        // The apply callback runs both live and on restore. On restore, Rewind(true) replaces
        // playback, and the dynamite zone is shown at once instead of after the animation.
        AddApplyToolTask("12_apple", m_zoneApplyApple, task =>
        {
            m_zoneApplyApple.Hide();
            m_layerBeast.Hide();
            m_animationApplyApple.Show();

            if (!task.complete)
            {
                GameState.Set("24_apple_applied", true);
                PlaySound("24/beast");
                m_animationApplyApple.Play();
                m_animationApplyApple.onFinish = a =>
                {
                    m_zoneTakeDynamite.Show();
                };
            }
            else
            {
                m_animationApplyApple.Rewind(true);
                m_zoneTakeDynamite.Show();
            }
        }, false);

        // The dynamite sprite is passed as the found object and made visible on a live pickup. The
        // zoom then closes 1.5 s later, or immediately on restore. The no-dynamite mask is shown
        // in both cases.
        AddFindToolTask("24_dynamite", m_layerDynamite.gameObject, m_zoneTakeDynamite, task =>
        {
            m_layerMaskNoDynamite.Show();

            if (!task.complete)
            {
                GameState.Set("24_take_dynamite", true);
                m_layerDynamite.Show();
                DisableAt(1.5f);
            }
            else
            {
                Disable();
            }
        });
    }
}
