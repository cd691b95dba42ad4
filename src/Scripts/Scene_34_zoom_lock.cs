/*
 * Opens the grate lock with the 34_key tool. The first use sets 34_open_grate, which the alchemy
 * room reads to open its grate. It then runs a timed chain of layer changes and disables the zoom
 * at the end. When the task is already complete, the zoom disables at once.
 */
using UnityEngine;

public class Scene_34_zoom_lock : ZoomScene
{
	[SerializeField] private ActiveZone m_zoneApplyKey;  
	
	[SerializeField] private Sprite m_layerKey1;
	[SerializeField] private Sprite m_layerKey2;
	[SerializeField] private Sprite m_layerLock1;
	[SerializeField] private Sprite m_layerLock2;
	[SerializeField] private Sprite m_layerMask1;
	[SerializeField] private Sprite m_layerMask2;
	[SerializeField] private Sprite m_layerMask3;

	public override void Awake()
	{
		base.Awake();

		ShowTipOnClick(m_zoneApplyKey, "34_lock_1", "34_lock_2");

		m_layerKey1.Hide();
		m_layerKey2.Hide();
		m_layerLock2.Hide();
		m_layerMask3.Hide();
	}
	
	public override void Start()
	{
		base.Start();
	
		AddApplyToolTask("34_key", m_zoneApplyKey, task => {
			
			m_zoneApplyKey.Hide();

			// Timeline of the first use: the key slides in over 0.5 s; at 0.5 s it is swapped for
			// the second key layer; at 1.5 s the lock and masks crossfade to the open set; at 2.0
			// s the zoom disables.
			if (!task.complete)
			{
				PlaySoundAt("34/inser_key", 0.2f);
				GameState.Set("34_open_grate", true);
				
				m_layerKey1.Show();
				m_layerKey1.MoveTo(new Vector2(395f, 211f), 0.5f);

				AddTimer(0.5f, t => {
					m_layerKey1.FadeOutAndHide();
					m_layerKey2.ShowAndFadeIn();

					AddTimer(1f, tt => {
						m_layerKey2.FadeOutAndHide();
						
						m_layerLock1.FadeOutAndHide();
						m_layerMask1.FadeOutAndHide();
						m_layerMask2.FadeOutAndHide();
						
						m_layerLock2.ShowAndFadeIn();
						m_layerMask3.ShowAndFadeIn();

						AddTimer(0.5f, ttt => {
							Disable();
						});
					});
				});
			}
			else
			{
				Disable();
			}

		}, false);
	}
}
