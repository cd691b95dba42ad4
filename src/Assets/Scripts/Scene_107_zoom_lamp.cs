/*
 * Runs the lamp view as a three-step chain. Taking the diary page reveals the lamp shade zone,
 * removing the shade reveals a rune part, and picking up the rune closes the view. The flags set
 * here are the ones the roof's ValidateLayers reads to hide its page, plafond and rune sprites.
 */
using Tasks;
using UnityEngine;

//Лампа.
public class Scene_107_zoom_lamp : ZoomScene {
    [SerializeField]
    private ActiveZone m_zoneTakeOffLamp;
    [SerializeField]
    private ActiveZone m_zoneTakeRune;
    [SerializeField]
    private ActiveZone m_zoneTakeDiaryPage;
    [SerializeField]
    private Sprite m_layerLamp;
    [SerializeField]
    private Sprite m_layerRune;
    [SerializeField] private Sprite m_layerDiaryPage;

    public override void Awake() {
        base.Awake();
        m_zoneTakeOffLamp.Hide();
        m_zoneTakeRune.Hide();
    }

    public override void Start() {
        base.Start();
        AddTriggerTask(m_zoneTakeDiaryPage,
                       t => {
                           m_zoneTakeDiaryPage.Hide();
                           m_zoneTakeOffLamp.Show();
                           if (!t.complete) {
                               GameState.Set("107_zoom_take_diary_page", true);
                               // A fresh pickup shows the chapter postcard and then flies the page
                               // to the diary. The completed path hides the sprite and adds the
                               // journal page directly.
                               ShowPostCard("CE_chapter_09", () => FlyToDiary(m_layerDiaryPage, "CE_chapter_09"));
                           }
                           else {
                               m_layerDiaryPage.Hide();
                               Profiles.current.journal.AddPage("CE_chapter_09");
                           }
                       }, Cursor.Type.HandAnimated);
        AddTriggerTask(m_zoneTakeOffLamp, task => {
                                              // The shade sprite is hidden and the rune zone shown
                                              // on both paths. Only the 107_takeoff_plafond flag
                                              // depends on a fresh completion.
                                              m_zoneTakeOffLamp.Hide();
                                              m_zoneTakeRune.Show();
                                              m_layerLamp.Hide();
                                              if (!task.complete) {
                                                  GameState.Set("107_takeoff_plafond", true);
                                              }
                                          }, Cursor.Type.HandAnimated);
        AddFindToolTask("105_rune_parts#2", m_layerRune.gameObject, m_zoneTakeRune,
                        task => {
                            // Only a fresh pickup closes the view, after 1.5 s. On the completed
                            // path the view stays open.
                            if (!task.complete) {
                                GameState.Set("107_lamp_take_rune", true);
                                DisableAt(1.5f);
                            }});
    }
}
