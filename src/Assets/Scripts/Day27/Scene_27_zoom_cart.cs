/*
 * Zoom on a cart whose dreamcatcher zone stays hidden from Awake until the diary page task runs. A
 * fresh page pickup shows the chapter_09 postcard and only then flies the page to the diary and
 * reveals the dreamcatcher. An already complete page just destroys its layer and adds the journal
 * page again. A fresh dreamcatcher pickup sets 27_finished and dreamcatcher_part7, flies to the
 * panel and disables after 1.5 s.
 */
using System;
using UnityEngine;

public class Scene_27_zoom_cart : ZoomScene
{
	[SerializeField] private ActiveZone m_zoneTakeDreamcatcher = null;
	[SerializeField] private ActiveZone m_zoneTakeDiaryPage    = null;
	[SerializeField] private Sprite     m_layerDreamcatcher    = null;
	[SerializeField] private Sprite     m_layerDiaryPage       = null;
	
	public override void Awake()
	{
		base.Awake();

		m_zoneTakeDreamcatcher.Hide();
	}

	public override void Start()
	{
		base.Start();

		AddTriggerTask(m_zoneTakeDiaryPage, delegate(Task task)
		{
			m_zoneTakeDiaryPage.Hide();

			if (!task.complete)
			{
				ShowPostCard("chapter_09",new Action(()=>
					{
						FlyToDiary(m_layerDiaryPage,"chapter_09");
						m_zoneTakeDreamcatcher.Show();
					}));
			}
			else
			{
				Destroy(m_layerDiaryPage.gameObject);
				m_layerDiaryPage = null;
				Profiles.current.journal.AddPage("chapter_09");
				m_zoneTakeDreamcatcher.Show();
			} 
		}, Cursor.Type.HandAnimated);
		
		AddTriggerTask(m_zoneTakeDreamcatcher, delegate(Task task)
		{
			m_zoneTakeDreamcatcher.Hide();
			
			if (!task.complete)
			{
				GameState.Set("27_finished", true);
				GameState.Set("dreamcatcher_part7",1f);
				PlaySound("common/dreamcatcher_fly");
				
				ToolFoundScreen.FlyToPanel(m_layerDreamcatcher, 1.5f, new Vector3(985f, 135f, -5750f), delegate(ToolFoundScreen tfs)
				    {
						IngamePanel.instance.ActivateDreamCatcher();
					});
				
				DisableAt(1.5f);
			}
			else
			{
				Destroy(m_layerDreamcatcher.gameObject);
				m_layerDreamcatcher = null;
				Disable();
			}
		}, Cursor.Type.HandAnimated);
	}
}
