using UnityEngine;

/// <summary>
/// The desert location scene. Awake sets up music and links to three locations and the cart zoom.
/// Start registers four beholder eyes, enables horizontal scrolling, plays the first-visit intro
/// and starts the background animations: a tree replayed through PlayAt with a random value, and
/// two stones rolling again after random timer delays. ValidateLayers reruns after each zoom close
/// to hide Laura's animation once "37_snake_getout" is set.
/// </summary>
public class Scene_35_desert : QuestScene {

	[SerializeField] ActiveZone m_portalForwardWell;
	[SerializeField] ActiveZone m_portalForwardTree;
	[SerializeField] ActiveZone m_portalForwardTuaregVillage;
	[SerializeField] ActiveZone m_zoneZoomArba;
	
	[SerializeField] CompositionSequence m_animationRollingStone1;
	[SerializeField] CompositionSequence m_animationRollingStone2;
	[SerializeField] CompositionSequence m_animationTree;
	
	[SerializeField] Sprite m_animationLauraHanding;

	[SerializeField] ActiveZone m_zoneEyeLarvaHide;
	[SerializeField] ActiveZone m_zoneEyeLarvaIdle;
	[SerializeField] CompositionSequence m_eyeLarvaCome;
	[SerializeField] CompositionSequence m_eyeLarvaHide;
	[SerializeField] CompositionSequence m_eyeLarvaIdle;

	[SerializeField] ActiveZone m_zoneEyeSpiderHide;
	[SerializeField] ActiveZone m_zoneEyeSpiderIdle;
	[SerializeField] CompositionSequence m_eyeSpiderCome;
	[SerializeField] CompositionSequence m_eyeSpiderHide;
	[SerializeField] CompositionSequence m_eyeSpiderIdle;

	[SerializeField] ActiveZone m_zoneEyeWorm1Hide;
	[SerializeField] ActiveZone m_zoneEyeWorm1Idle;
	[SerializeField] CompositionSequence m_eyeWorm1Come;
	[SerializeField] CompositionSequence m_eyeWorm1Hide;
	[SerializeField] CompositionSequence m_eyeWorm1Idle;

	[SerializeField] ActiveZone m_zoneEyeWorm2Hide;
	[SerializeField] ActiveZone m_zoneEyeWorm2Idle;
	[SerializeField] CompositionSequence m_eyeWorm2Come;
	[SerializeField] CompositionSequence m_eyeWorm2Hide;
	[SerializeField] CompositionSequence m_eyeWorm2Idle;


	
	public override void Awake( )
	{
		base.Awake( );

		AudioSystem.UnlockMusic("35_pustynya");
		AudioSystem.PlayInternoise("35/35_idle");
		
		CreateLevelLink( m_portalForwardWell, "36_well", Cursor.Type.MoveLeftUp );
		CreateLevelLink( m_portalForwardTree, "37_tree", Cursor.Type.MoveUp );
		CreateLevelLink( m_portalForwardTuaregVillage, "38_tuareg_village", Cursor.Type.MoveRightUp );
		CreateZoomLink( m_zoneZoomArba, "35_zoom_arba" );
	}
	
	public override void Start( )
	{
		base.Start ( );
		Beholder.AddBeholderEye( name, 92, m_zoneEyeLarvaHide, m_eyeLarvaHide, m_eyeLarvaCome, m_zoneEyeLarvaIdle, m_eyeLarvaIdle );
		Beholder.AddBeholderEye( name, 93, m_zoneEyeSpiderHide, m_eyeSpiderHide, m_eyeSpiderCome, m_zoneEyeSpiderIdle, m_eyeSpiderIdle );
		Beholder.AddBeholderEye( name, 94, m_zoneEyeWorm1Hide, m_eyeWorm1Hide, m_eyeWorm1Come, m_zoneEyeWorm1Idle, m_eyeWorm1Idle );
		Beholder.AddBeholderEye( name, 95, m_zoneEyeWorm2Hide, m_eyeWorm2Hide, m_eyeWorm2Come, m_zoneEyeWorm2Idle, m_eyeWorm2Idle );
		// The level count of 5 is set separately from the four eyes registered just above.
		Beholder.SetLevelBeholdersCount( name, 5 );
		
		scrolled = true;
		// The view can scroll 208 units to either side.
		m_scrollLeftDistance = 208;
		m_scrollRightDistance = 208;

		PlayIntro();
		ValidateLayers();
		
		// Each time the tree animation finishes it calls RandomAnimation again, so it keeps
		// replaying with a new random value from 5 to 15.
		m_animationTree.onFinish += RandomAnimation;
		RandomAnimation (m_animationTree);

		PlayAnimationRollingStone (m_animationRollingStone1, 5, 15, "35/rolling_stone_1");
		PlayAnimationRollingStone (m_animationRollingStone2, 5, 15, "35/rolling_stone_2");
	}
	
	public override void OnZoomClose( ZoomScene zoom )
	{
		base.OnZoomClose( zoom );
		ValidateLayers();
	}
	
	private void ValidateLayers( )
	{
		if( GameState.Has("37_snake_getout") )
		{
			m_animationLauraHanding.StopAnimation();
			m_animationLauraHanding.Hide();
		}
	}

	private void PlayIntro()
	{
		// The flag is set before the movie starts, so the intro never plays a second time even if
		// the movie is left early.
		if( !GameState.Has( "35_first_in" ) )
		{
			GameState.Set( "35_first_in", true );

			m_movieFade.Show();
			// The fade starts fully opaque over the movie and fades out only when the movie
			// finishes.
			m_movieFade.opacity = 1;
			
			PlaySound("35/35_intro");
			PlayMovie("35_intro", 7.56f).onFinish = ()=>
			{
				StopSound("35/35_intro");
				m_movieFade.FadeOutAndHide();
				
				BlinkScrollArrowsIfNeeded();
				ShowTip( "35_first_in" );
				
				AchievementsScreen.FindNewAchievementPart( 11, 5.5f );
			};
		}
	}
	/// <summary>
	/// Chains itself: a timer waits a random whole number from Randomizer.Int(from, to), plays the
	/// optional sound and the animation, and the animation's finish starts the next timer. With 5
	/// and 15, each stone rolls again some seconds after the previous roll ends.
	/// </summary>
	private void PlayAnimationRollingStone(CompositionSequence anim, int from, int to, string sound = null)
	{
		AddTimer (Randomizer.Int(from, to), (timer) => {
			if(sound != null)PlaySound(sound);
			anim.Play ();
			// Assigned with = rather than +=, so each cycle replaces the handler instead of
			// stacking another.
			anim.onFinish = (CompositionSequence a)=>{
				PlayAnimationRollingStone (anim, from, to, sound);
			};
		});
	}

	private void RandomAnimation(CompositionSequence seq)
	{
		seq.PlayAt (Randomizer.Float (5f, 15f));
	}


}
