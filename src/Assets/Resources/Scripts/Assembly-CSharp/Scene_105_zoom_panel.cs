/*
 * Zoom view of the lift panel, worked through three chained tasks: taking the rune reveals the
 * button socket, applying the lift button item shows the clickable off-state button, and clicking
 * it lights the button and sets "105_lift_rose", which the shaft scene reads when this zoom
 * closes. Each task sets its flag only when first done, not when replayed as already complete.
 */
using UnityEngine;

public class Scene_105_zoom_panel : ZoomScene
{
	[SerializeField]
	private Sprite m_layerRune;

	[SerializeField]
	private Sprite m_layerButtonOn;

	[SerializeField]
	private Sprite m_layerButtonOff;

	[SerializeField]
	private ActiveZone m_zoneApplyButton;

	[SerializeField]
	private ActiveZone m_zoneClickButton;

	[SerializeField]
	private ActiveZone m_zoneTakeRune;

	public override void Awake()
	{
		base.Awake();
		ShowTipOnClick(m_zoneApplyButton, "105_lift_panel");
		m_zoneClickButton.Hide();
		m_zoneApplyButton.Hide();
		m_layerButtonOn.Hide();
		m_layerButtonOff.Hide();
	}

	public override void Start()
	{
		base.Start();
		AddFindToolTask("105_rune_parts#1", m_layerRune.gameObject, m_zoneTakeRune, delegate(Task task)
		{
			m_zoneApplyButton.Show();
			m_zoneTakeRune.Hide();
			if (!task.complete)
			{
				GameState.Set("105_take_rune", true);
			}
		});
		AddApplyToolTask("108_lift_button", m_zoneApplyButton, delegate(Task task)
		{
			m_zoneApplyButton.Hide();
			m_zoneClickButton.Show();
			m_layerButtonOff.Show();
			if (!task.complete)
			{
				GameState.Set("105_button_applied", true);
			}
		}, false);
		AddTriggerTask(m_zoneClickButton, delegate(Task task)
		{
			m_zoneClickButton.Hide();
			m_layerButtonOff.FadeOutAndHide();
			m_layerButtonOn.ShowAndFadeIn();
			if (!task.complete)
			{
				GameState.Set("105_lift_rose", true);
				// The zoom is disabled one second after the lift is triggered.
				DisableAt(1f);
			}
		});
	}
}
