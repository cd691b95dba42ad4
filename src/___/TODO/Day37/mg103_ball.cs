/*
 * A physics ball for the magnets minigame. Entering the win collider fires onWin. Crossing a
 * collider named trigerBox updates canUseCollider, according to which side the box lies on when
 * the ball leaves it.
 */
using UnityEngine;


public class mg103_ball : GameElement {
    [SerializeField] private Collider m_winTrigger;
    public System.Action onWin;
    public bool canUseCollider { get; private set; }
    public override void Awake() {
        base.Awake();
    }
    public void Start () {
        canUseCollider = false;
	}
    private void OnTriggerEnter(Collider other) {
        if (other == m_winTrigger) {
            if (onWin != null) {
                onWin();
            }
        } else if (other.name == "trigerBox") {
            canUseCollider = false;
        }
    }
    private void OnTriggerExit(Collider other) {
        if (other.name == "trigerBox") {
            // Leaving a box whose x is below the ball's x sets the flag true and returns. Leaving
            // from any other position clears the flag and turns that box's collider into a
            // trigger.
            if (other.transform.position.x < transform.position.x) {
                Debug.Log("MakeBox");
                canUseCollider = true;
                return;
            }
        }
        if (other.name == "trigerBox") {
            Debug.Log("MakeTrigger");
            canUseCollider = false;
            other.isTrigger = true;
        }
    }
}
