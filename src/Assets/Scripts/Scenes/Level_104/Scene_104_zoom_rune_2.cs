/*
 * Zoom on the second rune, gated by a diary page. The apply zone stays hidden until the page is
 * taken. Applying "110_rune_2" then sets "104_run2_set", animates the rune and reveals the knife,
 * and taking the knife sets "104_knife_took" and closes the zoom. The page flag
 * "104_zoom_take_diary_page" and both rune flags feed the hourglass scene's ValidateLayers.
 */
using UnityEngine;

public class Scene_104_zoom_rune_2 : ZoomScene
{
    [SerializeField]
    private ActiveZone m_zoneApplyRune;

    [SerializeField]
    private ActiveZone m_zoneTakeKnife;

    [SerializeField]
    private ActiveZone m_zoneTakeDiaryPage;

    [SerializeField]
    private Sprite m_layerKnife;

    [SerializeField]
    private Sprite m_layerDiaryPage;

    [SerializeField]
    private CompositionSequence m_animationRune;

    public override void Awake()
    {
        base.Awake();
        ShowTipOnClick(m_zoneApplyRune, "104_rune_knife");
        // Stays hidden until the diary page trigger below shows it, so the rune cannot be used
        // before the page is taken.
        m_zoneApplyRune.Hide();
        m_zoneTakeKnife.Hide();
        m_animationRune.Stop();
    }

    public override void Start()
    {
        base.Start();
        AddTriggerTask(m_zoneTakeDiaryPage, delegate(Task task)
        {
            m_zoneTakeDiaryPage.Hide();
            m_zoneApplyRune.Show();
            // The first time, a postcard for "CE_chapter_06" is shown and the page sprite flies to
            // the diary when it closes. When already complete, the sprite is hidden and the
            // journal page is added directly.
            if (!task.complete)
            {
                GameState.Set("104_zoom_take_diary_page", true);
                ShowPostCard("CE_chapter_06", delegate
                {
                    FlyToDiary(m_layerDiaryPage, "CE_chapter_06");
                });
            }
            else
            {
                m_layerDiaryPage.Hide();
                Profiles.current.journal.AddPage("CE_chapter_06");
            }
        }, Cursor.Type.HandAnimated);
        AddApplyToolTask("110_rune_2", m_zoneApplyRune, delegate(Task task)
        {
            m_zoneApplyRune.Hide();
            if (!task.complete)
            {
                GameState.Set("104_run2_set", true);
                PlaySound("104/magic_1", false);
                m_animationRune.Play();
                m_animationRune.onFinish = delegate
                {
                    m_zoneTakeKnife.Show();
                };
            }
            else
            {
                m_animationRune.Rewind(false);
                m_animationRune.Rewind(true);
                m_zoneTakeKnife.Show();
            }
        }, false);
        AddFindToolTask("104_knife", m_layerKnife.gameObject, m_zoneTakeKnife, delegate(Task task)
        {
            if (!task.complete)
            {
                GameState.Set("104_knife_took", true);
                // Same closing rule as the other rune zooms: 1.5 s after a fresh pickup, or
                // immediately when the knife was already taken.
                DisableAt(1.5f);
            }
            else
            {
                Disable();
            }
        });
    }
}
