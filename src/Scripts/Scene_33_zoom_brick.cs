/*
 * Holds the flint and beholder eye 84 in the brick close-up. The zoom closes 1.5 seconds after the
 * flint is taken if GameState already has find_beholder_84. It also closes 1.5 seconds after the
 * idle eye is clicked if 33_find_flintstone is already set.
 */
using UnityEngine;

public class Scene_33_zoom_brick : ZoomScene
{
	[SerializeField] private ActiveZone m_zoneTakeFlint;  
	[SerializeField] private Sprite m_layerFlint;
	[SerializeField] private ActiveZone m_zoneEyeHide;
    [SerializeField] private ActiveZone m_zoneEyeIdle;
    [SerializeField] private CompositionSequence m_eyeCome;
    [SerializeField] private CompositionSequence m_eyeHide;
    [SerializeField] private CompositionSequence m_eyeIdle;

	public override void Awake()
	{
		base.Awake();
	}
	
	public override void Start()
	{
		base.Start();

		// eyeNum is used both to register the eye and to build the find_beholder_84 key below, so
		// both checks refer to the same eye.
		var eyeNum = 84;

		Beholder.AddBeholderEye(name,   eyeNum,    m_zoneEyeHide,    m_eyeHide,    m_eyeCome,    m_zoneEyeIdle,    m_eyeIdle);
		m_zoneEyeIdle.onMouseClick += (a) => {
			if(GameState.Has("33_find_flintstone")) DisableAt(1.5f);
		};

		AddFindToolTask("33_flintstone", m_layerFlint.gameObject, m_zoneTakeFlint, task => {
			
			if (!task.complete)
			{
				// This flag is read by the idle-eye click handler above.
				GameState.Set("33_find_flintstone", true);
				if (GameState.Has("find_beholder_"+eyeNum)) DisableAt(1.5f);
			}
		});
	}
}
