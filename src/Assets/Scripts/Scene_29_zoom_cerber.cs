/*
 * The cerber close-up takes the bone tool and gives the connectors tool in exchange. Clicking with
 * no tool selected plays an eye animation instead of the bone task.
 */
using UnityEngine;

public class Scene_29_zoom_cerber : ZoomScene {


	[SerializeField] ActiveZone m_zoneApplyBone;

	[SerializeField] CompositionSequence m_layerConnectors;
	[SerializeField] CompositionSequence m_animationApplyBone;
	[SerializeField] CompositionSequence m_animationEye;


	public override void Awake()
	{
		base.Awake();
		ShowTipOnClick(m_zoneApplyBone, "29_cerber_1", "29_cerber_2", "29_cerber_3");
		m_zoneApplyBone.onMouseClick += OnZoneApplyBoneClick;
		m_animationApplyBone.Stop();
		m_animationEye.StopAndHide();
	}

	public override void Start()
	{
		base.Start();

		// The sound is started with its second argument set to true, unlike the other sounds in
		// this scene.
		PlaySound("29/cerber", true);

		AddApplyToolTask("29_bone", (GameElement)m_zoneApplyBone, task=>{
			m_zoneApplyBone.Hide();
			m_animationApplyBone.Show();

			if(!task.complete) {
				// The main room reads this flag to hide the cerber zoom and show the bone layer.
				GameState.Set("29_zoom_cerber_unused");
				m_animationApplyBone.Play();

				AddTimer(m_animationApplyBone.duration, t=>{
					// The connectors fly to the inventory panel only after the bone animation
					// ends. The zoom then closes 1.5 seconds later.
					ToolFoundScreen.FlyToPanel(m_layerConnectors, delegate {
						Tools.Add("29_connectors");
						InventoryPanel.Reload();
					});
				});

				DisableAt(m_animationApplyBone.duration + 1.5f);
			} else {
				Disable();
			}
		});

	}

	void OnZoneApplyBoneClick(MouseResponder m)
	{
		// The eye animation plays only when no tool is active, so dropping the bone does not
		// trigger it.
		if(GenericPanel<InventoryPanel>.instance.activeTool == null) {
			m_zoneApplyBone.Hide();
			m_animationEye.ShowAndPlay();
			m_animationEye.onFinish = a=>{
				m_animationEye.Hide();
				m_zoneApplyBone.Show();
			};
		}
	}

}
