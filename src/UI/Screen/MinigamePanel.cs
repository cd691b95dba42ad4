/*
 * Runs the minigame panel's help and skip buttons. While the panel is visible a skip cooldown
 * counts down each frame, keeping the skip button disabled and feeding IngamePanel's hint fill bar
 * until it reaches zero. Help opens a text window chosen by the top screen's name, and skip asks
 * for confirmation before completing the current Scene. Awake registers the singleton instance
 * that the static skipCooldown property reads.
 */
using UnityEngine;


public class MinigamePanel : GenericPanel<MinigamePanel> {
	
	// длительность кулдауна пропуска минигры
	public const float s_skipCooldownTime = 60.0f;
	
	
	//-----------------
	//Внутренние переменные
	
	private float m_skipCooldown = s_skipCooldownTime;
	
	
	//-----------------
	//Ссылки
	
	[SerializeField]
	public Button m_skipButton;
	
	[SerializeField]
	public Button m_helpButton;
	
	
	
	void OnAwake() { 
		
		if(App.isPhone) {
			m_helpButton.transform.localScale = new Vector3(1.3f, 1.3f, 1);
			m_helpButton.transform.localPosition = new Vector3(512f, 36f, -200);
		}
		
		// Clicking skip during the cooldown gives a sound and a tip instead of doing nothing.
		m_skipButton.onDisabledClick += delegate (MouseResponder a) {
			AudioSystem.PlaySound("common/no_hint", false);
			IngamePanel.ShowTip(Localization.GetString("skip_being_cooldowned", "tips"));
		};
		
		m_helpButton.onMouseClick += OnHelpButton;

		// The panel starts hidden until something calls show on it.
		Hide();
	}
	
	public override void DoUpdate(float timeDelta) {
		if(visible) {
			UpdateSkipFill(timeDelta);
		}
	}
	
	private void UpdateSkipFill(float timeDelta) {
		
		bool blink = false;
		
		// In game type 0 the cooldown drops at full speed; in any other type it drops at half
		// speed, so 60 takes 120 seconds.
		if(m_skipCooldown > 0f) {
			
			if(Profiles.current.options.gameType == 0) {
				m_skipCooldown -= timeDelta;
			} else {
				m_skipCooldown -= timeDelta * 0.5f;
			}
			
			blink = true;
		}
		
		if(m_skipCooldown <= 0f) {
			m_skipCooldown = 0f;
			m_skipButton.Enable();
			IngamePanel.UpdateHintFillProgress(1.0f);
			
			// blink is set only if time was left at the start of this call, so the ready blink
			// fires once, on the frame the cooldown reaches zero.
			if(blink) {
				IngamePanel.BlinkHintReady();
			}

		} else {
			
			m_skipButton.Disable();
			// Fill fraction of elapsed cooldown; e.g. 45 left gives (60-45)/60 = 0.25.
			IngamePanel.UpdateHintFillProgress((s_skipCooldownTime - m_skipCooldown) / s_skipCooldownTime);
		}
	}
	
	private void OnHelpButton(MouseResponder button) {
		// ожидается, что подсказов эта логика не касается
		var screen = App.screenStack.Top();
		if(screen != null) {
			// The help text is looked up by the top screen's name in the "help" table; help stays
			// disabled until the window closes.
			InfoWindowScreen.Show(Localization.GetString(screen.name, "help"), OnHelpClose);
			m_helpButton.Disable();
		}
	}
	
	private void OnHelpClose(InfoWindowScreen scr) {
		m_helpButton.Enable();
	}
	
	private void OnSkipButton(MouseResponder btn) {

		m_helpButton.Disable();
		
		var screen = App.screenStack.Top();
		if(screen != null) {
			var mg = screen as Scene;

			// The confirmation is offered only when the top screen is an unfinished Scene.
			if(mg != null && !mg.complete) {
				string type = App.isPhone ? "yesno_dialog_mobile" : "yesno_dialog";
				RequestDialog<bool>.DoShow(type, delegate (RequestDialog<bool> dialog) {
					if(dialog.result) {
						mg.OnSkip();
						mg.complete = true;
						m_skipButton.Disable();
					}
					m_helpButton.Enable();
				}, Localization.GetString("want_skip_mg", "common"));
			}
		}
	}
	
	
	//---------------------
	//Реализация GenericPanel, MonoBehaviour и наследования
	
	public void Awake() {
		// The instance is set before OnAwake so that Hide and the static accessors can find it.
		s_instance = this;
		OnAwake();
	}
	
	void Start() {
		// подписываемся на кнопку skip
		m_skipButton.onMouseClick += delegate (MouseResponder mr) {
			OnSkipButton(mr);
		};
	}
	
	public override void HideThis() {
		base.HideThis();
		m_skipButton.enabled = false;
		m_skipButton.Hide();
	}
	
	public override void ShowThis() {
		base.ShowThis();
		m_skipButton.enabled = true;
		m_skipButton.Show();
		m_helpButton.Enable();
	}
	
	/// <summary>
	/// Without a panel instance, reading returns the full cooldown and writing is ignored.
	/// </summary>
	public static float skipCooldown {
		get { 
			return s_instance != null ? s_instance.m_skipCooldown : s_skipCooldownTime;
		}
		set {
			if(s_instance != null) s_instance.m_skipCooldown = value;
		}
	}
}
