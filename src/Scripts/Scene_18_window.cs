/*
 * Controls the window scene, which plays an intro movie on the first visit. It also plays the
 * window-opening animation once "18_window_opened" has been set by the chink zoom. ValidateLayers
 * runs at Start and after every zoom closes. The flag "18_opening_window" makes the opening
 * animation and its tip happen only once, and the portal to the father's room appears after that.
 * The opened-door layer follows "19_open_door", which the next room sets.
 */
using UnityEngine;

public class Scene_18_window : QuestScene
{
	[SerializeField] ActiveZone				m_zoneChink;
	[SerializeField] ActiveZone				m_portalForwardFatherRoom;
	[SerializeField] CompositionSequence	m_animationWindowOpening;
	[SerializeField] Sprite					m_layerDoorOpened;

	[SerializeField] ActiveZone				m_zoneEyeHide;
	[SerializeField] ActiveZone				m_zoneEyeIdle;
	[SerializeField] CompositionSequence	m_eyeCome;
	[SerializeField] CompositionSequence	m_eyeHide;
	[SerializeField] CompositionSequence	m_eyeIdle;

	public override void Awake ()
	{
		base.Awake ();

		// The return location is kept only while the window is closed; the opening callback clears
		// it within the same visit.
		if (!GameState.Has("18_window_opened"))
		{
			m_returnLocationID = "17_zoom_ladder";
		}
		CreateLevelLink("portal_back", "17_zoom_ladder", Cursor.Type.MoveDown);
		CreateZoomLink(m_zoneChink, "18_zoom_chink");
		CreateLevelLink(m_portalForwardFatherRoom, "19_father_room", Cursor.Type.MoveUp);
		m_portalForwardFatherRoom.Hide();

		m_animationWindowOpening.Stop();

		m_layerDoorOpened.Hide();
	}
	
	public override void Start ()
	{
		base.Start ();

		Beholder.AddBeholderEye(name, 43, m_zoneEyeHide, m_eyeHide, m_eyeCome, m_zoneEyeIdle, m_eyeIdle);
		Beholder.SetLevelBeholdersCount(name, 1);

		AudioSystem.PlayInternoise("18/window");

		PlayIntro();

		ValidateLayers();
	}
	
	public override void OnZoomClose(ZoomScene zoom)
	{
		base.OnZoomClose(zoom);

		ValidateLayers();
	}
	
	void ValidateLayers()
	{
		if (GameState.Has("18_window_opened"))
		{
			if (!GameState.Has("18_opening_window"))
			{
				GameState.Set("18_opening_window", true);

				PlaySound("18/window_open", false);

				m_animationWindowOpening.Play();
				m_animationWindowOpening.onFinish = (a) =>
				{
					ShowTip("18_window_opened");

					m_portalForwardFatherRoom.Show();
					// Clearing the return location and then asking the panel to refresh makes the
					// return button follow the new state.
					m_returnLocationID = string.Empty;
					IngamePanel.instance.ShowReturnButtonIfNeeded(this);
				};
			}
			else
			{
				// On later calls the animation is not played; it is only rewound and the portal
				// shown.
				m_animationWindowOpening.Rewind(true);
				m_portalForwardFatherRoom.Show();
			}
		}

		if(GameState.Has("19_open_door"))
		{
			m_layerDoorOpened.Show();
		}
	}

	void PlayIntro()
	{
		if( !GameState.Has("18_first_in") )
		{
			GameState.Set("18_first_in", true);

			m_movieFade.Show();
			// The fade is made fully opaque before the movie starts, and faded out when the movie
			// finishes.
			m_movieFade.opacity = 1f;

			PlaySound("18/18_intro_sfx", false);
			PlayVoice("18/18_intro_voice");
			Movie movie = PlayMovie("18_intro", 70.5f );
			
			movie.onFinish = () =>
			{
				StopSound("18/18_intro_sfx");
				StopVoice("18/18_intro_voice");

				m_movieFade.FadeOutAndHide();

				// The first-visit tip appears one second after the fade-out begins.
				AddTimer(1.0f, (t)=>{
					ShowTip("18_first_in");
				});
			};
			movie.LoadSubtitles("18_intro.srt");
		}
	}
}
