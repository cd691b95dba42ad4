/*
 * Runs a close-up of a block where the wedge is applied, which breaks the mechanism and uncovers a
 * bolt to take. Applying the wedge sets 31_mechanism_broken, which the scaffold reads to play its
 * explosion, and the zoom closes when the wedge animation ends. On a completed run, the broken
 * layers and the bolt zone are shown directly instead. Like the basket zoom, opening this one
 * advances the visit flags.
 */
using UnityEngine;

public class Scene_31_zoom_block : ZoomScene
{
	[SerializeField] private ActiveZone m_zoneApplyWedge = null;
	[SerializeField] private ActiveZone m_zoneTakeBolt = null;
	[SerializeField] private Sprite m_layerBolt = null;
	[SerializeField] private Sprite m_layerBoltDust = null;
	[SerializeField] private Sprite m_layerBrokenBg = null;
	[SerializeField] private Sprite m_layerDust = null;
	[SerializeField] private Sprite m_layerMask = null;
	[SerializeField] private CompositionSequence m_animationApplyWedge = null;
	[SerializeField] private CompositionSequence m_animationCycle = null;

	public override void Awake()
	{
		base.Awake();
		ShowTipOnClick(m_zoneApplyWedge, "31_block_1", "31_block_2", "31_block_3", "31_block_4");
		m_zoneTakeBolt.Hide();
		m_layerBolt.Hide();
		m_layerBoltDust.Hide();
		m_layerBrokenBg.Hide();
		m_layerDust.Hide();
		m_layerMask.Hide();
		m_animationApplyWedge.StopAndHide();
	}

	public override void Start()
	{
		base.Start();
		// Clears the hint flag on entry, because the player has now come back to this zoom.
		if ((bool)GameState.Get("31_show_bolt_after_boom", false))
			GameState.Set("31_show_bolt_after_boom", false);
		if (!GameState.Has("31_zoom_visited_1"))
			GameState.Set("31_zoom_visited_1", true);
		else
			GameState.SetIfNot("31_zoom_visited_2", true);

		AddApplyToolTask("30_wedge", m_zoneApplyWedge,
			(task) =>
			{
				m_zoneApplyWedge.Hide();
				m_animationCycle.StopAndHide();
				if (!task.complete)
				{
					GameState.Set("31_mechanism_broken", true);
					// Sets the hint flag that the scaffold registered for this zoom, pointing the
					// player back here for the bolt.
					GameState.SetIfNot("31_show_bolt_after_boom", true);
					PlaySound("31/wedge", false);
					m_animationApplyWedge.ShowAndPlay();
					m_animationApplyWedge.onFinish = (a) =>
					{
						CloseAt(0f);
					};
				}
				else
				{
					m_layerBolt.Show();
					m_layerBoltDust.Show();
					m_layerBrokenBg.Show();
					m_layerDust.Show();
					m_layerMask.Show();
					m_zoneTakeBolt.Show();
				}
			},
			false
		);
		AddFindToolTask("31_bolt", m_layerBolt.gameObject, m_zoneTakeBolt,
			(task) =>
			{
				m_layerBoltDust.Hide();
				if (!task.complete)
				{
					// The bolt pickup sets 31_zoom_block_unused, which makes the scaffold show its
					// block tip zone.
					GameState.Set("31_zoom_block_unused", true);
					DisableAt(1.5f);
				}
				else
				{
					Disable();
				}
			}
		);
	}
}
