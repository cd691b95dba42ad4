/*
 * A three-frame mouse button: frame 0 is idle, 1 is hovered and 2 is pressed. Start installs mouse
 * handlers that set the frame and the bounds and button state fields. DoUpdate redraws the frame
 * every update from m_pushed, m_underMouse and m_boundsState. FixedUpdate raises OnMousePress
 * while the left button is held over the collider, either after a press through the handlers or
 * for any button using an external collider.
 */
using UnityEngine;
using System;

public class mg28_button : GameElement
{
	public enum ButtonState
	{
		MouseEnter = 0,
		MouseLeave = 1,
		MouseDown = 2,
		MouseUp = 3,
		none = 4,
		/// <summary>
		/// Mouse0 has the same value 0 as MouseEnter, so the two compare equal.
		/// </summary>
		Mouse0 = MouseEnter,
	}
	[SerializeField] private bool m_use_external_collider;
	public bool m_underMouse;
	public bool m_pushed;
	private bool m_pushedAction;

	public ButtonState m_boundsState = ButtonState.MouseLeave;
	public ButtonState m_buttonState = ButtonState.none;

	public bool m_hided{ get; private set; }

	public System.Action<mg28_button> OnMousePress;
	public System.Action<mg28_button> OnMouseStopPress;


	private enum CurrButType
	{
		left =  0,
		up =  1,
		right =  2
	}

	[SerializeField] private CurrButType m_buttType;

	private Sprite m_selfSprite
	{
		get { return GetComponent<Sprite>(); }
	}


	public override void Awake()
	{
		base.Awake();

	}

	public void Start()
	{
		// Handlers are attached only here, so a button hidden at Start or using an external
		// collider never gets them, and a later Show does not add them.
		if (!m_use_external_collider && !m_hided)
		{
			onMouseEnter = delegate(MouseResponder a)
			{
				m_selfSprite.frame = 1;
				m_boundsState = ButtonState.MouseEnter;
				m_buttonState = ButtonState.none;
			};
			onMouseLeave = delegate(MouseResponder a)
			{
				m_selfSprite.frame = 0;
				m_boundsState = ButtonState.MouseLeave;
				m_buttonState = ButtonState.none;
			};
			onMouseDown = delegate(MouseResponder a)
			{
				m_pushedAction = true;
				AudioSystem.PlaySound("28/mg/button_press");
				m_selfSprite.frame = 2;
				m_boundsState = ButtonState.MouseEnter;
				m_buttonState = ButtonState.MouseDown;
			};
			onMouseUp = delegate(MouseResponder a)
			{
				m_pushedAction = false;
				m_selfSprite.frame = 1;
				m_boundsState = ButtonState.MouseEnter;
				m_buttonState = ButtonState.MouseUp;
			};

		}

		m_selfSprite.frame = 0;
	}

	
	/// <summary>
	/// Frame priority is pushed (2), then under-mouse (1), then the bounds state. Setting the
	/// public m_pushed therefore overrides whatever the handlers drew.
	/// </summary>
	public override void DoUpdate(float timeDelta)
	{
		base.DoUpdate(timeDelta);

		if (!m_hided)
		{
			if (m_pushed)
			{
				m_selfSprite.frame = 2;
			}
			else
			{
				if (m_underMouse)
				{
					m_selfSprite.frame = 1;
				}
				else
				{
					if (m_boundsState == ButtonState.MouseEnter)
					{
						m_selfSprite.frame = 1;
					}

					else if (m_boundsState == ButtonState.MouseLeave)
					{
						m_selfSprite.frame = 0;
					}
				}
			}	
		}
		
	}

	public void FixedUpdate()
	{
		// This runs on every physics step, so OnMousePress fires repeatedly for as long as the
		// button stays held over the collider, not once per click.
		if (Input.GetMouseButton(0) && AlphaCast(gameObject))
		{
			if (m_pushedAction || m_use_external_collider)
			{
				if (OnMousePress != null)
				{
					OnMousePress(this);
				}
			}
		}
	}

	public void Hide()
	{
		base.Hide();
		m_hided = true;
	}

	public void Show()
	{
		base.Show();
		m_hided = false;
	}
		

	private bool AlphaCast(GameObject castSprite, float alphaFactor = 0.1f)
	{
		var tempCollider = castSprite.GetComponent<Collider>();

		if (tempCollider != null)
		{
			// The ray starts at z -10000 and points along +z with a reach of 11000, so a hit
			// counts anywhere between z -10000 and 1000 under the cursor.
			Ray ray = new Ray(new Vector3(App.mousePosition.x, App.mousePosition.y, -10000),
			                  new Vector3(0, 0, 1));
			RaycastHit hit;

			if (tempCollider.Raycast(ray, out hit, 11000.0f))
			{
				return true;
			}

		}
		return false;
	}

}
