/*
 * Controls the basement: links back to the square and forward to the alchemy room, zooms on a
 * brick and a lock, and two beholder eyes. The door is driven by the 33_open_door flag, which the
 * lock zoom sets. ValidateLayers reads that flag in Start and after each zoom closes. It plays the
 * opening animation once, guarded by 33_door_opening, and on later calls only shows the open end
 * state.
 */
using UnityEngine;

public class Scene_33_basement : QuestScene
{
	[SerializeField] private ActiveZone m_portalForward;  
	[SerializeField] private ActiveZone m_zoneZoomBrick;  
	[SerializeField] private ActiveZone m_zoneZoomLock;
	
	[SerializeField] private CompositionSequence m_animationDoorOpening;
	[SerializeField] private Sprite m_layerLockRust;
	
    [SerializeField] private ActiveZone m_zoneEyeHide;
    [SerializeField] private ActiveZone m_zoneEyeIdle;
    [SerializeField] private Sprite m_eyeCome;
    [SerializeField] private Sprite m_eyeHide;
    [SerializeField] private Sprite m_eyeIdle;
    [SerializeField] private ActiveZone m_zoneEyeWormHide;
    [SerializeField] private ActiveZone m_zoneEyeWormIdle;
    [SerializeField] private CompositionSequence m_eyeWormCome;
    [SerializeField] private CompositionSequence m_eyeWormHide;
    [SerializeField] private CompositionSequence m_eyeWormIdle;

	public override void Awake()
	{
		base.Awake();

		// The square stays the return location only while the door is shut; once the door has
		// opened, this line is skipped and the value stays unset.
		if (!GameState.Has("33_open_door"))
		{
			m_returnLocationID = "30_square";
		}

		CreateLevelLink("portal_back", "30_square", Cursor.Type.MoveDown);
		CreateLevelLink(m_portalForward, "34_alchemy_room", Cursor.Type.MoveRightUp);

		CreateZoomLink(m_zoneZoomBrick, "33_zoom_brick");
		CreateZoomLink(m_zoneZoomLock, "33_zoom_lock");

		// The forward portal starts hidden; ValidateLayers shows it once the door is open.
		m_portalForward.Hide();
		m_animationDoorOpening.StopAndHide();
	}

	public override void Start()
	{
		base.Start();

		// Beholders

        Beholder.AddBeholderEye(name,   82,    m_zoneEyeHide,    m_eyeHide,    m_eyeCome,    m_zoneEyeIdle,    m_eyeIdle);
        Beholder.AddBeholderEye(name,   83,    m_zoneEyeWormHide,    m_eyeWormHide,    m_eyeWormCome,    m_zoneEyeWormIdle,    m_eyeWormIdle);
        // The count of 3 is a literal number, separate from the two eyes registered just above.
        Beholder.SetLevelBeholdersCount(name, 3);

		ValidateLayers();
	}

	public override void OnZoomClose(ZoomScene zoom)
	{
		base.OnZoomClose(zoom);

		ValidateLayers();
	}

	private void ValidateLayers()
	{
		// 33_rust_remove is set by the lock zoom when oil is applied to the rust.
		if (GameState.Has("33_rust_remove"))
		{
			m_layerLockRust.Hide();
		}

		if (GameState.Has("33_open_door"))
		{
			
			if (!GameState.Has("33_door_opening"))
			{
				// The flag is set straight away, before the timer, so only the first call starts
				// the animation; any later call takes the else branch.
				GameState.Set("33_door_opening", true);

				AddTimer(1f, tt => {
					
					PlaySound("33/open_door");
					m_animationDoorOpening.ShowAndPlay();
					
					m_animationDoorOpening.onFinish = a => {
						m_portalForward.Show();
						// When the animation finishes, the return location is cleared and the
						// panel is asked to update this scene's return button, so the change takes
						// effect without leaving the scene.
						m_returnLocationID = string.Empty;	
						IngamePanel.instance.ShowReturnButtonIfNeeded(this);
					};
				});
			}
			else
			{
				// On later visits there is no sound and no timer: the opening animation is shown
				// and rewound instead of played, and the portal appears straight away.
				m_animationDoorOpening.Show();
				m_animationDoorOpening.Rewind(false);
				m_animationDoorOpening.Rewind(true);
				m_portalForward.Show();
			}
		}
	}
}
