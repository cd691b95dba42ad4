/*
 * Shows a text message with a close button over a fade. The static Show stores the text and
 * callback and loads the screen; Start moves them onto the new instance and clears them. Close
 * pops the screen and invokes the callback.
 */
using UnityEngine;

public class InfoWindowScreen : Screen {

    public ColorPlane m_fade;
    public Button m_closeButton;
    public TextMesh m_content;

    System.Action<InfoWindowScreen> onFinish;

    /// <summary>
    /// Static because Show runs before the instance exists. Each Show overwrites any earlier values
    /// that were not consumed.
    /// </summary>
    static string m_pendingText = null;
    static System.Action<InfoWindowScreen> m_pendingCallback = null;

    public override void Start()
    {
        PlaySound("common/show_window", false);

        base.Start();

        m_fade.onMouseClick += Close;
        m_closeButton.onMouseClick += Close;

        // Consumes the pending values once, so a later screen does not reuse them.
        if (m_pendingText != null)
        {
            m_content.text = m_pendingText;
            m_content.AlignWords(430);
            m_pendingText = null;
        }

        if (m_pendingCallback != null)
        {
            this.onFinish += m_pendingCallback;
            m_pendingCallback = null;
        }

        // On phones, uses a larger background and a bigger, moved close button.
        if (App.isPhone)
        {
            var back = GetObject<Sprite>("background", true);
            back.texture = (Texture2D)Resources.Load("gui/common/info_window_big");
            back.width = 555f;
            back.height = 400f;

            m_closeButton.transform.localScale = new Vector3(1.4f, 1.4f, 1f);
            m_closeButton.transform.localPosition = new Vector3(212f, 158f, -50f);
        }
    }

    public void Close(MouseResponder closeZone)
    {
        // Blocks further clicks before popping and then calling onFinish with this screen.
        m_fade.ignoreMouse = true;
        m_closeButton.Disable();
        if (m_screenStack != null)
        {
            m_screenStack.Pop(this);
        }

        if(this.onFinish != null)
            this.onFinish(this);
    }
	
    public override void FadeIn(float val)
    {   
        base.FadeIn(val);
        m_content.FadeInOldWay(val, 0.25f);
    }

    public override void FadeOut()
    {
        base.FadeOut();
        m_content.FadeOutOldWay(0.25f);
    }

    public override void OnResignTop()
    {
        this.FadeOut();
        base.OnResignTop();
    }
    public override void OnBecameTop()
    {
        this.FadeIn();
        base.OnBecameTop();
    }

    public override void DoUpdate(float timeDelta)
    {
        base.DoUpdate(timeDelta);
        // Escape closes only when this window is the top screen, so it does not close one that is
        // covered.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            var ss = m_screenStack;
            if (ss != null && ss.Top() == this)
                Close(null);
        }
    }

    public static void Show(string text, System.Action<InfoWindowScreen> onFinishCallback = null)
    {
        m_pendingText = text;
        m_pendingCallback = onFinishCallback;
        App.LoadScreen("info_window");

    }
}
