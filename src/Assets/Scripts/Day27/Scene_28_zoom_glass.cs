/*
 * Applying the brick sets 28_apply_brick, plays the break animation, and then reveals the silver
 * coin and bat ornament. When the task is already complete, the animation is snapped to its end
 * and both are revealed at once. Both pickups form a composite task whose completion disables the
 * zoom after 1.5 s.
 */
using UnityEngine;

public class Scene_28_zoom_glass : ZoomScene
{
	[SerializeField] private ActiveZone m_zoneApplyBrick      = null;
	[SerializeField] private ActiveZone m_zoneTakeBatOrnament = null;
	[SerializeField] private ActiveZone m_zoneTakeSilverCoin  = null;
	[SerializeField] private Sprite m_layerBatOrnament        = null;
	[SerializeField] private Sprite m_layerSilverCoin         = null;
	[SerializeField] private CompositionSequence m_animationApplyBrick = null;
	
	public override void Awake()
	{
		base.Awake();

		ShowTipOnClick(m_zoneApplyBrick, "28_glass_1", "28_glass_2");
		m_zoneTakeSilverCoin.Hide();
		m_zoneTakeBatOrnament.Hide();
		m_animationApplyBrick.Stop();
	}

	public override void Start()
	{
		base.Start();

		AddApplyToolTask("26_brick", m_zoneApplyBrick, delegate(Task task)
		{
			m_zoneApplyBrick.Hide();

			if (!task.complete)
			{
				GameState.Set("28_apply_brick", true);
					
				// The glass sound starts 0.633 s after the animation begins and is stopped in
				// onFinish.
				AddTimer(0.633f, delegate
				{
					PlaySound("28/zoom_glass", true);
				});

				m_animationApplyBrick.Play();
				
				m_animationApplyBrick.onFinish = delegate(CompositionSequence a)
				{
					StopSound("28/zoom_glass");
					m_zoneTakeSilverCoin.Show();
					m_zoneTakeBatOrnament.Show();
				};
			}
			else
			{

				m_animationApplyBrick.Rewind(false); // rewind to zero pos
				m_animationApplyBrick.Rewind(true); // teleport to finish pos
				m_zoneTakeSilverCoin.Show();
				m_zoneTakeBatOrnament.Show();

			}
		}, false);

		// The composite is built from the two tasks AddFindToolTask returns, and onComplete is
		// attached to the composite it returns.
		MakeCompositeTask("28_zoom_glass_unused", new Task[]
		{
			AddFindToolTask("28_silver_coin", m_layerSilverCoin.gameObject, m_zoneTakeSilverCoin, delegate(Task task)
			{
				if (!task.complete)
				{
				}
			}),
			
			AddFindToolTask("28_bat_ornament", m_layerBatOrnament.gameObject, m_zoneTakeBatOrnament, delegate(Task task)
			{
				if (!task.complete)
				{
				}
			}),
		}).onComplete += delegate
		{
			DisableAt(1.5f);
		};
	}
}
