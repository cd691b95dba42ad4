/*
 * Runs the wheel close-up scene. The player takes off the disk, applies the pump hose, pumps and
 * takes the wheel, and each step's animation shows the next step's zone when it ends. Awake hides
 * the later zones and stops their animations, so Start's task chain is what reveals them. A
 * beholder eye and six randomly timed leaf animations run alongside.
 */
using UnityEngine;

public class Scene_07_zoom_wheel : QuestScene
{
	[SerializeField] private ActiveZone m_zoneApplyPumpHose;
	[SerializeField] private ActiveZone m_zoneTakeWheel;
	[SerializeField] private ActiveZone m_zonePushPump;
	[SerializeField] private ActiveZone m_zoneTakeOffDisk;

	[SerializeField] private CompositionSequence m_animationLeaf1;
	[SerializeField] private CompositionSequence m_animationLeaf2;
	[SerializeField] private CompositionSequence m_animationLeaf3;
	[SerializeField] private CompositionSequence m_animationLeaf4;
	[SerializeField] private CompositionSequence m_animationLeaf5;
	[SerializeField] private CompositionSequence m_animationLeaf6;
	[SerializeField] private CompositionSequence m_animationTakeOffDisk;
	[SerializeField] private CompositionSequence m_animationApplyPumpHose;
	[SerializeField] private CompositionSequence m_animationWheelPump;
	[SerializeField] private CompositionSequence m_layersWheelPumped;

	[SerializeField] private Sprite m_layerWheelForTaking;
	[SerializeField] private Sprite m_eyeCome;
	[SerializeField] private Sprite m_eyeHide;
	[SerializeField] private Sprite m_eyeIdle;
	[SerializeField] private ActiveZone m_zoneEyeHide;
	[SerializeField] private ActiveZone m_zoneEyeIdle;

	public override void Awake ()
	{
		base.Awake ();
		m_returnLocationID = "07_chapel_street";
		// Clicking the hose zone shows these tips, which covers clicks made without applying the
		// hose tool.
		ShowTipOnClick (m_zoneApplyPumpHose, "07_need_hose_1", "07_need_hose_2");
		CreateLevelLink ("portal_back", "07_chapel_street", Cursor.Type.MoveDown);

		m_zoneApplyPumpHose.Hide ();
		m_zonePushPump.Hide ();
		m_zoneTakeWheel.Hide ();
		m_animationTakeOffDisk.Stop ();
		m_animationApplyPumpHose.Stop ();
		m_animationWheelPump.Stop ();
		m_animationWheelPump.Hide ();
		m_layerWheelForTaking.Hide ();
	}

	public override void Start ()
	{
		base.Start ();
		int eyeNum = 11;	
		Beholder.AddBeholderEye (name, eyeNum, m_zoneEyeHide, m_eyeHide, m_eyeCome, m_zoneEyeIdle, m_eyeIdle);
		Beholder.SetLevelBeholdersCount (name, 1);
		// The scene closes only after both the wheel is taken and eye 11 is found. This handler
		// covers the case where the wheel was taken first; the wheel task below covers the other
		// order.
		m_zoneEyeIdle.onMouseClick += delegate {
			if (GameState.Has ("07_take_wheel")) {
				GameState.SetIfNot ("07_zoom_wheel_disable", true);
				AddTimer (1.5f, delegate {
					App.LoadLevel ("07_chapel_street");
				});
			}																
		};

		// The flag is set on the first visit, so the pump tip is shown only once.
		if (!GameState.Has ("07_wheel_pumped")) {
			GameState.Set ("07_wheel_pumped", true);
			AddTimer (1f, delegate {
				ShowTip ("07_need_pomp");
			});
		}
		AddTriggerTask (m_zoneTakeOffDisk, delegate (Task task) {
			m_zoneTakeOffDisk.Hide ();
			// When task.complete is set, the animation is rewound instead of played, and the next
			// zone shows at once, so the chain still reaches the following step.
			if (!task.complete) {
				// The zoom-out matches the animation's duration, so the camera settles as the disk
				// comes off.
				ZoomOut (m_animationTakeOffDisk.duration);
				PlaySound ("07/remove_cap", false);
				m_animationTakeOffDisk.Play ();
				m_animationTakeOffDisk.onFinish = delegate {
					m_zoneApplyPumpHose.Show ();
				};

			}
			else {
				m_animationTakeOffDisk.Rewind ();
				m_zoneApplyPumpHose.Show ();
			}													
		}, Cursor.Type.HandAnimated);

		AddApplyToolTask ("10_pump_hose", m_zoneApplyPumpHose, delegate (Task task) {			
			m_zoneApplyPumpHose.Hide ();
			if (!task.complete) {
				ZoomOut (m_animationApplyPumpHose.duration);
				PlaySound ("07/insert_hose", false);
				m_animationApplyPumpHose.Play ();
				m_animationApplyPumpHose.onFinish = delegate {
					m_zonePushPump.Show ();
				};
			}
			else {
				m_animationApplyPumpHose.Rewind(false);
				m_animationApplyPumpHose.Rewind ();
				m_zonePushPump.Show ();
			}									
		});
		
		AddTriggerTask (m_zonePushPump, delegate(Task task) {			
			m_zonePushPump.Hide();
			// The hose layer is swapped for the pumping animation before either branch runs, so
			// both paths end with the same layers visible.
			m_animationApplyPumpHose.Hide ();
			m_animationWheelPump.Show ();
			if (!task.complete) {
				ZoomOut (m_animationWheelPump.duration);
				PlaySound ("07/pump", false);
				m_animationWheelPump.Play();
				m_animationWheelPump.onFinish = delegate {
					m_zoneTakeWheel.Show();
				};
			}
			else {
				m_animationWheelPump.Rewind();
				m_zoneTakeWheel.Show();
			}						
		}, Cursor.Type.HandAnimated);


		// Taking the wheel hides the pumped-wheel layers and shows the taken-wheel sprite in their
		// place.
		AddFindToolTask ("07_wheel", m_layerWheelForTaking.gameObject, m_zoneTakeWheel, delegate(Task task) {
			m_layersWheelPumped.Hide();
			if (!task.complete) {
				m_layerWheelForTaking.Show ();
				GameState.Set ("07_take_wheel", true);
				// eyeNum is the same 11 registered with the beholder above, so this checks whether
				// that eye was already found.
				if (GameState.Has("find_beholder_"+eyeNum)){
					GameState.SetIfNot ("07_zoom_wheel_disable", true);
					AddTimer (1.5f, delegate {
						App.LoadLevel ("07_chapel_street");
					});
				}
			}						
			
		});
		// Each leaf re-arms itself when it finishes, so the leaves keep moving for as long as the
		// scene is open.
		m_animationLeaf1.onFinish += this.RandomAnimationLeaves;
		m_animationLeaf2.onFinish += this.RandomAnimationLeaves;
		m_animationLeaf3.onFinish += this.RandomAnimationLeaves;
		m_animationLeaf4.onFinish += this.RandomAnimationLeaves;
		m_animationLeaf5.onFinish += this.RandomAnimationLeaves;
		m_animationLeaf6.onFinish += this.RandomAnimationLeaves;
		RandomAnimationLeaves (m_animationLeaf1);
		RandomAnimationLeaves (m_animationLeaf2);
		RandomAnimationLeaves (m_animationLeaf3);
		RandomAnimationLeaves (m_animationLeaf4);
		RandomAnimationLeaves (m_animationLeaf5);
		RandomAnimationLeaves (m_animationLeaf6);

		RecalcTasksFlag ();

	}

	private void RandomAnimationLeaves (CompositionSequence seq)
	{
		// Each call passes a fresh random value between 5 and 10, so the six leaves drift out of
		// step with one another.
		seq.PlayAt (Randomizer.Float (5f, 10f));
	}
}
