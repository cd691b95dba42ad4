/// <summary>
/// Lets the player apply the 08_microphone tool. The first time, it sets 06_open_gate, fades in the
/// microphone and shadow layers and disables at 1 second; when the task is already complete, it
/// disables at once.
/// </summary>
public class Scene_06_zoom_microphone : ZoomScene
{
	[UnityEngine.SerializeField] private ActiveZone m_zoneApplyMicrophone;
	[UnityEngine.SerializeField] private Sprite m_layerMicrophone;
	[UnityEngine.SerializeField] private Sprite m_layerShadow;

	public override void Awake()
	{
		base.Awake();

		ShowTipOnClick(m_zoneApplyMicrophone, "06_microphone_first");
		m_layerMicrophone.Hide();
		m_layerShadow.Hide();
	}

	public override void Start()
	{
		base.Start();

		AddApplyToolTask("08_microphone", m_zoneApplyMicrophone, task =>
		{
			m_zoneApplyMicrophone.Hide();
			// Hidden in Awake, the two layers only appear through ShowAndFadeIn in this branch.
			if (!task.complete)
			{
				GameState.Set("06_open_gate", true);
				PlaySound("06/put_microphone");
				m_layerMicrophone.ShowAndFadeIn();
				m_layerShadow.ShowAndFadeIn();
				DisableAt(1);
			}
			else
			{
				Disable();
			}
		},
		false);
	}
}
