/*
 * The well close-up shows the rope zone once the sump is open. Applying the rope reveals the bone,
 * and taking both the bone and the arrow completes "29_well_done". That completion sets
 * "29_zoom_well_unused", so the main room stops offering this zoom.
 */
using UnityEngine;

public class Scene_29_zoom_well : ZoomScene {


	[SerializeField] ActiveZone m_zoneApplyRope;
	[SerializeField] ActiveZone m_zoneTakeBone;
	[SerializeField] ActiveZone m_zoneTipCover;
	[SerializeField] ActiveZone m_zoneTakeArrow;

	[SerializeField] Sprite m_layerCover;
	[SerializeField] Sprite m_layerCoverMask;
	[SerializeField] Sprite m_layerArrow;

	[SerializeField] CompositionElement m_layerBone;

	[SerializeField] CompositionSequence m_animationApplyRope;


	public override void Awake()
	{
		base.Awake();

		ShowTipOnClick(m_zoneTipCover, "29_well_cover");
		ShowTipOnClick(m_zoneApplyRope, "29_well_opened");

		m_zoneApplyRope.Hide();
		m_zoneTakeBone.Hide();

		m_animationApplyRope.StopAndHide();
	}

	public override void Start()
	{
		base.Start();

		// Entering the well clears the hint flag that the dracula and winch zooms raise.
		if((bool)GameState.Get("29_well_rope_enable", false)) GameState.Set("29_well_rope_enable", false);

		// The cover layers and their tip are present only until the winch opens the sump.
		if(GameState.Has("29_sump_open")) {
			m_layerCover.Hide();
			m_layerCoverMask.Hide();
			m_zoneTipCover.Hide();
			m_zoneApplyRope.Show();
		}
		
		AddApplyToolTask("29_rope", (GameElement)m_zoneApplyRope, task=>{
			m_zoneApplyRope.Hide();
			m_animationApplyRope.Show();

			if(!task.complete) {
				PlaySound("29/zoom_well", false);
				m_animationApplyRope.Play();
				m_animationApplyRope.onFinish = a=>m_zoneTakeBone.Show();
			} else {
				m_animationApplyRope.Rewind(true);
				m_zoneTakeBone.Show();
			}
		});

		MakeCompositeTask("29_well_done",
                          AddFindToolTask("29_bone", m_layerBone.gameObject, m_zoneTakeBone, task=>{
			}),
			AddFindToolTask("29_arrow", m_layerArrow.gameObject, m_zoneTakeArrow, task=>{
				if(!task.complete) {
					// The main room hides its well arrow layer when this flag is set.
					GameState.Set("29_take_arrow");
				}
		})).onComplete += a=>{
			GameState.Set("29_zoom_well_unused");
			// This runs only when both found-tool tasks are done, in either order.
			DisableAt(1.5f);
		};
	}
}
