/*
 * Drives a zoomed clock puzzle: the player finds a rune and applies a ring bell, then drags the
 * minute hand around a fixed centre until both hands stop at target angles. Start joins the two
 * tasks into one composite whose completion enables dragging. While dragging, the cursor position
 * becomes an angle snapped to 6 degrees, wraps past 0/360 change the hour, and the hour hand is
 * derived from both. On release at the targets, the idle sound stops, the hands hide and the
 * ringing animation plays.
 */
using UnityEngine;

public class Scene_105_zoom_alarm_clock : ZoomScene
{
	/// <summary>
	/// The release check compares integer-truncated z angles with these exact values.
	/// </summary>
	private const int WinHoursAngle = 145;

	private const int WinMinutesAngle = 300;

	[SerializeField]
	private ActiveZone m_zoneApplyRingBell;

	[SerializeField]
	private ActiveZone m_zoneTakeRune3;

	[SerializeField]
	private ActiveZone m_zoneTipArrows;

	[SerializeField]
	private Sprite m_layerRune3;

	[SerializeField]
	private Sprite m_layerMask;

	[SerializeField]
	private Sprite m_layerArrowHours;

	[SerializeField]
	private Sprite m_layerArrowMinutes;

	[SerializeField]
	private CompositionSequence m_animationApplyRingBell;

	[SerializeField]
	private CompositionSequence m_animationClock;

	[SerializeField]
	private CompositionSequence m_animationClockRing;

	private float m_oldAngle;

	private float m_curentAngle;

	/// <summary>
	/// Fixed screen point used by GetAngle as the dial centre.
	/// </summary>
	private Vector2 m_centerPos = new Vector2(512f, 384f);

	/// <summary>
	/// Hour hand angle is m_hour * 30 plus the minute angle / 12, so 5 with the minute hand at 0
	/// gives 150.
	/// </summary>
	private int m_hour = 5;

	public override void Awake()
	{
		base.Awake();
		GlobalHint.RegisterMiniQuestInfo(base.name, m_layerArrowMinutes.name, "105_clock_arrow_available", true);
		if (!GameState.Has("105_bell_is_ringing"))
		{
			PlaySound("105/clock_idle", true);
		}
		ShowTipOnClick(m_zoneApplyRingBell, "105_clock", "105_clock1");
		ShowTipOnClick(m_zoneTipArrows, "105_applied_bell_without_look_time");
		m_zoneTipArrows.Hide();
		m_animationApplyRingBell.StopAndHide();
		m_animationClockRing.StopAndHide();
		m_layerArrowHours.transform.eulerAngles = new Vector3(0f, 0f, (float)m_hour * 30f + m_layerArrowMinutes.transform.eulerAngles.z * 30f / 360f);
	}

	public override void Start()
	{
		base.Start();
		Task[] tasks = new Task[2]
		{
			AddFindToolTask("105_rune_3", m_layerRune3.gameObject, m_zoneTakeRune3, delegate(Task task)
			{
			}),
			AddApplyToolTask("109_ring_bell", m_zoneApplyRingBell, delegate(Task task)
			{
				m_zoneApplyRingBell.Hide();
				if (!GameState.Has("110_time_looked"))
				{
					m_zoneTipArrows.Show();
				}
				m_animationApplyRingBell.Show();
				// The insert animation, sound and tip run only on first application; an already
				// completed task just rewinds the animation.
				if (!task.complete)
				{
					GameState.Set("105_ring_bell_applied", true);
					PlaySound("105/insert_ring");
					m_animationApplyRingBell.Play();
					m_animationApplyRingBell.onFinish = delegate
					{
						if (!GameState.Has("110_time_looked"))
						{
							ShowTip("105_applied_bell_without_look_time");
						}
						else
						{
							ShowTip("105_applied_bell_look_time");
							GameState.Set("105_clock_arrow_available", true);
						}
					};
				}
				else
				{
					m_animationApplyRingBell.Rewind(true);
				}
			}, false)
		};
		// Dragging is enabled only after both the rune and bell tasks complete.
		MakeCompositeTask("105_clock_unused", tasks).onComplete += delegate
		{
			PlayGame();
		};
	}

	private void PlayGame()
	{
		m_layerArrowMinutes.cursor = Cursor.Type.HandAnimated;
		m_layerArrowMinutes.onMouseDown += OnArrowMinutesClick;
	}

	private void OnArrowMinutesClick(MouseResponder m)
	{
		App.TrackMouse(delegate(Vector2 v1)
		{
			float clockAngle = GetClockAngle(GetAngle(v1));
			m_layerArrowMinutes.transform.eulerAngles = new Vector3(0f, 0f, (int)clockAngle);
			m_oldAngle = m_curentAngle;
			m_curentAngle = (int)clockAngle;
			// A jump over 300 degrees between two samples means the hand wrapped across 0/360: 354
			// to 0 adds an hour, 0 to 354 removes one.
			if (Mathf.Abs(m_oldAngle - m_curentAngle) > 300f && m_oldAngle > m_curentAngle)
			{
				m_hour++;
			}
			else if (Mathf.Abs(m_oldAngle - m_curentAngle) > 300f && m_oldAngle < m_curentAngle)
			{
				m_hour--;
			}
			m_layerArrowHours.transform.eulerAngles = new Vector3(0f, 0f, (float)m_hour * 30f + m_layerArrowMinutes.transform.eulerAngles.z * 30f / 360f);
		}, delegate
		{
			// Checked once when the mouse is released; both hands must match exactly.
			if ((int)m_layerArrowMinutes.transform.eulerAngles.z == WinMinutesAngle && (int)m_layerArrowHours.transform.eulerAngles.z == WinHoursAngle)
			{
				m_layerArrowMinutes.cursor = Cursor.Type.Default;
				m_layerArrowMinutes.onMouseDown -= OnArrowMinutesClick;
				m_layerArrowMinutes.ignoreMouse = true;
				GameState.Set("105_bell_is_ringing", true);
				GameState.Set("105_clock_arrow_available", false);
				m_animationClock.StopAndHide();
				m_animationApplyRingBell.StopAndHide();
				m_layerMask.Hide();
				m_layerArrowHours.Hide();
				m_layerArrowMinutes.Hide();
				StopSound("105/clock_idle");
				PlaySound("105/ding_dong");
				m_animationClockRing.ShowAndPlay();
				// The scene is disabled once the ringing animation's duration has passed.
				DisableAt(m_animationClockRing.duration);
			}
		});
	}

	private float GetAngle(Vector2 pos)
	{
		// Atan of |dx/dy| gives the angle from vertical in 0 to 90 degrees; the branches below map
		// it to a quadrant. For example, (612, 284) gives 45, then 225.
		float angle = Mathf.Atan(Mathf.Abs((pos.x - m_centerPos.x) / (pos.y - m_centerPos.y))) * 57.29578f;
		if (pos.x <= m_centerPos.x)
		{
			if (pos.y <= m_centerPos.y)
			{
				angle = 180f - angle;
			}
		}
		else if (pos.y <= m_centerPos.y)
		{
			angle += 180f;
		}
		else
		{
			angle = 360f - angle;
		}
		return angle;
	}

	private float GetClockAngle(float angle)
	{
		// Rounds to the nearest multiple of 6: 8 gives 6, 10 gives 12, and 359 gives 360.
		float snapped = angle - angle % 6f;
		snapped += ((angle % 6f <= 3f) ? 0 : 6);
		return snapped;
	}
}
