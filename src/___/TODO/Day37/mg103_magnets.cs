/*
 * Pushes a ball toward or away from a fixed point while the mouse is held after pressing this
 * element's button, and raises world gravity while the magnet exists. The press sets the push flag
 * and the collider mode, DoUpdate clears the flag on release, and FixedUpdate applies the force.
 */
using UnityEngine;

public class mg103_magnets : GameElement {
    [SerializeField] private mg103_ball m_ball;
    [SerializeField] private bool m_attractor;
    [SerializeField] private Collider m_trigger;
    [SerializeField] private bool m_isSpecialMagnet;
    private bool m_pushed;

    [SerializeField] private Vector2 m_CentralMagnetPos = Vector3.zero;
    /// <summary>
    /// Read when the component is created, before this instance's Start changes gravity, so
    /// OnDestroy can restore it.
    /// </summary>
    Vector3 m_defaultPhysics = Physics.gravity;
    public Button selfButton { get { return GetComponent<Button>(); } }
    public override void Awake() {
        base.Awake();
    }

    public void Start() {
        selfButton.onMouseDown += (m) => 
        {
            if (m_isSpecialMagnet && m_ball.canUseCollider) {
                m_trigger.isTrigger = false;
            } else {
                m_trigger.isTrigger = true;
            }
            m_pushed = true;
        };
        Physics.gravity = new Vector3(0, -900f, 0);
    }

    public override void DoUpdate(float timeDelta) {		
        base.DoUpdate(timeDelta);
        if (Input.GetMouseButtonUp(0)) {
            m_pushed = false;
        }
	}

    public void FixedUpdate()
    {
        if (Input.GetMouseButton(0) && m_pushed) {
            Vector2 m_normDirec;
            if (m_attractor) {
                m_normDirec = (m_CentralMagnetPos - (Vector2)m_ball.transform.position);
            } else {
                m_normDirec = ((Vector2)m_ball.transform.position - m_CentralMagnetPos);
            }
            // The direction is normalized, so the push strength is 1600 at any distance; an
            // attractor at (0,0) with the ball at (3,4) gives (-960,-1280).
            m_ball.rigidbody.AddForce(new Vector3(m_normDirec.x, m_normDirec.y, 0f).normalized * 1600f);
        }
    }

    protected void OnDestroy()
    {
        Physics.gravity = m_defaultPhysics;
    }
}
