/*
 * Shows an end-of-demo screen with an animated logo at (475, 650) and a back button that loads the
 * main menu.
 */
using UnityEngine;

public class EndOfDemoScreen : Screen
{
    [SerializeField]
    private Button m_buttonBack;

    public override void Start()
    {
        base.Start();

        m_buttonBack.onMouseClick += mrsp =>
        {
            App.LoadLevel("main_menu");
        };

        var animatedLogo = AnimatedLogo.Create();
        animatedLogo.AttachTo(this);
        animatedLogo.transform.localPosition = new Vector3(475, 650, 0);
    }
}
