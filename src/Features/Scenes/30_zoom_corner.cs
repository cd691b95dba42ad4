/*
 * Runs a corner close-up where secateurs cut away leaves, which uncovers a wedge to take, and
 * where one spider eye can be found. The secateurs task shows the wedge zone: on a fresh run it
 * waits for the cutting animation to end, and on a completed run it shows the zone at once. Taking
 * the wedge sets 30_find_wedge, which the scaffold reads to advance its mechanism. The zoom
 * disables itself only once both the wedge and eye 76 are found, whichever of the two comes last.
 */
using UnityEngine;

public class Scene_30_zoom_corner : ZoomScene
{
	[SerializeField] private ActiveZone m_zoneApplySecateurs = null;
	[SerializeField] private ActiveZone m_zoneTakeWedge = null;
	[SerializeField] private Sprite m_layerWedge = null;
	[SerializeField] private CompositionSequence m_animationApplySecateurs = null;
	[SerializeField] private CompositionElement m_layerLeaves = null;

	[SerializeField] private CompositionSequence m_eye1SpiderCome = null;
	[SerializeField] private CompositionSequence m_eye1SpiderHide = null;
	[SerializeField] private CompositionSequence m_eye1SpiderIdle = null;
	[SerializeField] private ActiveZone m_eye1ZoneHide = null;
	[SerializeField] private ActiveZone m_eye1ZoneIdle = null;

	public override void Awake()
	{
		base.Awake();
		ShowTipOnClick(m_zoneApplySecateurs, "30_leaves");
		m_zoneTakeWedge.Hide();
		m_animationApplySecateurs.Stop();
	}

	public override void Start()
	{
		base.Start();
		// eyeNum repeats the literal passed to AddBeholderEye and builds the find_beholder_76 key
		// below, so the two must change together.
		int eyeNum = 76;
		Beholder.AddBeholderEye(name, 76, m_eye1ZoneHide, m_eye1SpiderHide, m_eye1SpiderCome, m_eye1ZoneIdle, m_eye1SpiderIdle);
		m_eye1ZoneIdle.onMouseClick += (m) =>
		{
			if (GameState.Has("30_find_wedge"))
				DisableAt(1.5f);
		};

		AddApplyToolTask("31_secateurs", m_zoneApplySecateurs,
			(task) =>
			{
				m_zoneApplySecateurs.Hide();
				// Only the not-yet-complete path plays sound and grants the leaves tool. The
				// complete path restores the cut state without either.
				if (!task.complete)
				{
					PlaySound("30/remove_ivy", false);
					m_animationApplySecateurs.Play();
					m_animationApplySecateurs.onFinish = (a) =>
					{
						StopSound("30/remove_ivy");
						m_zoneTakeWedge.Show();
					};
					// The leaves fly to the panel two seconds in, whether or not the cutting
					// animation has finished, and join the tools only when the flight ends.
					AddTimer(2f,
						(t) =>
						{
							ToolFoundScreen.FlyToPanel(m_layerLeaves,
								(a) =>
								{
									Tools.Add("30_leaves");
									InventoryPanel.Reload(true);
								});
						}
					);
				}
				else
				{
					// Rewind(true) is used on the completed path instead of playing, so no
					// onFinish runs and the wedge zone must be shown here.
					m_animationApplySecateurs.Rewind(true);
					m_zoneTakeWedge.Show();
				}
			}, false
		);

		AddFindToolTask("30_wedge", m_layerWedge.gameObject, m_zoneTakeWedge,
			(task) =>
			{
				if (!task.complete)
				{
					GameState.Set("30_find_wedge", true);
					if (GameState.Has("find_beholder_" + eyeNum))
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
