/*
 * A box zoom where removing the cover reveals a scheme that opens as a large postcard. A fresh
 * take fades the cover out and stores "21_box_cover_off". A completed task hides the cover
 * instantly, and either way the scheme zone becomes clickable.
 */
using UnityEngine;

public class Scene_21_zoom_box : ZoomScene
{
	
	[SerializeField] ActiveZone m_zoneTakeOffCover;
	[SerializeField] ActiveZone m_zoneTakeScheme;
	
	[SerializeField] Sprite m_layerCover;
	[SerializeField] Sprite m_layerCoverShadow;
	[SerializeField] Sprite m_layerScheme;
	[SerializeField] Sprite m_layerSchemeBig;
	
	public override void Awake()
	{
		base.Awake();
		
		m_layerSchemeBig.Hide();
		
		m_zoneTakeScheme.onMouseClick = OnZoneSchemeClick;
		m_zoneTakeScheme.cursor = Cursor.Type.HandAnimated;
		m_zoneTakeScheme.Hide();
	}
	
	public override void Start()
	{
		base.Start();
		
		AddTriggerTask(m_zoneTakeOffCover, delegate(Task task) {
			m_zoneTakeOffCover.Hide();
			m_zoneTakeScheme.Show();			
			
			if (!task.complete)
			{
				PlaySound("21/open_paper_box");
				GameState.Set("21_box_cover_off", true);
				m_layerCover.FadeOutAndHide();
				m_layerCoverShadow.FadeOutAndHide();
			}
			else
			{
				m_layerCover.Hide();
				m_layerCoverShadow.Hide();
			}
			
		}, Cursor.Type.HandAnimated);
		
	}
	
	/// <summary>
	/// The small scheme and its zone stay hidden while the big card is open and return when it
	/// closes.
	/// </summary>
	void OnZoneSchemeClick(MouseResponder m)
	{
		m_zoneTakeScheme.Hide();
		m_layerScheme.Hide();		
		ShowPostCard(m_layerSchemeBig, delegate() {
			m_zoneTakeScheme.Show();
			m_layerScheme.Show();
		});
	}
	
}
