/*
 * Shows either a green or a red light and remembers which. Swich changes the state and the shown
 * light together. newShow and newHide only change visibility, so a hidden button keeps its
 * isSwichOn for the minigame's win check.
 */
using UnityEngine;

public class mg25_light_button : GameElement
{
    [SerializeField]
    Sprite m_green_light;
    [SerializeField]
    Sprite m_red_light;

    public bool isSwichOn { get; private set; }
    //--------------------------------------------
	public override void Awake()
	{
		base.Awake();
        // Every button starts off, with the red light showing.
        Swich(false);
	}
    //--------------------------------------------
    public void Swich(bool on)
    {
        if (on)
        {
            m_green_light.Show();
            // The shown light ignores the mouse, so it does not take clicks.
            m_green_light.ignoreMouse = true;
            m_red_light.Hide();
        }
        else
        {
            m_green_light.Hide();
            m_red_light.Show();
            m_red_light.ignoreMouse = true;
        }
        isSwichOn = on;
    }
    public void newShow()
    {
        if (isSwichOn)
        {
            m_green_light.Show();
            m_green_light.ignoreMouse = true;
            m_red_light.Hide();
        }
        else
        {
            m_green_light.Hide();
            m_red_light.Show();
            m_red_light.ignoreMouse = true;
        }
    }
    public void newHide()
    {
        // isSwichOn is left unchanged, so newShow later restores the same colour.
        m_red_light.Hide();
        m_green_light.Hide();
    }

}
