/*
 * Handles the trash close-up as a chain of three steps. Clearing both the can and the paper
 * completes a composite task that reveals the brick. Taking the brick reveals the lever. Taking
 * the lever disables the zoom. Each handler also runs on restore, so the visible layers match the
 * saved progress.
 */
using UnityEngine;

public class Scene_26_zoom_trash : ZoomScene
{
    [SerializeField] private ActiveZone m_zoneTakeBrick = null;
    [SerializeField] private ActiveZone m_zoneTakeLever = null;
    [SerializeField] private ActiveZone m_zoneTakeOffBank = null;
    [SerializeField] private ActiveZone m_zoneTakeOffPaper = null;
    [SerializeField] private Sprite m_layerBank = null;
    [SerializeField] private Sprite m_layerBrick = null;
    [SerializeField] private Sprite m_layerBrickForTaking = null;
    [SerializeField] private Sprite m_layerLever = null;
    [SerializeField] private Sprite m_layerLeverForTaking = null;
    [SerializeField] private Sprite m_layerPaper = null;

    public override void Awake()
    {
        base.Awake();

        m_zoneTakeBrick.Hide();
        m_zoneTakeLever.Hide();
        m_layerBrickForTaking.Hide();
        m_layerLeverForTaking.Hide();
    }

    public override void Start()
    {
        base.Start();

        // The order of the two take-off clicks does not matter. Only when both are done does the
        // brick zone appear.
        MakeCompositeTask("26_trash_take_off", new Task[2]
        {
            AddTriggerTask(m_zoneTakeOffBank, (task) =>
            {
                m_zoneTakeOffBank.Hide();
                m_layerBank.Hide();

                if (task.complete == false)
                    PlaySound("26/zoom_tresh", false);

            }, Cursor.Type.HandAnimated),
            AddTriggerTask(m_zoneTakeOffPaper, (task) =>
            {
                m_zoneTakeOffPaper.Hide();
                m_layerPaper.Hide();

                if (task.complete == false)
                    PlaySound("26/zoom_tresh", false);

            }, Cursor.Type.HandAnimated),
        }).onComplete += (a) =>
        {
            m_zoneTakeBrick.Show();
        };

        // The find-tool layer is shown only on a live take, while the lever zone is opened on
        // restore as well.
        AddFindToolTask("26_brick", m_layerBrickForTaking.gameObject, m_zoneTakeBrick, (task) =>
        {
            m_zoneTakeLever.Show();
            m_layerBrick.Hide();

            if (task.complete == false)
            {
                m_layerBrickForTaking.Show();
            }
        });

        AddFindToolTask("26_switch", m_layerLeverForTaking.gameObject, m_zoneTakeLever, (task) =>
        {
            m_layerLever.Hide();

            // A live take waits 1.5 seconds before disabling the zoom. A restore disables it at
            // once.
            if (task.complete == false)
            {
                m_layerLeverForTaking.Show();
                DisableAt(1.5f);
            }
            else
            {
                Disable();
            }
        });
    }
}
