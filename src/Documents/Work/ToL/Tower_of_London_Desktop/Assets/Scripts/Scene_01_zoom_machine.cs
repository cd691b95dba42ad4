/*
 * Runs a fuse-repair puzzle as a chain of tasks. The screwdriver removes three screws one after
 * another, which reveals the cover zone. Taking off the cover reveals the burnt fuses, and
 * removing those opens the fuse socket. The three fuse tools can be inserted in any order;
 * finishing them shows three switch zones, and flipping all three reloads the laboratory. Awake
 * hides every later zone and animation, and each stage's callback shows the next one. Each
 * callback checks task.complete: when it is false it plays sounds and animations, and when it is
 * already true it jumps straight to the end state.
 */
using UnityEngine;

public class Scene_01_zoom_machine : QuestScene
{
#pragma warning disable 0649
	[SerializeField] private ActiveZone m_zoneApplyScrewdriver;
	[SerializeField] private ActiveZone m_zoneTipFuses;
	[SerializeField] private ActiveZone m_zoneCoverUp;
	[SerializeField] private ActiveZone m_zoneTakeBurnFuses;
	[SerializeField] private ActiveZone m_zoneApplyFuses;
	[SerializeField] private ActiveZone m_zoneTurnRed;
	[SerializeField] private ActiveZone m_zoneTurnYellow;
	[SerializeField] private ActiveZone m_zoneTurnBlue;
	
	[SerializeField] private Sprite m_layerFuseNormalBlue;
	[SerializeField] private Sprite m_layerFuseNormalYellow;
	[SerializeField] private Sprite m_layerFuseNormalRed;
	
	[SerializeField] private Sprite m_layerFuseActiveBlue;
	[SerializeField] private Sprite m_layerFuseActiveYellow;
	[SerializeField] private Sprite m_layerFuseActiveRed;
	
	[SerializeField] private Sprite m_layerHandleBlue;
	[SerializeField] private Sprite m_layerHandleYellow;
	[SerializeField] private Sprite m_layerHandleRed;
	
	[SerializeField] private Sprite m_layerScrew1;
	[SerializeField] private Sprite m_layerScrew2;
	[SerializeField] private Sprite m_layerScrew3;
	
	[SerializeField] private CompositionSequence m_animationBegin;
	[SerializeField] private CompositionSequence m_animationUnscrew1;
	[SerializeField] private CompositionSequence m_animationUnscrew2;
	[SerializeField] private CompositionSequence m_animationUnscrew3;
	[SerializeField] private CompositionSequence m_animationSmoke;
	[SerializeField] private CompositionSequence m_animationFireCracker;
	[SerializeField] private CompositionSequence m_animationCoverUp;
	[SerializeField] private CompositionSequence m_animationFading;
	[SerializeField] private CompositionSequence m_animationApplyFuses;
	
	[SerializeField] private CompositionSequence m_animationElectronic1;
	[SerializeField] private CompositionSequence m_animationElectronic2;
	[SerializeField] private CompositionSequence m_animationLight;
	[SerializeField] private CompositionSequence m_animationActivateFuses;
#pragma warning restore 0649
	
	public override void Awake()
	{
		base.Awake();
		m_returnLocationID = "01_laboratory";

		ShowTipOnClick(m_zoneApplyScrewdriver, new string[]
		{
			"01_zoom_apply_screwdriver_1",
			"01_zoom_apply_screwdriver_2",
			"01_zoom_apply_screwdriver_3",
			"01_zoom_apply_screwdriver_4"
		});

		// The tip on the fuse socket depends on whether a fuse has already been inserted, because
		// the insert callbacks set 01_fuse_inserted.
		if (GameState.Has("01_fuse_inserted"))
		{
			ShowTipOnClick(m_zoneApplyFuses, new string[]
			{
				"01_zoom_need_fuses",
			});
		}
		else
		{
			ShowTipOnClick(m_zoneApplyFuses, new string[]
			{
				"01_zoom_neeed_3_fuses",
			});
		}
	
		ShowTipOnClick(m_zoneTipFuses, new string[]
		{
			"01_zoom_worked_fuses",
		});
		// This tip zone is shown only during the switch stage, from the fuse composite's
		// completion until the switch composite's completion.
		m_zoneTipFuses.Hide();
		
		CreateLevelLink("portal_back", "01_laboratory", Cursor.Type.MoveDown);
		
		// Each of these zones is shown again by the previous stage's callback: the cover zone
		// after the screws, the burnt-fuse zone after the cover, the fuse socket after the burnt
		// fuses, and the three switches after all fuses are in.
		m_zoneCoverUp.Hide();
		m_zoneTakeBurnFuses.Hide();
		m_zoneApplyFuses.Hide();
		m_zoneTurnRed.Hide();
		m_zoneTurnYellow.Hide();
		m_zoneTurnBlue.Hide();
		
		// Animations start stopped and hidden so that no stage's visuals appear before its task
		// fires.
		m_animationUnscrew1.Stop();
		m_animationUnscrew1.Hide();
		m_animationUnscrew2.Stop();
		m_animationUnscrew2.Hide();
		m_animationUnscrew3.Stop();
		m_animationUnscrew3.Hide();
		m_animationCoverUp.Stop();
		m_animationCoverUp.Hide();
		m_animationFireCracker.Stop();
		m_animationFireCracker.Hide();
		m_animationFading.Stop();
		m_animationFading.Hide();
		m_animationApplyFuses.Stop();
		m_animationApplyFuses.Hide();
		
		m_animationElectronic1.Stop();
		m_animationElectronic1.Hide();
		m_animationElectronic2.Stop();
		m_animationElectronic2.Hide();
		m_animationLight.Stop();
		m_animationLight.Hide();
		m_animationActivateFuses.Stop();
		m_animationActivateFuses.Hide();
	}
	
	public override void Start()
	{
		base.Start();

		// Steam starts with true as the second argument and keeps going until it is stopped
		// explicitly when the burnt fuses are taken.
		PlaySound("01/zoom_steam", true);

		AddApplyToolTask("02_screwdriver", m_zoneApplyScrewdriver, task =>
		{
			m_zoneApplyScrewdriver.Hide();
			if (!task.complete)
			{
				m_layerScrew1.Hide();
				PlaySound("01/zoom_screwed");
				
				m_animationUnscrew1.ShowAndPlay();
				// Each onFinish is assigned with =, which replaces any earlier handler. The next
				// screw therefore starts only when the previous unscrew animation ends, and the
				// cover zone appears only after the third.
				m_animationUnscrew1.onFinish = delegate(CompositionSequence a)
				{				 
					m_layerScrew2.Hide();
					PlaySound("01/zoom_screwed");
					
					m_animationUnscrew2.ShowAndPlay();
					m_animationUnscrew2.onFinish = delegate(CompositionSequence c)
					{
						m_layerScrew3.Hide();
						PlaySound("01/zoom_screwed");
					
						m_animationUnscrew3.ShowAndPlay();
						m_animationUnscrew3.onFinish = delegate(CompositionSequence b)
						{	
							m_zoneCoverUp.Show();	
						};
				
					};
					
				};
	
			}
			else
			{
				// When the task is already complete, all three screws are hidden and the cover
				// zone is shown at once, with no animation chain.
				m_layerScrew1.Hide();
				m_layerScrew2.Hide();
				m_layerScrew3.Hide();
				m_zoneCoverUp.Show();	
			}
		});

		AddTriggerTask(m_zoneCoverUp, task =>
		{
			Profiles.current.journal.GoalsAdd("goals_001_find_fuses");
			
			m_zoneCoverUp.Hide();
			m_animationBegin.Hide();
			m_animationCoverUp.Show();
			m_animationFireCracker.Show();
			m_animationFireCracker.Play();
			// The flag is set before the branch, so the live path and the already-complete path
			// both record it.
			GameState.Set("01_cover_removed", true);
			if (!task.complete)
			{
				PlaySound("01/zoom_cover_remove");
				m_animationCoverUp.Play();
				
				// On the live path, the burnt-fuse zone and its tip appear only after a 1 second
				// timer.
				AddTimer(1.0F, delegate
				{
					m_zoneTakeBurnFuses.Show();
					ShowTip("01_zoom_replace_fuses");
				});
			}
			else
			{
				// On the already-complete path, the cover animation is rewound instead of played,
				// and the next zone is shown at once.
				m_animationCoverUp.Rewind(true);
				m_zoneTakeBurnFuses.Show();
			}
		}, Cursor.Type.HandAnimated);
		
		AddTriggerTask(m_zoneTakeBurnFuses, task =>
		{
			StopSound("01/zoom_steam");
			m_zoneTakeBurnFuses.Hide();
			m_animationCoverUp.Hide();
			m_animationFireCracker.Stop();
			m_animationFireCracker.Hide();
			m_animationSmoke.Stop();
			m_animationSmoke.Hide();
			m_animationFading.Show();
			GameState.Set("01_burn_fuses_removed", true);
			if (!task.complete)
			{	
				PlaySound("01/zoom_pop_fuse");
				m_animationFading.Play();
				// The fading animation hides itself when it finishes. The socket zone is not
				// delayed and is shown right away.
				m_animationFading.onFinish = delegate(CompositionSequence a)
				{					
					m_animationFading.Hide();				
				};
				m_animationApplyFuses.Show();
				
				// The normal fuse layers are hidden here so that each one reappears only through
				// ShowItemForTask when its own fuse is applied.
				m_layerFuseNormalYellow.Hide();
				m_layerFuseNormalBlue.Hide();
				m_layerFuseNormalRed.Hide();
				
				m_zoneApplyFuses.Show();
			}
			else
			{
				m_animationFading.Hide();	
				m_animationApplyFuses.Show();
				
				m_layerFuseNormalYellow.Hide();
				m_layerFuseNormalBlue.Hide();
				m_layerFuseNormalRed.Hide();
				
				m_zoneApplyFuses.Show();
			}
		}, Cursor.Type.HandAnimated);
		
		// Three apply-tool tasks share m_zoneApplyFuses and differ only by tool name and layer.
		// The composite's onComplete handler switches the scene to the switch stage.
		MakeCompositeTask("01_fuses_ready",
			AddApplyToolTask("01_fuse_yellow", m_zoneApplyFuses, task =>
			{	
				ShowItemForTask( m_layerFuseNormalYellow, task);
				if (!task.complete)
				{
					// Setting this flag makes Awake pick the other socket tip on the next load.
					// OverrideTip changes the tip in the current session.
					GameState.Set("01_fuse_inserted", true);
					PlaySound("01/zoom_insert_fuse");
					OverrideTip(m_zoneApplyFuses, new string[]
					{
						"01_zoom_need_fuses"
					});
				}
			}),
			AddApplyToolTask("02_fuse_blue", m_zoneApplyFuses, task =>
			{	
				ShowItemForTask( m_layerFuseNormalBlue, task);
				if (!task.complete)
				{
					GameState.Set("01_fuse_inserted", true);
					PlaySound("01/zoom_insert_fuse");
					OverrideTip(m_zoneApplyFuses, new string[]
					{
						"01_zoom_need_fuses"
					});
				}
			}),
			AddApplyToolTask("02_fuse_red", m_zoneApplyFuses, task =>
			{	
				ShowItemForTask( m_layerFuseNormalRed, task);
				if (!task.complete)
				{
					GameState.Set("01_fuse_inserted", true);
					PlaySound("01/zoom_insert_fuse");
					OverrideTip(m_zoneApplyFuses, new string[]
					{
						"01_zoom_need_fuses"
					});
				}
			})
		).onComplete += delegate(Task a)
		{
			GameState.Set("01_new_fuses_inserted", true);
			Profiles.current.journal.GoalsAdd("goals_001_switch_on_dream_machine");
			Profiles.current.journal.GoalsRemove("goals_001_repair_power_unit");
			Profiles.current.journal.GoalsRemove("goals_001_replace_fuses");
			
			m_zoneApplyFuses.Hide();
			m_animationApplyFuses.Hide();
			
			m_zoneTurnRed.Show();
			m_zoneTurnYellow.Show();
			m_zoneTurnBlue.Show();
			
			m_animationActivateFuses.Show();
			// The active-fuse and handle layers are hidden so that each switch reveals only its
			// own pair.
			m_layerFuseActiveBlue.Hide();
			m_layerFuseActiveRed.Hide();
			m_layerFuseActiveYellow.Hide();
			
			m_layerHandleBlue.Hide();
			m_layerHandleYellow.Hide();
			m_layerHandleRed.Hide();
			
			m_animationElectronic1.Show();
			// Both electronic animations start independent random loops that keep restarting
			// themselves.
			RandomAnimationElectroinic1();
			m_animationElectronic2.Show();
			RandomAnimationElectroinic2();
			m_animationLight.Show();
			m_animationLight.Play();		
			
			m_zoneTipFuses.Show();
			
			PlaySound("01/zoom_capsules_inserted", true);
		};
		
		MakeCompositeTask("01_fuses_activate",
			AddTriggerTask(m_zoneTurnRed, task =>
			{	
				m_zoneTurnRed.Hide();
				ShowItemForTask(m_layerFuseActiveRed, task);
				ShowItemForTask(m_layerHandleRed, task);
				if (!task.complete)
				{
					PlaySound("01/zoom_switch");
				}
			}, Cursor.Type.HandAnimated),
			AddTriggerTask(m_zoneTurnYellow, task =>
			{	
				m_zoneTurnYellow.Hide();
				ShowItemForTask(m_layerFuseActiveYellow, task);
				ShowItemForTask(m_layerHandleYellow, task);
				if (!task.complete)
				{
					PlaySound("01/zoom_switch");
				}
			}, Cursor.Type.HandAnimated),
			AddTriggerTask(m_zoneTurnBlue, task =>
			{
				m_zoneTurnBlue.Hide();
				ShowItemForTask(m_layerFuseActiveBlue, task);
				ShowItemForTask(m_layerHandleBlue, task);
				if (!task.complete)
				{
					PlaySound("01/zoom_switch");
				}

			}, Cursor.Type.HandAnimated)			
		).onComplete += delegate(Task a)
		{		
			m_zoneTipFuses.Hide();
			Profiles.current.journal.GoalsRemove("goals_001_switch_on_dream_machine");
			// After the flag is set, the laboratory is loaded on a 1.5 second timer.
			GameState.Set("01_zoom_machine_disable", true);
			AddTimer(1.5F, delegate
			{
				App.LoadLevel("01_laboratory");
			});
		};
	}
	
	/// <summary>
	/// Waits a random whole number of seconds and then plays the animation. onFinish calls this
	/// method again, so the loop never ends. Next(3, 10) excludes 10, so a draw of 7 gives a 7.0 s
	/// delay and the range is 3 to 9.
	/// </summary>
	private void RandomAnimationElectroinic1()
	{
		System.Random rnd = new System.Random();
		float time = (float)rnd.Next(3, 10);
		AddTimer(time, delegate
		{
			m_animationElectronic1.Play();
			m_animationElectronic1.onFinish = delegate(CompositionSequence a)
			{
				RandomAnimationElectroinic1();
			};
		});	
	}
	
	private void RandomAnimationElectroinic2()
	{
		System.Random rnd = new System.Random();
		float time = (float)rnd.Next(3, 10);
		AddTimer(time, delegate
		{
			m_animationElectronic2.Play();
			m_animationElectronic2.onFinish = delegate(CompositionSequence a)
			{
				RandomAnimationElectroinic2();
			};
		});
	}

	/// <summary>
	/// Because all three fuse tasks share one zone, any fuse tool applied there is handled here.
	/// The task whose toolName equals the active tool is marked complete. For a task with a
	/// different fuse name, the method returns without calling the base wrong-tool handling. Other
	/// tools or zones fall through to the base method.
	/// </summary>
	public override void OnWrongTool(ApplyToolTask task)
	{
		string toolName = InventoryPanel.instance.activeTool.name;
		if (task.trigger == m_zoneApplyFuses)
		{
			if (toolName == "01_fuse_yellow" || toolName == "02_fuse_blue" || toolName == "02_fuse_red")
			{
				if (task.toolName == toolName)
				{
					task.complete = true;
				}
				
				return;
			}
		}
		base.OnWrongTool(task);
	}
	
}
