/*
 * Runs a chained close-up on a table: opening it reveals the key zone, taking the key reveals the
 * fin zone, and taking the fin reveals the letter zone. The letter is not a task. Clicking it
 * shows a large postcard, and the zone returns half a second after the postcard closes, so the
 * letter can be read again and again.
 */
using UnityEngine;
using System;

public class Scene_21_zoom_table : ZoomScene
{
    [SerializeField]
    private CompositionSequence m_animationOpening;
    [SerializeField]
    private ActiveZone m_zoneOpening;
    [SerializeField]
    private ActiveZone m_zoneTakeLetter;
    [SerializeField]
    private ActiveZone m_zoneTakeKey;
    [SerializeField]
    private ActiveZone m_zoneTakeFin;
    [SerializeField]
    private CompositionElement m_layerLetter;
    [SerializeField]
    private CompositionElement m_layerKey;
    [SerializeField]
    private Sprite m_layerFin;
    [SerializeField]
    private Sprite m_layerLetterBig;

    public override void Awake()
    {
        base.Awake();

        m_zoneTakeLetter.Hide();
        m_zoneTakeKey.Hide();
        m_zoneTakeFin.Hide();
        m_animationOpening.Stop();
        m_layerLetterBig.Hide();
        // The big letter's child elements are hidden one by one along with the sprite itself.
        GameElement[] components = m_layerLetterBig.GetComponentsInChildren<GameElement>();
        foreach (GameElement element in components)
            element.Hide();
        // The letter zone gets its own click handler and cursor, because it is not registered
        // through a task.
        m_zoneTakeLetter.onMouseClick = OnZoneLetterClick;
        m_zoneTakeLetter.cursor = Cursor.Type.HandAnimated;
    }

    public override void Start()
    {
        base.Start();

        AddTriggerTask(m_zoneOpening, delegate(Task task) {
            m_zoneOpening.Hide();
            if (!task.complete) {
                PlaySound("21/table_open", false);
                m_animationOpening.Play();
                // The key zone appears only when the opening animation finishes, not when the
                // click happens.
                m_animationOpening.onFinish = delegate(CompositionSequence a) {
                    m_zoneTakeKey.Show();
                };
            } else {
                // For an already-opened table, the opening animation is rewound instead of played,
                // and the key zone is shown straight away.
                m_animationOpening.Rewind(true);
                m_zoneTakeKey.Show();
            }
        }, Cursor.Type.HandAnimated);
        AddFindToolTask("21_key", m_layerKey.gameObject, m_zoneTakeKey, delegate(Task task) {
            m_zoneTakeFin.Show();
        });
        AddFindToolTask("21_fin", m_layerFin.gameObject, m_zoneTakeFin, delegate(Task task) {
            m_zoneTakeLetter.Show();
        });
    }

    private void OnZoneLetterClick(MouseResponder m)
    {
        m_zoneTakeLetter.Hide();
        // The small letter is hidden while the postcard is up and restored in the postcard's close
        // callback.
        m_layerLetter.Hide();
        ShowPostCard(m_layerLetterBig, delegate() {
            m_layerLetter.Show();
            // The half-second delay leaves a gap after the postcard closes before the letter can
            // be clicked again.
            AddTimer(0.5f, delegate(Timer t) {
                m_zoneTakeLetter.Show();
            });
        });
    }
}
