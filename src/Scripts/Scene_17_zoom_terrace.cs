/*
 * Runs the terrace close-up, where a sleeping cat walks to the milk, eats, and can then be clicked
 * to turn into Benny. Awake hides every cat animation except the sleep one, and also hides the
 * milk layer and the push zone. Start registers the three eyes, the push trigger and the ladder
 * pickup, then calls ValidateLayers. OnZoomClose calls ValidateLayers again, so flags set inside a
 * child zoom take effect here. The flags "17_cat_go" and "17_benny_morph" record progress, so a
 * later visit shows only the end state.
 */
using UnityEngine;

public class Scene_17_zoom_terrace : QuestScene
{
	[SerializeField] Sprite					m_layerLadder;
	[SerializeField] Sprite 				m_layerMilk;
	[SerializeField] ActiveZone				m_zoneTipDoor;
	[SerializeField] ActiveZone				m_zoneTipLight;
	[SerializeField] ActiveZone				m_zoneChair;
	[SerializeField] ActiveZone				m_zonePlate;
	[SerializeField] ActiveZone				m_zoneTakeLadder;
	[SerializeField] ActiveZone				m_zonePushCat;

	[SerializeField] CompositionSequence	m_animationClickCat;
	[SerializeField] CompositionSequence	m_animationCycleNoCat;
	[SerializeField] CompositionSequence	m_animationCatEat;
	[SerializeField] CompositionSequence	m_animationCatGoingEat;
	[SerializeField] CompositionSequence	m_animationCatSleep;

	[SerializeField] ActiveZone				m_zoneEye1Hide;
	[SerializeField] ActiveZone				m_zoneEye1Idle;
	[SerializeField] CompositionSequence	m_eye1Come;
	[SerializeField] CompositionSequence	m_eye1Hide;
	[SerializeField] CompositionSequence	m_eye1Idle;

	[SerializeField] ActiveZone				m_zoneEye2Hide;
	[SerializeField] ActiveZone				m_zoneEye2Idle;
	[SerializeField] CompositionSequence	m_eye2Come;
	[SerializeField] CompositionSequence	m_eye2Hide;
	[SerializeField] CompositionSequence	m_eye2Idle;

	[SerializeField] ActiveZone				m_zoneEye3Hide;
	[SerializeField] ActiveZone				m_zoneEye3Idle;
	[SerializeField] CompositionSequence	m_eye3Come;
	[SerializeField] CompositionSequence	m_eye3Hide;
	[SerializeField] CompositionSequence	m_eye3Idle;

	public override void Awake ()
	{
		base.Awake ();

		m_returnLocationID = "17_house_street";
		AudioSystem.PlayInternoise("17/zoom_terrace_idle");

		CreateLevelLink("portal_back", "17_house_street", Cursor.Type.MoveDown);
		CreateZoomLink(m_zoneChair, "17_zoom_chair");
		CreateZoomLink(m_zonePlate, "17_zoom_plate");

		ShowTipOnClick(m_zoneTipDoor, "17_door_click");
		ShowTipOnClick(m_zoneTipLight, "17_light_click");

		// Each of these sequences starts stopped and hidden, and is shown later by ValidateLayers
		// or by the push trigger; m_animationCatSleep is left as it is.
		m_animationCycleNoCat.Stop();
		m_animationCycleNoCat.Hide();

		m_animationClickCat.Stop();
		m_animationClickCat.Hide();

		m_animationCatEat.Stop();
		m_animationCatEat.Hide();

		m_animationCatGoingEat.Stop();
		m_animationCatGoingEat.Hide();

		m_layerMilk.Hide();
		m_zonePushCat.Hide();
	}

	public override void Start ()
	{
		base.Start ();

		Beholder.AddBeholderEye(name, 40, m_zoneEye1Hide, m_eye1Hide, m_eye1Come, m_zoneEye1Idle, m_eye1Idle);
		Beholder.AddBeholderEye(name, 41, m_zoneEye2Hide, m_eye2Hide, m_eye2Come, m_zoneEye2Idle, m_eye2Idle);
		Beholder.AddBeholderEye(name, 42, m_zoneEye3Hide, m_eye3Hide, m_eye3Come, m_zoneEye3Idle, m_eye3Idle);
		// The count of 3 matches the three AddBeholderEye calls above.
		Beholder.SetLevelBeholdersCount(name, 3);

		// The idle loop plays only while the cat has not left; ValidateLayers stops it when the
		// cat goes to the milk.
		if(!GameState.Has("17_cat_go"))
		{
			PlaySound("17/zoom_terrace_cat_idle", true);
		}

		ValidateLayers();

		// When task.complete is set, the one-off morph, its sound and the "17_benny_morph" write
		// are skipped, and only the looping scene without the cat is shown.
		AddTriggerTask(m_zonePushCat, (Task task)=>{
			m_zonePushCat.Hide();
			m_animationCatEat.Stop();
			m_animationCatEat.Hide();
			if (!task.complete)
			{
				GameState.Set("17_benny_morph", true);

				ZoomOut(m_animationClickCat.duration);

				PlaySound("17/17_cat_to_benny", false);

				m_animationClickCat.Show();
				m_animationClickCat.Play();
				// When the morph ends, it hands over to the looping cycle without the cat, which
				// then plays in place of the cat.
				m_animationClickCat.onFinish = (a)=>{
					ShowTip("12_cat_turn_into_benny");
					m_animationClickCat.Hide();
					m_animationCycleNoCat.Show();
					m_animationCycleNoCat.Play();
				};
			}
			else
			{
				m_animationCycleNoCat.Show();
				m_animationCycleNoCat.Play();
			}
		}, Cursor.Type.HandAnimated);

		AddFindToolTask("17_ladder", m_layerLadder.gameObject, m_zoneTakeLadder, (task)=>{
		});
	}

	public override void OnZoomClose(ZoomScene zoom)
	{
		base.OnZoomClose(zoom);

		ValidateLayers();
	}

	/// <summary>
	/// Does nothing until "17_milk_done" is set; that flag is read here and never written in this
	/// scene.
	/// </summary>
	void ValidateLayers()
	{
		if (GameState.Has("17_milk_done"))
		{
			if (!GameState.Has("17_cat_go"))
			{
				// The flag is set before the sequence starts, so a later call takes the else
				// branch instead of replaying the walk.
				GameState.Set("17_cat_go", true);

				m_layerMilk.Show();

				// The zoom-out span of 1 plus the walk's duration covers the one-second timer
				// below plus the walk animation.
				ZoomOut(1 + m_animationCatGoingEat.duration);
				StopSound("17/zoom_terrace_cat_idle");
				PlaySound("17/zoom_terrace_cat_go", false);
				// The chair zone is hidden for the whole sequence and shown again in onFinish, so
				// the chair zoom cannot open mid-animation.
				m_zoneChair.Hide();
				AddTimer(1f, (t)=>{
					m_animationCatSleep.Stop();
					m_animationCatSleep.Hide();
					m_animationCatGoingEat.Show();
					m_animationCatGoingEat.Play();
					// Once the walk finishes, the milk layer is hidden, the eating loop starts and
					// the cat becomes clickable.
					m_animationCatGoingEat.onFinish = (a)=>{
						m_animationCatGoingEat.Hide();
						m_layerMilk.Hide();
						m_animationCatEat.Show();
						m_animationCatEat.Play();
						m_zonePushCat.Show();
						m_zoneChair.Show();
					};
				});
			}
			else
			{
				m_animationCatSleep.Stop();
				m_animationCatSleep.Hide();
				// If the cat was already turned into Benny, the eating loop and the push zone stay
				// hidden.
				if(!GameState.Has("17_benny_morph"))
				{
					m_animationCatEat.Show();
					m_animationCatEat.Play();
					m_zonePushCat.Show();			
				}
			}
		}
	}
}
