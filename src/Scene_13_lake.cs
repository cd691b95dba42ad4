/*
 * Runs the lake scene. Awake creates the links and hides the layers that depend on state. Start
 * registers two beholder eyes, plays the intro once, starts the looping sprites, applies flags
 * through ValidateLayers, registers the Laura dialog and scarf tasks and starts the bird loops.
 * ValidateLayers runs again on each zoom close: once "13_help_laura" is set by the Laura zoom, it
 * shows the dialog zone. Clicking that zone plays a dialog and a movie, then reveals the finish
 * zone and dreamcatcher. Once the finish zoom sets "13_finished", ValidateLayers loads
 * 12_dreamworld_2_green.
 */
using System;
using UnityEngine;

/// <summary>
/// Scene 13.
/// </summary>
public class Scene_13_lake : QuestScene
{
	[SerializeField] Sprite m_layerBag = null;
	[SerializeField] Sprite m_layerBagOpen = null;

	[SerializeField] Sprite m_layerScarfForTaking = null;
	[SerializeField] Sprite m_layerDreamcatcher = null;
	[SerializeField] Sprite m_layerGround = null;

	[SerializeField] ActiveZone m_portalForwardBoatStation = null;

	[SerializeField] ActiveZone m_zoneBag = null;
	[SerializeField] ActiveZone m_zoneLaura = null;
	[SerializeField] ActiveZone m_zoneSnow = null;
	[SerializeField] ActiveZone m_zoneFinish = null;
	[SerializeField] ActiveZone m_zoneTakeScarf = null;
	
	[SerializeField] ActiveZone m_zoneLauraDialog = null;
	[SerializeField] Sprite m_lauraDialog1 = null;
	[SerializeField] Sprite m_lauraDialog2 = null;
	[SerializeField] CompositionSequence m_animationLaura = null;
	
	[SerializeField] CompositionSequence m_animationBird1 = null;
	[SerializeField] CompositionSequence m_animationBird2 = null;
	
	[SerializeField] Sprite m_animationBenny = null;
	[SerializeField] Sprite m_animationScarf = null;
	[SerializeField] Sprite m_animationLauraSmall = null;

	[SerializeField] ActiveZone m_zoneEyeFlyHide = null;
	[SerializeField] ActiveZone m_zoneEyeFlyIdle = null;
	[SerializeField] CompositionSequence m_eyeFlyCome = null;
	[SerializeField] CompositionSequence m_eyeFlyHide = null;
	[SerializeField] CompositionSequence m_eyeFlyIdle = null;

	[SerializeField] ActiveZone m_zoneEyeLarvaHide = null;
	[SerializeField] ActiveZone m_zoneEyeLarvaIdle = null;
	[SerializeField] CompositionSequence m_eyeLarvaCome = null;
	[SerializeField] CompositionSequence m_eyeLarvaHide = null;
	[SerializeField] CompositionSequence m_eyeLarvaIdle = null;

	public override void Awake()
	{
		base.Awake ();
		RegisterClosesApplyTool( "14_mast", m_zoneLaura );
		ShowTipOnClick( m_zoneTakeScarf, new string[]{"13_click_scarf"} );

		AudioSystem.UnlockMusic("sand_man_4");
		AudioSystem.PlayInternoise("13/13_idle");
		
		CreateLevelLink( m_portalForwardBoatStation, "14_boat_station", Cursor.Type.MoveRightUp );
		CreateZoomLink( m_zoneBag, "13_zoom_bag" );
		CreateZoomLink( m_zoneFinish, "13_zoom_finish" );
		CreateFSZoomLink( m_zoneLaura, "13_zoom_laura", Cursor.Type.Zoom );
		CreateZoomLink( m_zoneSnow, "13_zoom_snow" );
		
		m_layerBagOpen.Hide(); 
		m_layerScarfForTaking.Hide();
		m_layerDreamcatcher.Hide();
		
		m_layerGround.Hide();
		
		m_zoneLauraDialog.Hide();
		m_animationLaura.Stop();
		m_animationLaura.Hide();
		
		// The finish zone appears only after Laura's disappearance, in either branch of the dialog
		// task.
		m_zoneFinish.Hide();
	}

	public override void Start()
	{
		base.Start ();

		Beholder.AddBeholderEye(name, 25, m_zoneEyeFlyHide, m_eyeFlyHide, m_eyeFlyCome, m_zoneEyeFlyIdle, m_eyeFlyIdle);
		Beholder.AddBeholderEye(name, 26, m_zoneEyeLarvaHide, m_eyeLarvaHide, m_eyeLarvaCome, m_zoneEyeLarvaIdle, m_eyeLarvaIdle);
		Beholder.SetLevelBeholdersCount(name, 4);
		
		PlayIntro();
		
		m_animationBenny.PlayAnimation(ChangeType.StartToEndCycled);
		m_animationScarf.PlayAnimation(ChangeType.StartToEndCycled);
		m_animationLauraSmall.PlayAnimation(ChangeType.StartToEndCycled);

		ValidateLayers();
		// Only registers the trigger; ValidateLayers shows its zone between "13_help_laura" and
		// "13_lora_disappear".
		ShowLauraDialog();
		
		AddFindToolTask( "13_scarf", m_layerScarfForTaking.gameObject, m_zoneTakeScarf, delegate(Task task)
		{
			// The looping scarf sprite is removed in both branches, and the static layer is shown
			// only on a first take.
			m_animationScarf.StopAnimation();
			m_animationScarf.Hide();
			
			if( !task.complete )
			{
				m_layerScarfForTaking.Show();
			}
		});
		
		// As with the drop animation in scene 12, each finished bird run starts the next at a
		// random value from 15 to 20.
		m_animationBird1.onFinish += RandomAnimationBirds;
		m_animationBird2.onFinish += RandomAnimationBirds;
	
		RandomAnimationBirds(m_animationBird1);
		RandomAnimationBirds(m_animationBird2);
	}
	
	void ShowLauraDialog()
	{
		AddTriggerTask( m_zoneLauraDialog, delegate(Task task)
		{ 
			m_zoneLauraDialog.Hide();
		
			if(!task.complete)
			{
				// Set first so that later ValidateLayers calls no longer show the dialog zone or
				// Laura animation.
				GameState.Set("13_lora_disappear", true);
				ZoomOut(0.5f);
				
				m_movieFade.ShowAndFadeIn();
				
				AddTimer( 0.5f, delegate(Timer tt)
				{
					m_fade.FadeOutAndHide();
					
					GameObject dialogs = this.GetChild("dialogs", false);
					Vector3 p = dialogs.transform.position;
					// Centres the dialogs container horizontally; for a screen width of 1024, x
					// becomes 512.
					p.x = App.ScreenWidth / 2;
					dialogs.transform.position = p;
					
					CharacterDialog dlg = CreateDialog(m_lauraDialog1, "13_laura_1",
				                                   	   m_lauraDialog2, "13_laura_2");
					
					// Chained steps: when the dialog ends, input is blocked and the movie plays;
					// when the movie ends, its sound stops, input is restored, Laura is removed
					// and the finish zone and dreamcatcher appear.
					dlg.onFinish += delegate()
					{
						m_inputBlocker.Show();
						PlaySound("13/13_laura_disappear",false);
						PlayMovie("13_laura_disappear", 5).onFinish = delegate()
						{
							StopSound("13/13_laura_disappear");
							
							m_movieFade.FadeOutAndHide();
							m_inputBlocker.Hide();
							
							m_zoneFinish.Show();
							m_animationLaura.StopAndHide();
							m_layerDreamcatcher.Show();						
						};
					};
					
					// Display times of 3 and 6 for the two frames are set before Play.
					dlg.frames[0].displayTime = 3;
					dlg.frames[1].displayTime = 6;
					dlg.Play();
				});				
			}
			else
			{
				m_animationLaura.Stop();
				m_animationLaura.Hide();
				
				// Once "13_finished" is set, the dreamcatcher has already been taken, so it is not
				// shown again.
				if(!GameState.Has("13_finished"))
				{
					m_layerDreamcatcher.Show();
				}
				
				m_zoneFinish.Show();
			}
		}, Cursor.Type.Zoom);
	}
	
	void RandomAnimationBirds(CompositionSequence seq)
	{
		seq.PlayAt(Randomizer.Float(15,20));
	}

	public override void OnZoomClose (ZoomScene zoom)
	{
		base.OnZoomClose(zoom);
		
		ValidateLayers();
	}
	
	void ValidateLayers()
	{
		if (GameState.Has("13_finished"))
		{
			m_layerDreamcatcher.Hide();
			// Runs from Start or after any zoom closes, so finishing the lake leaves for
			// 12_dreamworld_2_green as soon as the flag is seen; the checks below still run in
			// this call.
			App.LoadLevel("12_dreamworld_2_green");
		}
		
		if ( GameState.Has("13_benny_hide") )
		{
			m_animationBenny.StopAnimation();
			m_animationBenny.Hide();
			m_layerGround.Show(); 
		}
		
		if ( GameState.Has("13_open_bag") ) 
		{
			m_layerBag.Hide(); 
			m_layerBagOpen.Show(); 
		}

		if ( GameState.Has("13_help_laura") ) 
		{
			m_zoneLaura.Hide();
			m_animationLauraSmall.StopAnimation();
			m_animationLauraSmall.Hide();
			
			// Laura's animation and dialog zone are shown only between her rescue and her
			// disappearance.
			if( !GameState.Has("13_lora_disappear"))
			{
				m_zoneLauraDialog.Show();
				m_animationLaura.Show();
				m_animationLaura.Play();
			}
		}
	}
	
	void PlayIntro()
	{
		if( !GameState.Has("13_visit_lake") )
		{
			// Set before the movie starts, so the intro plays only on the first visit.
			GameState.Set("13_visit_lake",true);
			m_movieFade.Show();
			// The fade is made fully opaque at once so the movie starts over a covered scene.
			m_movieFade.opacity = 1;
			PlaySound("13/13_intro_sfx",false);
			PlayVoice("13/13_intro_voice");
			Movie m = PlayMovie("13_intro", 35.62f);
			m.onFinish = delegate()
			{
				StopSound("13/13_intro_sfx");
				StopVoice("13/13_intro_voice");
				m_movieFade.FadeOutAndHide();
				ShowTip("13_after_cutscene");
			};
			
			// Subtitles are loaded on the returned movie after its finish handler is attached.
			m.LoadSubtitles("13_intro.srt");
		}
	}
}
