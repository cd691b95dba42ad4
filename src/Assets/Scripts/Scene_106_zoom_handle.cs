/*
 * Drives a zoomed handle view as a strict three-step chain. Taking a diary page reveals the spot
 * for applying a handle tool, applying it reveals a push zone, and pushing swaps the handle sprite
 * for its pushed pose and closes the view. Each step hides its own zone and shows the next, and it
 * records a GameState flag only on a fresh completion.
 */
using Tasks;
using UnityEngine;

//Ручка.
public class Scene_106_zoom_handle : ZoomScene {
    [SerializeField]
    private ActiveZone m_zoneApplyHandle;
    [SerializeField]
    private ActiveZone m_zonePushHandle;
    [SerializeField]
    private ActiveZone m_zoneTakeDiaryPage;
    [SerializeField] 
    private Sprite m_layeHandle;
    [SerializeField]
    private Sprite m_layerHandlePushed;
    [SerializeField]
    private Sprite m_layerDiaryPage;

    public override void Awake() {
        base.Awake();
        // Awake hides the later zones and both handle sprites, so at first only the diary page
        // zone can be used.
        m_zoneApplyHandle.Hide();
        m_zonePushHandle.Hide();
        m_layeHandle.Hide();
        m_layerHandlePushed.Hide();
        ShowTipOnClick(m_zoneApplyHandle, new[] { "106_handle", "106_handle1" });
    }

    public override void Start() {
        base.Start();
        AddTriggerTask(m_zoneTakeDiaryPage,
                       t => {
                           m_zoneTakeDiaryPage.Hide();
                           m_zoneApplyHandle.Show();
                           if (!t.complete) {
                               GameState.Set("106_handle_take_diary_page", true);
                               // On a fresh pickup the chapter postcard is shown first, and the
                               // page flies to the diary once it closes. On the completed path the
                               // page sprite is simply hidden and the journal page is added
                               // directly.
                               ShowPostCard("CE_chapter_10", () => FlyToDiary(m_layerDiaryPage, "CE_chapter_10"));
                           }
                           else {
                               m_layerDiaryPage.Hide();
                               Profiles.current.journal.AddPage("CE_chapter_10");
                           }
                       }, Cursor.Type.HandAnimated);
        AddApplyToolTask("107_handle", m_zoneApplyHandle, task => {
                                                              // These zone and sprite changes run on both paths,
                                                              // so a completed task restores the same layout. Only
                                                              // the flag depends on a fresh completion.
                                                              m_zoneApplyHandle.Hide();
                                                              m_zonePushHandle.Show();
                                                              m_layeHandle.Show();
                                                              if (!task.complete) {
                                                                  GameState.Set("106_handle_applied", true);
                                                              }
                                                          }, false);
        AddTriggerTask(m_zonePushHandle, task => {
                                             m_zonePushHandle.Hide();
                                             if (!task.complete) {
                                                 // A fresh push shows the pushed sprite and closes
                                                 // the view after 1 s so the change is visible. A
                                                 // completed push closes the view at once.
                                                 GameState.Set("106_handle_pushed", true);
                                                 m_layeHandle.Hide();
                                                 m_layerHandlePushed.Show();
                                                 DisableAt(1f);
                                             }
                                             else {
                                                 Disable();
                                             }
                                         }, Cursor.Type.HandAnimated);
    }
}
