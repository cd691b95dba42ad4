/*
 * Binds a LinearSlider to one mg101_circles so that dragging the knob moves the circle along its
 * path, and it can animate itself to a preset winning value.
 */
using MG_Tools;

using UnityEngine;

public class mg101_slider : LinearSlider {
    [SerializeField] private Sprite m_sliderSprite;
    [SerializeField] private mg101_circles m_circle;
    [SerializeField] private float m_winState;
    [SerializeField] private float m_newOffset = 20;
    [SerializeField] private float m_range = 200;

    public bool sliderEnabled {
        get { return m_isEnabled; }
        set {
            if (value) {
                m_sliderSprite.ignoreMouse = false;
            }
            else {
                  m_sliderSprite.ignoreMouse = true;

            }
            m_isEnabled = value;
        }
    }


    public override void Start() {
        // These fields must be set before base.Start, which hooks slider.onMouseDown. Value is set
        // to 0 before onChange exists, so this first value does not move the circle.
        m_offset = m_newOffset;
        slider = m_sliderSprite;
        range = m_range;
        m_xStartPos = m_sliderSprite.transform.position.x;
        Value = 0;
        base.Start();
        onChange = delegate (LinearSlider ls) {
            if (m_circle != null) {
                m_circle.MoveToPercent(ls.Value);
            }
            Debug.Log("Value " + Value );
        };

    }

    public void SetWinPos() {
        float startVal = Value;
        // Animates Value over 1 s. Each step passes through the setter, so onChange moves the
        // circle as well.
        RunAction(Actions.FloatAction.Create("Value",this , 1.0f, startVal, m_winState));
    }
}
