/*
 * Moves the scrollbar knob along a shallow arc and shows a digit frame that matches the value.
 */
using UnityEngine;

public class ArcSlider : ScrollBar 
{
    [SerializeField]
    Sprite m_spriteNumbers;

    override protected void UpdateKnobPosition()
    {
        // For a value from 0 to 1, t runs from -0.5 to 0.5 and the angle from -π/2 to π/2. So 0.5
        // puts the knob at x 0, y 15, and 0 puts it at x -range/2, y 0.
        var t = Value - 0.5f;
        var angle = t * Mathf.PI;

        slider.x = t * range;
        slider.y = 15 * Mathf.Cos(angle);

        if (m_spriteNumbers != null)
        {
            // Truncates the value, so 0.37 gives frame 3 and 1 gives frame 10.
            m_spriteNumbers.frame = (int)(Value * 10);
        }
    }
}
