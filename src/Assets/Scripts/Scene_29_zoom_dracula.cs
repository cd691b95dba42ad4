/*
 * The coffin close-up runs a chain of tasks: taking the rope reveals the bat ornament zone,
 * applying the ornament reveals the cover zone, and removing the cover reveals the card zoom. Each
 * step's callback also rebuilds the finished state when its task is already complete.
 * ValidateLayers hides the card after the card zoom reports it taken.
 */
using UnityEngine;

public class Scene_29_zoom_dracula : QuestScene {


	[SerializeField] ActiveZone m_zoneApplyBatOrnament;
	[SerializeField] ActiveZone m_zoneZoomCard;
	[SerializeField] ActiveZone m_zoneTakeOffCover;
	[SerializeField] ActiveZone m_zoneTakeRope;

	[SerializeField] Sprite m_layerCard;
	[SerializeField] Sprite m_layerRope;

	[SerializeField] CompositionSequence m_animationApplyBatOrnament;
	[SerializeField] CompositionSequence m_animationCoverDown;


	public override void Awake()
	{
		base.Awake();

		m_returnLocationID = "29_scary_room";

		CreateLevelLink("portal_back", "29_scary_room", Cursor.Type.MoveDown);

		CreateZoomLink(m_zoneZoomCard, "29_zoom_card");

		ShowTipOnClick(m_zoneApplyBatOrnament, "29_bat_ornament");

		m_zoneApplyBatOrnament.Hide();
		m_zoneZoomCard.Hide();
		m_zoneTakeOffCover.Hide();

		m_animationApplyBatOrnament.Stop();
		m_animationCoverDown.StopAndHide();
	}

	public override void Start()
	{
		base.Start();

		AddFindToolTask("29_rope", m_layerRope.gameObject, m_zoneTakeRope, task=>{
			// The ornament zone is shown on both branches, so it also appears again on later
			// visits.
			m_zoneApplyBatOrnament.Show();
			if(!task.complete) {
				GameState.Set("29_take_rope");
				// This matches the check in the winch zoom: whichever of the rope and the sump
				// comes second raises the well hint flag.
				if(GameState.Has("29_sump_open")) {
					GameState.SetIfNot("29_well_rope_enable");
				}
			}
		});

		AddApplyToolTask("28_bat_ornament", (GameElement)m_zoneApplyBatOrnament, task=>{
			m_zoneApplyBatOrnament.Hide();
			if(!task.complete) {
				PlaySound("29/bat_ornament", false);
				m_animationApplyBatOrnament.Play();
				// The cover zone appears only after the ornament animation ends, which keeps the
				// cover from being removed mid-animation.
				m_animationApplyBatOrnament.onFinish = a=>m_zoneTakeOffCover.Show();
			} else {
				m_animationApplyBatOrnament.Rewind(true);
				m_zoneTakeOffCover.Show();
			}
		});

		AddTriggerTask(m_zoneTakeOffCover, task=>{
			m_zoneTakeOffCover.Hide();
			m_animationApplyBatOrnament.Hide();
			m_animationCoverDown.Show();
			if(!task.complete) {
				// The main room shows its opened-coffin layer when this flag is set.
				GameState.Set("29_coffin_opened");
				PlaySound("29/coffin_cap_remove", false);
				m_animationCoverDown.Play();
				m_animationCoverDown.onFinish = a=>{
					m_zoneZoomCard.Show();
				};
			} else {
				m_animationCoverDown.Rewind(true);
				// On a revisit, the card zoom stays hidden once the card has been taken.
				if(!GameState.Has("29_take_card")) {
					m_zoneZoomCard.Show();
				}
			}
		}, Cursor.Type.HandAnimated);
		
		ValidateLayers();
	}

	public override void OnZoomClose (ZoomScene zoom)
	{
		base.OnZoomClose (zoom);
		// When the card zoom closes after the card is taken, this hides the card layer.
		ValidateLayers();
	}

	void ValidateLayers()
	{
		if(GameState.Has("29_take_card")) {
			m_layerCard.Hide();
		}
	}


}
