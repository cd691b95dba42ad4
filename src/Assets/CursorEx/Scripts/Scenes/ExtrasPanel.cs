/*
 * Keeps a single extras panel whose button strip slides open when the pointer enters a band of low
 * y near the horizontal centre. It slides closed again when the pointer leaves, unless the user
 * has locked it open, a choice saved in GameState. Initialize loads the panel scene additively on
 * first use; later calls only refresh which button is disabled for the screen on top. Awake
 * registers the static instance, picks a per-platform layout and shows either the screensaver or
 * the game-video button. It also wires the remaining buttons, each of which loads one extras
 * scene.
 */
using UnityEngine;
using Actions;

public class ExtrasPanel : MonoBehaviourEx
{
    private static ExtrasPanel s_instance;

    public static ExtrasPanel instance
    {
        get { return s_instance; }
    }

    private bool m_visible;
    private bool m_open;
    private bool m_mouseInsidePanel;
    private bool m_mouseWasInsidePanel;

    [SerializeField]
    private Sprite m_buttonsBg;

    [SerializeField]
    private TextButton m_buttonScreensaver;

    [SerializeField]
    private TextButton m_buttonGameVideo;

    [SerializeField]
    private TextButton m_buttonConceptArt;

    [SerializeField]
    private TextButton m_buttonMusic;

    [SerializeField]
    private TextButton m_buttonWallpaper;

    [SerializeField]
    private TextButton m_buttonBonusGameplay;

    [SerializeField]
    private Button m_btnClose;

    [SerializeField]
    private Button m_btnUp;

    [SerializeField]
    private Button m_btnLock;

    [SerializeField]
    private Button m_btnUnlock;

    private bool m_locked;

    private void Awake()
    {
        s_instance = this;
        m_visible = true;

        transform.position = new Vector3(0, 0, -2000);

        // Closed resting height of the strip; phones also get a larger strip and close button.
        m_buttonsBg.y = App.isPhone ? -52 : -35;

        if (App.isPhone)
        {
            m_btnClose.transform.localScale = new Vector3(1.3f, 1.3f, 1);
            m_btnClose.transform.localPosition = new Vector3(974, 715, -100);
            m_buttonsBg.transform.localScale = new Vector3(1.4f, 1.3f, 1);
        }
        
        // Windows players and the editor get the screensaver button; every other platform gets the
        // game-video button instead.
        if(Application.platform == RuntimePlatform.WindowsPlayer 
            || Application.platform == RuntimePlatform.WindowsEditor)
        {
            m_buttonGameVideo.Hide();
        }
        else
        {
            m_buttonScreensaver.Hide();
        }


        IngamePanel.Hide();
        IngamePanel.HideTip();

        ValidateButtons();
        InitializeButtons();

        m_btnUp.Hide();

        m_locked = (bool)GameState.Get("extras_panel_locked", false);
        // The lock button is the one shown while locked, and clicking it unlocks; the unlock
        // button does the reverse. Exactly one of the two is visible at a time.
        m_btnLock.visible = m_locked;
        m_btnUnlock.visible = !m_locked;
        m_btnLock.onMouseClick = UnlockPanel;
        m_btnUnlock.onMouseClick = LockPanel;

        m_btnClose.onMouseClick = (a) => 
        {
            App.LoadLevel("main_menu");
            // After Destroy, Unity's overloaded null check makes instance compare equal to null,
            // so the next Initialize loads the panel scene again.
            Destroy(gameObject);
        };
    }
 
    private void Start()
    {
        // A saved lock opens the strip at once, without the slide animation.
        if (m_locked)
        {
            m_open = true;
            m_buttonsBg.pos = new Vector2(512, 102);
        }
    }

    private void OnApplicationQuit()
    {
        Destroy(gameObject);
    }

    public override void DoUpdate(float timeDelta)
    {
        base.DoUpdate(timeDelta);

        if (!m_visible)
        {
            return;
        }
        
        // Example with a screen width of 1024: the band spans x 162 to 862. A pointer at y 100 in
        // that range opens nothing while the strip is closed but keeps an open strip open, because
        // y below 55 always counts and y below 195 counts only while open.
        float middlePos = App.ScreenWidth / 2f;
        Vector3 mPos = App.mousePosition;

        bool insideXCoord = mPos.x > middlePos - 350 && mPos.x < middlePos + 350;
        bool insideYCoordOne = mPos.y < 55;
        bool insideYCoordTwo = mPos.y < 195;

        m_mouseInsidePanel = insideXCoord && (insideYCoordOne || (insideYCoordTwo && m_open));
        if (m_mouseInsidePanel)
        {
            OpenPanel();
        }
        else if (m_mouseWasInsidePanel)
        {
            ClosePanel();
        }
        m_mouseWasInsidePanel = m_mouseInsidePanel;
    }

    private void OpenPanel()
    {
        // m_open stops the 0.5 slide from restarting every frame while the pointer stays inside.
        if (s_instance != null && !s_instance.m_open)
        {
            s_instance.m_open = true;
            m_buttonsBg.RunAction(LocalMoveTo.Create(0.5f, new Vector3(512, 102, -100)));
        }
    }

    private void ClosePanel()
    {
        if (s_instance != null && s_instance.m_open && !s_instance.m_locked)
        {
            s_instance.m_open = false;
            m_buttonsBg.RunAction(LocalMoveTo.Create(0.5f, new Vector3(512, -35, -100)));
        }
    }

    private void UnlockPanel(MouseResponder m)
    {
        GameState.Set("extras_panel_locked", false);
        AudioSystem.PlaySound("common/inventory_unlock");
        m_locked = false;
        m_btnUnlock.Show();
        m_btnLock.Hide();
    }

    private void LockPanel(MouseResponder m)
    {
        GameState.Set("extras_panel_locked", true);
        AudioSystem.PlaySound("common/inventory_lock");
        m_locked = true;
        m_btnUnlock.Hide();
        m_btnLock.Show();
    }

    private void OnButtonUpClick(MouseResponder m)
    {
        if (s_instance != null)
        {
            float animTime = 0.5f;
            // Input on the up button is blocked for the length of the slide so a second click
            // cannot reverse it mid-move.
            m_btnUp.ignoreMouse = true;

            AddTimer(
                animTime,
                (t) => { m_btnUp.ignoreMouse = false; }
            );
            
            if (!s_instance.m_open)
            {
                s_instance.m_open = true;
                float buttonsBgPosY = App.isPhone ? 130 : 102;
                m_buttonsBg.RunAction(LocalMoveTo.Create(animTime, new Vector3(512, buttonsBgPosY, -100)));
            }
            else
            {
                s_instance.m_open = false;
                float buttonsBgPosY = App.isPhone ? -52 : -35;
                m_buttonsBg.RunAction(LocalMoveTo.Create(animTime, new Vector3(512, buttonsBgPosY, -100)));
            }
        }
    }

    public static void Initialize()
    {
        // The additively loaded scene's Awake sets the instance; until then instance is null.
        if (instance == null)
        {
            Application.LoadLevelAdditive("extras_panel");
        }
        else
        {
            instance.ValidateButtons();
        }
    }

    public void ValidateButtons()
    {
        // The button leading to the screen now on top is disabled and the others enabled. Of the
        // screensaver and game-video buttons, only the one shown on this platform is checked.
        Screen curScreen = App.screenStack.Top();
        if (Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.WindowsEditor)
        {
            m_buttonScreensaver.enabled = curScreen is ScreensaverScreen ? false : true;
        }
        else
        {
            m_buttonGameVideo.enabled = curScreen is GameVideoScreen ? false : true;
        }
        m_buttonConceptArt.enabled = curScreen is ConceptArtScreen ? false : true;
        m_buttonMusic.enabled = curScreen is MusicScreen ? false : true;
        m_buttonWallpaper.enabled = curScreen is WallpaperScreen ? false : true;
        m_buttonBonusGameplay.enabled = curScreen is BonusGameplayScreen ? false : true;
    }

    private void InitializeButtons()
    {
        m_buttonConceptArt.onMouseClick = a =>
        {
            App.LoadLevel("concept_art_screen");
        };

        m_buttonMusic.onMouseClick = b =>
        {
            App.LoadLevel("music_screen");
        };

        m_buttonWallpaper.onMouseClick = c =>
        {
            App.LoadLevel("wallpaper_screen");
        };

        m_buttonBonusGameplay.onMouseClick = d =>
        {
            // Bonus gameplay needs the STANDART_GAME_HAS_COMPLETE key. Otherwise a localized
            // message dialog is shown, using the mobile variant on phones.
            if (GameState.Has("STANDART_GAME_HAS_COMPLETE"))
            {
                App.LoadLevel("bonus_gameplay_screen");
            }
            else
            {
                string dialogName = App.isPhone ? "message_dialog_mobile" : "message_dialog";
                MessageDialog.DoShow(dialogName, Localization.GetString("extra_se_complete", "common"), null, 7f, 1f);
            }
        };

        m_buttonScreensaver.onMouseClick = e =>
        {
            App.LoadLevel("screensaver_screen");
        };

        m_buttonGameVideo.onMouseClick = f =>
        {
            App.LoadLevel("game_video_screen");
        };
    }


    void OnDrawGizmos()
    {
        // Outlines the App screen area in blue in the editor's scene view.
        Gizmos.color = Color.blue;
        Gizmos.DrawLine(Vector2.zero, new Vector2(App.ScreenWidth, 0));
        Gizmos.DrawLine(new Vector2(App.ScreenWidth, 0), new Vector2(App.ScreenWidth, App.ScreenHeight));
        Gizmos.DrawLine(new Vector2(App.ScreenWidth, App.ScreenHeight), new Vector2(0, App.ScreenHeight));
        Gizmos.DrawLine(new Vector2(0, App.ScreenHeight), Vector2.zero);
    }
}
