/*
 * Runs the apple close-up, where one composite task groups finding the apple and grabbing the
 * dreamcatcher. The first time each item is taken, its callback sets the take flag that the green
 * scene reads to hide the item's layer. Once both are done, the composite sets
 * "12_zoom_apple_unused", which makes the green scene hide the apple zone, and the zoom disables
 * itself after 1.5 seconds.
 */
using UnityEngine;

public class Scene_12_zoom_apple : ZoomScene
{
    [SerializeField] private Sprite m_layerApple;
    [SerializeField] private Sprite m_layerDreamcatcher;
    [SerializeField] private ActiveZone m_zoneTakeApple;
    [SerializeField] private ActiveZone m_zoneTakeDreamcatcher;

    public override void Awake()
    {
        base.Awake();
    }

    public override void Start()
    {
        base.Start();

        Task task2 = MakeCompositeTask("12_zoom_apple_unused", new Task[]
        {
            AddFindToolTask("12_apple", m_layerApple.gameObject, m_zoneTakeApple, delegate(Task task)
            {
                // The take flag is set only when the task was not already complete.
                if (!task.complete)
                {
                    GameState.Set("12_take_apple", true);
                }
            }),

            AddTriggerTask(m_zoneTakeDreamcatcher, delegate(Task task)
            {
                // The zone is hidden on every run so the dreamcatcher can be grabbed only once.
                m_zoneTakeDreamcatcher.Hide();

                if (!task.complete)
                {
                    GameState.Set("12_take_dreamcatcher", true);
                    GameState.Set("dreamcatcher_part11", 1f);
                    PlaySound("common/dreamcatcher_fly", false);
                    // On first take, the dreamcatcher part value is recorded and the layer flies
                    // to the panel over 1.5 seconds; the panel's dreamcatcher is activated only
                    // when the flight ends.
                    ToolFoundScreen.FlyToPanel(m_layerDreamcatcher, 1.5f, new Vector3(985f, 135f, -5750f), delegate(ToolFoundScreen tfs)
                    {
                        IngamePanel.instance.ActivateDreamCatcher();
                    });
                }
                else
                {
                    // If the task was already complete, the layer object is destroyed and the
                    // field cleared rather than merely hidden.
                    Object.Destroy(m_layerDreamcatcher.gameObject);
                    m_layerDreamcatcher = null;
                }

            }, Cursor.Type.HandAnimated)
        });
        task2.onComplete += delegate(Task a)
        {
            GameState.Set("12_zoom_apple_unused", true);
            DisableAt(1.5f);
        };
    }
}
