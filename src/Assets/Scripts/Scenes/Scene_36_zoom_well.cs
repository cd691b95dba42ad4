/*
 * Close-up inside the well where the lightning stick, rope, Tim and bucket steps take place. The
 * lightning stick lights the well and shows Tim standing. Once the rope zoom has set
 * 36_rope_applied, helping plays the rope animation and reloads the well scene with
 * 36_help_tim_from_well. There the Tim movie plays. After that the empty bucket is applied, lifted
 * and the water taken. Together with the beetle, a composite task then sets 36_zoom_well_unused
 * and returns to the well. A wrong-tool override gives a hint when the rope is used on the dark
 * well.
 */
using System;

using UnityEngine;


public class Scene_36_zoom_well : QuestScene {
	[SerializeField] private ActiveZone m_zoneApplyEmptyBucket = null;
	[SerializeField] private ActiveZone m_zoneApplyLightningStick = null;
	[SerializeField] private ActiveZone m_zoneLiftBucket = null;
	[SerializeField] private ActiveZone m_zoneTakeBeetle = null;
	[SerializeField] private ActiveZone m_zoneTakeWater = null;
	[SerializeField] private ActiveZone m_zoneHelpTim = null;
	[SerializeField] private ActiveZone m_zoneTipTimInLight = null;

	[SerializeField] private Sprite m_layerBeetle = null;
	[SerializeField] private CompositionSequence m_animationLampDown = null;
	[SerializeField] private CompositionSequence m_animationRope = null;
	[SerializeField] private CompositionSequence m_animationLiftBucket = null;
	[SerializeField] private CompositionSequence m_layerBucketEmpty = null;
	[SerializeField] private CompositionElement m_layerWater = null;
	[SerializeField] private CompositionSequence m_animationTimSit = null;
	[SerializeField] private CompositionSequence m_animationTimStand = null;

	/// <summary>
	/// True while Tim's idle clip plays, so clicks don't stack copies of it.
	/// </summary>
	private bool soundCheck = false;

	public override void Awake() {
		base.Awake();

		m_returnLocationID = "36_well";

		AudioSystem.PlayInternoise("36/36_zoom_idle");

		CreateLevelLink("portal_back", "36_well", Cursor.Type.MoveDown);

		ShowTipOnClick(m_zoneApplyLightningStick, "36_tim_in_dark");
		ShowTipOnClick(m_zoneTipTimInLight, "36_tim_in_light_1","36_tim_in_light_2");
		ShowTipOnClick(m_zoneApplyEmptyBucket, "36_no_bucket");

		m_zoneApplyEmptyBucket.Hide();
		m_zoneLiftBucket.Hide();
		m_zoneTakeWater.Hide();
		m_zoneHelpTim.Hide();
		m_zoneTipTimInLight.Hide();

		// Added beside the tip handler, so a click shows a tip and may also play the idle sound.
		m_zoneTipTimInLight.onMouseClick += OnZoneTimInLightClick;

		m_animationLampDown.StopAndHide();
		m_animationLiftBucket.StopAndHide();
		m_animationTimStand.StopAndHide();
		m_animationRope.StopAndHide();
	}

	public override void Start() {
		base.Start();

		// Clears the bucket hint flag that the well scenes set.
		if((bool)GameState.Get("36_apply_bucket_enable",false))
			GameState.Set("36_apply_bucket_enable",false);

		AddApplyToolTask("38_lightning_stick",m_zoneApplyLightningStick,task => {
			m_zoneApplyLightningStick.Hide();
			m_animationTimSit.StopAndHide();

			if(!task.complete) {
				GameState.Set("36_lightning_stick_applied",true);
				// Lighting the well enables the rope hint on the well's rope zone.
				GameState.SetIfNot("36_apply_rope_enable",true);
				PlaySound("36/zoom_well_lightning_stick",false);
				m_animationLampDown.ShowAndPlay();
				// Once the lamp is down, Tim stands and his tip zone opens.
				m_animationLampDown.onFinish = a => {
					m_animationLampDown.Hide();
					m_animationTimStand.ShowAndPlay();
					m_zoneTipTimInLight.Show();
				};
			} else {
				m_animationTimStand.ShowAndPlay();
				m_zoneTipTimInLight.Show();
			}
		},false);

		// The rope is already in place from Scene_36_zoom_rope, so the help zone is offered.
		if(GameState.Has("36_rope_applied")) {
			m_animationRope.Show();
			m_zoneHelpTim.Show();
		}

		// Tim was helped from the well scene itself, so this skips ahead to the bucket step.
		if(GameState.Has("36_help_tim")) {
			StopSound("36/36_tim_idle");
			m_animationTimStand.StopAndHide();
			m_zoneHelpTim.Hide();
			m_zoneTipTimInLight.Hide();
			m_zoneApplyEmptyBucket.Show();
		}

		AddTriggerTask(m_zoneHelpTim,delegate(Task task) {
			m_zoneHelpTim.Hide();
			m_zoneTipTimInLight.Hide();

			if(!task.complete) {
				GameState.Set("36_help_tim_from_well",true);
				if(GameState.Has("39_take_empty_bucket")) {
					GameState.SetIfNot("36_apply_bucket_enable",true);
				}
				// play rope animation
				m_animationRope.Play();
				// Waits 0.867 s for the rope animation, then reloads the well scene, where
				// ValidateLayers plays the movie.
				AddTimer(0.867f,delegate {
					App.LoadLevel("36_well");
				});
			} else {
				StopSound("36/36_tim_idle");
				m_animationTimStand.StopAndHide();
				m_zoneApplyEmptyBucket.Show();
			}
		},Cursor.Type.HandAnimated);

		AddApplyToolTask("39_empty_bucket",m_zoneApplyEmptyBucket,task => {
			m_zoneApplyEmptyBucket.Hide();
			m_zoneLiftBucket.Show();
			m_animationRope.StopAndHide();
			m_animationLiftBucket.Show();

			if(!task.complete) {
				PlaySound("36/hang_bucket",false);
			}
		},false);

		AddTriggerTask(m_zoneLiftBucket,task => {
			m_zoneLiftBucket.Hide();

			if(!task.complete) {
				PlaySound("36/zoom_well_lift_bucket",false);
				m_animationLiftBucket.Play();
				m_animationLiftBucket.onFinish = _a => {
					m_zoneTakeWater.Show();
				};
			} else {
				// The restore path skips the lift sound and shows the water zone right away.
				m_animationLiftBucket.Rewind(true);
				m_zoneTakeWater.Show();
			}
		},Cursor.Type.HandAnimated);

		MakeCompositeTask("36_zoom_well_unused",
			AddFindToolTask("36_water",m_layerBucketEmpty.gameObject,m_zoneTakeWater,task => {
				if(!task.complete) {
					// Parents the water to the bucket layer at local z -1, so it sits in front and
					// goes with the bucket when it is taken as the found tool.
					m_layerWater.transform.parent = m_layerBucketEmpty.transform;
					m_layerWater.transform.localPosition = new Vector3(0,0,-1);
					m_animationLiftBucket.StopAndHide();
					m_animationRope.Show();
				} else {
					m_animationLiftBucket.StopAndHide();
					m_animationRope.Show();
				}
			}),
			AddFindToolTask("35_beetle#2",m_layerBeetle.gameObject,m_zoneTakeBeetle,task => {
			})
		).onComplete += _a => {
			// Both the water and the beetle are gone, so the well scene hides this zoom and the
			// player is sent back after 1.5 s.
			GameState.Set("36_zoom_well_unused",true);
			AddTimer(1.5f,delegate {
				App.LoadLevel("36_well");
			});
		};
	}

	/// <summary>
	/// Plays the idle clip only when none is playing; the flag resets when it ends.
	/// </summary>
	void OnZoneTimInLightClick(MouseResponder m) {
		if(!soundCheck) {
			soundCheck = true;
			PlaySound("36/36_tim_idle",false).onFinish = delegate(AudioItem a) {
				soundCheck = false;
			};
		}
	}

	/// <summary>
	/// Trying the rope on the dark well gives its own tip and drops the tool. Any other wrong tool
	/// falls through to the base handling.
	/// </summary>
	public override void OnWrongTool(ApplyToolTask task) {
		string name = GenericPanel<InventoryPanel>.instance.activeTool.name;

		if(task.trigger == m_zoneApplyLightningStick && name == "38_rope") {
			ShowTip("36_rope_for_tim");
			GenericPanel<InventoryPanel>.instance.DropActiveTool(true,true);
			return;
		}

		base.OnWrongTool(task);
	}
}
