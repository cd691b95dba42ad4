/*
 * Takes the card as a found tool, sets "29_take_card" on first pickup so the dracula zoom hides
 * its card layer, and closes after 1.5 seconds, or at once if the task was already complete.
 */
using UnityEngine;

public class Scene_29_zoom_card : ZoomScene {

	[SerializeField] ActiveZone m_zoneTakeCard;

	[SerializeField] Sprite m_layerCard;


	public override void Awake()
	{
		base.Awake();
	}

	public override void Start()
	{
		base.Start();

		AddFindToolTask("29_card", m_layerCard.gameObject, m_zoneTakeCard, task=>{
			if(!task.complete) {
				GameState.Set("29_take_card"); 
				DisableAt(1.5f);
			} else {
				Disable();
			}
		});
	}
}
