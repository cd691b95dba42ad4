/// <summary>
/// Lets the player take an ornament from a stone through a find-tool task. The first time, it
/// writes 07_take_ornament, which the graves scene uses to hide its ornament layer, and disables at
/// 1.5 seconds; if the task was already complete, it disables at once.
/// </summary>
public class Scene_07_zoom_stone : ZoomScene
{
	[UnityEngine.SerializeField] private Sprite m_layerOrnament;
	[UnityEngine.SerializeField] private Sprite m_layerOrnamentIn;
	[UnityEngine.SerializeField] private ActiveZone m_zoneTakeOrnament;
	[UnityEngine.SerializeField] private ActiveZone m_zoneTip;

	public override void Awake()
	{
		base.Awake();

		ShowTipOnClick(m_zoneTip, "07_stone_1", "07_stone_2");
		m_layerOrnament.Hide();
	}

	public override void Start()
	{
		base.Start();

		AddFindToolTask("07_ornament#1", m_layerOrnament.gameObject, m_zoneTakeOrnament, task => 
		{
			// Both branches swap the inset ornament layer for the takeable one before the complete
			// check.
			m_layerOrnamentIn.Hide();
			m_layerOrnament.Show();

			if (!task.complete)
			{
				GameState.Set("07_take_ornament", true);
				DisableAt(1.5f);
			}
			else
			{
				Disable();
			}
		});
	}
}
