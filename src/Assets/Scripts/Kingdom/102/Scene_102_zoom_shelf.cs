/*
 * Shows the shelf close-up, where the diary must be taken before the test tube can be picked up.
 * Taking the diary adds three journal pages. The first time, it also flies the diary sprite to the
 * panel; otherwise the sprite is destroyed. Picking up the tube closes the zoom.
 */
using UnityEngine;

public class Scene_102_zoom_shelf : ZoomScene
{
    [SerializeField]
    private ActiveZone m_zoneTakeDiary;
    [SerializeField]
    private ActiveZone m_zoneTakeTube;
    [SerializeField]
    private Sprite m_layerDiary;
    [SerializeField]
    private Sprite m_layerTube;

    public override void Awake()
    {
        base.Awake();
        // The tube zone stays hidden until the diary trigger shows it.
        m_zoneTakeTube.Hide();
    }

    public override void Start()
    {
        base.Start();
        AddTriggerTask(m_zoneTakeDiary, delegate (Task task)
        {
            m_zoneTakeDiary.Hide();
            m_zoneTakeTube.Show();
            Profiles.current.journal.AddPage("CE_chapter_12");
            Profiles.current.journal.AddPage("CE_chapter_03");
            Profiles.current.journal.AddPage("CE_chapter_01");
            // The callback branches on task.complete. An incomplete task gets the fly animation,
            // and a completed one just has its sprite removed.
            if(!task.complete)
            {
                PlaySound("common/fly_journal", false);
                ToolFoundScreen.FlyToPanel(m_layerDiary, 1.5f, new Vector3(0, 0, -4750), delegate (ToolFoundScreen tfs) {
                    IngamePanel.instance.ActivateDiary();
                });
                // The z value of -999 moves the diary sprite in front of the other layers during
                // its flight.
                m_layerDiary.z = -999;
            }
            else
            {
                Destroy(m_layerDiary.gameObject);
                m_layerDiary = null;
            }
        }, Cursor.Type.HandAnimated);
        AddFindToolTask("101_test_tube#2", m_layerTube.gameObject, m_zoneTakeTube, delegate (Task task)
        {
            m_zoneTakeTube.Hide();
            if(!task.complete)
            {
                // The 1.5 delay matches the diary flight time. When the task is already complete,
                // the zoom is disabled at once instead.
                DisableAt(1.5f);
            }
            else
            {
                Disable();
            }
        });
    }

}
