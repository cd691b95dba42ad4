/*
 * Runs a rhythm minigame: marks slide along a film strip, and the player must press the keyboard
 * key whose index matches a mark's color while that mark is in a hit window. Play stays locked
 * behind two inventory tasks: finding the shears reveals the key slot, and applying the piano key
 * calls ActivateGame. ActivateGame runs a repeating forward timer that releases marks in
 * m_combination order and moves them along an arc; the InitKeys handlers score hits and light
 * lamps. A miss or a wrong key sets m_wrongComb, which freezes the forward timer and hands control
 * to RewindGame. RewindGame plays a faster reverse animation, resets all shared counters and mark
 * state, and then unfreezes the forward timer. Nineteen counted hits complete the scene.
 */
using System;
using UnityEngine;
using Object = UnityEngine.Object;

public class minigame_08_Bells : MinigameScene
{
	/// <summary>
	/// Number of counted hits needed to win. The hard-coded 18 in both timer loops is this minus
	/// one, so m_combination is expected to hold this many entries.
	/// </summary>
	const int m_countDings = 19;

	[SerializeField]	
	private Sprite    m_layerNoPianoKey;
	[SerializeField]
	private Sprite m_layerGardenShears;
	[SerializeField]
	private ActiveZone m_zoneTakeGardenShears;
	[SerializeField]
	private ActiveZone m_zoneApplyPianoKey;
	[SerializeField]
    private ActiveZone m_zoneTipNoPianoKey;
	[SerializeField]
	private Sprite[] m_lamps;
	[SerializeField]
	private ActiveRegion[] ar_KeyBoard;
	[SerializeField]
	private Sprite[] s_KeyDown;
	[SerializeField]
	private mg08_marks[] s_marks;
	[SerializeField]
	private Sprite[] s_buttonsOFF;
	[SerializeField]
	private Sprite[] s_buttonsON;
	[SerializeField]
	private int[] m_combination;
	[SerializeField]
	private float[]	m_timeToStart;
	[SerializeField]
	private Sprite[] m_bobins;


	/// <summary>
	/// Position in m_combination. The forward timer advances it up to 18, and the rewind timer
	/// moves it back down to 0.
	/// </summary>
	private int m_combinIndex = 0;

	/// <summary>
	/// Hits counted in the expected order. IsWin compares it to m_countDings.
	/// </summary>
	private int m_winIndex = 0;
	/// <summary>
	/// Holds the same array reference as m_combination, assigned in Awake.
	/// </summary>
	private int[] m_winCombination;
	/// <summary>
	/// Mark counted by the last scoring hit. It stops a single mark from scoring twice in a row.
	/// </summary>
	private int m_lastMarkIndex = -1;
	/// <summary>
	/// Index of the next expected mark in m_winCombination, and also of the next lamp to light.
	/// </summary>
	private int m_winCombinIndex = 0;

	/// <summary>
	/// Forward timer, captured on every tick so that pause handling and RewindGame can freeze and
	/// unfreeze it.
	/// </summary>
	private Timer m_timerPub;

	/// <summary>
	/// Set by a wrong key or an unhit mark. While true, the forward loop stops and OnUnFreeze
	/// leaves the forward timer frozen.
	/// </summary>
	private bool m_wrongComb = false;
	/// <summary>
	/// Saved music volume. The zero check in ActivateGame makes sure only the first call stores it.
	/// </summary>
	private float m_musicVolume = 0f;

	/// <summary>
	/// Speed factor for the rewind animation. Steps and timing there are scaled by 7.
	/// </summary>
	private float m_SpeedMultiplayer = 7f;



	public override void Awake()
	{
		base.Awake(); 
		ShowTipOnClick (m_zoneTipNoPianoKey, "08_on_absent_key");
        ShowTipOnClick(m_zoneApplyPianoKey, "08_on_absent_key");
		m_returnLocationID = "08_chapel_inside";
		InitKeys();
		// Copies the array reference, not its contents, so hit checking and release order read the
		// same data.
		m_winCombination = m_combination;
		// Stays hidden until the shears task completes, so the key slot cannot be used before
		// then.
		m_zoneApplyPianoKey.Hide();
	}

	public override void Start()
	{
		base.Start ();
		// Stays false until the piano key is applied.
		readyToPlay = false;
		
		GenericPanel<InventoryPanel>.Show();
		GenericPanel<MinigamePanel>.Hide();
		SwichOffLamps();		

		// Finding the shears swaps the no-key tip zone for the zone where the key can be applied.
		AddFindToolTask("08_garden_shears", m_layerGardenShears.gameObject, m_zoneTakeGardenShears, task => 
		{
            m_zoneTipNoPianoKey.Hide();
            m_zoneApplyPianoKey.Show();
        });

		// Applying the key opens the game: it removes the missing-key layer, swaps the inventory
		// panel for the minigame panel, and starts the forward timer.
		AddApplyToolTask("08_piano_key", m_zoneApplyPianoKey, task => 
		                {
			m_zoneApplyPianoKey.Hide();
			readyToPlay = true;
			m_layerNoPianoKey.Hide();
			GenericPanel<InventoryPanel>.Hide();
			GenericPanel<MinigamePanel>.Show();
			ActivateGame();
			// Records the key as applied only when the task was not already complete. The keyboard
			// handlers read this flag to decide whether to show the missing-key tip.
			if (!task.complete)
			{
				GameState.Set("08_apply_key", true);
				
			}
		});

		RecalcTasksFlag ();
	}

	public  override void OnSkip()
	{
		OnComplete();
	}


	/// <summary>
	/// Jumps m_combinIndex to m_countDings and places every mark at x 800. This indexes
	/// s_marks[19], so s_marks needs at least 20 entries.
	/// </summary>
	public void TmpRewindInit()
	{
		s_marks[m_combinIndex].canBeUsed = false;
		m_combinIndex = m_countDings;
		s_marks[m_combinIndex].canBeUsed = true;
		foreach(mg08_marks m in s_marks)
		{
			m.pos = new Vector2(800f , 531f);
		}
	}
	
	/// <summary>
	/// Reverse animation started after a wrong combination. It ticks every 0.01 with steps scaled
	/// by m_SpeedMultiplayer. When mark 0 drifts below x 200, it resets the game and resumes the
	/// forward timer.
	/// </summary>
	public void RewindGame()
	{
		// Local tick counter captured by the timer lambda, separate from the forward timer's
		// counter.
		float m_counter = 0f;
		SwichOffLamps();	

		AddTimer(0.01f, m_timer => 
		         {
			m_counter+=0.01f;
			for(int i = 0; i<m_bobins.Length; i++)
			{
				m_bobins[i].transform.eulerAngles = new Vector3(m_bobins[i].transform.eulerAngles.x, 
				                                                 m_bobins[i].transform.eulerAngles.y, 
				                                                 m_bobins[i].transform.eulerAngles.z + 2.0f * m_SpeedMultiplayer);
			}

			// Walks m_combination from its last entry to its first, so marks are handled in
			// reverse release order.
			for(int i = 18; i>=0; i--)
			{
				int j = m_combination[i];
				// Scaled timing: for a delay of 0.8, the test 0.01·n·14 ≥ 0.8 first passes at tick
				// 6, compared with 50 ticks forward.
				if (s_marks[j].startNext == false && m_counter*2*m_SpeedMultiplayer >= m_timeToStart[m_combinIndex])
				{
					m_counter = 0f;
					s_marks[j].startNext = true;

					if(m_combinIndex>0)
					{
						m_combinIndex-=1;
					}
					s_marks[m_combination[m_combinIndex]].canBeUsed = true;
				}

				// Passing below x 200 ends a mark's reverse run. Fresh marks sit at 212, so only
				// marks that moved back leftwards reach this.
				if(s_marks[j].pos.x < 200)
				{
					// Mark 0 returning is the end condition. Every mark is shown and fully reset,
					// all indices return to their starting values, and control passes back to the
					// forward timer.
					if (j== 0)
					{
						for(int k = 0; k < s_marks.Length; k++)
						{
							s_marks[k].Show();
						}
						
						m_wrongComb = false;
						foreach(mg08_marks m in s_marks)
						{
							m.pos = new Vector2(212f , 531f);
							m.scale = new Vector2(0.1f , 0.1f);
							m.visible = false;
							m.startNext = false;
							m.canBeUsed = false;
							m.m_isRight = 0;
							m.opacity = 1.0f;
						}							
						s_marks[0].canBeUsed = true;
						m_combinIndex = 0;
						m_counter = 0f;
						m_winIndex = 0;
						m_lastMarkIndex = -1;
						m_winCombinIndex = 0;

						

						// The forward timer is only unfrozen after m_wrongComb has been cleared,
						// so it does not immediately fall back into a rewind. This rewind timer is
						// then frozen and destroyed.
						m_timerPub.UnFreeze();
						m_timer.Freeze();
						DestroyObject(m_timer);
					}
					s_marks[j].visible = false;
					s_marks[0].canBeUsed = true;
				}

				// Mirrors the forward arc in reverse. Outside the bands a mark moves by -7 per
				// tick; in 400–510 an extra -7 gives -14; in 330–400 a +3.5 gives a net -3.5.
				if(s_marks[j].canBeUsed)
				{
					if (s_marks[j].pos.x < 200  && s_marks[j].m_isRight != 1)
					{
						s_marks[j].visible = false;
						s_marks[0].canBeUsed = true;
					}

					// Band 330–510 shrinks the mark vertically and horizontally, undoing the
					// growth from the forward pass.
					if (s_marks[j].pos.x > 330)
					{
						if (s_marks[j].pos.x < 510)
						{
							if (s_marks[j].pos.x > 330)
							{
								if (s_marks[j].pos.x < 400)
								{
									s_marks[j].pos = new Vector2(s_marks[j].pos.x + 0.5f * m_SpeedMultiplayer, s_marks[j].pos.y);
									s_marks[j].transform.localScale = new Vector3(s_marks[j].transform.localScale.x,
									                                              s_marks[j].transform.localScale.y + 0.0027f * m_SpeedMultiplayer,
									                                              s_marks[j].transform.localScale.z);
								}
							}
							s_marks[j].transform.localScale = new Vector3(s_marks[j].transform.localScale.x,
							                                              s_marks[j].transform.localScale.y - 0.0054f * m_SpeedMultiplayer,
							                                              s_marks[j].transform.localScale.z);
							if (s_marks[j].pos.x > 400)
							{
								if (s_marks[j].pos.x < 510)
								{
									s_marks[j].transform.localScale = new Vector3(s_marks[j].transform.localScale.x-0.018f * m_SpeedMultiplayer,
									                                              s_marks[j].transform.localScale.y,
									                                              s_marks[j].transform.localScale.z);
									s_marks[j].pos = new Vector2(s_marks[j].pos.x - 1f * m_SpeedMultiplayer, s_marks[j].pos.y);
									s_marks[j].transform.localScale = new Vector3(s_marks[j].transform.localScale.x,
									                                              s_marks[j].transform.localScale.y - 0.0084f * m_SpeedMultiplayer,
									                                              s_marks[j].transform.localScale.z);						                            
								}
							}

						}
					}

					if (s_marks[j].pos.x > 510)
					{
						if (s_marks[j].pos.x < 690)
						{
							if (s_marks[j].pos.x > 620)
							{
								if (s_marks[j].pos.x < 690)
								{
									s_marks[j].pos = new Vector2(s_marks[j].pos.x + 0.5f * m_SpeedMultiplayer, s_marks[j].pos.y);
									s_marks[j].transform.localScale = new Vector3(s_marks[j].transform.localScale.x, 
									                                             s_marks[j].transform.localScale.y - 0.0027f * m_SpeedMultiplayer, 
									                                             s_marks[j].transform.localScale.z);
								}
							}
							s_marks[j].transform.localScale = new Vector3(s_marks[j].transform.localScale.x, 
							                                             s_marks[j].transform.localScale.y + 0.0054f * m_SpeedMultiplayer, 
							                                             s_marks[j].transform.localScale.z);
							if (s_marks[j].pos.x > 510)
							{
								if (s_marks[j].pos.x < 620)
								{
									s_marks[j].transform.localScale = new Vector3(s_marks[j].transform.localScale.x + 0.018f * m_SpeedMultiplayer, 
									                                             s_marks[j].transform.localScale.y, 
									                                             s_marks[j].transform.localScale.z);
									s_marks[j].pos = new Vector2(s_marks[j].pos.x - 1f * m_SpeedMultiplayer, s_marks[j].pos.y);
									s_marks[j].transform.localScale = new Vector3(s_marks[j].transform.localScale.x, 
									                                             s_marks[j].transform.localScale.y + 0.0084f * m_SpeedMultiplayer, 
									                                             s_marks[j].transform.localScale.z);						                            					                            
								}
							}
						}
					}

					if(s_marks[j].pos.x < 340 )
					{
						if (s_marks[j].pos.x > 690)
						{		                
							s_marks[j].scale = new Vector2(0.1f, 0.1f);
						}
					}

					// Only marks left of x 850 move. The continue skips the 510–690 check for
					// marks in the lower band.
					if(s_marks[j].pos.x < 850)
					{
						s_marks[j].pos = new Vector2(s_marks[j].pos.x - 1f * m_SpeedMultiplayer, s_marks[j].pos.y);
						
						if (s_marks[j].pos.x > 330)
						{
							if (s_marks[j].pos.x < 510)
							{
								s_marks[j].pos = new Vector2(s_marks[j].pos.x, s_marks[j].pos.y - 0.12f * m_SpeedMultiplayer);
								continue;
							}
						}
						if (s_marks[j].pos.x > 510)
						{
							if (s_marks[j].pos.x < 690)
							{
								s_marks[j].pos = new Vector2(s_marks[j].pos.x, s_marks[j].pos.y + 0.12f * m_SpeedMultiplayer);
							}
						}
					}
		        }
		    }
        }, true);
    }

	/// <summary>
	/// Reaching m_countDings hits hides the back portal before reporting a win. The keyboard
	/// handler checks this after every press.
	/// </summary>
	public bool IsWin()
	{
		if(m_winIndex >= m_countDings)
		{
			this.GetObject<ActiveZone>("portal_back").Hide();
			return true;
		}
		return false;
	}

	public void SwichOffLamps()
	{
		foreach(Sprite l in m_lamps)
		{
			l.Hide();
		}
	}
	
	
	/// <summary>
	/// Places all marks at the start point (212, 531) and enables the mark at m_combinIndex, which
	/// is 0 when called from Awake. It then wires the press, release and leave handlers on every
	/// keyboard region.
	/// </summary>
	public void InitKeys()
	{
		foreach(mg08_marks m in s_marks)
		{
			m.pos = new Vector2(212f , 531f);
			m.scale = new Vector2(0.1f , 0.1f);			
		}
		
		s_marks[m_combinIndex].canBeUsed = true;
		
		
		foreach(ActiveRegion r in ar_KeyBoard)
		{	
			// A press scores only marks inside x 400–620. A mark whose color equals the key's
			// index is counted once. A mark of another color in the window sets m_wrongComb and is
			// flagged -1.
			r.onMouseDown += delegate(MouseResponder mr)
			{
				// Only a tip is shown when no key has been applied. The press is still processed
				// below.
				if(!GameState.Has("08_apply_key"))
				{
					ShowTip("08_unless_insert_key");	
				}

				
				for(int i = 0; i < s_marks.Length; i++)
				{
					if ( s_marks[i].pos.x > 400 && s_marks[i].pos.x < 620)
					{
					    // m_isRight 0 means not yet judged. Setting it to 1 stops the forward
					    // timer from treating this mark as missed in the 620–690 band.
					    if (s_marks[i].getMarkColor == mr.GetComponent<mg08_keys>().getIndex && s_marks[i].m_isRight == 0)
					    {          	
					        s_marks[i].RunAction(Actions.FadeOut.Create(0.2f));
					        s_marks[i].m_isRight = 1;							

					        // Counts the hit only if this mark is the next expected one in
					        // m_winCombination and was not the last mark counted. It then lights
					        // the lamp with the same index, bounds-checked against the lamp count.
					        if (m_winCombination[m_winCombinIndex] == i && i != m_lastMarkIndex)
					        {
					        	s_marks[i].RunAction (Actions.FadeOut.Create (0.2f));
					            if(m_winCombinIndex < m_lamps.Length)
					            {
					                m_lamps [m_winCombinIndex].Show();
					            }
					            if(m_winCombinIndex < m_winCombination.Length)
					            {
					                m_winCombinIndex++;
					            }
					            
					            m_winIndex++;
					            m_lastMarkIndex = i;
					        }
					    }
					    else if (s_marks[i].getMarkColor != mr.GetComponent<mg08_keys>().getIndex)
					    {
					    	m_wrongComb = true;
					    	s_marks[i].m_isRight = -1;
					    }
					}
				}				
				
				// The key index picks the pressed key sprite and the lit button. Indices 0–4 also
				// pick a bell sound; any other index plays nothing.
				s_KeyDown[mr.GetComponent<mg08_keys>().getIndex].visible = true;
				s_buttonsON[mr.GetComponent<mg08_keys>().getIndex].visible = true;
				s_buttonsOFF[mr.GetComponent<mg08_keys>().getIndex].visible = false;
				
				switch(mr.GetComponent<mg08_keys>().getIndex)
				{ 
				case 0: PlaySound("08/mg_bells/1");  break;
				case 1: PlaySound("08/mg_bells/2");  break;
				case 2: PlaySound("08/mg_bells/3");  break;
				case 3: PlaySound("08/mg_bells/4");  break;
				case 4: PlaySound("08/mg_bells/5");  break;
				default: break;
				}
				
				if(IsWin())
				{
					OnComplete();
				}
			};            
			
			// Releasing the press, or leaving the region with it held, restores the key and button
			// sprites.
			r.onMouseUp += delegate(MouseResponder mr)
			{
				
				s_KeyDown[mr.GetComponent<mg08_keys>().getIndex].visible = false;
				s_buttonsON[mr.GetComponent<mg08_keys>().getIndex].visible = false;
				s_buttonsOFF[mr.GetComponent<mg08_keys>().getIndex].visible = true;
				
			};
			
			r.onMouseLeave += delegate(MouseResponder mr)
			{			
				
				s_KeyDown[mr.GetComponent<mg08_keys>().getIndex].visible = false;
				s_buttonsON[mr.GetComponent<mg08_keys>().getIndex].visible = false;
				s_buttonsOFF[mr.GetComponent<mg08_keys>().getIndex].visible = true;
				
			};
			
		}
	}


	/// <summary>
	/// Mutes the music while the game runs and starts the looping film sound. OnDestroy restores
	/// music from the profile options.
	/// </summary>
	void ActivateGame()
	{	if( m_musicVolume == 0f)
		{
			m_musicVolume = AudioSystem.MusicVolume;
			AudioSystem.MusicVolume = 0f;
		}
		PlaySound("08/cycling_scroll_film", true);

		float m_counter = 0f;
		AddTimer (0.02f, m_timer => {
			// Stored on every tick so that RewindGame, OnFreeze and OnUnFreeze reach the live
			// forward timer.
			m_timerPub = m_timer;
			// With 0.008 per tick and the doubled compare, a delay value of 0.8 is reached after
			// 50 ticks.
			m_counter+=0.008f;
			for(int i = 0; i<m_bobins.Length; i++)	//bobins rotation
			{
				m_bobins[i].transform.eulerAngles = new Vector3(m_bobins[i].transform.eulerAngles.x, m_bobins[i].transform.eulerAngles.y, m_bobins[i].transform.eulerAngles.z - 2.0f);
			}


			// Once m_wrongComb is set by a mark or by a key press, the rest of the marks are
			// skipped this tick.
			for (int i = 0; i < s_marks.Length; i++)
			{
                if (m_wrongComb)
                {
                    break;
                }

				// Releasing a mark resets the counter and advances m_combinIndex, capped at 18. It
				// then enables the mark at that position in m_combination.
				if(s_marks[i].startNext == false && (m_counter)*2 >= m_timeToStart[m_combinIndex])
				{
					m_counter = 0f;
					s_marks[i].startNext = true;

					if(m_combinIndex < 18)
					{
						m_combinIndex+=1;
					}
					s_marks[m_combination[m_combinIndex]].canBeUsed = true;
				}
				if(s_marks[i].canBeUsed)
			    {
			        // A mark becomes visible once it has left the start point and as long as it
			        // has not been hit.
			        if(s_marks[i].pos.x > 212 && s_marks[i].m_isRight != 1)
			        {
			            s_marks[i].visible = true;
			        }
			        
			        // Arc bands: 330–510 grows the mark and 510–690 shrinks it. Combined with the
			        // +1 below, net x movement per tick is 0.5 in 330–400, 3.5 in 400–620, 0.5 in
			        // 620–690, and 1 elsewhere.
			        if(s_marks[i].pos.x > 330 && s_marks[i].pos.x < 510)
			        {
			            if (s_marks[i].pos.x > 330)
			            {
			                if (s_marks[i].pos.x < 400)
			                {
			                    s_marks[i].pos = new Vector2(s_marks[i].pos.x -0.5f, s_marks[i].pos.y);
			                    s_marks[i].transform.localScale = new Vector3(s_marks[i].transform.localScale.x, s_marks[i].transform.localScale.y - 0.0027f, s_marks[i].transform.localScale.z);
			                }
			            }
			            s_marks[i].transform.localScale = new Vector3(s_marks[i].transform.localScale.x, s_marks[i].transform.localScale.y + 0.0054f, s_marks[i].transform.localScale.z);
			            if (s_marks[i].pos.x > 400)
			            {
			                if (s_marks[i].pos.x < 510)
			                {
			                    s_marks[i].transform.localScale = new Vector3(s_marks[i].transform.localScale.x + 0.026f, s_marks[i].transform.localScale.y, s_marks[i].transform.localScale.z);
			                    s_marks[i].pos = new Vector2(s_marks[i].pos.x + 2.5f, s_marks[i].pos.y);
			                    s_marks[i].transform.localScale = new Vector3(s_marks[i].transform.localScale.x, s_marks[i].transform.localScale.y + 0.0084f, s_marks[i].transform.localScale.z);                           
			                }
			            }
			        }
			        else if(s_marks[i].pos.x > 510)
			        {
			            if (s_marks[i].pos.x < 690)
			            {
			                if (s_marks[i].pos.x > 620)
			                {
			                    if (s_marks[i].pos.x < 690)
			                    {
			                        s_marks[i].pos = new Vector2(s_marks[i].pos.x -0.5f, s_marks[i].pos.y);
			                        s_marks[i].transform.localScale = new Vector3(s_marks[i].transform.localScale.x, s_marks[i].transform.localScale.y + 0.0027f, s_marks[i].transform.localScale.z);
			                        // A mark reaching 620–690 without a correct hit counts as a
			                        // miss and triggers the rewind at the end of the tick.
			                        if(s_marks[i].m_isRight != 1)
			                        {	m_wrongComb = true;
			                        }
			                    }
			                }
			                s_marks[i].transform.localScale = new Vector3(s_marks[i].transform.localScale.x, s_marks[i].transform.localScale.y - 0.0054f, s_marks[i].transform.localScale.z);
			                if (s_marks[i].pos.x > 510)
			                {
			                    if (s_marks[i].pos.x < 620)
			                    {
			                        s_marks[i].transform.localScale = new Vector3(s_marks[i].transform.localScale.x - 0.026f, s_marks[i].transform.localScale.y, s_marks[i].transform.localScale.z);
			                        s_marks[i].pos = new Vector2(s_marks[i].pos.x + 2.5f, s_marks[i].pos.y);
			                        s_marks[i].transform.localScale = new Vector3(s_marks[i].transform.localScale.x, s_marks[i].transform.localScale.y - 0.0084f, s_marks[i].transform.localScale.z);                           
			                    }
			                }
			            }
			        }
			        
			        
			        
			        if(s_marks[i].pos.x < 340 )
			        {
			            if (s_marks[i].pos.x > 690)
			            {
			                s_marks[i].scale = new Vector2(0.1f, 0.1f);
			            }
			        }
			        
			        // Moves marks right by 1 per tick, rising 0.12 per tick in the first band and
			        // falling 0.12 per tick in the second, until x 800.
			        if(s_marks[i].pos.x < 800)
			        {
			            s_marks[i].pos = new Vector2(s_marks[i].pos.x + 1f, s_marks[i].pos.y);
			            
			            if (s_marks[i].pos.x > 330)
			            {
			                if (s_marks[i].pos.x < 510)
			                {
			                    s_marks[i].pos = new Vector2(s_marks[i].pos.x, s_marks[i].pos.y + 0.12f);
			                }
			            }
			            if (s_marks[i].pos.x > 510)
			            {
			                if (s_marks[i].pos.x < 690)
			                {
			                    s_marks[i].pos = new Vector2(s_marks[i].pos.x, s_marks[i].pos.y - 0.12f);
			                }
			            }
			        }
			        else 
			        {

			            // Past x 800 a mark is retired: it is shrunk, disabled, and its judgement
			            // is cleared.
			            s_marks[i].transform.localScale = new Vector2(0.1f, 0.1f);
			            
			            s_marks[i].startNext = false;
			            s_marks[i].canBeUsed = false;
			            s_marks[i].m_isRight = 0;
			            
			            // When the final mark in the combination has been retired, the whole round
			            // restarts from mark 0 with every counter cleared. Lamps stay lit.
			            if(m_combinIndex == 18)
			            {
			                if(!s_marks[m_combination[m_combinIndex]].canBeUsed)
			                {
			                    m_combinIndex = 0;
			                    m_counter = 0f;
			                    
			                    m_winIndex = 0;
			                    m_lastMarkIndex = -1;
			                    m_winCombinIndex = 0;
			                    
			                    m_winCombinIndex = 0;
			                    
			                    foreach(mg08_marks m in s_marks)
			                    {
			                        m.pos = new Vector2(212f , 531f);
			                        m.scale = new Vector2(0.1f , 0.1f);
			                        m.visible = false;
			                        m.startNext = false;
			                        m.m_isRight = 0;
			                        m.opacity = 1f;
			                        
			                    }	
			                    
			                    s_marks[m_combinIndex].canBeUsed = true;
			                    
			                }
			                
			            }
			        }
			    }
			}
			// Freezes the forward timer and resets its counter, then hands over to RewindGame,
			// which unfreezes this timer when it finishes.
			if(m_wrongComb==true)
			{
				m_timer.Freeze();
				m_counter = 0f;
				RewindGame();
			}       
		}, true);
	}


    /// <summary>
    /// Restores music to the current profile's setting, undoing the mute from ActivateGame.
    /// </summary>
    public override void OnDestroy()
    {
        AudioSystem.MusicVolume = Profiles.current.options.musicVolume;
        base.OnDestroy();
    }

    /// <summary>
    /// m_timerPub is null until the forward timer has ticked at least once.
    /// </summary>
    public override void OnFreeze()
    {
    	if(m_timerPub!= null)
    		m_timerPub.Freeze();
    	base.OnFreeze ();
    }

    public override void OnUnFreeze()
    {
		// While m_wrongComb is set, the forward timer stays frozen so that RewindGame can resume
		// it itself.
		if(m_timerPub!= null && !m_wrongComb)
    		m_timerPub.UnFreeze();
    	base.OnUnFreeze ();
    }
}
