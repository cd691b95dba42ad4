/*
 * Runs a table close-up where the hammer is applied in three chained animations to pry open a
 * cabinet ("ambry"), which then reveals a key and a sponge to pick up. A screwdriver can be taken
 * independently, and taking it unlocks a note that opens as an enlarged postcard. Each task has a
 * fresh branch with sound and animation and a completed branch that jumps straight to the end
 * state. RecalcTasksFlag runs only after all tasks are registered.
 */
using UnityEngine;
using System;

public class Scene_02_zoom_table : ZoomScene
{
#pragma warning disable 0649
    [SerializeField]
    private Sprite m_layerKey;
    [SerializeField]
    private Sprite m_layerSponge;
    [SerializeField]
    private Sprite m_layerScrewdriver;
    [SerializeField]
    private Sprite m_layerNailOld;
    [SerializeField]
    private Sprite m_layerNailNew;
    [SerializeField]
    private ActiveZone m_zoneTakeScrewdriver;
    [SerializeField]
    private ActiveZone m_zoneApllyHammer;
    [SerializeField]
    private ActiveZone m_zoneTakeKey;
    [SerializeField]
    private ActiveZone m_zoneTakeSponge;
    [SerializeField]
    private ActiveZone m_zoneOpenAmbry;
    [SerializeField]
    private CompositionSequence m_animationApplyHammer1;
    [SerializeField]
    private CompositionSequence m_animationApplyHammer2;
    [SerializeField]
    private CompositionSequence m_animationApplyHammer3;
    [SerializeField]
    private CompositionSequence m_animationOpenAmbry;

    [SerializeField]
    private Sprite m_layerNote;
    [SerializeField]
    private Sprite m_layerNoteBig;
    [SerializeField]
    private ActiveZone m_zoneTakeNote;
#pragma warning restore 0649

    public override void Awake ()
    {
        base.Awake();

        // Until the hammer is applied, clicking this zone shows one of the two hint tips.
        ShowTipOnClick(m_zoneApllyHammer, new string[2] { "02_zoom_apply_hammer_1", "02_zoom_apply_hammer_2" });
        m_animationApplyHammer1.Stop();
        m_animationApplyHammer2.Stop();
        // Every sequence is stopped in Awake so none plays before its task fires.
        m_animationApplyHammer3.Stop();
        m_animationOpenAmbry.Stop();

        m_zoneOpenAmbry.Hide();
        m_zoneTakeKey.Hide();
        m_zoneTakeSponge.Hide();

        m_zoneTakeNote.onMouseClick = OnTakeNoteClick;
        m_zoneTakeNote.cursor = Cursor.Type.HandAnimated;
        m_zoneTakeNote.Hide();
        // The enlarged note and all its child GameElements start hidden and are shown only through
        // ShowPostCard.
        m_layerNoteBig.Hide();
        var elements = m_layerNoteBig.GetComponentsInChildren<GameElement>();
        foreach (var e in elements) {
            e.Hide();
        }

    }

    public override void Start ()
    {
        base.Start();

        // The hammer zone hides immediately so it can't be triggered a second time while the
        // animations run.
        AddApplyToolTask("02_hammer", m_zoneApllyHammer, (task) => {
            m_zoneApllyHammer.Hide();
            if (!task.complete) {
                GameState.Set("02_table", true);
                CheckApplyHammer();

                // Each of the three stages plays its crowbar sound 1 s after that stage starts.
                // Each stage's onFinish starts the next, and the ambry zone appears only when the
                // third finishes.
                AddTimer(1f, (t) => {
                    PlaySound("02/zoom_use_crowbar");
                });
                m_animationApplyHammer1.Play();
                m_animationApplyHammer1.onFinish = (a) => {
                    AddTimer(1f, (t) => {
                        PlaySound("02/zoom_use_crowbar");
                    });
                    m_animationApplyHammer2.Play();
                    m_animationApplyHammer2.onFinish = (c) => {
                        AddTimer(1f, (t) => {
                            PlaySound("02/zoom_use_crowbar");
                        });
                        m_animationApplyHammer3.Play();
                        m_animationApplyHammer3.onFinish = (b) => {
                            m_zoneOpenAmbry.Show();
                        };
                    };
                };
            } else {
                // On a completed task, each hammer sequence is rewound instead of played, and the
                // ambry zone is exposed without waiting for animations.
                m_animationApplyHammer1.Rewind(false);
                m_animationApplyHammer1.Rewind(true);
                m_animationApplyHammer2.Rewind(false);
                m_animationApplyHammer2.Rewind(true);
                m_animationApplyHammer3.Rewind(false);
                m_animationApplyHammer3.Rewind(true);

                m_zoneOpenAmbry.Show();
            }
        }, true);

        AddTriggerTask(m_zoneOpenAmbry, (task) => {
            m_zoneOpenAmbry.Hide();
            if (!task.complete) {
                // The old nail sprite is swapped for the new one in both branches so the table
                // looks the same after a reload.
                m_layerNailOld.Hide();
                m_layerNailNew.Show();
                m_animationOpenAmbry.Play();
                PlaySound("02/zoom_open_box");
                // The key and sponge zones appear 1 s after the open animation starts.
                AddTimer(1f, (t) => {
                    m_zoneTakeKey.Show();
                    m_zoneTakeSponge.Show();
                });
                GameState.Set("02_table_opened", true);
            } else {
                m_layerNailOld.Hide();
                m_layerNailNew.Show();
                m_animationOpenAmbry.Rewind(true);
                m_zoneTakeKey.Show();
                m_zoneTakeSponge.Show();
            }
        }, Cursor.Type.HandAnimated);

        // The note zone appears only after the screwdriver is taken, whether the pickup is fresh
        // or restored.
        AddFindToolTask("02_screwdriver", m_layerScrewdriver.gameObject, m_zoneTakeScrewdriver, (task) => {
            m_zoneTakeNote.Show();
        });

        AddFindToolTask("02_key", m_layerKey.gameObject, m_zoneTakeKey);
        AddFindToolTask("02_sponge", m_layerSponge.gameObject, m_zoneTakeSponge);

        RecalcTasksFlag();
    }

    /// <summary>
    /// Drops the currently held tool. If the "02_hourglass" flag is set, it also resets the
    /// hammer's state to 0 and reloads the inventory panel so the change is displayed.
    /// </summary>
    private void CheckApplyHammer()
    {
        GenericPanel<InventoryPanel>.instance.DropActiveTool(true, true);
        if (GameState.Has("02_hourglass")) {
            Tools.Get("02_hammer").state = 0;
            InventoryPanel.Reload();
        }
    }

    /// <summary>
    /// The small note and its zone are hidden while the postcard is open. The close callback
    /// restores the note and re-enables the zone only after 0.5 s, so the closing click can't
    /// reopen it.
    /// </summary>
    private void OnTakeNoteClick(MouseResponder m)
    {
        m_zoneTakeNote.Hide();
        m_layerNote.Hide();

        ShowPostCard(m_layerNoteBig, delegate () {
            m_layerNote.Show();
            AddTimer(0.5f, (t) => { m_zoneTakeNote.Show(); });
        });
    }
}
