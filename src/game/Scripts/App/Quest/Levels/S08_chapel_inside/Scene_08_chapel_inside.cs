/*
 * Runs the chapel interior scene, where the bells minigame result decides most of what is shown.
 * Awake picks the ambient loop from the "08_mg_bells_complete" flag, creates the links to the
 * street, the pedestal and bells close-ups and the ropes minigame, and hides the microphone and
 * the idle bells animation. Start registers the watching eye and the tool tasks. Once the minigame
 * is complete, Start swaps the bells visuals, plays the bells movie on the first visit only and
 * then reveals the microphone for pickup.
 */
using System;
using UnityEngine;

//----------------------------------------------------------------
public class Scene_08_chapel_inside : QuestScene
{
	[SerializeField] private ActiveZone	m_zonePedestal;
	[SerializeField] private ActiveZone	m_zoneRopes;
	[SerializeField] private ActiveZone	m_zoneBells;

	[SerializeField] private ActiveZone	m_zoneTakeRustRemover;
	[SerializeField] private ActiveZone	m_zoneTakeMicrophone;

	[SerializeField] private ActiveZone	m_zoneEyeHide;
	[SerializeField] private ActiveZone	m_zoneEyeIdle;

	[SerializeField] private Sprite		m_eyeCome;
	[SerializeField] private Sprite		m_eyeHide;
	[SerializeField] private Sprite		m_eyeIdle;

	//-------------------------------------
	[SerializeField] private Sprite		m_layerRustRemover;
	[SerializeField] private Sprite		m_layerMicrophone;

	[SerializeField] private CompositionSequence	m_animationBellsIdle;
	[SerializeField] private CompositionSequence	m_animationBellsMechanism;


	//----------------------------------------------------------------
	public override void Awake()
	{
		base.Awake ();

		m_returnLocationID = "07_chapel_street";

		// The ambient loop is chosen from the same flag that Start checks, so the sound matches
		// the bells state shown.
		if (!GameState.Has ("08_mg_bells_complete"))
		{
			AudioSystem.PlayInternoise ("08/08_idle");
		}
		else
		{
			AudioSystem.PlayInternoise ("08/08_rope");
		}

		CreateLevelLink("portal_back", "07_chapel_street", Cursor.Type.MoveDown);
		CreateFSZoomLink (m_zonePedestal, "08_zoom_pedestal", Cursor.Type.Zoom);
		CreateFSZoomLink (m_zoneBells, "08_zoom_bells", Cursor.Type.MoveUp);
		CreateMGLink(m_zoneRopes, "08_mg_bells", Cursor.Type.Zoom);

		// These are hidden by default, and only the completed-bells branch in Start shows them
		// again.
		m_layerMicrophone.Hide ();
		m_zoneTakeMicrophone.Hide ();

		m_animationBellsIdle.StopAndHide ();
	}

	//----------------------------------------------------------------
	public override void Start()
	{
		base.Start ();


		// This is eye number 12 for this level, and the level is declared to hold exactly one eye.
		Beholder.AddBeholderEye (name, 12, m_zoneEyeHide, m_eyeHide, m_eyeCome, m_zoneEyeIdle, m_eyeIdle);
		Beholder.SetLevelBeholdersCount (name, 1);

		//-------------------------------------
		if (Tools.HaveAlive ("08_reel"))
		{
			// The reel can only be applied to the ropes while it is still in the inventory.
			RegisterClosesApplyTool ("08_reel", m_zoneRopes);
		}

		if (GameState.Has ("08_zoom_pedestal_disable"))
		{
			// The pedestal close-up sets this flag once its piano key is taken, so the pedestal
			// can no longer be entered.
			m_zonePedestal.Hide ();
		}

		//..............................................................	
		AddFindToolTask ("08_rust_remover", m_layerRustRemover.gameObject, m_zoneTakeRustRemover, (task) => 
		{
		});

		//..............................................................

		if (GameState.Has ("08_mg_bells_complete"))
		{
			Profiles.current.journal.GoalsRemove ("goals_006_click_gate");

			m_zoneRopes.Hide ();
			m_zoneBells.Hide ();
			m_animationBellsMechanism.StopAndHide ();
			m_animationBellsIdle.ShowAndPlay ();

			if (!GameState.Has ("08_bells_done"))
			{
				// The flag is set before the movie starts, so a later visit takes the else branch
				// and skips the movie.
				GameState.Set ("08_bells_done", true);

				// The fade is shown at full opacity before the movie and is faded out in onFinish.
				m_movieFade.Show ();
				m_movieFade.opacity = 1f;

				PlaySound ("08/bells_done", false);
				PlayMovie ("08_bells", 6f).onFinish = () => 
				{
					PublisherLib.instance.ActivateRating (name);

					StopSound ("08/bells_done");

					m_movieFade.FadeOutAndHide ();

					m_zoneTakeMicrophone.Show ();
					m_layerMicrophone.Show ();

					// The tip waits one second after the movie finishes, so it appears after the
					// fade-out has started.
					AddTimer(1f, delegate
					{
						ShowTip ("08_after_catscene");
					});
				};
			}
			else
			{
				m_zoneTakeMicrophone.Show ();
				m_layerMicrophone.Show ();
			}
		}

		//..............................................................
		AddFindToolTask ("08_microphone", m_layerMicrophone.gameObject, m_zoneTakeMicrophone, (task) => 
		{
			if (task.complete == false)
			{
				// The flag is set only when task.complete is false, the same guard the other
				// callbacks use around one-time effects.
				GameState.Set ("08_microphone_get", true);
			}
		});
	}
}
