/*
 * Pedestal close-up scene, played as a chain of steps. Applying the ornament reveals the book
 * zone, and opening the book swaps the closed cover and latch for the open ones and shows the
 * piano key. Taking the key sets "08_take_piano_key" and removes the music-machine goal. Leaving
 * happens once both the key is taken and eye 13 is found, in either order: the pedestal is marked
 * disabled and the chapel interior loads after 1.5 seconds.
 */
using System;
using UnityEngine;

//----------------------------------------------------------------
public class Scene_08_zoom_pedestal : QuestScene
{

	//......................
	[SerializeField] private Sprite			m_layerPianoKey;
	[SerializeField] private Sprite			m_layerCoverOpened;
	[SerializeField] private Sprite			m_layerCoverClosed;
	[SerializeField] private Sprite			m_layerLatchOpened;
	[SerializeField] private Sprite			m_layerLatchClosed;
	[SerializeField] private Sprite			m_layerOrnamentPart2;
	[SerializeField] private Sprite			m_layerOrnamentPart1;
	[SerializeField] private Sprite			m_layerMask;

	//......................
	[SerializeField] private ActiveZone		m_zoneTakePianoKey;
	[SerializeField] private ActiveZone		m_zoneBookOpen;
	[SerializeField] private ActiveZone		m_zoneApplyOrnament;

	[SerializeField] private ActiveZone		m_zoneEyeHide;
	[SerializeField] private ActiveZone		m_zoneEyeIdle;

	[SerializeField] private CompositionSequence	m_eyeCome;
	[SerializeField] private CompositionSequence	m_eyeHide;
	[SerializeField] private CompositionSequence	m_eyeIdle;
	//----------------------------------------------------------------
	public override void Awake() 
	{
		base.Awake();
		m_returnLocationID = "08_chapel_inside";

		// This goal is added on every Awake and is removed by the piano key callback.
		Profiles.current.journal.GoalsAdd("goals_008_click_music_machine");

		ShowTipOnClick(m_zoneApplyOrnament, new string[]{ "08_apply_ornament" });
		CreateLevelLink("portal_back", "08_chapel_inside", Cursor.Type.MoveDown);

		// These zones and layers start hidden, and only the task callbacks in Start show them.
		m_zoneTakePianoKey.Hide ();
		m_zoneBookOpen.Hide ();

		m_layerPianoKey.Hide ();
		m_layerCoverOpened.Hide ();
		m_layerLatchOpened.Hide ();
		m_layerOrnamentPart1.Hide ();
		m_layerOrnamentPart2.Hide ();
		m_layerMask.Hide ();
	}

	//----------------------------------------------------------------
	public override void Start () 
	{
		base.Start ();

		// The same number is used for the eye and for the "find_beholder_" flag checked in the key
		// callback, so both stay in step.
		int eyeNum = 13;

		Beholder.AddBeholderEye(name, eyeNum, m_zoneEyeHide, m_eyeHide, m_eyeCome, m_zoneEyeIdle, m_eyeIdle);
		Beholder.SetLevelBeholdersCount (name, 1);

		m_zoneEyeIdle.onMouseClick += a => 
		{
			// This covers the key being taken before the eye is clicked. If the eye comes first,
			// the check in the key callback handles the exit instead.
			if (GameState.Has ("08_take_piano_key"))
			{
				GameState.Set ("08_zoom_pedestal_disable", true);
				AddTimer (1.5f, delegate
				{
					App.LoadLevel ("08_chapel_inside");
				});
			}
		};

		//......................
		m_zoneApplyOrnament.onMouseClick += delegate(MouseResponder click) 
		{
			// Clicking the zone before the ornament is applied adds the book goal, and the apply
			// callback removes it.
			Profiles.current.journal.GoalsAdd("goals_008_click_book");
		};

		AddApplyToolTask ("07_ornament", m_zoneApplyOrnament, (task) => 
		{
			m_zoneApplyOrnament.Hide ();
			m_zoneBookOpen.Show ();
			Profiles.current.journal.GoalsRemove("goals_008_click_book");

			ShowItemForTask (m_layerOrnamentPart1, task);
			ShowItemForTask (m_layerOrnamentPart2, task);

			// The sound and tip are played only when task.complete is false, while the layers
			// above are set in either case.
			if (!task.complete)
			{
				PlaySound ("08/apply_ornament", false);
				ShowTip ("08_zoom_pedestal");
			}
		}, false);

		//......................
		AddTriggerTask (m_zoneBookOpen, (task) =>
		{
			m_zoneBookOpen.Hide ();
			m_zoneTakePianoKey.Show ();

			// Opening the book hides the closed cover, the closed latch and both ornament parts,
			// then shows the opened versions, the mask and the key.
			HideItemForTask(m_layerCoverClosed, task);
			HideItemForTask(m_layerLatchClosed, task);
			HideItemForTask(m_layerOrnamentPart2, task);
			HideItemForTask(m_layerOrnamentPart1, task);
			ShowItemForTask (m_layerCoverOpened, task);
			ShowItemForTask (m_layerLatchOpened, task);
			ShowItemForTask (m_layerMask, task);
			ShowItemForTask (m_layerPianoKey, task);

			if (!task.complete)
			{
				PlaySound ("08/opening_book", false);
			}
		}, Cursor.Type.HandAnimated);

		//......................
		AddFindToolTask ("08_piano_key", m_layerPianoKey.gameObject, m_zoneTakePianoKey, (task) => 
		{
			Profiles.current.journal.GoalsRemove("goals_008_click_music_machine");

			if (!task.complete)
			{
				GameState.Set ("08_take_piano_key", true);

				// The exit starts only if eye 13 was already found; otherwise the eye click
				// handler does it later.
				if (GameState.Has ("find_beholder_" + eyeNum))
				{
					GameState.Set ("08_zoom_pedestal_disable", true);
					AddTimer (1.5f, delegate
					{
						App.LoadLevel ("08_chapel_inside");
					});
				}
			}
		});
	}
} //class Scene_08_zoom_pedestal
