/*
 * A glowing sprite that drifts under physics, flickers its opacity and tracks whether it is inside
 * the bottle through trigger callbacks. Unless its position is fixed, it gets a random push at
 * start and a random jitter force on every physics step. Outside the bottle its velocity is
 * clamped per axis. A glow flagged as the cursor skips all per-step behaviour, because the
 * minigame scene moves it directly.
 */
using UnityEngine;

public class mg23_glows : Sprite
{
	const float m_blinkDellay = 0.1f;
	const float m_speedLimit  = 150f;
	const float m_additiv_force = 30f;

	[SerializeField] bool m_isCursor = false;
	[SerializeField] int  m_index    = 0;
	[SerializeField] bool m_fixedPosition = false;	
	[SerializeField] BoxCollider m_bottleSecurityCollider;
	Vector3 m_bottle_center = new Vector3(334.8092f, 233.4796f, -62f);
	float  m_delayer = 0f;
	public   bool   m_inBotle = false;

	public override void Start()
	{
		base.Start();
		if(m_fixedPosition == false)
		{
			float forceX    = Randomizer.Float (-350f, 350f);
			float forceY    = Randomizer.Float (-350f, 350f);
			rigidbody.AddForce(new Vector2(forceX, forceY));
		}
	}
	public void FixedUpdate()
	{
		if(m_isCursor == false)
		{
			// m_delayer accumulates step time, so the opacity is re-randomised only about every
			// 0.1 s; with a 0.02 s fixed step that is about every sixth step.
			if(m_delayer >= m_blinkDellay)
			{
				opacity = Randomizer.Float(0.8f, 1);
				m_delayer = 0f;
			}

			m_delayer += Time.deltaTime;

			// Both branches apply the same random force; being in the bottle only matters for the
			// clamping below.
			if(m_inBotle)
			{
				if(m_fixedPosition == false)
				{
					rigidbody.AddForce(new Vector2(Randomizer.Float(-120, 120), Randomizer.Float(-120, 120)));
				}
			}
			else
			{
				if(m_fixedPosition == false)
				{
					rigidbody.AddForce(new Vector2(Randomizer.Float(-120, 120), Randomizer.Float(-120, 120)));
				}
			}

			// Each velocity axis is clamped to ±150 only outside the bottle; for example, (200,
			// -180) becomes (150, -150).
			if(!m_inBotle)
			{
				if(rigidbody.velocity.x > 0)
				{
					if(rigidbody.velocity.x > m_speedLimit)
						rigidbody.velocity = new Vector2(m_speedLimit, rigidbody.velocity.y);
				}
				if(rigidbody.velocity.x < 0)
				{
					if(rigidbody.velocity.x < -150)
						rigidbody.velocity = new Vector2(-150, rigidbody.velocity.y);
				}

				if(rigidbody.velocity.y > 0)
				{
					if(rigidbody.velocity.y > m_speedLimit)
						rigidbody.velocity = new Vector2(rigidbody.velocity.x, m_speedLimit);
				}
				if( rigidbody.velocity.y < 0)
				{
					if(rigidbody.velocity.y < -150)
						rigidbody.velocity = new Vector2(rigidbody.velocity.x, -150);
				}
			}
		}
	}

	public bool isCursor
	{
		get{return m_isCursor;}
	}
	public int getIndex
	{
		get{return m_index;}
	}
	public bool fixedPosition
	{
		get{return m_fixedPosition;}
		set
		{
			m_fixedPosition = value;
			// A fixed glow is made kinematic, so the physics forces elsewhere are skipped or have
			// no effect while it is fixed.
			rigidbody.isKinematic = value;
			if(value == true)
			{
				float forceX    = Randomizer.Float (-350f, 350f);
				float forceY    = Randomizer.Float (-350f, 350f);
				rigidbody.AddForce(new Vector2(forceX, forceY));
			}
		}
	}

	/// <summary>
	/// While inside BottleTrigger, the glow is marked as in the bottle and, until the minigame is
	/// done, collides again with the security collider that the minigame told it to ignore at
	/// start.
	/// </summary>
	public void OnTriggerStay(Collider trigger)
	{
		if(trigger.name == "BottleTrigger")
		{
			m_inBotle = true;
			if(!GameState.Has("23_mg_done"))
			{
				Physics.IgnoreCollision(collider, m_bottleSecurityCollider, false);
			}
		}
	}
	/// <summary>
	/// Once the bottle is placed, entering the entrance trigger moves the glow over 0.5 s to a
	/// fixed bottle centre and marks it as inside.
	/// </summary>
	public void OnTriggerEnter(Collider trigger)
	{
		if(trigger.name == "enterence_trigger")
		{
			if(GameState.Has("23_show_bottle"))
			{
				Debug.Log("booboom!!!!");
				RunAction(Actions.MoveTo.Create(0.5f, m_bottle_center));
				m_inBotle = true;
			}
		}
	}
	/// <summary>
	/// Leaving the trigger clears the flag, so IsWin fails again until the glow re-enters.
	/// </summary>
	public void OnTriggerExit(Collider trigger)
	{
		if(trigger.name == "BottleTrigger")
		{
			m_inBotle = false;
		}
	}
}
