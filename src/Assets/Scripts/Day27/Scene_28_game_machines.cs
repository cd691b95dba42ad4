/*
 * Game machines room. It links back to the entrance and to the mario minigame and three zooms,
 * registers three beholder eyes, and rebuilds what is shown from GameState flags in
 * ValidateLayers. ValidateLayers runs at Start and after every zoom closes. Progress runs in
 * order: the wire is applied, the monitor switches on and the minigame portal appears, the
 * minigame is completed, then the cash drawer opens and its zoom appears. The brick flag swaps the
 * two glass layers. One-shot flags let each animation play once and be snapped to its end state on
 * later passes.
 */
using UnityEngine;

public class Scene_28_game_machines : QuestScene
{
	[SerializeField] private ActiveZone m_portalMgMario       = null;
	[SerializeField] private ActiveZone m_zoneZoomGlass       = null;
	[SerializeField] private ActiveZone m_zoneZoomPlug        = null;
	[SerializeField] private ActiveZone m_zoneZoomCash        = null;
	[SerializeField] private ActiveZone m_zoneTakeWinchHandle = null;
	[SerializeField] private Sprite m_layerWinchHandle        = null;
	[SerializeField] private Sprite m_layerCashCover          = null;
	[SerializeField] private Sprite m_layerWire               = null;
	[SerializeField] private Sprite m_layerGlassFirst         = null;
	[SerializeField] private Sprite m_layerGlassSecond        = null;
	[SerializeField] private Sprite m_animationMonitorIdle    = null;
	[SerializeField] private CompositionSequence m_animationMonitorSwitchOn   = null;
	[SerializeField] private CompositionSequence m_animationCashOpening       = null;
	[SerializeField] private CompositionSequence m_animationCrack             = null;
	[SerializeField] private CompositionSequence m_animationLamp              = null;
	// Beholders
	[SerializeField] private ActiveZone m_zoneEye1Hide        = null;
	[SerializeField] private ActiveZone m_zoneEye1Idle        = null;
	[SerializeField] private CompositionSequence m_eye1Come             = null;
	[SerializeField] private CompositionSequence m_eye1Hide             = null;
	[SerializeField] private CompositionSequence m_eye1Idle             = null;
	[SerializeField] private ActiveZone m_zoneEye2Hide        = null;
	[SerializeField] private ActiveZone m_zoneEye2Idle        = null;
	[SerializeField] private CompositionSequence m_eye2Come             = null;
	[SerializeField] private CompositionSequence m_eye2Hide             = null;
	[SerializeField] private CompositionSequence m_eye2Idle             = null;
	[SerializeField] private ActiveZone m_zoneEye3Hide        = null;
	[SerializeField] private ActiveZone m_zoneEye3Idle        = null;
	[SerializeField] private CompositionSequence m_eye3Come             = null;
	[SerializeField] private CompositionSequence m_eye3Hide             = null;
	[SerializeField] private CompositionSequence m_eye3Idle             = null;
	
	public override void Awake()
	{
		base.Awake();
		
		m_returnLocationID = "26_amusement_entrance";
		
		CreateLevelLink("portal_back", "26_amusement_entrance", Cursor.Type.MoveDown);
		CreateMGLink(m_portalMgMario, "28_mg_mario", Cursor.Type.Zoom);
		CreateZoomLink(m_zoneZoomGlass, "28_zoom_glass");
		CreateZoomLink(m_zoneZoomPlug, "28_zoom_plug");
		CreateZoomLink(m_zoneZoomCash, "28_zoom_cash");
		
		// Everything that depends on progress starts hidden here, and ValidateLayers in Start
		// shows what the saved flags allow.
		m_portalMgMario.Hide();
		m_zoneZoomCash.Hide();
		m_layerWire.Hide();
		m_layerGlassSecond.Hide();
		
		m_animationMonitorIdle.Hide();
		m_animationMonitorSwitchOn.Stop();
		m_animationCashOpening.StopAndHide();
		m_animationCrack.StopAndHide();
		m_animationLamp.StopAndHide();
	}
	
	public override void Start()
	{
		base.Start();
		
		// Watch out Beholders
		Beholder.AddBeholderEye(this.name, 68, m_zoneEye1Hide, m_eye1Hide, m_eye1Come, m_zoneEye1Idle, m_eye1Idle);
		Beholder.AddBeholderEye(this.name, 69, m_zoneEye2Hide, m_eye2Hide, m_eye2Come, m_zoneEye2Idle, m_eye2Idle);
		Beholder.AddBeholderEye(this.name, 70, m_zoneEye3Hide, m_eye3Hide, m_eye3Come, m_zoneEye3Idle, m_eye3Idle);
		// The count of 3 matches the three eyes registered above, ids 68 to 70.
		Beholder.SetLevelBeholdersCount(this.name, 3);
		
		// The intro tip appears one second after Start, on the first visit only.
		if (!GameState.Has("28_first_in"))
		{
			GameState.Set("28_first_in", true);
			
			AddTimer(1,delegate{
				ShowTip("28_first_in");
			});
		}

		ValidateLayers();
		
		// Scene Tasks
		AddFindToolTask("28_winch_handle", m_layerWinchHandle.gameObject, m_zoneTakeWinchHandle, delegate(Task task)
		{
			if (!task.complete)
			{
			}
		});
		
		PlayRandomAnimation(m_animationCrack);
		PlayRandomAnimation(m_animationLamp);
	}
	
	public override void OnZoomClose(ZoomScene zoom)
	{
		base.OnZoomClose(zoom);
		ValidateLayers();
	}
	
	private void ValidateLayers()
	{
		if (GameState.Has("28_wire_applied"))
		{
			m_layerWire.Show();
			m_zoneZoomPlug.Hide();

			// The flag is set before the one-second timer fires, so a zoom closing during that
			// second cannot queue the switch-on animation twice. Later passes jump straight to the
			// idle loop.
			if (!GameState.Has("28_switch_on_monitor"))
			{
				GameState.Set("28_switch_on_monitor", true);

				AddTimer(1f, delegate
				{
					PlaySound("28/switch_on");
					m_animationMonitorSwitchOn.Play();

					m_animationMonitorSwitchOn.onFinish = delegate(CompositionSequence a)
					{
						m_animationMonitorSwitchOn.Hide();
						m_animationMonitorIdle.Show();
						m_animationMonitorIdle.PlayAnimation(ChangeType.StartToEndCycled);
						m_portalMgMario.Show();
					};
				});
			}
			else
			{
				m_animationMonitorSwitchOn.Hide();
				m_animationMonitorIdle.Show();
				m_animationMonitorIdle.PlayAnimation(ChangeType.StartToEndCycled);
				m_portalMgMario.Show();
			}
		}
		
		// This block comes after the wire block, so once the minigame is complete it hides the
		// portal and idle monitor that block may just have shown.
		if (GameState.Has("28_mg_mario_complete"))
		{
			m_portalMgMario.Hide();
			m_layerCashCover.Hide();
			
			m_animationMonitorIdle.StopAnimation();
			m_animationMonitorIdle.Hide();
			m_animationCashOpening.Show();
			// The cash animation is first put at its start frame. It then either plays once after
			// the timer or, on later passes, jumps to its end through Rewind(true).
			m_animationCashOpening.Rewind(false);

			if (!GameState.Has("28_open_cash"))
			{
				GameState.Set("28_open_cash", true);

				AddTimer(1f, delegate
				{
					PlaySound("28/get_coin");
					m_animationCashOpening.Play();
					m_animationCashOpening.onFinish = delegate(CompositionSequence a)
					{
						m_zoneZoomCash.Show();
					};
				});
			}
			else
			{
				m_animationCashOpening.Rewind(true);

				// When 28_zoom_cash_disabled is present, the finished cash zoom does not reappear.
				if (!GameState.Has("28_zoom_cash_disabled"))
				{
					m_zoneZoomCash.Show();
				}
			}
		}

		if (GameState.Has("28_apply_brick"))
		{
			m_layerGlassFirst.Hide();
			m_layerGlassSecond.Show();
		}
	}

	/// <summary>
	/// Loops an ambient animation forever: show and play, hide on finish, then play again after a
	/// random 5 to 10 s. onFinish is assigned rather than added, so each sequence has a single live
	/// handler.
	/// </summary>
	private void PlayRandomAnimation(CompositionSequence seq)
	{
		seq.ShowAndPlay();

		seq.onFinish = delegate
		{
			seq.Hide();

			AddTimer(Randomizer.Float(5f, 10f), delegate
				{
					PlayRandomAnimation(seq);
				});
		};
	}
}
