using UnityEngine;

/// <summary>
/// A zoom view with a beetle, a pulverizer and beholder eye 96. Both find tasks are grouped into
/// one composite task. When both are found it sets "35_arba_find_all", and the zoom closes after
/// 1.5 s once the eye is also found, whichever comes last.
/// </summary>
public class Scene_35_zoom_arba : ZoomScene {

	[SerializeField] ActiveZone m_zoneTakeBeetle;//Взять жука
	[SerializeField] ActiveZone m_zoneTakePulverizer; // Взять опрыскиватель

	[SerializeField] Sprite m_layerBeetle;
	[SerializeField] Sprite m_layerPulverizer;
	
	[SerializeField] ActiveZone m_zoneEyeHide;
	[SerializeField] ActiveZone m_zoneEyeIdle;
	[SerializeField] CompositionSequence m_eyeCome;
	[SerializeField] CompositionSequence m_eyeHide;
	[SerializeField] CompositionSequence m_eyeIdle;

	public override void Awake( )
	{
		base.Awake( );
		
		
	}
	public override void Start( )
	{
		base.Start ( );
		
		// Used only to build the "find_beholder_96" flag; registration passes the literal 96.
		int eyeNum = 96;
		Beholder.AddBeholderEye( name, 96, m_zoneEyeHide, m_eyeHide, m_eyeCome, m_zoneEyeIdle, m_eyeIdle );
		
		m_zoneEyeIdle.onMouseClick += ( a )=>
		{
			if (GameState.Has("35_arba_find_all"))
				DisableAt(1.5f);
		};
		// The individual task callbacks are empty; all completion logic sits on the composite
		// task's onComplete.
		MakeCompositeTask("35_zoom_arba_unused", new Task[] {
			AddFindToolTask("35_beetle#1",m_layerBeetle.gameObject, m_zoneTakeBeetle, task => {
			}),
			AddFindToolTask("35_pulverizer",m_layerPulverizer.gameObject, m_zoneTakePulverizer, task =>
			{
			})}).onComplete+= (Task a)=>
			{
				GameState.Set("35_arba_find_all", true);
				if(GameState.Has("find_beholder_"+eyeNum))
					DisableAt(1.5f);
			};

	}
}
