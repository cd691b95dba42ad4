/*
 * Handles the ticket office close-up, where three coins are inserted and a ticket is taken. The
 * three coin tasks share one drop zone and form a composite task. Each coin plays its drop
 * animation and lowers a counter, which is kept in GameState and shown as a numbered sprite. When
 * all three coins are in, the ticket comes out and the take zone is shown. Taking the ticket
 * disables this zoom. OnWrongTool stops one coin from being refused by a task that expects a
 * different coin.
 */
using UnityEngine;

public class Scene_26_zoom_bookoffice : ZoomScene
{
    [SerializeField] private ActiveZone m_zoneApplyCoins = null;
    [SerializeField] private ActiveZone m_zoneTakeTicket = null;
    [SerializeField] private CompositionSequence m_animationCoinCooper = null;
    [SerializeField] private CompositionSequence m_animationCoinGold = null;
    [SerializeField] private CompositionSequence m_animationCoinSilver = null;
    [SerializeField] private CompositionSequence m_animationTicket = null;
    [SerializeField] private CompositionElement m_layerTicket = null;
    /// <summary>
    /// The sprite currently showing the counter, or null if no layer exists for the current value.
    /// </summary>
    private Sprite m_number;
    /// <summary>
    /// Coins still needed. It starts at 3 and is stored as "26_cur_num" so it survives re-entry.
    /// </summary>
    private float m_curnum;

    public override void Awake()
    {
        base.Awake();

        ShowTipOnClick(m_zoneApplyCoins, "26_bookoffice_1", "26_bookoffice_2");
        m_zoneTakeTicket.Hide();
        m_animationTicket.Hide();
        m_animationCoinCooper.Hide();
        m_animationCoinGold.Hide();
        m_animationCoinSilver.Hide();
        // The counter is set to 3 only when no value is stored yet, so coins inserted on an
        // earlier visit still count.
        GameState.SetIfNot("26_cur_num", 3.0f);
        m_curnum = (float)GameState.Get("26_cur_num");
    }

    public override void Start()
    {
        base.Start();

        // The float is formatted into the child name, so 3.0f looks for "layer_number_3".
        m_number = GetComponentInChild<Sprite>("layer_number_" + m_curnum);
        if (m_number != null)
            m_number.Show();

        // The onComplete handler below runs once all three coin tasks are done. A restored visit
        // goes through it as well.
        MakeCompositeTask("26_get_ticket", new Task[3]
        {
            AddApplyToolTask("27_cooper_coin", m_zoneApplyCoins, (task) =>
            {
                // The animation and counter step run only for a live insert. A restored coin
                // changes nothing, because the stored counter already includes it.
                if (task.complete == false)
                {
                    PlaySoundAt("26/drop_coin", 0.4f);
                    m_animationCoinCooper.ShowAndPlay();
                    m_animationCoinCooper.onFinish = (a) =>
                    {
                        m_animationCoinCooper.Hide();
                    };
                    ShowCurrentNumber();
                }
            }, false),
            AddApplyToolTask("28_gold_coin", m_zoneApplyCoins, (task) =>
            {
                if (task.complete == false)
                {
                    PlaySoundAt("26/drop_coin", 0.4f);
                    m_animationCoinGold.ShowAndPlay();
                    m_animationCoinGold.onFinish = (a) =>
                    {
                        m_animationCoinGold.Hide();
                    };
                    ShowCurrentNumber();
                }
            }, false),
            AddApplyToolTask("28_silver_coin", m_zoneApplyCoins, (task) =>
            {
                if (task.complete == false)
                {
                    PlaySoundAt("26/drop_coin", 0.4f);
                    m_animationCoinSilver.ShowAndPlay();
                    m_animationCoinSilver.onFinish = (a) =>
                    {
                        m_animationCoinSilver.Hide();
                    };
                    ShowCurrentNumber();
                }
            }, false),
        }).onComplete += (a) =>
        {
            m_zoneApplyCoins.Hide();

            // The first time, the ticket animation plays after a 0.567 second delay. Later, the
            // ticket is shown at its rewound state with the take zone already open.
            if (GameState.Has("26_show_ticket") == false)
            {
                GameState.Set("26_show_ticket", true);
                AddTimer(0.567f, (t) =>
                {
                    PlaySound("26/give_ticked", false);
                    m_animationTicket.ShowAndPlay();
                    m_animationTicket.onFinish = (b) =>
                    {
                        m_zoneTakeTicket.Show();
                    };
                });
            }
            else
            {
                m_animationTicket.Show();
                m_animationTicket.Rewind(true);
                m_zoneTakeTicket.Show();
            }
        };
        
        AddFindToolTask("26_ticket", m_layerTicket.gameObject, m_zoneTakeTicket, (task) =>
        {
            if (task.complete == false)
            {
                // A live take moves the ticket layer to a fixed local position, then the zoom
                // disables itself 1.5 seconds later. A restore disables it at once.
                m_layerTicket.transform.localPosition = new Vector3(61.0f, -18.0f, -1.0f);
                DisableAt(1.5f);
            }
            else
            {
                Disable();
            }
        });
    }

    /// <summary>
    /// Lowers the counter, saves it, and swaps the number sprite. For example, 3 becomes 2:
    /// "layer_number_3" is hidden and "layer_number_2" is shown. A missing layer is skipped.
    /// </summary>
    private void ShowCurrentNumber()
    {
        m_curnum--;
        GameState.Set("26_cur_num", m_curnum);
        if (m_number != null)
            m_number.Hide();
        m_number = GetComponentInChild<Sprite>("layer_number_" + m_curnum);
        if (m_number != null)
            m_number.Show();        
    }

    /// <summary>
    /// All three coin tasks trigger on the same zone, so a coin can reach a task that expects a
    /// different one. For any coin on this zone, the base wrong-tool handling is skipped. The task
    /// is marked complete only if its own tool name matches the active tool. Every other tool or
    /// zone falls through to the base handler.
    /// </summary>
    public override void OnWrongTool(ApplyToolTask task)
    {
        var toolname = GenericPanel<InventoryPanel>.instance.activeTool.name;
        if (task.trigger == m_zoneApplyCoins)
        {
            if ((toolname == "27_cooper_coin" ||
                toolname == "28_silver_coin" ||
                toolname == "28_gold_coin"))
            {
                if (task.toolName == toolname)
                    task.complete = true;
                return;
            }
        }
        base.OnWrongTool(task);
    }
}
