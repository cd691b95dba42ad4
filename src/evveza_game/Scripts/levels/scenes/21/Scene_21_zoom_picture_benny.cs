/*
 * Shows a picture with two click tips. Finding the "21_teeth" tool in m_zoneTakeTooth shows the
 * teeth-for-taking layer and hides the teeth layer.
 */
using UnityEngine;

public class Scene_21_zoom_picture_benny : ZoomScene
{
	
	[SerializeField] Sprite m_layerTeeth;
	[SerializeField] Sprite m_layerTeethForTaking;
	[SerializeField] ActiveZone m_zoneTip;
	[SerializeField] ActiveZone m_zoneTakeTooth;
	
	public override void Awake()
	{
		base.Awake();
		
		ShowTipOnClick(m_zoneTip, "21_benny_click_1", "21_benny_click_2");
		m_layerTeethForTaking.Hide();
	}
	
	public override void Start()
	{
		base.Start();
		
		AddFindToolTask("21_teeth", m_layerTeethForTaking.gameObject, m_zoneTakeTooth, delegate(Task task) {
			m_layerTeethForTaking.Show();
			m_layerTeeth.Hide();
		});
	}
	
}
