/*
 * Runs the chair close-up where a battery piece is hidden. The clasp zone is shown only once the
 * plate zoom has set 17_milk_done, and at that point the sleeping cat animation is removed. Three
 * chained trigger tasks then open the clasp, then the back cover, then let the player take the
 * battery piece. Awake hides every later step and each task callback reveals the next zone.
 * Clicking the cat plays a push animation and a random tip, then returns it to sleeping.
 */
using UnityEngine;

public class Scene_17_zoom_chair : ZoomScene
{
    [SerializeField]
    private Sprite m_layerBattery;
    [SerializeField]
    private Sprite m_layerBack;
    [SerializeField]
    private Sprite m_layerBackOpen;
    [SerializeField]
    private Sprite m_layerClaspOpen;
    [SerializeField]
    private Sprite m_layerClaspClose;

    [SerializeField]
    private ActiveZone m_zoneTakeBattery;
    [SerializeField]
    private ActiveZone m_zoneBack;
    [SerializeField]
    private ActiveZone m_zoneClaspClose;
    [SerializeField]
    private ActiveZone m_zonePushCat;

    [SerializeField]
    private CompositionSequence m_animationCatSleep;
    [SerializeField]
    private CompositionSequence m_animationPushCat;

    public override void Awake()
    {
        base.Awake();
        m_layerClaspOpen.Hide();
        m_layerBattery.Hide();
        m_layerBackOpen.Hide();
        // The clasp, back and battery zones all start hidden. Each becomes visible only from the
        // previous task's callback, or, for the clasp, from the milk check in Start.
        m_zoneClaspClose.Hide();
        m_zoneBack.Hide();
        m_zoneTakeBattery.Hide();
        m_animationPushCat.Stop();
        m_animationPushCat.Hide();
        m_zonePushCat.cursor = Cursor.Type.Zoom;
        m_zonePushCat.onMouseClick = OnCatClick;
    }
    
    public override void Start()
    {
        base.Start();
        GlobalHint.RegisterMiniQuestInfo(name, m_zoneClaspClose.name, "17_milk_done");

        // The sleeping sound loops until 17_cat_go is set. OnCatClick stops and restarts it around
        // the push animation under the same flag check.
        if (!GameState.Has("17_cat_go"))
        {
            PlaySound("17/zoom_chair_sleep", true);
        }

        if (GameState.Has("17_milk_done"))
        {
            m_animationCatSleep.Stop();
            m_animationCatSleep.Hide();
            m_zonePushCat.Hide();
            m_zoneClaspClose.Show();
        }
        
        // The zone and layer swaps run whether or not the task is already complete, so the opened
        // state is reached either way. The sound plays only when task.complete is false.
        AddTriggerTask(m_zoneClaspClose, (Task task) =>
        {
            m_zoneClaspClose.Hide();
            m_zoneBack.Show();
            
            m_layerClaspClose.Hide();
            m_layerClaspOpen.Show();
            if (!task.complete)
            {
                PlaySound("17/zoom_chair_open_blouse",false);                
            }
        }, Cursor.Type.HandAnimated);
        
        AddTriggerTask(m_zoneBack, (Task task) =>
        {
            m_zoneBack.Hide();
            m_zoneTakeBattery.Show();
            
            m_layerBack.Hide();
            m_layerBackOpen.Show();
            m_layerBattery.Show();
            if (!task.complete)
            {
                PlaySound("17/zoom_chair_open_cover",false);                
            }
        }, Cursor.Type.HandAnimated);
        
        // DisableAt is called only when task.complete is false, so an already completed battery
        // task leaves the zoom open.
        AddFindToolTask("17_battery#2", m_layerBattery.gameObject, m_zoneTakeBattery, (Task task) =>
        {
            if (!task.complete)
            {
                DisableAt(1.5f);
            }
        });

    }

    /// <summary>
    /// The zone is hidden while the push animation plays, so it cannot be clicked again before
    /// onFinish shows it again. onFinish is reassigned on every click, so only one handler is set
    /// at a time.
    /// </summary>
    private void OnCatClick(MouseResponder m)
    {
        if (!GameState.Has("17_cat_go"))
        {
            StopSound("17/zoom_chair_sleep");
            PlaySound("17/zoom_chair_click", false);
        }
        m_zonePushCat.Hide();
        m_animationCatSleep.Stop();
        m_animationCatSleep.Hide();
        // The tip fires two seconds after the click, whatever the length of the push animation.
        AddTimer(2.0f, (Timer t) => { ShowTip("17_cat_click_" + Randomizer.Int(1, 3)); });
        m_animationPushCat.Show();
        m_animationPushCat.Play();
        m_animationPushCat.onFinish = (CompositionSequence a) =>
        {
            if (!GameState.Has("17_cat_go"))
            {
                PlaySound("17/zoom_chair_sleep", true);
            }
            m_animationPushCat.Hide();
            m_animationCatSleep.Show();
            m_animationCatSleep.Play();
            m_zonePushCat.Show();
        };
    }
}
