/*
 * Manages the alchemy room: a return link to the basement, zooms on the lock, shelf, table and
 * window, a minigame portal behind a grate, and three beholder eyes. ValidateLayers reacts to the
 * 34_open_grate flag set by the lock zoom. On the first call it zooms out and plays the grate
 * animation once. On later calls it shows the grate already open, plus either the minigame portal
 * or, once 34_mg_alchemy_complete is set, a call to ActivateRating. It also hides the pink powder
 * once the table zoom records it as taken.
 */
using UnityEngine;

public class Scene_34_alchemy_room : QuestScene
{
	[SerializeField] private ActiveZone m_portalMgAlchemy;  
	[SerializeField] private ActiveZone m_zoneZoomLock;  
	[SerializeField] private ActiveZone m_zoneZoomShelf;
	[SerializeField] private ActiveZone m_zoneZoomTable;
	[SerializeField] private ActiveZone m_zoneZoomWindow;
	
	[SerializeField] private Sprite m_layerLock;
	[SerializeField] private Sprite m_layerPowderPink;
	
	[SerializeField] private CompositionSequence m_animationGrateOpening;
	
    [SerializeField] private ActiveZone m_zoneEyeFlyHide;
    [SerializeField] private ActiveZone m_zoneEyeFlyIdle;
    [SerializeField] private CompositionSequence m_eyeFlyCome;
    [SerializeField] private CompositionSequence m_eyeFlyHide;
    [SerializeField] private CompositionSequence m_eyeFlyIdle;
    [SerializeField] private ActiveZone m_zoneEyeLarvaHide;
    [SerializeField] private ActiveZone m_zoneEyeLarvaIdle;
    [SerializeField] private CompositionSequence m_eyeLarvaCome;
    [SerializeField] private CompositionSequence m_eyeLarvaHide;
    [SerializeField] private CompositionSequence m_eyeLarvaIdle;
    [SerializeField] private ActiveZone m_zoneEyeWormHide;
    [SerializeField] private ActiveZone m_zoneEyeWormIdle;
    [SerializeField] private CompositionSequence m_eyeWormCome;
    [SerializeField] private CompositionSequence m_eyeWormHide;
    [SerializeField] private CompositionSequence m_eyeWormIdle;

	public override void Awake()
	{
		base.Awake();

		m_returnLocationID = "33_basement";
		CreateLevelLink("portal_back", "33_basement", Cursor.Type.MoveDown);
		CreateMGLink(m_portalMgAlchemy, "34_mg_alchemy", Cursor.Type.Zoom);

		CreateZoomLink(m_zoneZoomLock, "34_zoom_lock");
		CreateZoomLink(m_zoneZoomShelf, "34_zoom_shelf");
		CreateZoomLink(m_zoneZoomTable, "34_zoom_table");
		CreateZoomLink(m_zoneZoomWindow, "34_zoom_window");

		// The minigame portal stays hidden until the grate has opened.
		m_portalMgAlchemy.Hide();
		m_animationGrateOpening.Stop();
	}

	public override void Start()
	{
		base.Start();

		// Beholders

        Beholder.AddBeholderEye(name,   85,    m_zoneEyeFlyHide,    m_eyeFlyHide,    m_eyeFlyCome,    m_zoneEyeFlyIdle,    m_eyeFlyIdle);
        Beholder.AddBeholderEye(name,   86,    m_zoneEyeWormHide,    m_eyeWormHide,    m_eyeWormCome,    m_zoneEyeWormIdle,    m_eyeWormIdle);
        Beholder.AddBeholderEye(name,   87,    m_zoneEyeLarvaHide,    m_eyeLarvaHide,    m_eyeLarvaCome,    m_zoneEyeLarvaIdle,    m_eyeLarvaIdle);
        // The count of 7 is a literal number and is not derived from the three eyes registered
        // here.
        Beholder.SetLevelBeholdersCount(name, 7);

		// The first-entry tip is shown once, one second after entering, and is guarded by
		// 34_first_in.
		if (!GameState.Has("34_first_in"))
		{
			GameState.Set("34_first_in", true);

			AddTimer(1f, t => {
				ShowTip("34_first_in");
			});
		}

		ValidateLayers();
	}

	public override void OnZoomClose(ZoomScene zoom)
	{
		base.OnZoomClose(zoom);

		ValidateLayers();
	}

	private void ValidateLayers()
	{
		if (GameState.Has("34_open_grate"))
		{
			if (!GameState.Has("34_grate_opening"))
			{
				GameState.Set("34_grate_opening", true);

				// The zoom-out covers the one-second delay plus the animation. For example, a
				// 2-second animation gives a 3-second zoom-out.
				ZoomOut(1f + m_animationGrateOpening.duration);

				AddTimer(1f, t => {	
					
					m_layerLock.Hide();
					PlaySound("34/open_grate");
					m_animationGrateOpening.Play();

					// The minigame portal appears only when the grate animation finishes.
					m_animationGrateOpening.onFinish = a => {
						m_portalMgAlchemy.Show();
					};
				});
			}
			else
			{
				m_layerLock.Hide();
				// The grate animation is rewound instead of played, with no sound and no delay.
				m_animationGrateOpening.Rewind(true);
				
				// Once the minigame is complete, the portal stays hidden and ActivateRating is
				// called with this scene's name, on each ValidateLayers call that reaches this
				// branch.
				if (!GameState.Has("34_mg_alchemy_complete"))
				{
					m_portalMgAlchemy.Show();
				}
				else
				{
					PublisherLib.instance.ActivateRating(name);
				}
			}
		}

		// 34_take_pink_powder is set by the table zoom when the pink powder is found there.
		if (GameState.Has("34_take_pink_powder"))
		{
			m_layerPowderPink.Hide();
		}
	}
}
