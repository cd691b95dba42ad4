/*
 * A puzzle piece that turns in 120-degree steps about its parent's up axis, cycling its state
 * through 1, 2, 3 and back to 1; the piece counts as solved when its state equals m_winState.
 */
using UnityEngine;

public class mg07_Item : GameElement
{
	private const int MAX_STATE = 3;
	private const float ROTATE_ANIM = 0.5f;
	[SerializeField] private int m_index;
	[SerializeField] private bool[] m_rotItems;
	[SerializeField] private int m_winState = 1;
	[SerializeField] private int m_state = 1;

	public int index
	{
		get
		{
			return m_index;
		}
	}

	public int state
	{
		get
		{
			return m_state;
		}
	}

	public void Rotate()
	{
		// An attached RotationChanger3D is taken as a turn in progress, so the call does nothing
		// then; the shared static flag stays raised until this turn's onFinish runs.
		if (gameObject.GetComponent<RotationChanger3D>() == null) 
		{
			minigame_07_advertising.m_isRotated = true;
			gameObject.AddComponent<RotationChanger3D>()
				.Change(120f, Vector3.up, 0f, ROTATE_ANIM, TransformSpace.Parent, ChangeType.StartToEnd)
				.onFinish += () => { SwitchState (); minigame_07_advertising.m_isRotated = false; };
		}
	}

	public bool ItemToRotate(int index)
	{
		return m_rotItems[index];
	}

	public bool IsWinState ()
	{
		return (m_state == m_winState);
	}

	private void SwitchState ()
	{
		// Pre-increment, then wrap: state 3 becomes 4, which is past MAX_STATE, so it resets to 1.
		if (++m_state > MAX_STATE) 
		{
			m_state = 1;
		}
	}

	public void RotateToWinState ()
	{
		if (IsWinState()) 
		{
			return;
		}
		int numRot;
		// Only forward turns are counted, wrapping past 3: state 1 to win 3 needs 2 turns, while
		// state 3 to win 1 needs 3 - (3 - 1) = 1.
		if (m_state < m_winState) 
		{
			numRot = m_winState - m_state;
		}
		else 
		{
			numRot = MAX_STATE - (m_state - m_winState);
		}
		RotationChanger3D firstRotChanger =  gameObject.AddComponent<RotationChanger3D>()
			.Change(120f, Vector3.up, 0f, ROTATE_ANIM, TransformSpace.Parent, ChangeType.StartToEnd);
		// State advances at once for the first turn rather than when its animation ends; the
		// chained second turn advances it on finish.
		SwitchState ();
		if (numRot > 1) 
		{
			firstRotChanger.onFinish += () => {
				gameObject.AddComponent<RotationChanger3D>()
				.Change(120f, Vector3.up, 0f, ROTATE_ANIM, TransformSpace.Parent, ChangeType.StartToEnd)
				.onFinish += () => { SwitchState (); };
			};
		}
	}
}
