/*
 * Holds the snake sign, the key and beholder eye 88 on the shelf. The key zone starts hidden and
 * is revealed only when the snake sign is found, so the sign must be taken first. The zoom closes
 * 1.5 seconds after the key is found if find_beholder_88 is already set. It also closes 1.5
 * seconds after the idle eye is clicked if 34_find_key is already set.
 */
using UnityEngine;

public class Scene_34_zoom_shelf : ZoomScene
{
	[SerializeField] private ActiveZone m_zoneTakeKey;  
	[SerializeField] private ActiveZone m_zoneTakeSnakeSign;  
	
	[SerializeField] private Sprite m_layerKey;
	[SerializeField] private Sprite m_layerKeyShadow;  
	[SerializeField] private Sprite m_layerSnakeSign;  
	[SerializeField] private Sprite m_layerSnakeSignShadow;
	
	[SerializeField] private ActiveZone m_zoneEyeHide;
    [SerializeField] private ActiveZone m_zoneEyeIdle;
    [SerializeField] private CompositionSequence m_eyeCome;
    [SerializeField] private CompositionSequence m_eyeHide;
    [SerializeField] private CompositionSequence m_eyeIdle;

	public override void Awake()
	{
		base.Awake();

		m_zoneTakeKey.Hide();
	}

	public override void Start()
	{
		base.Start();
		var eyeNum = 88;
		
		Beholder.AddBeholderEye(name,   eyeNum,    m_zoneEyeHide,    m_eyeHide,    m_eyeCome,    m_zoneEyeIdle,    m_eyeIdle);
		m_zoneEyeIdle.onMouseClick += (a) => {
			if(GameState.Has("34_find_key")) DisableAt(1.5f);
		};

		AddFindToolTask("34_snake_sign", m_layerSnakeSign.gameObject, m_zoneTakeSnakeSign, task => {

			// This runs on both branches, so on a return visit after the sign was taken the key
			// zone is shown again.
			m_zoneTakeKey.Show();
			m_layerSnakeSignShadow.Hide();
			
			if (!task.complete)
			{
			}
			
		});
	
		
		AddFindToolTask("34_key", m_layerKey.gameObject, m_zoneTakeKey, task => {

			m_layerKeyShadow.Hide();

			if (!task.complete)
			{
				// 34_find_key is the flag the idle-eye click handler above checks.
				GameState.Set("34_find_key", true);
				if (GameState.Has("find_beholder_"+eyeNum)) DisableAt(1.5f);
			}
		});
	}
}
