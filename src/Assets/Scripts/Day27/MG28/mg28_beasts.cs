/*
 * A beast barrier that patrols horizontally and reverses once its collider passes the world
 * collider's x-edges by m_OutOfBounds. DoUpdate moves it one m_Speed step whenever the accumulated
 * time reaches 0.01 s, and rotates it 180° about y while it moves right. Awake stores the start
 * position that Reset restores.
 */
using UnityEngine;

public class mg28_beasts : mg28_barriers
{
	[SerializeField] private float m_Speed = 4f;
	[SerializeField] private Collider m_worldSize;
	[SerializeField] private int m_OutOfBounds;
	[SerializeField] private bool m_moveRight;
	[SerializeField] private Sprite m_sprite;
	float m_timeToMove;
	public Vector3 m_startPos;
	float m_sprtZ;

	public void Start()
	{
		if (m_sprite != null)
		{
			// The sprite's world z is cached once here and written back on every step, so the
			// y-rotation cannot leave the sprite at a different depth.
			m_sprtZ = m_sprite.transform.position.z;
		}
	}

	public override void Awake()
	{
		base.Awake();
		m_startPos = transform.localPosition;
	}

	public void Reset()
	{
		transform.localPosition = m_startPos;
	}

	public override void DoUpdate(float timeDelta)
	{
		base.DoUpdate(timeDelta);

		if (collider.bounds.min.x <= m_worldSize.bounds.min.x  - m_OutOfBounds)
		{
			m_moveRight = true;
		}

		if (collider.bounds.max.x >= m_worldSize.bounds.max.x + m_OutOfBounds)
		{
			m_moveRight = false;
		}

		// Movement is gated on time rather than scaled by it: the counter must reach 0.01 s, then
		// one fixed step of m_Speed (4 units by default) is applied and the counter restarts from
		// zero.
		if (m_timeToMove >= .01)
		{
			if (!m_moveRight)
			{
				transform.eulerAngles = new Vector3(0, 0, 0);
				if (m_sprite != null)
				{
					m_sprite.transform.position = new Vector3(m_sprite.transform.position.x, m_sprite.transform.position.y, m_sprtZ);
				}
			}
			else
			{
				transform.eulerAngles = new Vector3(0f, 180f, 0f);
				if (m_sprite != null)
				{
					m_sprite.transform.position = new Vector3(m_sprite.transform.position.x, m_sprite.transform.position.y, m_sprtZ);
				}
			}

			if(m_moveRight)
			transform.localPosition = new Vector3(transform.localPosition.x + m_Speed, transform.localPosition.y, transform.localPosition.z);
			else 
			transform.localPosition = new Vector3(transform.localPosition.x - m_Speed, transform.localPosition.y, transform.localPosition.z);

			m_timeToMove = 0;
		}
		m_timeToMove += timeDelta;
	}
}
