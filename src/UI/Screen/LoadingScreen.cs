/*
 * Runs a timed loading screen: the bar fills over a fixed 2.5 seconds, then the bar disappears and
 * a click prompt appears. A click on the background opens the main menu, but only once that time
 * has passed.
 */
using UnityEngine;


public class LoadingScreen : Screen {
	
	private const float c_LoadTime = 2.5F;
	
	[SerializeField]
	private Sprite m_progressBg;
	[SerializeField]
	private Sprite m_progressFill;
	[SerializeField]
	private Sprite m_progressBorder;
	[SerializeField]
	private Sprite m_background;
	[SerializeField]
	private TextMesh m_clickToCtnText;
	
	private float m_curTime;
	private float m_fullScale;
	private bool m_doneLoading;
	
	public override void Start() { 
		base.Start();
		
		AudioSystem.PlayMusic("sand_man_1");
		
		var logo = AnimatedLogo.Create();
		logo.AttachTo(gameObject);
		logo.pos = new Vector2(482f, 400f);
		
		m_clickToCtnText.renderer.enabled = false;
		m_clickToCtnText.text = Localization.GetString("click_to_ctn");
		
		// Reads the fill's full width from the transform before resetting the sprite scale, since
		// the bar is later scaled against this value.
		m_fullScale = m_progressFill.transform.localScale.x;
		m_progressFill.scale = Vector2.one;
		
		m_background.onMouseClick += delegate(MouseResponder a) { 
			if(m_doneLoading) App.LoadLevel("main_menu");
		};
	}
 
 	public override void DoUpdate(float timeDelta) {
		base.DoUpdate(timeDelta);
		
		// Once loading is done the timer stops and the bar stays hidden.
		if(m_doneLoading) return;
		
		m_curTime += timeDelta;
		
		if(m_curTime >= c_LoadTime) {
			m_clickToCtnText.renderer.enabled = true;
			m_doneLoading = true;
			m_progressBg.Hide();
			m_progressFill.Hide();
			m_progressBorder.Hide();
			return;
		}
		
		// Fill width grows in a straight line with time; e.g. at 1.25 s with a full width of 4 the
		// x scale is 2.
		m_progressFill.scale = new Vector2(m_fullScale * m_curTime/c_LoadTime, 1.0f);
	}
 
	public override void FadeOut() {
		base.FadeOut();
		
		m_clickToCtnText.FadeOutOldWay(0.5f);
	}
}
