/*
 * Screen that plays a video sprite, can show localized subtitles, and ends through FinishMovie
 * when its duration timer fires or the skip button is clicked. Awake first sets up the duration
 * timer, then runs OnAwake to load the subtitle font and build the skip button, then wires the
 * button and starts the video. FinishMovie runs its work at most once, pausing the video and
 * calling m_onFinish. Mouse movement shows the cursor and skip button and restarts a half-second
 * timer that hides the cursor again. Subtitles advance from DoUpdate with each frame's delta.
 */
using System.IO;
using UnityEngine;

public class MovieScreen : Screen
{
    [SerializeField] protected Sprite m_video;

    private MovieSubtitles m_subtitles;

    private TextMesh m_subtitleTextObject;

    private float m_subtitleFontSize = 20.0f;

    protected Font m_subtitleFont;

    private bool m_finishing;

    protected Action m_onFinish;

    private Timer m_cursorHideTimer;

    /// <summary>
    /// Horizontally centred at the bottom of the screen; it is applied only when the subtitle text
    /// object is first created.
    /// </summary>
    protected Vector3 m_subtitleTextPos = new Vector3(App.ScreenWidth/2, 33, -250);

    /// <summary>
    /// Zero or less means the movie never finishes on its own; it must be set before Awake reads
    /// it.
    /// </summary>
    protected float m_duration = 0.0f;

    protected Button m_skipButton;

    protected bool m_autohideCursor = true;

    void OnAwake()
    {
        m_subtitleFont = Resources.Load("gui/font/nrkis") as Font;

        // Replaces the 20.0 field default before CreateSubtitleTextObject applies it as
        // characterSize.
        m_subtitleFontSize = 7.2f;

        m_skipButton = Button.Create("button_skip", null, Resources.Load("gui/common/button_skip") as Texture, new Vector2(74, 52));
        m_skipButton.transform.parent = transform;

        m_skipButton.transform.localPosition = new Vector3(975, 736, -400);
    }

    public override void Awake()
    {
        base.Awake();

        if (m_duration > 0)
        {
            AddTimer(m_duration, timer => FinishMovie());
        }

        OnAwake();

        if (m_skipButton != null)
        {
            m_skipButton.onMouseClick += FinishMovie;
            // Restores the visible cursor while the pointer is over the skip button; the hide
            // timer also skips hiding while mouseOver is true.
            m_skipButton.onMouseEnter += a => { if (m_autohideCursor) App.OverrideCursor(null); };
        }

        if (m_autohideCursor)
        {
            App.OverrideCursor(Cursor.Type.None);
        }

        if (m_video != null)
        {
            m_video.ignoreMouse = true;
            m_video.StopVideo();
            m_video.PlayVideo(false);
        }
        else
        {
            DebugUtils.Log("MovieScreen::Awake : video sprite not assigned.");
        }
    }

    protected void FinishMovie(MouseResponder trigger = null)
    {
        // Both the duration timer and the skip button can trigger this, so the flag makes
        // m_onFinish run only once.
        if (m_finishing)
        {
            return;
        }
        if (m_video != null)
        {
            m_video.PauseVideo();
        }
        m_finishing = true;
        if (m_onFinish != null)
        {
            m_onFinish();
        }
    }

    public override void MouseMoved(Vector2 mp)
    {
        base.MouseMoved(mp);
        AutohideCursor();
    }

    public override void MouseEntered(Vector2 mp)
    {
        base.MouseEntered(mp);
        AutohideCursor();
    }

    void AutohideCursor()
    {
        if (m_autohideCursor)
        {
            App.OverrideCursor(null);
            if (m_skipButton != null)
            {
                m_skipButton.Show();
            }
            // Timer is a component, so this check also treats a destroyed timer as absent and
            // creates a new one.
            if (!m_cursorHideTimer)
            {
                m_cursorHideTimer = gameObject.AddComponent<Timer>();
                m_cursorHideTimer.Init(0.5f, timer =>
                {
                    // Returning here leaves m_cursorHideTimer set, so the next mouse move resets
                    // its timeToFire instead of adding another Timer.
                    if (m_finishing || (m_skipButton != null && m_skipButton.mouseOver))
                    {
                        return;
                    }
                    m_cursorHideTimer = null;
                    App.OverrideCursor(Cursor.Type.None);
                }, false);
            }
            else
            {
                // Each further move pushes the hide back to a full 0.5 seconds from now.
                m_cursorHideTimer.timeToFire = 0.5f;
            }
        }
    }

    protected void LoadSubtitles(string fileName)
    {
        if (m_subtitles == null)
        {
            m_subtitles = new MovieSubtitles();
        }

        // The file name is resolved under the localization root, e.g. root "en" with "intro" loads
        // the resource "en/intro".
        TextAsset asset = Resources.Load(Localization.rootDirectory + "/" + fileName) as TextAsset;

        // The text object is created only when the asset exists and parses.
        if (asset != null && m_subtitles.Load(asset.bytes))
        {
            CreateSubtitleTextObject();
        }
        else
        {
            Debug.Log("cannot parse subtitles : " + fileName);
        }

        m_subtitles.Prepare();

        m_subtitles.onSubtitleHide = sub => m_subtitleTextObject.renderer.enabled = false;

        m_subtitles.onSubtitleShow = sub =>
        {
            m_subtitleTextObject.renderer.enabled = true;
            m_subtitleTextObject.text = sub.text;
            m_subtitleTextObject.AlignWords(App.ScreenWidth - 100);
        };
    }

    public override void DoUpdate(float timeDelta)
    {
        base.DoUpdate(timeDelta);
        if (m_subtitles != null)
        {
            // Subtitle timing is driven only by these update deltas.
            m_subtitles.Update(timeDelta);
        }
    }

    private void CreateSubtitleTextObject()
    {
        if (m_subtitleTextObject == null)
        {
            GameObject txtObj = new GameObject();
            txtObj.name = "Subtitle text";
            m_subtitleTextObject = txtObj.AddComponent<TextMesh>();
            m_subtitleTextObject.transform.parent = transform;
            m_subtitleTextObject.transform.position = m_subtitleTextPos;
            MeshRenderer textMR = txtObj.AddComponent<MeshRenderer>();
            textMR.castShadows = false;
            textMR.receiveShadows = false;
            if (m_subtitleFont != null)
            {
                m_subtitleTextObject.font = m_subtitleFont;
            }
            // The material is taken after the optional font override so the renderer uses that
            // font's glyph texture.
            textMR.material = m_subtitleTextObject.font.material;
            m_subtitleTextObject.characterSize = m_subtitleFontSize;
            // The lower-centre anchor makes m_subtitleTextPos the bottom middle of the text, so
            // wrapped lines grow upward.
            m_subtitleTextObject.anchor = TextAnchor.LowerCenter;
            m_subtitleTextObject.alignment = TextAlignment.Center;
        }
    }

    public override void FadeOut()
    {
        base.FadeOut();
        if (m_subtitleTextObject != null)
        {
            // The subtitle text fades out over 0.25 seconds alongside the screen's own fade.
            m_subtitleTextObject.FadeOutOldWay(0.25f);
        }
    }
}
