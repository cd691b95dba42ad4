/*
 * Taking the copper coin reveals the card zone and hides the coin shadow. Applying 29_card sets
 * 27_open_door, stops the red light, plays the card animation and disables the zoom when that
 * animation finishes. If the apply task is already complete, the zoom disables at once.
 */
using UnityEngine;

public class Scene_27_zoom_card_reader : ZoomScene
{
	[SerializeField] private ActiveZone m_zoneApplyCard       = null;
	[SerializeField] private ActiveZone m_zoneTakeCoinCooper  = null;
	[SerializeField] private Sprite     m_layerCoinCooper     = null;
	[SerializeField] private Sprite     m_layerCoinShadow     = null;
	[SerializeField] private CompositionSequence m_animationCard     = null;
	[SerializeField] private CompositionSequence m_animationRedLight = null;

	public override void Awake()
	{
		base.Awake();

		// The tip is attached while the card zone is still hidden, and the zone only appears after
		// the coin task runs.
		ShowTipOnClick(m_zoneApplyCard, "27_card_reader");
		m_zoneApplyCard.Hide();
		m_animationCard.StopAndHide();
	}

	public override void Start()
	{
		base.Start();

		AddFindToolTask("27_cooper_coin", m_layerCoinCooper.gameObject, m_zoneTakeCoinCooper, delegate(Task task)
		{
			m_zoneApplyCard.Show();
			m_layerCoinShadow.Hide();

			if (!task.complete)
			{
			}
		});

		AddApplyToolTask("29_card", m_zoneApplyCard, delegate(Task task)
		{
			m_zoneApplyCard.Hide();

			if (!task.complete)
			{
				GameState.Set("27_open_door",true);
				
				PlaySound("27/cardreader");
				m_animationRedLight.StopAndHide();
				m_animationCard.ShowAndPlay();

				m_animationCard.onFinish = delegate(CompositionSequence a)
				{
					Disable();
				};
			}
			else
			{
				Disable();
			}
		}, false);
	}
}
