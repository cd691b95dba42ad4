/*
 * Runs the guillotine close-up. It puts tips on the iron bar and counts visits in two GameState
 * flags. Applying the 34_acid tool opens the guillotine and plays an animation, and the zoom
 * disables itself when the animation ends.
 */
using UnityEngine;

public class Scene_31_zoom_guillotine : ZoomScene
{
	[SerializeField] private ActiveZone m_zoneApplyAcid;
	[SerializeField] private CompositionSequence m_animationApplyAcid;

	public override void Awake()
	{
		base.Awake();

		ShowTipOnClick(m_zoneApplyAcid, "31_iron_bar_1", "31_iron_bar_2", "31_iron_bar_3");

		m_animationApplyAcid.Stop();
	}
	
	public override void Start()
	{
		base.Start();

		// The first visit sets 31_zoom_visited_1, and any later visit sets 31_zoom_visited_2, so
		// having both flags marks a repeat visit.
		if (!GameState.Has("31_zoom_visited_1"))
		{
			GameState.Set("31_zoom_visited_1", true);
		}
		else 
		{
			GameState.SetIfNot("31_zoom_visited_2", true);
		}

		AddApplyToolTask("34_acid", m_zoneApplyAcid, (task) => {

			m_zoneApplyAcid.Hide();

			if (!task.complete)
			{
				PlaySound("31/apply_acid");
				GameState.Set("31_guillotine_open", true);
				GameState.SetIfNot("31_catcher_in_basket", true);
				
				m_animationApplyAcid.Play();
				// Disabling waits for the animation's full duration, so the acid animation plays
				// to its end before the zoom closes.
				DisableAt(m_animationApplyAcid.duration);
			}
			else
			{
				Disable();	
			};

		});
	}
}
