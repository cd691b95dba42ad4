/*
 * Runs Laura's full-screen zoom as a QuestScene with a way back to 13_lake. The first click plays
 * the help animation, then Laura's idle and the ice crack, and enables the mast zone. Applying
 * "14_mast" sets "13_help_laura", stops the idle sound, plays the rescue movie over an opaque
 * fade, then hides the panel and loads 13_lake, where ValidateLayers shows Laura's dialog.
 */
using System;
using UnityEngine;

/// <summary>
/// Scene 13 zoom laura.
/// </summary>
public class Scene_13_zoom_laura : QuestScene
{
	[SerializeField] ActiveZone m_zoneHelpLaura = null;
	[SerializeField] ActiveZone m_zoneApplyMast = null;

	[SerializeField] CompositionSequence m_animationIceCrack = null;
	[SerializeField] CompositionSequence m_animationLauraIdle = null;
	[SerializeField] CompositionSequence m_animationTryToHelpLaura = null;

	public override void Awake()
	{
		base.Awake ();

		m_returnLocationID = "13_lake";
		CreateLevelLink( "portal_back", "13_lake", Cursor.Type.MoveDown); 
		
		m_zoneApplyMast.Hide();
		m_animationIceCrack.Stop();
		m_animationIceCrack.Hide();
		m_animationTryToHelpLaura.Stop();
		m_animationTryToHelpLaura.Hide();
	}

	public override void Start ()
	{
		base.Start ();
		
		// Passed true, unlike the other PlaySound calls here, and stopped explicitly in the mast
		// task.
		PlaySound("13/zoom_lora_idle", true);
		ShowTipOnClick(m_zoneApplyMast, new string[]{"13_zoom_laura_click_laura", "13_zoom_laura_click_laura1", "13_zoom_laura_click_laura2"});

		AddTriggerTask( m_zoneHelpLaura, delegate(Task task)
		{
			m_zoneHelpLaura.Hide();
			m_zoneApplyMast.Show();
		
			if( !task.complete )
			{
				PlaySound("13/zoom_lora_move",false);
				PlayVoice("13/laura_help_me");
				m_animationLauraIdle.Stop();
				m_animationLauraIdle.Hide();
				ZoomOut(m_animationTryToHelpLaura.duration);
				m_animationTryToHelpLaura.Show();
				m_animationTryToHelpLaura.Play();
				// When the help animation ends, Laura returns to idle and the ice crack starts.
				m_animationTryToHelpLaura.onFinish = delegate(CompositionSequence a)
				{
					m_animationTryToHelpLaura.Hide();
					m_animationLauraIdle.Show();
					m_animationLauraIdle.Play();
					m_animationIceCrack.Show();
					m_animationIceCrack.Play();
				};
			}
			else
			{
				// The already-completed path skips the help animation and shows only the cracking
				// ice.
				m_animationIceCrack.Show();
				m_animationIceCrack.Play();
			}
		}, Cursor.Type.HandAnimated);
		
		AddApplyToolTask( "14_mast", m_zoneApplyMast, delegate(Task task)
		{
			m_zoneApplyMast.Hide();
			m_animationLauraIdle.Stop();
			m_animationLauraIdle.Hide();
			
			if ( !task.complete )
			{
				GameState.Set("13_help_laura", true);
				StopSound("13/zoom_lora_idle");
				m_movieFade.Show();
				m_movieFade.opacity = 1;
				PlaySound("13/salvation_lora",false);
				PlayMovie("13_help_laura", 4.04f).onFinish = delegate()
				{
					StopSound("13/salvation_lora");
									
					m_movieFade.FadeOutAndHide();
					
					IngamePanel.Hide();
					
					// Loading 13_lake runs its Start, whose ValidateLayers sees "13_help_laura"
					// and shows the dialog zone.
					App.LoadLevel("13_lake");	
				};
			}
		},false);
		
		RecalcTasksFlag();
	}	
}
