/// <summary>
/// Lets the player cut the gate wire with 06_cutting_pliers. The first time, it plays the cut
/// animation, writes 07_gate_opened for the chapel street scene to act on, shows a success tip at 3
/// seconds and disables at 4. Four leaf animations loop on random 5 to 10 second delays.
/// </summary>
public class Scene_07_zoom_gate : ZoomScene
{
	[UnityEngine.SerializeField] private ActiveZone m_zoneApplyPliers;
	[UnityEngine.SerializeField] private CompositionSequence m_animationApplyPliers;
	[UnityEngine.SerializeField] private CompositionSequence m_animationLeaf1;
	[UnityEngine.SerializeField] private CompositionSequence m_animationLeaf2;
	[UnityEngine.SerializeField] private CompositionSequence m_animationLeaf3;
	[UnityEngine.SerializeField] private CompositionSequence m_animationLeaf4;

	public override void Awake()
	{
		base.Awake();

		ShowTipOnClick(m_zoneApplyPliers, "07_zoom_need_pliers");
		m_animationApplyPliers.Stop();
	}

	public override void Start()
	{
		base.Start();

		// The click-gate goal is added on every Start and removed in both branches of the pliers
		// callback.
		Profiles.current.journal.GoalsAdd("goals_007_click_gate");

		AddApplyToolTask("06_cutting_pliers", m_zoneApplyPliers, (task) =>
		{
			Profiles.current.journal.GoalsRemove("goals_007_click_gate");

			m_zoneApplyPliers.Hide();

			// The tip at 3 s fires before DisableAt(4), so it appears while the zoom is still
			// active.
			if (!task.complete)
			{
				m_animationApplyPliers.Play();
				PlaySound("07/wire_cut");
				GameState.Set("07_gate_opened", true);
				AddTimer(3, (t) =>
				{
					ShowTip("07_cut_succeeded");
				});
				DisableAt(4);
			}
		},
		false);

		RecalcTasksFlag();

		// Same self-rescheduling leaf loop as in the chapel street scene: subscribe once, then
		// start each sequence.
		m_animationLeaf1.onFinish += RandomAnimationLeaves;
		m_animationLeaf2.onFinish += RandomAnimationLeaves;
		m_animationLeaf3.onFinish += RandomAnimationLeaves;
		m_animationLeaf4.onFinish += RandomAnimationLeaves;

		RandomAnimationLeaves(m_animationLeaf1);
		RandomAnimationLeaves(m_animationLeaf2);
		RandomAnimationLeaves(m_animationLeaf3);
		RandomAnimationLeaves(m_animationLeaf4);
	}

	private void RandomAnimationLeaves(CompositionSequence seq)
	{
		float randomTime = Randomizer.Float(5, 10);
		seq.PlayAt(randomTime);
	}
}
