/*
 * Handles the lifting jack zoom in a fixed order: take the newspaper, apply 09_lever, then push
 * the lever. Each step exposes the next zone. Taking the newspaper shows a big copy and files
 * chapter_12 in the journal. Inserting the lever writes 07_input_handle, and pushing it writes
 * 07_jack_get, which the graves scene reacts to when this zoom closes.
 */
using System;

public class Scene_07_zoom_lifting_jack : ZoomScene
{
	[UnityEngine.SerializeField] private Sprite m_layerLeverPart;
	[UnityEngine.SerializeField] private Sprite m_layerLever;
	[UnityEngine.SerializeField] private Sprite m_layerJack;
	[UnityEngine.SerializeField] private Sprite m_layerNewspaper;
	[UnityEngine.SerializeField] private Sprite m_layerNewspaperBig;
	[UnityEngine.SerializeField] private ActiveZone m_zoneApplyLever;
	[UnityEngine.SerializeField] private ActiveZone m_zonePushLever;
	[UnityEngine.SerializeField] private ActiveZone m_zoneTakeNewspaper;
	[UnityEngine.SerializeField] private CompositionSequence m_animationTakeLiftingJack;

	public override void Awake()
	{
		base.Awake();

		m_layerNewspaperBig.Hide();
		// Besides hiding the big newspaper sprite, the renderer of each TextMesh under it is
		// switched off.
		UnityEngine.TextMesh[] texts = m_layerNewspaperBig.GetComponentsInChildren<UnityEngine.TextMesh>();

		foreach (var text in texts)
		{
			text.renderer.enabled = false;
		}

		Profiles.current.journal.GoalsAdd("goals_007_click_jack");

		// The lever zone gets two tip keys but stays hidden until the newspaper task shows it.
		ShowTipOnClick(m_zoneApplyLever, "07_need_take_jack_1", "07_need_take_jack_2");

		m_layerLever.Hide();
		m_layerJack.Hide();
    
		m_zoneApplyLever.Hide();
		m_zonePushLever.Hide();

		m_animationTakeLiftingJack.Stop();
	}

	public override void Start()
	{
		base.Start();

		AddTriggerTask(m_zoneTakeNewspaper, task =>
		{
			m_zoneTakeNewspaper.Hide();
			if (!task.complete)
			{
				GameState.Set("07_take_newspaper", true);

				// The lever zone only appears in the postcard's callback, after FlyToDiary moves
				// the small newspaper to chapter_12.
				ShowPostCard(m_layerNewspaperBig, delegate
				{
					FlyToDiary(m_layerNewspaper, "chapter_12");
					m_zoneApplyLever.Show();
				});
			}
			else
			{
				// When already complete, the page is added directly and the lever zone is shown
				// without the postcard.
				Profiles.current.journal.AddPage("chapter_12");
				m_layerNewspaper.Hide();
				m_zoneApplyLever.Show();
			}
		},
		Cursor.Type.HandAnimated);


		// The goal removal, sound and zone swap run in both branches; only a fresh application
		// writes 07_input_handle.
		AddApplyToolTask("09_lever", m_zoneApplyLever, (task) =>
		{
			Profiles.current.journal.GoalsRemove("goals_007_click_jack");

			PlaySound("07/apply_lever");

			m_zoneApplyLever.Hide();
			m_zonePushLever.Show();

			m_layerLeverPart.Hide();
			ShowItemForTask(m_layerLever, task);

			if (!task.complete)
			{
				GameState.Set("07_input_handle", true);
			}
		},
		false);
    
		AddTriggerTask(m_zonePushLever, (task) =>
		{
			m_zonePushLever.Hide();

			if (!task.complete)
			{
				GameState.Set("07_jack_get", true);
				PlaySound("07/move_grave_down");
				m_animationTakeLiftingJack.Play();
				// Disabling is timed to the animation's duration, so the zoom stays open until the
				// jack-taking animation ends.
				DisableAt(m_animationTakeLiftingJack.duration);
			}
			else
			{
				Disable();
			}
		},
		Cursor.Type.HandAnimated);

		RecalcTasksFlag();
	}
}
