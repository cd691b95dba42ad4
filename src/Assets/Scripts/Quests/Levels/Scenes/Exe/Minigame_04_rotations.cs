/*
 * Runs a minigame in which several caps spin and the player must click each one to stop it within
 * 20 degrees of upright. The scene stays locked until the "03_medals" item is applied to its zone;
 * then it shows the caps and routes their clicks to OnCapClick. Every click moves the speed index
 * of all caps together, so they share one speed level. When all caps are stopped inside the
 * window, it aligns them, sets the "_complete" flag, plays the animation and calls OnComplete
 * after 2.5 seconds; OnSkip takes the same ending.
 */
using UnityEngine;

/// <summary>
/// Holds one cap's spin state; the scene drives it through the public methods and DoUpdate advances
/// the angle.
/// </summary>
public class MG04ROT_cap : GameElement
{
	/// <summary>
	/// Half-width in degrees of the window around 0 that counts as aligned.
	/// </summary>
	private const float dopusk = 20f;

	private const float ROTATION_ANGLE = 5f;

	private int m_speedRotation;

	private bool keepRotationg = true;

	/// <summary>
	/// Degrees-per-step divisors indexed by m_speedRotation (0 to 5): index 0 gives 5/0.3 ≈ 16.7
	/// degrees per second, and index 4 or 5 gives 5/0.03 ≈ 166.7.
	/// </summary>
	private float[] speeds = new float[6]
	{
		0.3f,
		0.1f,
		0.06f,
		0.045f,
		0.03f,
		0.03f
	};

	/// <summary>
	/// Picked once per cap; true spins with increasing angle, false with decreasing angle.
	/// </summary>
	private bool m_rotDir = Randomizer.Bool();

	public bool keepRotation => keepRotationg;

	public int speedRotation => m_speedRotation;

	public void Start()
	{
		angle = Randomizer.Int(0, 350);
	}

	public void Align()
	{
		base.gameObject.AddComponent<LocalRotationChanger>().Change(0f, 0f, 0f, ChangeType.StartToEnd);
	}

	public void IncreaseSpeed()
	{
		// Caps the index at 5, the last entry of speeds.
		if (m_speedRotation < 5)
		{
			m_speedRotation++;
		}
	}

	public void DecreaseSpeed()
	{
		if (m_speedRotation > 0)
		{
			m_speedRotation--;
		}
	}

	public void StopRotation()
	{
		keepRotationg = false;
	}

	public void StartRotation()
	{
		keepRotationg = true;
	}

	public bool IsCapWin()
	{
		// Repeat maps negative angles too, so -15 becomes 345, which is above 340 and counts as
		// aligned.
		if ((Mathf.Repeat(angle, 360f) < dopusk) || (Mathf.Repeat(angle, 360f) > 360f - dopusk))
		{
			// A cap only wins once it has stopped, not while passing through the window.
			if (!keepRotationg)
			{
				Align();
				return true;
			}
		}
		return false;
	}

	public override void DoUpdate(float timeDelta)
	{
		base.DoUpdate(timeDelta);
		if (IsCapWin())
		{
			Align();
		}
		if (keepRotationg)
		{
			float step = timeDelta * ROTATION_ANGLE / speeds[speedRotation];
			angle += ((!m_rotDir) ? (0f - step) : step);
			// Keeps angle within about -360 to 360 so it does not grow without bound.
			if (angle < -360f)
			{
				angle += 360f;
			}
			if (angle > 360f)
			{
				angle -= 360f;
			}
		}
	}
}
public class Minigame_04_rotations : MinigameScene 
{
	[SerializeField]
	private Sprite[] m_caps;

	[SerializeField]
	private ActiveRegion m_zoneApplyMedals;

	[SerializeField]
	private CompositionSequence m_animation;

	private bool m_win;

	public override void Awake()
	{
		base.Awake();
		m_animation.Stop();
		m_animation.Hide();
		ShowTipOnClick(m_zoneApplyMedals, "04_mg_need_caps");
		m_returnLocationID = "04_crypt_street";
		m_caps[0].Hide();
		m_caps[1].Hide();
		m_caps[2].Hide();
		m_caps[3].Hide();
	}

	public override void Start()
	{
		base.Start();
		GenericPanel<InventoryPanel>.Show();
		GenericPanel<MinigamePanel>.Hide();
		Profiles.current.journal.GoalsAdd("goals_004_crypt_door");
		PlaySound("04/mg/roll_speed_1", loop: true);
		// Clicks stay inactive until the medals are applied.
		readyToPlay = false;
		AddApplyToolTask("03_medals", m_zoneApplyMedals, delegate(Task task)
		{
			PlaySound("04/mg/insert", loop: false);
			Profiles.current.journal.GoalsRemove("goals_004_crypt_door");
			readyToPlay = true;
			m_zoneApplyMedals.Hide();
			ShowItemForTask(m_caps[0], task);
			ShowItemForTask(m_caps[1], task);
			ShowItemForTask(m_caps[2], task);
			ShowItemForTask(m_caps[3], task);
			Init();
			GenericPanel<InventoryPanel>.Hide();
			GenericPanel<MinigamePanel>.Show();
		}, forbiddenHide: false);
	}

	private void Init()
	{
		foreach (Sprite sprite in m_caps)
		{
			sprite.onMouseClick = OnCapClick;
			sprite.GetComponent<MG04ROT_cap>().StartRotation();
		}
	}

	public void OnCapClick(MouseResponder m)
	{
		MG04ROT_cap component = m.GetComponent<MG04ROT_cap>();
		// A spinning cap is stopped and all caps speed up; a stopped cap restarts and all caps
		// slow down.
		if (component.keepRotation)
		{
			// Sound names run from roll_speed_1 to roll_speed_6, following index plus one.
			StopSound("04/mg/roll_speed_" + (component.speedRotation + 1));
			foreach (Sprite sprite in m_caps)
			{
				sprite.GetComponent<MG04ROT_cap>().IncreaseSpeed();
			}
			// At the top index no rolling sound is restarted.
			if (component.speedRotation < 5)
			{
				PlaySound("04/mg/roll_speed_" + (component.speedRotation + 1), loop: true);
			}
			component.StopRotation();
			if (component.IsCapWin())
			{
				// Highlights a cap that stopped inside the window; restarting sets the highlight
				// back to 0.
				component.gameObject.AddComponent<ShininessChanger>().Change(0.5f, 0f, 0.1f, ChangeType.StartToEnd);
				PlaySound("04/mg/done", loop: false);
			}
		}
		else
		{
			if (component.speedRotation < 5)
			{
				StopSound("04/mg/roll_speed_" + (component.speedRotation + 1));
			}
			if (TestForDecrising())
			{
				foreach (Sprite sprite2 in m_caps)
				{
					sprite2.GetComponent<MG04ROT_cap>().DecreaseSpeed();
				}
			}
			PlaySound("04/mg/roll_speed_" + (component.speedRotation + 1), loop: true);
			component.StartRotation();
			component.gameObject.AddComponent<ShininessChanger>().Change(0f, 0f, 0.1f, ChangeType.StartToEnd);
		}
		if (IsWin())
		{
			StopSound("04/mg/roll_speed_" + (component.speedRotation + 1));
			// Aligns every cap to exactly 0 before the ending animation.
			for (int i = 0; i < m_caps.Length; i++)
			{
				m_caps[i].GetComponent<MG04ROT_cap>().Align();
			}
			PlaySound("04/04_minigame", loop: false);
			GameState.Set(base.name + "_complete", value: true);
			m_animation.Show();
			m_animation.FadeIn();
			m_animation.Play();
			Invoke("OnComplete", 2.5f);
		}
	}

	public bool IsWin()
	{
		foreach (Sprite sprite in m_caps)
		{
			if (!sprite.GetComponent<MG04ROT_cap>().IsCapWin())
			{
				return false;
			}
		}
		// Remembered so that OnSkip does not run the ending again.
		m_win = true;
		return true;
	}

	public bool TestForDecrising()
	{
		int rotatingCount = 0;
		foreach (Sprite sprite in m_caps)
		{
			if (sprite.GetComponent<MG04ROT_cap>().keepRotation)
			{
				rotatingCount++;
			}
		}
		if (rotatingCount <= m_caps.Length)
		{
			return true;
		}
		return false;
	}

	public override void OnSkip()
	{
		if (!m_win)
		{
			GameState.Set(base.name + "_complete", value: true);
			m_animation.Show();
			m_animation.FadeIn();
			m_animation.Play();
			Invoke("OnComplete", 2.5f);
			m_win = true;
		}
	}
}
