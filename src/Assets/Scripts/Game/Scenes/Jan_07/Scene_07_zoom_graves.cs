/*
 * Shows the graves area beside the chapel. It links to the lifting jack zoom, the stone zoom and
 * the advertising mini-game, and returns to 07_chapel_street. ValidateLayers, run on Start and
 * after each zoom closes, hides or swaps layers for flags written elsewhere: ornament taken,
 * newspaper taken, handle inserted, jack obtained and the mini-game stages. The first time the
 * jack is obtained it plays the grave-down animation; on later runs it rewinds it.
 */
using System;

public class Scene_07_zoom_graves : QuestScene
{
	[UnityEngine.SerializeField] private Sprite m_layerLiftingJack;
	[UnityEngine.SerializeField] private Sprite m_layerLiftingJackWithoutHandle;
	[UnityEngine.SerializeField] private Sprite m_layerJackForTaking;
	[UnityEngine.SerializeField] private Sprite m_layerOrnament;
	[UnityEngine.SerializeField] private Sprite m_layerCherub;
	[UnityEngine.SerializeField] private Sprite m_layerNewspaper;
	[UnityEngine.SerializeField] private Sprite m_layerBenny;
	[UnityEngine.SerializeField] private ActiveZone m_zoneLiftingJack;
	[UnityEngine.SerializeField] private ActiveZone m_zoneTakeLiftingJack;
	[UnityEngine.SerializeField] private ActiveZone m_zoneStone;
	[UnityEngine.SerializeField] private ActiveZone m_zoneTip;
	[UnityEngine.SerializeField] private ActiveZone m_zone_cherub;
	[UnityEngine.SerializeField] private CompositionSequence m_animationGraveDown;
	[UnityEngine.SerializeField] private CompositionSequence m_animationLeaves1;
	[UnityEngine.SerializeField] private CompositionSequence m_animationLeaves2;
	[UnityEngine.SerializeField] private CompositionSequence m_animationLeaves3;
	[UnityEngine.SerializeField] private CompositionSequence m_animationLeaves4;

	public override void Awake()
	{
		base.Awake();

		// The return location is set unconditionally, so this scene always returns to the chapel
		// street.
		m_returnLocationID = "07_chapel_street";

		ShowTipOnClick(m_zoneTip, "07_zoom_graves_monument");

		RegisterClosesApplyTool("09_lever", m_zoneLiftingJack);

		AudioSystem.PlayInternoise("07/grave_idle");

		CreateLevelLink("portal_back", "07_chapel_street", Cursor.Type.MoveDown);

		CreateZoomLink(m_zoneLiftingJack, "07_zoom_lifting_jack");
		CreateZoomLink(m_zoneStone, "07_zoom_stone");
		CreateMGLink(m_zone_cherub, "07_mg_advertising", Cursor.Type.Zoom);

		m_animationGraveDown.Stop();
		m_layerLiftingJack.Hide();
		m_layerJackForTaking.Hide();
		m_layerBenny.Hide();
		m_zoneTakeLiftingJack.Hide();
	}

	public override void Start()
	{
		base.Start();

		// ValidateLayers runs before the find-tool task is registered, while the take zone may
		// already have been shown by it.
		ValidateLayers();

		AddFindToolTask("07_lifting_jack", m_layerJackForTaking.gameObject, m_zoneTakeLiftingJack, task => 
		{
		});

		m_animationLeaves1.onFinish += RandomAnimationLeaves;
		m_animationLeaves2.onFinish += RandomAnimationLeaves;
		m_animationLeaves3.onFinish += RandomAnimationLeaves;
		m_animationLeaves4.onFinish += RandomAnimationLeaves;

		RandomAnimationLeaves(m_animationLeaves1);
		RandomAnimationLeaves(m_animationLeaves2);
		RandomAnimationLeaves(m_animationLeaves3);
		RandomAnimationLeaves(m_animationLeaves4);
	}

	private void RandomAnimationLeaves(CompositionSequence seq)
	{
		float randomTime = Randomizer.Float(5, 10);
		seq.PlayAt(randomTime);
	}

	public override void OnZoomClose(ZoomScene zoom)
	{
		base.OnZoomClose(zoom);
		ValidateLayers();
	}

	/// <summary>
	/// Checks are cumulative and ordered; later blocks can undo earlier ones within the same call.
	/// </summary>
	private void ValidateLayers()
	{
		if (GameState.Has("07_take_ornament"))
		{
			m_layerOrnament.Hide();           
		}

		if (GameState.Has("07_mg_adv_facecomplit"))
		{
			m_layerCherub.Hide();
			m_layerBenny.Show();
		}

		// With both mini-game flags set, Benny is shown by the block above and then hidden here,
		// so he ends hidden.
		if (GameState.Has("07_mg_adv_benniawake"))
		{
			m_layerBenny.Hide();
		}
    
		if (GameState.Has("07_mg_advertising_complete"))
		{
			m_zone_cherub.Hide();
		}
    
		if (GameState.Has("07_take_newspaper"))
		{
			m_layerNewspaper.Hide();
		}

		if (GameState.Has("07_input_handle"))
		{
			m_layerLiftingJackWithoutHandle.Hide();
			m_layerLiftingJack.Show();
		}

		// 07_jack_get overrides the 07_input_handle swap above: the assembled jack layer is hidden
		// again and the takeable jack plus its zone are shown.
		if (GameState.Has("07_jack_get"))
		{
			m_layerLiftingJack.Hide();
			m_layerJackForTaking.Show();
			m_zoneTakeLiftingJack.Show();

			if (!GameState.Has("07_grave_down"))
			{
				// 07_grave_down is written inside the timer, after 0.25 seconds, together with the
				// sound and animation.
				AddTimer(0.25f, t =>
				{
					PlaySound("07/put_grave");
					m_animationGraveDown.Play();
					GameState.Set("07_grave_down", true);
				});
			}
			else
			{
				m_animationGraveDown.Rewind(true);
			}
		}
	}
}
