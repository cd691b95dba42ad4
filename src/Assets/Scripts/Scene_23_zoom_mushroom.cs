/*
 * A zoom view of a mushroom that loops an idle animation and ambient sound; a click swaps in a
 * one-shot animation and sound, then restores the idle loop and shows a tip. Separately, the
 * spreader can be collected as a tool, which closes the view the first time.
 */
using UnityEngine;

public class Scene_23_zoom_mushroom : ZoomScene
{
	[SerializeField] private Sprite m_layerSpreader;
	[SerializeField] private Sprite m_layerSpreaderShadow;

	[SerializeField] private ActiveZone m_zoneMushroom;
	[SerializeField] private ActiveZone m_zoneTakeSpreader;

	[SerializeField] private CompositionSequence m_animationClick;
	[SerializeField] private CompositionSequence m_animationIdle;


	public override void  Awake()
	{
		base.Awake();
		
		m_zoneMushroom.onMouseClick = OnZoneMushroomClick;
		m_zoneMushroom.cursor = Cursor.Type.HandAnimated;

		// The click animation starts hidden so that only the idle loop is visible until the first
		// click.
		m_animationClick.StopAndHide();
		
	}
	
	public override void  Start()
	{
		base.Start();
		PlaySound("23/zoom_mashroom", true);

		AddFindToolTask("23_spreader", m_layerSpreader.gameObject, m_zoneTakeSpreader, task =>
		{
			m_layerSpreaderShadow.Hide();

			// The shadow is hidden in both cases, but the state flag is set and the view closes
			// after 1.5 s only when the task was not already complete.
			if (!task.complete)
			{
				GameState.Set("23_take_spreader", true);
				DisableAt(1.5f);
			}
		});
	}
	

	private void  OnZoneMushroomClick(MouseResponder m)
	{
		// The zone is hidden so that clicks cannot restart the animation mid-play; onFinish shows
		// it again.
		m_zoneMushroom.Hide();
		StopSound("23/zoom_mashroom");
		PlaySound("23/zoom_mashroom_sponge", false);
		
		m_animationIdle.StopAndHide();
		m_animationClick.ShowAndPlay();
		
		m_animationClick.onFinish = a =>
		{
			PlaySound("23/zoom_mashroom", true);
			ShowTip("23_mushroom");

			m_animationClick.Hide();
			m_animationIdle.ShowAndPlay();

			m_zoneMushroom.Show();
		};
	}

}
