/*
 * Runs a three-step reveal in the straw close-up. Removing the first straw exposes the second,
 * removing the second exposes the oil can, and finding the can closes the zoom. Awake hides the
 * later zones so the steps can only go in order. Each callback runs its hide and show calls
 * whether or not the task is complete, which restores the layout on a return visit.
 */
using UnityEngine;

public class Scene_32_zoom_straw : ZoomScene
{
	[SerializeField] private ActiveZone m_zoneTakeOffStrawFirst;  
	[SerializeField] private ActiveZone m_zoneTakeOffStrawSecond;
	[SerializeField] private ActiveZone m_zoneTakeOilCan;
	
	[SerializeField] private Sprite m_layerOilCan;  
	[SerializeField] private Sprite m_layerStrawFirst;
	[SerializeField] private Sprite m_layerStrawSecond;

	public override void Awake()
	{
		base.Awake();

		m_zoneTakeOffStrawSecond.Hide();
		m_zoneTakeOilCan.Hide();
	}
	
	public override void Start()
	{
		base.Start();
		
		AddTriggerTask(m_zoneTakeOffStrawFirst, task => {

			m_zoneTakeOffStrawFirst.Hide();
			m_zoneTakeOffStrawSecond.Show();
			m_layerStrawFirst.Hide();
			if (!task.complete) PlaySound("32/hay");

		}, Cursor.Type.HandAnimated);

		AddTriggerTask(m_zoneTakeOffStrawSecond, task => {

			m_zoneTakeOffStrawSecond.Hide();
			m_zoneTakeOilCan.Show();
			m_layerStrawSecond.Hide();
			if (!task.complete) PlaySound("32/hay");

		}, Cursor.Type.HandAnimated);

		AddFindToolTask("32_oil_can", m_layerOilCan.gameObject, m_zoneTakeOilCan, task => {
			
			if (!task.complete)
			{
				// On the first pickup the zoom waits one second before disabling; when the task is
				// already complete it disables at once.
				DisableAt(1f);
			}
			else
			{
				Disable();
			}

		});
	}
}
