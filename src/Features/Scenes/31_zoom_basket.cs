/*
 * Runs the basket close-up, where the secateurs are taken and, once the guillotine is open, a
 * diary page and then the dreamcatcher. Opening it clears 31_catcher_in_basket and advances the
 * visit flags that the scaffold uses to step its mechanism. The dreamcatcher zone appears only
 * after the page is taken. Taking the dreamcatcher sets 31_finished, which makes the scaffold load
 * the next level when this zoom closes.
 */
using UnityEngine;

public class Scene_31_zoom_basket : ZoomScene
{
	[SerializeField] private ActiveZone m_zoneTakeDreamcatcher = null;
	[SerializeField] private ActiveZone m_zoneTakeSecateurs = null;
	[SerializeField] private ActiveZone m_zoneTip = null;
	[SerializeField] private ActiveZone m_zoneTakeDiaryPage = null;
	[SerializeField] private Sprite m_layerDreamcatcher = null;
	[SerializeField] private Sprite m_layerSecateurs = null;
	[SerializeField] private Sprite m_layerDiaryPage = null;
	
	public override void Awake()
	{
		base.Awake();
		ShowTipOnClick(m_zoneTip, "31_empty_basket");
		m_zoneTakeDiaryPage.Hide();
		m_zoneTakeDreamcatcher.Hide();
		m_zoneTip.Hide();
		m_layerDreamcatcher.Hide();
		m_layerDiaryPage.Hide();
	}

	public override void Start()
	{
		base.Start();
		if ((bool)GameState.Get("31_catcher_in_basket", false))
			GameState.Set("31_catcher_in_basket", false);
		// The first opening of either this zoom or the block zoom sets 31_zoom_visited_1, and any
		// later opening goes on to 31_zoom_visited_2.
		if (!GameState.Has("31_zoom_visited_1"))
			GameState.Set("31_zoom_visited_1", true);
		else
			GameState.SetIfNot("31_zoom_visited_2", true);

		AddFindToolTask("31_secateurs", m_layerSecateurs.gameObject, m_zoneTakeSecateurs,
			(task) =>
			{
				m_zoneTip.Show();
			}
		);

		// The page and dreamcatcher layers are shown only after the guillotine is open; until then
		// the zones that take them stay hidden from Awake.
		if (GameState.Has("31_guillotine_open"))
		{
			m_zoneTip.Hide();
			m_zoneTakeDiaryPage.Show();
			m_layerDiaryPage.Show();
			m_layerDreamcatcher.Show();
		}
		AddTriggerTask(m_zoneTakeDiaryPage,
			(task) =>
			{
				m_zoneTakeDiaryPage.Hide();
				if (!task.complete)
				{
					ShowPostCard("chapter_10",
						() =>
						{
							FlyToDiary(m_layerDiaryPage, "chapter_10");
							m_zoneTakeDreamcatcher.Show();
						}
					);
				}
				else
				{
					Destroy(m_layerDiaryPage.gameObject);
					m_layerDiaryPage = null;
					Profiles.current.journal.AddPage("chapter_10");
					m_zoneTakeDreamcatcher.Show();
				}
			},
			Cursor.Type.HandAnimated
		);
		
		AddTriggerTask(m_zoneTakeDreamcatcher,
			(task) =>
			{
				m_zoneTakeDreamcatcher.Hide();
				if (!task.complete)
				{
					GameState.Set("31_finished", true);
					GameState.Set("dreamcatcher_part8", 1f);
					PlaySound("common/dreamcatcher_fly", false);
					ToolFoundScreen.FlyToPanel(m_layerDreamcatcher, 1.5f, new Vector3(985, 135, -5750),
						(tfs) =>
						{
							IngamePanel.instance.ActivateDreamCatcher();
						}
					);
					DisableAt(1.5f);
				}
				else
				{
					Destroy(m_layerDreamcatcher.gameObject);
					m_layerDreamcatcher = null;
					Disable();
				}
			},
			Cursor.Type.HandAnimated
		);
	}
}
