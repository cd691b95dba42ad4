/*
 * A gear puzzle. Applying the "06_ring" tool to a zone sets "07_gears_solved", which enables
 * dragging. While the big gear is dragged, the cursor's angle around its centre is compared with
 * the previous frame's. The big gear's resulting turn drives the other gears and backgrounds at
 * fixed ratios. The puzzle is won when the big gear, middle gear and container are within 15
 * degrees of target angles. AligneGears then snaps everything to exact angles in one of two
 * layouts, plays the animation and calls OnComplete. Skip uses the same alignment through
 * m_isRunSkipAnim.
 */
using System;
using UnityEngine;

public class MG07_Gears : MinigameScene
{
	[SerializeField] private GameElement m_bigGear;
	[SerializeField] private GameElement m_smallGear;
	[SerializeField] private GameElement m_rim;
	[SerializeField] private GameElement m_middleGear;
	[SerializeField] private GameElement m_container;
	[SerializeField] private Sprite m_background1;
	[SerializeField] private Sprite m_background2;

	[SerializeField] private ActiveZone m_zoneApplyGears;
	[SerializeField] private Sprite Gear1;
    [SerializeField] private Sprite Gear2;
    [SerializeField] private Sprite BigGearSprite;


	private Vector3 m_MousePos;
	private Vector2 m_dragPos;
	private Vector2 m_axis;
	private bool m_win;
	private float m_bigGearDiameter;
	private float m_rimDiameter;
	private float m_smallDiameter;
	private float m_middleDiameter;
	private float m_oldAngle;
    private bool m_isDrag;
	private int m_kindAnimation;
	private bool m_isRunSkipAnim;
	/// <summary>
	/// A cursor within this distance of the big gear's centre cancels the drag and ends the frame.
	/// </summary>
	private const float BLOCK_RADIUS = 60f;

	[SerializeField] private CompositionSequence m_animation;

	/// <summary>
	/// Each gear has two solved angles, and m_kindAnimation (set in IsWin) chooses which pair
	/// AligneGears uses.
	/// </summary>
	private const float m_winAngleBigGear = 271.0923f;
	private const float m_winAngleBigGear1 = 88.72903f;

	private const float m_winAngleMiddleGear = 88.81229f;
	private const float m_winAngleMiddleGear1 = 270.5877f;

	private const float m_winAngleSmallGear = 269.6119f;
	private const float m_winAngleSmallGear1 = 92.00485f;

	private const float m_winAngleRim = 0.4380748f;
	private const float m_winAngleRim1 = 361.5241f;

	private Vector2 m_oldCoord = Vector2.zero;


	public override void Awake ()
	{
		base.Awake ();
		m_animation.Stop();
		m_animation.Hide();
		m_returnLocationID = "07_chapel_street";
	}

	public override void Start ()
	{
		base.Start ();
		readyToPlay = false;
		Profiles.current.journal.GoalsAdd ("goals_007_click_door");
		MinigamePanel.Hide();
		InventoryPanel.Show();
		ShowTipOnClick (m_zoneApplyGears , "07_mg_need_wheel_1", "07_mg_need_wheel_2");
		if (App.isPhone) {
			m_zoneApplyGears.scale = new Vector2(5f, 5f);
		}
		AddApplyToolTask("06_ring", m_zoneApplyGears, delegate(Task task) {
			m_zoneApplyGears.Hide();
			readyToPlay = true;
            ShowItemForTask(Gear2, task);
            ShowItemForTask(Gear1, task);
			Profiles.current.journal.GoalsRemove ("goals_007_click_door");
			InventoryPanel.Hide ();
			MinigamePanel.Show ();
			m_bigGear.cursor = Cursor.Type.HandAnimated;
			if (!task.complete) {
				GameState.Set ("07_gears_solved", true);
				PlaySound ("07/apply_ring", false);
			}
		}, false);

		// The big gear's size is fixed, while the others come from sprite widths. Each factor
		// below is a width divided by 315.
		m_bigGearDiameter = 315;
		m_rimDiameter = m_rim.GetObject<Sprite> ().width;
		m_smallDiameter = m_smallGear.GetObject<Sprite> ().width;
		m_middleDiameter = m_middleGear.GetObject<Sprite> ().width;
	}

	public override void DoUpdate (float dt)
	{
		base.DoUpdate (dt);
		if (GameState.Has ("07_gears_solved")) {
			if (m_complete) {
				return;
			}
			// Dragging starts only on an opaque pixel of the big gear above y 115. The starting
			// axis runs from the gear's centre to the cursor.
			if (Input.GetMouseButtonDown (0) && AlphaCast (m_bigGear.GetObject<Sprite> ()) && App.mousePosition2D.y > 115f) {
				m_dragPos = m_bigGear.transform.position;
				m_oldCoord = Vector2.zero;
				m_axis = App.mousePosition2D - m_dragPos;
				m_isDrag = true;
			} else if (Input.GetMouseButtonUp (0)) {
				App.OverrideCursor (null);
				m_isDrag = false;
			}
			Vector2 buttonPos = new Vector2 (m_bigGear.transform.position.x, m_bigGear.transform.position.y);
			if ((App.mousePosition2D - buttonPos).magnitude < BLOCK_RADIUS) {
				BigGearSprite.cursor = Cursor.Type.Default;
				m_isDrag = false;
				return;
			}

			// The skip animation also enters this block so the linked gears keep being driven.
			if ((Input.GetMouseButton (0) && m_isDrag) || m_isRunSkipAnim) {
				App.OverrideCursor (Cursor.Type.Hand);
				m_dragPos = m_bigGear.transform.position;
				if (App.mousePosition2D != m_oldCoord) {
					PlaySound("07/scrolling_rings", false);
					m_oldCoord = App.mousePosition;
				}
				// Vector2.Angle is unsigned (0 to 180). Negating it left of the centre gives a
				// signed angle from straight up.
				var vA = Vector2.Angle (m_axis, new Vector2 (0, 1));
				if (m_axis.x < 0) {
					vA = -vA;
				}
				var vB = Vector2.Angle (new Vector2 (App.mousePosition.x, App.mousePosition.y) - m_dragPos, new Vector2 (0, 1));
				vB += 0.3f;
				if (App.mousePosition.x < m_dragPos.x) {
					vB = -vB;
				}

				var diffAngle = vB - vA;
				// The angle is applied and then undone only to read the resulting euler z, flipped
				// so that clockwise turns increase it. The real rotation happens further down.
				m_bigGear.angle += diffAngle;
				var curentAngle = 360f - m_bigGear.transform.eulerAngles.z;
				m_bigGear.angle -= diffAngle;
				// Keeps the angle strictly inside 0 to 360 so the wrap checks below see open
				// ranges.
				if (curentAngle >= 360) {
					curentAngle = 0.1f;
				} else if (curentAngle <= 0) {
					curentAngle = 359.9f;
				}
				if (m_oldAngle != curentAngle || m_isRunSkipAnim) {
					float differenceAngle = 0f;
					differenceAngle = curentAngle - m_oldAngle;
					// Handles crossing zero. Old 350 and current 10 gives +20 instead of -340. Old
					// 10 and current 350 gives -(360-350+10) = -20.
					if (m_oldAngle > 270f && m_oldAngle < 360f && curentAngle > 0f && curentAngle < 90f) {
						differenceAngle = (360f - m_oldAngle) + curentAngle;
					} else if (m_oldAngle > 0f && m_oldAngle < 90f && curentAngle > 270f && curentAngle < 360f) {
						differenceAngle = -(360f - curentAngle + m_oldAngle);
					}
					float rimFactor = m_rimDiameter/m_bigGearDiameter;
					float smallFactor = m_smallDiameter/m_bigGearDiameter;
					float middleFactor = m_middleDiameter/m_bigGearDiameter;
					// Example: a rim 630 wide gives rimFactor 2 and divisor 4, so a 20° turn moves
					// the rim 20*0.948/4 = 4.74°.
					SetupGearAngle (m_rim, differenceAngle * 0.948f, rimFactor*2, true);
					SetupGearAngle (m_smallGear, differenceAngle * 1.87f, smallFactor*0.8f, false);
					SetupGearAngle (m_middleGear, differenceAngle * 1.8878f, middleFactor, true);
					SetupGearAngle (m_container, differenceAngle * 0.95f, rimFactor*2, false);
					SetupGearAngle (m_background1.GetComponent<GameElement> (), differenceAngle / 10f, 1f, true);
					SetupGearAngle (m_background2.GetComponent<GameElement> (), differenceAngle / 10f, 1f, false);
					m_oldAngle = curentAngle;
				}
				// During the skip, the big gear is not moved by the cursor.
				if (!m_isRunSkipAnim) {
					m_bigGear.angle += diffAngle;
				}
				// Storing the new axis makes the next frame's diffAngle incremental.
				m_axis = new Vector2 (App.mousePosition.x, App.mousePosition.y) - m_dragPos;

				// IsWin also records which solved layout the middle gear is nearest to.
				if(IsWin (15f) && !m_isRunSkipAnim){
					m_win = true;
					if (m_complete) {
						return;
					}
					m_complete = true;
					AligneGears(m_kindAnimation);
					GameState.Set(this.name + "_complete", true);
					PlaySound ("07/07_mg_win", false);
					AddTimer(1.5f, delegate (Timer t1) {
						m_animation.Show();
						m_animation.Play();
						this.Invoke("OnComplete", 1.6f);
					});
				}
			} else {
				// When not dragging, the hand cursor shows only over opaque parts of the big gear.
				if (AlphaCast (m_bigGear.GetObject<Sprite> ())) {
					StopSound ("07/scrolling_rings");
					BigGearSprite.cursor = Cursor.Type.HandAnimated;
				} else {
					StopSound ("07/scrolling_rings");
					App.OverrideCursor (null);
					m_isDrag = false;
				}
			}
		}
	}

	public override void OnDestroy ()
	{
		App.OverrideCursor (null);
		base.OnDestroy ();
	}

	/// <summary>
	/// isRightDuration picks the direction. A single wrap keeps the angle within ±360, assuming
	/// each step is under 360.
	/// </summary>
	private void SetupGearAngle (GameElement gear, float angleDifferent, float factor, bool isRightDuration)
	{
		if (isRightDuration) {
			gear.angle += angleDifferent / factor;
		} else {
			gear.angle -= angleDifferent / factor;
		}
		if (gear.angle > 360) {
			gear.angle -= 360;
		} else if (gear.angle < -360) {
			gear.angle += 360;
		}
	}

	/// <summary>
	/// Casts a ray from z -10000 along +z, reaching 11000 units, at the sprite's mesh collider. The
	/// hit texel must pass AlphaTest at 0.1, and no collider or no hit returns false.
	/// </summary>
	private bool AlphaCast (Sprite castSprite, float alphaFactor = 0.1f)
	{				
		var meshCollider = castSprite.GetComponent<MeshCollider> ();
		if (meshCollider != null) {
			RaycastHit info;
			Ray ray = new Ray(new Vector3(App.mousePosition.x, App.mousePosition.y, -10000), new Vector3(0, 0, 1));
			if (meshCollider.Raycast(ray, out info, 11000)) {
				return (castSprite.AlphaTest(info.textureCoord, 0.1f));
			}
		}
		return false;
	}

	/// <summary>
	/// An inclusive band with no wrap-around. IsSame(100, 88.8, 15) is true (73.8 to 103.8), but
	/// 359 against 1 is false.
	/// </summary>
	private bool IsSame (float val1, float val2, float range = 5)
	{
		return (val1 >= (val2 - range) && val1 <= (val2 + range));
	}

	/// <summary>
	/// m_kindAnimation stays unchanged when the middle gear matches neither target. The container
	/// must also be near 180.
	/// </summary>
	private bool IsWin (float range = 5)
	{		
		if (IsSame (m_middleGear.transform.localEulerAngles.z, m_winAngleMiddleGear, range)) {
			m_kindAnimation = 0;
		} else if (IsSame (m_middleGear.transform.localEulerAngles.z, m_winAngleMiddleGear1, range)) {
			m_kindAnimation = 1;
		}
		return (IsSame (m_bigGear.transform.localEulerAngles.z, m_winAngleBigGear, range) || IsSame(m_bigGear.transform.localEulerAngles.z, m_winAngleBigGear1, range)) && (IsSame (m_middleGear.transform.localEulerAngles.z, m_winAngleMiddleGear, range) || IsSame (m_middleGear.transform.localEulerAngles.z, m_winAngleMiddleGear1, range)) && IsSame (m_container.transform.localEulerAngles.z, 180, range);
	}

	/// <summary>
	/// Tweens over 1 s to the chosen layout. In layout 1, background1 turns to 358 over 2 s when it
	/// lies between 10 and 349; otherwise it keeps its current angle.
	/// </summary>
	private void AligneGears (int kindeAnimation)
	{
		if (kindeAnimation == 0) {
			m_bigGear.Rotate (m_winAngleBigGear, 1f);
			m_rim.Rotate (m_winAngleRim, 1f);
			m_middleGear.Rotate (m_winAngleMiddleGear, 1f);
			m_smallGear.Rotate (m_winAngleSmallGear, 1f);
			m_background1.Rotate (0f, 1f);
		} else {
			m_bigGear.Rotate (m_winAngleBigGear1, 1f);
			m_rim.Rotate (m_winAngleRim1, 1f);
			m_middleGear.Rotate (m_winAngleMiddleGear1, 1f);
			m_smallGear.Rotate (m_winAngleSmallGear1, 1f);
			if (m_background1.transform.eulerAngles.z > 10 && m_background1.transform.eulerAngles.z < 349) {
				m_background1.Rotate (358f, 2f);
			} else {
				m_background1.Rotate (m_background1.transform.eulerAngles.z, 2f);
			}
		}
		m_container.Rotate(180f, 1f);
		m_background2.Rotate (180f, 1f);
	}

	/// <summary>
	/// Waits 2 s, longer than the 1.5 s used on a normal win, before playing the animation.
	/// </summary>
	private void SkipAnimation ()
	{
		m_isRunSkipAnim = true;
		AligneGears (m_kindAnimation);
		AddTimer (2f, delegate (Timer t1) {
			m_animation.Show();
			m_animation.Play();
			this.Invoke("OnComplete", 1.6f);
		});
	}

	public override void OnSkip ()
	{
		// m_win stops a second skip, or a skip after a real win, from running the alignment again.
		if (!m_win) {
			App.OverrideCursor (Cursor.Type.Default);
			GameState.Set (this.name + "_complete", true);
			SkipAnimation ();
			m_win = true;
		}
	}
}
