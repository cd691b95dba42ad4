/*
 * Runs a slingshot minigame scene in which the player drags a holder inside an aiming rectangle
 * and releases it to shoot at randomly shown good and bad characters. The scene stays hidden until
 * the "104_slingshot_gum" item is applied; that callback calls Activate, which wires the mouse
 * handlers. Each frame DoUpdate reshuffles characters on timers, moves the holder after the mouse,
 * and restretches the rubbers, gunpoint and 3D model from the holder position. A release calls
 * Shot, which animates the whizbang toward the point mirrored through AimingPoint and then adjusts
 * the bad, good and heart counters. Winning clears all bad characters; losing every heart calls
 * ResetGame.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using MG_Tools;

/// <summary>
/// Overrides the MinigameScene hooks Awake, Start and DoUpdate; the rest of the logic is driven
/// from those and from zone mouse events.
/// </summary>
public class minigame_105_slingshot : MinigameScene
{
    [SerializeField]
    private Sprite m_layerRubberLeft;
    [SerializeField]
    private Sprite m_layerRubberRight;
    [SerializeField]
    private Sprite m_layerHolder;
    [SerializeField]
    private Sprite m_layerWhizbang;
    [SerializeField]
    private Sprite[] m_layerGunpoint = new Sprite[2];
    [SerializeField]
    private ActiveZone m_zoneInputCutter;
    [SerializeField]
    private ActiveZone m_zoneTake;
    [SerializeField]
    private Slingshot_model m_modelSlingshot;

    [SerializeField]
    private mg105_character[] m_goodChars;
    [SerializeField]
    private mg105_character[] m_badChars;

    [SerializeField]
    private Sprite[] m_angrySprite;
    [SerializeField]
    private Sprite[] m_happySprite;

    [SerializeField]
    private Sprite[] m_heartz;
    [SerializeField]
    private ActiveZone m_zoneApplySlingshot;

    /// <summary>
    /// Rises on a bad hit and falls on a good hit, never below 0, but the win test uses m_badCount
    /// instead.
    /// </summary>
    private int m_winCounter = 0;

    /// <summary>
    /// Screen position of the holder, written only while it is taken, by CalculateHolderPosition.
    /// </summary>
    private Vector2 m_holderPosition = Vector2.zero;
    private bool m_taked = false;
    /// <summary>
    /// Set once the shot animation starts; it makes Shot ignore further mouse-ups until the timer
    /// or onFinish clears it.
    /// </summary>
    private bool m_shotInProcess = false;
    /// <summary>
    /// Used only to build the GameState keys read by GoalPosition.
    /// </summary>
    private string m_targetName = string.Empty;
    /// <summary>
    /// False between the start of a shot and the timer in Shot; while false the holder ignores the
    /// mouse and the gunpoint is frozen.
    /// </summary>
    private bool m_active = true;
    /// <summary>
    /// Horizontal offset of each rubber's attach point from the holder centre: left at x - 50,
    /// right at x + 50.
    /// </summary>
    private float m_holderRadius = 50f;

    /// <summary>
    /// The gunpoint shows only while the end point is within this distance of the screen origin.
    /// </summary>
    private const float GUNPOINT_RADIUS = 300f;
    /// <summary>
    /// Rubber-anchor spacing when the model faces forward; UpdateSlimgshotModel shrinks it by
    /// cos(yRot), e.g. 180 * cos 30° ≈ 155.9.
    /// </summary>
    private const float SLINGSHOT_WIDTH_CONST = 180f;
	/// <summary>
	/// Also reused as the final whizbang scale, (0.2, 0.2), in CreateShotAnimation.
	/// </summary>
	private const float SHOT_ANIM_DURATION = 0.2f;

    /// <summary>
    /// Both timers start at their thresholds, so the first activated frame of ChangeChars shows bad
    /// and good characters at once.
    /// </summary>
    private float m_timeGoodCharChange = 6f;
    private float m_timeBadCharChange = 3f;
    /// <summary>
    /// Count of bad characters to show and of angry smiles; 0 means the game is won. Shots keep it
    /// between 0 and 7; ResetGame sets 6.
    /// </summary>
    private int m_badCount = 6;
    /// <summary>
    /// Count of good characters and happy smiles, kept between 0 and 7 by Shot.
    /// </summary>
    private int m_goodCount = 2;    

    /// <summary>
    /// Offset in the holder property: y * 1.8 - 250.
    /// </summary>
    private const float m_yPosCorrector = 250f;
    /// <summary>
    /// Static, so it is shared by every instance; SlingshotHeight is 325 minus this value.
    /// </summary>
    private static float m_bottomMargin = 0f;
    private static float m_targetAreaRadius = 100f;
    private static float m_aimingAreaWidthPart = 0.75f;

    /// <summary>
    /// The mouse must be above this y for the holder to follow it vertically.
    /// </summary>
    private const float m_buttomBorder = 120f;
    /// <summary>
    /// Static value written by UpdateSlimgshotModel and read by UpdateRubbersPositions for the
    /// rubber anchors.
    /// </summary>
    private static float m_slingshotWidth = SLINGSHOT_WIDTH_CONST;

    /// <summary>
    /// Raised by UpdateGunPoint only when the end point crosses GUNPOINT_RADIUS; Activate
    /// subscribes the gunpoint handlers.
    /// </summary>
    private event System.Action OnGunpointLeaveRadius;
    private event System.Action OnGunpointEnterInRadius;

	/// <summary>
	/// Model rotation limits in degrees: y goes from -30 to 30 across the aiming width, x from 0 to
	/// 20 across the height.
	/// </summary>
	private Vector3 m_minSlingshotRotation = new Vector3(0f, -30f, 0f);
	private Vector3 m_maxSlingshotRotation = new Vector3(20f, 30f, 0f);

    /// <summary>
    /// Holder position captured at the end of Start and restored after each shot.
    /// </summary>
    private Vector3 m_holderStartPos = Vector3.zero;
	
    private bool m_gunpointInRadius = false;


    private bool m_gameActivated = false;

	/// <summary>
	/// Lives; a good-character hit removes one, and RefreshSmiles calls ResetGame at 0.
	/// </summary>
	private int m_heartzCount = 3;

	protected bool Taked {
		get { return m_taked; }
	}

	/// <summary>
	/// Centre of the aiming rectangle; with margin 0 the height is 325, so y = 162.5.
	/// </summary>
	protected Vector2 AimingCentralPoint {
		get { return new Vector2(App.ScreenWidth / 2f, AimingArea.y / 2f + AimingMarginBottom); }
	}

	/// <summary>
	/// Width is the screen width times AimingAreaWidthPart, e.g. 1024 * 0.75 = 768; height is
	/// SlingshotHeight.
	/// </summary>
	protected Vector2 AimingArea {
		get { return new Vector2(App.ScreenWidth * AimingAreaWidthPart, SlingshotHeight); }
	}

	/// <summary>
	/// Top-centre of the aiming rectangle (162.5 + 162.5 = 325 with margin 0); rubbers sit just
	/// above it and shots are mirrored through it.
	/// </summary>
	protected Vector2 AimingPoint {
		get { return new Vector2(App.ScreenWidth / 2f, AimingCentralPoint.y + (SlingshotHeight / 2f)); }
	}

    public static float SlingshotWidth {
		get { return m_slingshotWidth; }
	}

    public static float SlingshotHeight {
		get { return 325f - AimingMarginBottom; }
	}

	/// <summary>
	/// The setter compares against SlingshotHeight computed with the current margin, so at margin 0
	/// only values below 325 are stored; other values are silently ignored.
	/// </summary>
	public static float AimingMarginBottom {
		get { return m_bottomMargin; }
		set {
            if(value < SlingshotHeight)
                m_bottomMargin = value;
		}
	}

	/// <summary>
	/// Values of 0.3 or less are ignored.
	/// </summary>
	public static float AimingAreaWidthPart {
		get { return m_aimingAreaWidthPart; }
		set {
			if(value> 0.3f)
				m_aimingAreaWidthPart = value;
		}
	}

	/// <summary>
	/// Values of 10 or less are ignored. In this class it only sizes the gizmo circle;
	/// ShotedCharacter uses a fixed radius of 70.
	/// </summary>
	public static float TargetAreaRadius {
		get { return m_targetAreaRadius; }
		set {
			if(value > 10f)
				m_targetAreaRadius = value;
		}
	}

	protected bool IsActive {
		get { return m_active; }
	}

	/// <summary>
	/// Reads the target x and y from GameState, shifting x by the top screen's x; if the read or
	/// cast throws, it falls back to Vector2.zero.
	/// </summary>
	private Vector2 GoalPosition {
		get {
			try {
				return new Vector2( (float)GameState.Get("slingshot_" + m_targetName + "_position_x") + App.screenStack.Top().x,
									(float)GameState.Get("slingshot_" + m_targetName + "_position_y"));
			} catch {
				return Vector2.zero;
			}
		}
	}
    
	/// <summary>
	/// Called from the apply-tool callback in Start. It shows the slingshot layers, hides the
	/// gunpoint and wires the input and gunpoint events.
	/// </summary>
	public void Activate() {

        m_gameActivated = true;
        m_layerRubberLeft.Show();
        m_layerRubberRight.Show();
        m_layerHolder.Show();
        m_layerWhizbang.Show();
        m_layerGunpoint[0].Hide();
        m_layerGunpoint[1].Hide();

        // Only the y is set here, just above AimingPoint; UpdateRubbersPositions overwrites x
        // every frame.
        m_layerRubberLeft.transform.position = new Vector3(m_layerRubberLeft.pos.x, AimingPoint.y + 1, m_layerRubberLeft.transform.position.z);
		m_layerRubberRight.transform.position = new Vector3( m_layerRubberRight.pos.x, AimingPoint.y + 1, m_layerRubberRight.transform.position.z);

		m_zoneInputCutter.onMouseLeave += (a)=> {
            if(IsActive && !Taked)
                App.PushCursor(Cursor.Type.HandAnimated);
		};

        m_zoneInputCutter.onMouseMoved += (a, b )=> {
            if(IsActive && !Taked)
                App.PushCursor(Cursor.Type.Default);
        };

		// A press on the holder zone while active marks it taken and hides the cursor so the
		// holder sprite takes its place.
		m_zoneTake.onMouseDown += (a) => {
            if(IsActive)
            {
                PlaySound("105/slingshot_take");
                m_taked = true;
                App.PushCursor(Cursor.Type.None);
                var emulatorScale = m_layerHolder.scale;
                m_layerHolder.scale = emulatorScale;
            }

            m_layerGunpoint[1].Show();
            m_layerGunpoint[0].Show();
		};

        m_zoneTake.onMouseMoved += (a, b) => {
            if(IsActive && Taked)
                App.PushCursor(Cursor.Type.None);
            else if (IsActive && !Taked)
                App.PushCursor(Cursor.Type.HandAnimated);
        };

		// Both zones route to Shot; when both fire for one release, the Taked and m_shotInProcess
		// guard in Shot lets only one through.
		m_zoneTake.onMouseUp += Shot;
        m_zoneInputCutter.onMouseUp += Shot;

        OnGunpointEnterInRadius += GunpointInHandler;
        OnGunpointLeaveRadius += GunpointOutHandler;

        // Sets the initial smiles and hearts before any shot.
        UpdateSlimgshotModel();
        RefreshSmiles();
	}

    
    public void Restart() {
        
    }

    /// <summary>
    /// Win depends only on m_badCount reaching 0.
    /// </summary>
    public bool IsWin() {
        return m_badCount == 0;
    }

	/// <summary>
	/// Picks random indices and shows those characters. The first index is always added, so at
	/// least one character shows even when maxCount is 0. Later draws are added only if absent
	/// (isContain is true when the index is not yet listed). countTry rises on every pass, so the
	/// loop stops after at most 41 passes even with fewer than maxCount picks, for example when
	/// maxCount exceeds chars.Length.
	/// </summary>
	public void ChangeCurrentChars( mg105_character[] chars, int maxCount ) 
	{
		List<int> indexList = new List<int>();
		indexList.Add( Randomizer.Int( 0, chars.Length - 1 ) );
		int countTry = 0;
		while( indexList.Count < maxCount ) 
		{
			bool isContain = true;
			int index = Randomizer.Int( 0, chars.Length - 1 );
			foreach( var i in indexList ) 
			{
				if( i == index ) 
				{
					isContain = false;
					break;
				}
			}
			if( isContain )
				indexList.Add( index );

			if( countTry < 40 )
				countTry++;
			else
				break;
		}

		// Hides every visible character whose reference is not among the chosen indices; chosen
		// ones keep their state.
		foreach( var character in chars ) 
		{
			bool needToHide = true;
			foreach( var index in indexList ) 
			{
				if( chars[index] == character )
				{
					needToHide = false;
					continue;
				}
			}
			if( character.visible && needToHide )
				character.HideCharacter();
		}
		// Chosen characters are shown even if already visible, and the sound plays on every
		// reshuffle.
		foreach( var index in indexList ) 
		{
			chars[index].ShowCharacter();
		}
		PlaySound("105/slingshot_new_char");
	}

	/// <summary>
	/// Bad characters reshuffle every 3 seconds and good ones every 6. Timers reset to 0 rather
	/// than subtracting, so overshoot is dropped. Nothing changes before activation or after a win.
	/// </summary>
	public void ChangeChars(float delatTime)
	{
        if(!IsWin() && m_gameActivated) {
			m_timeGoodCharChange += delatTime;
			m_timeBadCharChange += delatTime;
			if( m_timeBadCharChange >= 3 ) {
				m_timeBadCharChange = 0;
				ChangeCurrentChars( m_badChars, m_badCount );
			}

			if( m_timeGoodCharChange >= 6 ) {
				m_timeGoodCharChange = 0;
				ChangeCurrentChars( m_goodChars, m_goodCount );
			}
            

         }
	}

	/// <summary>
	/// Shows the first N sprites of each row (N from the matching counter) and hides the rest.
	/// </summary>
	public void RefreshSmiles()
	{
		for( int i = 0; i < m_angrySprite.Length; i++ ) {
			if( i < m_badCount )
				m_angrySprite[i].Show();
			else
				m_angrySprite[i].Hide();
		}

		for( int i = 0; i < m_happySprite.Length; i++ ) {
			if( i < m_goodCount )
				m_happySprite[i].Show();
			else
				m_happySprite[i].Hide();
		}

		for( int i = 0; i < m_heartz.Length; i++ ) {
			if( i < m_heartzCount )
				m_heartz[i].Show();
			else
				m_heartz[i].Hide();
		}

		// Losing the last heart restarts the round.
		if( m_heartzCount == 0 )
			ResetGame();
		
	}

	/// <summary>
	/// Fades out and blocks input through the optional "zone_input_blocker". After 0.6 s it
	/// restores 6 bad, 2 good and 3 hearts and fades back in; 0.3 s later it removes the fade and
	/// the blocker. The inner RefreshSmiles sees 3 hearts, so it does not reset again.
	/// </summary>
	public void ResetGame()
	{
		PlaySound("105/slingshot_lose");
		m_fade.Show();
		m_fade.FadeIn();
		if( GameObject.Find("zone_input_blocker") )
			GameObject.Find("zone_input_blocker").GetComponent<ActiveZone>().Show();

		RunAction(Actions.Sequence.Create(Actions.Nop.Create(0.6f),
										  Actions.CallFunc.Create(() => {
										  	m_badCount = 6;
											m_goodCount = 2;
											m_heartzCount = 3;
											RefreshSmiles();
											m_fade.FadeOut();
										  }),
										  Actions.Nop.Create(0.3f),
										  Actions.CallFunc.Create(() => {
										  	m_fade.Hide();
											if( GameObject.Find("zone_input_blocker") )
												GameObject.Find("zone_input_blocker").GetComponent<ActiveZone>().Hide();
										  })));
	}

    #region MinigameScene

    public override void Awake()
    {
        base.Awake();
        m_returnLocationID = "105_shaft";
		
        // Clicking the apply zone shows the "105_slingshot" tip.
        ShowTipOnClick(m_zoneApplySlingshot, "105_slingshot");
    }

    /// <summary>
    /// Hides every slingshot element and counter until the tool is applied, and stretches the input
    /// cutter over the whole screen, centred.
    /// </summary>
    public override void Start()
    {
        base.Start();
		
		foreach (var item in m_angrySprite) {
			item.Hide();
		}
		foreach (var item in m_happySprite) {
			item.Hide();
		}
		foreach (var item in m_heartz) {
			item.Hide();
		}
        m_layerGunpoint[0].Hide();
        m_layerGunpoint[1].Hide();
        m_layerRubberLeft.Hide();
        m_layerRubberRight.Hide();
        m_layerHolder.Hide();
		m_layerWhizbang.Hide();

        (m_zoneInputCutter.collider as BoxCollider).size = new Vector3(App.ScreenWidth, App.ScreenHeight, 0f);
        m_zoneInputCutter.transform.localPosition = new Vector3(App.ScreenWidth / 2f, App.ScreenHeight / 2f);
        GenericPanel<InventoryPanel>.Show();
		GenericPanel<MinigamePanel>.Hide();
		readyToPlay = false;
        // When the item is applied, this swaps the inventory for the minigame panel, hides the
        // back portal and calls Activate. The apply sound plays only if the task was not already
        // complete.
        AddApplyToolTask("104_slingshot_gum", m_zoneApplySlingshot, (Task tsk) =>
        {   
            m_zoneApplySlingshot.Hide();
			GenericPanel<InventoryPanel>.Hide();
            GenericPanel<MinigamePanel>.Show();
            if (GameObject.Find("portal_back"))
                GameObject.Find("portal_back").GetComponent<ActiveZone>().Hide();

            readyToPlay = true;
            Activate();
            if(!tsk.complete)
                PlaySound("105/apply_slingshot");
        }, false);
        
        
        m_holderStartPos = m_layerHolder.transform.position;
    }

	/// <summary>
	/// Editor-only view of the screen bounds, aiming rectangle, AimingPoint cross and target
	/// circle; z = -1000 keeps the lines in front.
	/// </summary>
	private void OnDrawGizmos() {

		// Рисуем границу экрана
		Gizmos.color = Color.magenta;
		Gizmos.DrawLine(Vector2.zero, new Vector3(App.ScreenWidth, 0));
		Gizmos.DrawLine(new Vector3(App.ScreenWidth, 0), new Vector3(App.ScreenWidth, App.ScreenHeight));
		Gizmos.DrawLine(new Vector3(App.ScreenWidth, App.ScreenHeight), new Vector3(0,App.ScreenHeight));
		Gizmos.DrawLine(new Vector3(0,App.ScreenHeight), Vector2.zero);

		// Рисуем прицельную зону
		Gizmos.color = Color.cyan;

		Gizmos.DrawLine(new Vector3(AimingCentralPoint.x - (AimingArea.x / 2f), AimingCentralPoint.y - (AimingArea.y / 2f), -1000), new Vector3(AimingCentralPoint.x - (AimingArea.x / 2f), AimingCentralPoint.y + (AimingArea.y / 2f), -1000));
		Gizmos.DrawLine(new Vector3(AimingCentralPoint.x - (AimingArea.x / 2f), AimingCentralPoint.y + (AimingArea.y / 2f), -1000), new Vector3(AimingCentralPoint.x + (AimingArea.x / 2f), AimingCentralPoint.y + (AimingArea.y / 2f), -1000));
		Gizmos.DrawLine(new Vector3(AimingCentralPoint.x + (AimingArea.x / 2f), AimingCentralPoint.y + (AimingArea.y / 2f), -1000), new Vector3(AimingCentralPoint.x + (AimingArea.x / 2f), AimingCentralPoint.y - (AimingArea.y / 2f), -1000));
		Gizmos.DrawLine(new Vector3(AimingCentralPoint.x + (AimingArea.x / 2f), AimingCentralPoint.y + (AimingArea.y / 2f), -1000), new Vector3(AimingCentralPoint.x + (AimingArea.x / 2f), AimingCentralPoint.y - (AimingArea.y / 2f), -1000));

		// Рисуем нулевую точку прицельной зоны
		Gizmos.color = Color.red;
		Gizmos.DrawLine(new Vector3(AimingPoint.x - 10, AimingPoint.y, -1000), new Vector3(AimingPoint.x + 10, AimingPoint.y, -1000));
		Gizmos.DrawLine(new Vector3(AimingPoint.x, AimingPoint.y - 10, -1000), new Vector3(AimingPoint.x, AimingPoint.y + 10, -1000));

		// Рисуем зону поражения цели
		int numPoints = 50;

		Vector2 p0 = GoalPosition;
		float r = TargetAreaRadius;

		Vector3 oldPos = Vector3.zero;
		Vector3 newPos = Vector3.zero;

		// Fifty segments: i runs 0..50 inclusive so the last point lands on the first and closes
		// the circle, and the first pass only records the start point.
		for (int i = 0; i <= numPoints; ++i) 
		{
			float cs = (float)i / numPoints * Mathf.PI * 2;
			newPos = p0 + new Vector2(r * Mathf.Cos(cs), r * Mathf.Sin(cs));
			newPos.z = -1000;
	        
			if (i > 0) Gizmos.DrawLine(oldPos, newPos);

			oldPos = newPos;
		}
	}

	/// <summary>
	/// Maps the holder across the aiming rectangle to model angles. On a 1024 screen the area
	/// starts at x 128; holder x 512 gives alpha 0.5 and yRot 0. With margin 0, holder y 120 gives
	/// betta 205/325 ≈ 0.63 and xRot ≈ 12.6. Both angles are negated before rotating.
	/// </summary>
	private void UpdateSlimgshotModel() {
		if(IsActive && Taked) {
			float x = m_holderPosition.x - ((App.ScreenWidth - (AimingAreaWidthPart * App.ScreenWidth)) / 2f);

			float alpha =  x / (AimingAreaWidthPart * App.ScreenWidth);
			float yRot = ((m_maxSlingshotRotation.y - m_minSlingshotRotation.y) * alpha + m_minSlingshotRotation.y);

			float y = SlingshotHeight - m_holderPosition.y + m_bottomMargin;
			float betta = y / SlingshotHeight;
			float xRot = ((m_maxSlingshotRotation.x - m_minSlingshotRotation.x) * betta) + m_minSlingshotRotation.x;

			m_modelSlingshot.RotateTo(new Vector3(-xRot, -yRot, 0));

            m_slingshotWidth = SLINGSHOT_WIDTH_CONST * Mathf.Cos(yRot * Mathf.Deg2Rad);
		}
	}

    /// <summary>
    /// Order matters: the holder moves first, so the rubber scale, angle and holder scale are
    /// measured against its new position. The gunpoint and model then follow.
    /// </summary>
    public override void DoUpdate(float timeDelta)
    {
        base.DoUpdate(timeDelta);

		ChangeChars(timeDelta);

		if(IsActive && Taked) {
			CalculateHolderPosition();
			m_layerHolder.globalPos = m_holderPosition;
		}

        UpdateRubberScale(false);
        UpdateRubberScale(true);
		UpdateRubbersPositions();
        UbdateHolderScale();

		UpdateGunPoint();
		UpdateSlimgshotModel();
    }

    #endregion

    private void GunpointInHandler()
	{
		m_layerGunpoint[1].Show();
		m_layerGunpoint[0].Show();

        m_gunpointInRadius = true;
	}
	
    private void GunpointOutHandler()
	{
        m_layerGunpoint[1].Hide();
        m_layerGunpoint[0].Hide();

        m_gunpointInRadius = false;
	}
	
    /// <summary>
    /// Stops holder tracking and gunpoint updates for the shot; the timer in Shot turns them back
    /// on.
    /// </summary>
    protected virtual void Disactivate() {
		m_active = false;

        m_layerGunpoint[0].Hide();
        m_layerGunpoint[1].Hide();
    }

    /// <summary>
    /// Положение заряда при текущем положении мыши
    /// </summary>
    public Vector2 holder {
        // Converts the holder's transform y: y * 1.8 - 250, e.g. 200 becomes 110; x is unchanged.
        get
        {
            return new Vector2(m_layerHolder.transform.position.x, m_layerHolder.transform.position.y * 1.8f - m_yPosCorrector);
        }
    }

	/// <summary>
	/// Расчет координат точки пересечения прямой 
	/// </summary>
    protected Vector2 CalculateEndPoint() {

        // Mirrors the holder through AimingPoint (end = 2A - h). With A = (512, 325) and holder
        // (400, 110) this gives (624, 540), so pulling down-left aims up-right.
        float x = ( 2 * AimingPoint.x ) - holder.x;
		float y = ( 2 * AimingPoint.y ) - holder.y;
		
        return new Vector2(x, y);
    }

	/// <summary>
	/// Растояние между заданными точками, высчитанное по заданному времени
	/// </summary>
	/// <param name="foolTime">Полная продолжительность действия</param>
	/// <param name="currentMoment">Момент времени от 0 до foolTime</param>
	/// <param name="fullDistance">Полное расстояние между двух точке</param>
	protected virtual float DistanceByTime(float foolTime, float currentMoment, float fullDistance) {
        // Equals fullDistance * (cos(πt/T) + 1) / 2, which falls smoothly from the full distance
        // at t = 0 to 0 at t = T. For fullDistance 100 and t = T/4 it is about 85.4.
        try {
            return fullDistance * (Mathf.Sin((currentMoment * Mathf.PI / foolTime) + Mathf.PI / 2f) + 1f) / 2f;
        } catch( System.DivideByZeroException ex ) {
            Debug.LogError(ex.Message);
            return 0f;
        }
        
    }

    /// <summary>
    /// выбор персонажа в который получилось попасть
    /// </summary>
    private mg105_character ShotedCharacter( Vector2 shotPos )
    {
        // Good characters are checked first, so a good one within 70 units wins over a bad one.
        // Only characters with charVisible count; null means a miss.
        foreach( mg105_character character in m_goodChars ) {
            if( MG_Tool_Functions.IsNear( character.transform.position, shotPos, 70 ) && character.charVisible )
            {
                Debug.Log( character.name );
                return character;
            }
        }

        foreach( mg105_character character in m_badChars ) {
            if( MG_Tool_Functions.IsNear( character.transform.position, shotPos, 70 ) && character.charVisible )
            {
                Debug.Log( character.name );
                return character;
            }
        }

        return null;
    }

    /// <summary>
    /// Анимация выстрела
    /// </summary>
    private CompositionSequence CreateShotAnimation() {
        // Reparents the whizbang and the holder under a new sequence placed at the whizbang, so
        // the sequence's keys move them.
        var shotAnimation = CompositionSequence.Create();
        shotAnimation.name = "anim_shot";
        shotAnimation.transform.parent = transform;
        shotAnimation.transform.position = m_layerWhizbang.globalPos;
        m_layerWhizbang.transform.parent = shotAnimation.transform;

		m_layerHolder.Detach();
        m_layerHolder.transform.parent = shotAnimation.transform;

        shotAnimation.duration = SHOT_ANIM_DURATION;

        float foolBerceCurveSteps = 20f;
        // Sets 20 position keys at duration * step / 20 for steps 0..19, the last at 0.19 s. Each
        // key is placed by DistanceByTime between the holder and the end point.
        for( short foolBerceCurveStep = 0; foolBerceCurveStep < foolBerceCurveSteps; foolBerceCurveStep++ ) {
            Vector3 newPos =  MG_Tools.MG_Tool_Functions.CalculateContainedPoint(m_layerHolder.transform.position,
                                                                                 CalculateEndPoint(),
                                                                                 DistanceByTime(shotAnimation.duration, shotAnimation.duration * foolBerceCurveStep / foolBerceCurveSteps, Vector2.Distance(m_layerHolder.transform.position,CalculateEndPoint())));
            newPos.z = shotAnimation.transform.position.z;
            shotAnimation.animator.SetKey(Animator.Trace.Position, shotAnimation.duration * foolBerceCurveStep / foolBerceCurveSteps, newPos);
        }
		// Shrinks the whizbang from its current scale to 0.2 over the animation.
		shotAnimation.animator.SetKey(Animator.Trace.Scale, 0f, m_layerWhizbang.scale);
		shotAnimation.animator.SetKey(Animator.Trace.Scale, shotAnimation.duration, new Vector2(SHOT_ANIM_DURATION, SHOT_ANIM_DURATION));

        shotAnimation.m_cyclic = false;
        shotAnimation.manualUpdate = false;
        shotAnimation.animator.m_paused = false;
        
        return shotAnimation;
	}

    /// <summary>
    /// Выстрел по нажатию
    /// </summary>
	private void Shot(MouseResponder responder) {

		// Needs a taken holder and no shot already running. The end point is captured before the
		// animation reparents the holder, and the hit test uses it.
		if( Taked && !m_shotInProcess ) {

            Disactivate();
            App.PushCursor(Cursor.Type.Default);

            Vector2 pointer = CalculateEndPoint();

            var shotAnimation = CreateShotAnimation();

			// After about 0.095 s (duration / 2.1) the holder is put back in the scene and input
			// is re-enabled, before the animation ends.
			AddTimer(shotAnimation.duration / 2.1f, (Timer timer) =>
			{
				m_layerHolder.Detach();
				m_layerHolder.transform.parent = this.transform;
				m_active = true;
				m_shotInProcess = false;
				m_taked = false;
				m_zoneTake.ignoreMouse = false;
			}, false);

            shotAnimation.onFinish = (CompositionSequence a) => {

                // A bad hit lowers m_badCount (not below 0) and raises m_goodCount (capped at 7).
                // A good hit costs a heart and does the reverse. From 6 bad and 2 good, six clean
                // hits give 0 bad and 7 good.
                var shotedCharacter = ShotedCharacter(pointer);

                if(shotedCharacter != null) {

                    shotedCharacter.HideCharacter();

                    if(shotedCharacter.isBad) {
						PlaySound("105/slingshot_hit");
						m_winCounter++;
						shotedCharacter.HideCharacter();
                        if(m_badCount > 0 )
                            --m_badCount;
                        
                        if(m_goodCount < 7)
							++m_goodCount;

						RefreshSmiles();

                    } else {
						if( m_winCounter > 0 )
							m_winCounter--;
                        
						--m_heartzCount;
                        shotedCharacter.HideCharacter();
                        if(m_badCount < 7)
							++m_badCount;
                        
                        if(m_goodCount > 0)
							--m_goodCount;

						RefreshSmiles();
                    }

                    if(IsWin()) {
                        Debug.Log("IsWin!!!");
						PlaySound("105/slingshot_win");
						// Calls OnComplete by name after 0.6 s.
						Invoke("OnComplete", 0.6f);
                    }
                }
                
				// Restores the idle pose: the holder returns to its start position, the whizbang
				// is reattached at local (0, 0, 30) with scale 0.8, the gunpoint is hidden and the
				// model faces forward.
				m_shotInProcess = false;
                m_taked = false;
				m_layerHolder.Detach();
				m_layerHolder.transform.parent = this.transform;
				m_layerHolder.transform.position = m_holderStartPos;
				m_active = true;
				m_shotInProcess = false;
				m_taked = false;
				m_zoneTake.ignoreMouse = false;
                m_layerWhizbang.transform.parent = m_layerHolder.transform;
                m_layerWhizbang.Show();
                m_layerWhizbang.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
                m_layerWhizbang.transform.localPosition = new Vector3(0, 0, 30);
                m_layerGunpoint[0].Hide();
                m_layerGunpoint[1].Hide();
				m_modelSlingshot.transform.eulerAngles = new Vector3(0, 0, 0);
            };

            PlaySound("105/slingshot_shot");
            shotAnimation.Play();
			m_shotInProcess = true;
            
		}
	}

    /// <summary>
    /// Расчет координат внутри ограничения прицельной зоны
    /// </summary>
    private void CalculateHolderPosition() {
        // Horizontally the holder follows the mouse strictly inside the aiming rectangle,
        // otherwise it snaps to the nearer edge. On a 1024 screen the range is 128..896, so mouse
        // x 950 becomes 896.
        if((App.mousePosition.x > (AimingCentralPoint.x - AimingArea.x / 2f)) && (App.mousePosition.x < (AimingCentralPoint.x + (AimingArea.x / 2f)))) {
            m_holderPosition.x = App.mousePosition.x;
		} else {
			if(App.mousePosition.x> (AimingCentralPoint.x - AimingArea.x / 2f))
				m_holderPosition.x = AimingCentralPoint.x + AimingArea.x / 2f;
			else
				m_holderPosition.x = AimingCentralPoint.x - AimingArea.x / 2f;
		}

		// Vertically the holder follows only between m_buttomBorder and the rectangle top; outside
		// that range it keeps its last y instead of clamping.
		if(App.mousePosition.y > m_buttomBorder && App.mousePosition.y < AimingCentralPoint.y + AimingArea.y / 2f) {
			m_holderPosition.y = App.mousePosition.y;
		}
    }

    /// <summary>
    /// Обновление вращения резинки
    /// </summary>
    private Vector3 UpdateRubberRotation(bool isRight) {

        // Finds the angle, in radians, of the line from a rubber anchor to the holder's offset
        // edge. yRot of 0 or π mirrors the sprite to the side the holder is on, and π/2 covers an
        // exactly vertical line. Returns (0, yRot, xRot).
        float yRot = 0f;
        float xRot = 0f;

        Vector3 rpos = isRight ? m_layerRubberRight.transform.position : m_layerRubberLeft.transform.position;
        Vector3 hpos = m_layerHolder.transform.position;

        hpos.x = isRight ? hpos.x + m_holderRadius : hpos.x - m_holderRadius;
        if (hpos.x > rpos.x) {
            xRot = Mathf.Atan( (rpos.y - hpos.y) / (hpos.x - rpos.x));
            yRot = isRight ? 0 : Mathf.PI;
        } else if (hpos.x < rpos.x) {
            xRot = Mathf.Atan( (rpos.y - hpos.y) / (rpos.x - hpos.x));
            yRot = isRight ? Mathf.PI : 0;
        } else {
            xRot = Mathf.PI / 2f;
            yRot = Mathf.PI / 2f;
        }

		if( isRight )
			m_layerRubberRight.transform.rotation = Quaternion.Euler(0f, yRot * -Mathf.Rad2Deg, xRot * -Mathf.Rad2Deg);
		else
			m_layerRubberLeft.transform.rotation = Quaternion.Euler(0f, yRot * -Mathf.Rad2Deg, xRot * Mathf.Rad2Deg);

        return new Vector3(0, yRot, xRot);
    }

    /// <summary>
    /// Обновление растяжения резинки
    /// </summary>
    private void UpdateRubberScale(bool isRight) {

        // Length scale is distance divided by the sprite width, negated on the left to mirror it.
        // Thickness is 1 - |angle| / (π/2), clamped to 0.1..1, so 45° gives 0.5 and near-vertical
        // rubbers thin to 0.1.
        Vector3 rpos    = isRight ? m_layerRubberRight.transform.position : m_layerRubberLeft.transform.position;
        Vector3 hpos    = m_layerHolder.transform.position;

        hpos.x = isRight ? hpos.x + m_holderRadius : hpos.x - m_holderRadius;
        var dist = Vector2.Distance(rpos, hpos);
        var xRot = 1 - System.Math.Abs(UpdateRubberRotation(isRight).z / (Mathf.PI / 2f));
        xRot = xRot < 0.1f ? 0.1f : xRot > 1f ? 1f : xRot;

        if(isRight)
            m_layerRubberRight.transform.localScale = new Vector3((dist / m_layerRubberRight.size.x), xRot, 1);
		else
			m_layerRubberLeft.transform.localScale   = new Vector3((-1) * (dist / m_layerRubberLeft.size.x), xRot, 1);
    }

    /// <summary>
    /// Обновление позиций резинки
    /// </summary>
    private void UpdateRubbersPositions() {

		// Anchors the rubbers at screen centre ± half the slingshot width, e.g. 422 and 602 for
		// 1024 and 180. Each rubber's z is set one unit in front of or behind the whizbang
		// depending on its side; y is kept.
		if( m_layerWhizbang != null ) {

			Vector2 rRpos    = m_layerRubberRight.transform.position;
			Vector2 rLpos    = m_layerRubberLeft.transform.position;

            Vector3 cPos     = m_layerWhizbang.transform.position;

            if (rRpos.x > cPos.x) {
                m_layerRubberRight.transform.position = new Vector3((App.ScreenWidth + m_slingshotWidth) / 2f, rRpos.y, cPos.z - 1f);
            } else {
                m_layerRubberRight.transform.position = new Vector3((App.ScreenWidth + m_slingshotWidth) / 2f, rRpos.y, cPos.z + 1f);
            }

			if( rLpos.x > cPos.x ) {
				m_layerRubberLeft.transform.position = new Vector3((App.ScreenWidth - m_slingshotWidth) / 2f, rLpos.y, cPos.z + 1f);
			} else {
				m_layerRubberLeft.transform.position = new Vector3((App.ScreenWidth - m_slingshotWidth) / 2f, rLpos.y, cPos.z - 1f);
			}
		}
    }

    /// <summary>
    /// Обновление размера точки(заряда)
    /// </summary>
    private void UbdateHolderScale() {

        // Scale grows with the vertical gap between the holder and the left rubber: 1 + gap /
        // height / 4, so a gap of 0 gives 1 and a gap of 325 gives 1.25. The whizbang copies it.
        Vector2 rLpos = m_layerRubberLeft.transform.position;
        Vector2 hpos  = m_layerHolder.transform.position;

        float dist = Mathf.Abs(rLpos.y - hpos.y);
        m_layerHolder.scale = new Vector2((dist / SlingshotHeight) / 4 + 1, (dist / SlingshotHeight) / 4 + 1);

		if( m_layerWhizbang != null )
			m_layerWhizbang.scale = m_layerHolder.scale;
    }

    /// <summary>
    /// Движение красной точки(мишени)
    /// </summary>
    private void UpdateGunPoint() {
        
        // Distance is measured from the screen origin, not from AimingPoint. Inside the radius
        // layer 1 fades, e.g. 0.5 at 150. The events fire only on crossings; a distance of exactly
        // 300 fires neither.
        if(IsActive) {
			m_layerGunpoint[0].pos = CalculateEndPoint();
			m_layerGunpoint[1].pos = CalculateEndPoint();
            var distance = Vector2.Distance(m_layerGunpoint[0].pos, Vector2.zero);

            if (m_gunpointInRadius) {
                m_layerGunpoint[0].opacity = 1f;
                m_layerGunpoint[1].opacity = 1f - (distance / GUNPOINT_RADIUS);
            }

			if( !m_gunpointInRadius && distance < GUNPOINT_RADIUS ) {
				OnGunpointEnterInRadius();
			} else if( m_gunpointInRadius && distance > GUNPOINT_RADIUS )
				OnGunpointLeaveRadius();
        }
    }
}
