/*
 * A zoom view with a green pencil, a blue powder, a flower hint and beholder eye 91. Taking the
 * pencil reveals the blue powder's pickup zone. The zoom closes after 1.5 s once both the powder
 * and the eye have been found, in either order: the eye click checks the powder flag, and the
 * powder task checks the eye flag.
 */
using UnityEngine;

public class Scene_34_zoom_window : ZoomScene {

	[SerializeField] ActiveZone m_zoneTakeGreenPencil;//Взять зелёный карандаш
	[SerializeField] ActiveZone m_zoneTakePowderBlue;  // Взять синий порошок
	[SerializeField] ActiveZone m_zoneTipFlower; // Подсказка к цветку

	[SerializeField] Sprite m_layerGreenPencil;
	[SerializeField] Sprite m_layerPowderBlue;

	[SerializeField] ActiveZone m_zoneEyeHide;
	[SerializeField] ActiveZone m_zoneEyeIdle;
	[SerializeField] CompositionSequence m_eyeCome;
	[SerializeField] CompositionSequence m_eyeHide;
	[SerializeField] CompositionSequence m_eyeIdle;

	public override void Awake( )
	{
		base.Awake( );

		ShowTipOnClick( m_zoneTipFlower, "34_flower" );

		m_zoneTakePowderBlue.Hide();

	}
	public override void Start( )
	{
		base.Start ( );

		// The same number registers the eye and forms its "find_beholder_91" flag checked below.
		int eyeNum = 91;
		Beholder.AddBeholderEye( name, eyeNum, m_zoneEyeHide, m_eyeHide, m_eyeCome, m_zoneEyeIdle, m_eyeIdle );

		m_zoneEyeIdle.onMouseClick += ( a )=>
		{
			if (GameState.Has("34_find_powder_blue"))
				DisableAt(1.5f);
		};
		AddFindToolTask("34_green_pencil",m_layerGreenPencil.gameObject, m_zoneTakeGreenPencil, task => {

			m_zoneTakePowderBlue.Show();
		});
		AddFindToolTask("34_powder_blue",m_layerPowderBlue.gameObject, m_zoneTakePowderBlue, task =>
		{
			// The body runs only if the task is not already complete; it sets the flag the eye
			// click checks.
			if(!task.complete)
			{
				GameState.Set("34_find_powder_blue", true);
				if(GameState.Has("find_beholder_"+eyeNum))
				DisableAt(1.5f);
			
			}
		});

	}
}
