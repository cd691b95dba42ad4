/*
 * Trial gate screen. Awake hides the inventory and minigame panels, adds a logo and reads the
 * purchase link from an ini file. Start stops any running trial timer, saves the profile's
 * fullscreen option, forces windowed mode with the system cursor, and shows the remaining minutes
 * based on the seconds stored in AppState. Play starts a chain of 60-second timers that adds to
 * the stored time and reloads this screen once TRIAL_TIME is reached. Buy opens the link and
 * quits. Destroy restores the display options.
 */
using System;
using UnityEngine;
using System.IO;

public class SolvelixTrialScreen : Screen
{
    [SerializeField]
    TextButton m_buttonBuy;
    [SerializeField]
    TextButton m_buttonPlay;
    [SerializeField]
    Sprite m_progressFill;
    [SerializeField]
    TextMesh m_progressText;

    /// <summary>
    /// Nullable so that RestoreOptions writes fullscreen back only if a profile value was saved.
    /// </summary>
    bool? m_fullScreen;
    string m_link = string.Empty;

    /// <summary>
    /// Static so that the timer chain outlives this screen across level loads; Start destroys it so
    /// only one chain counts time.
    /// </summary>
    static Timer s_trialTimer = null;
    /// <summary>
    /// One hour in seconds, 3600.
    /// </summary>
    const float TRIAL_TIME = 1 * 60 * 60;
    const string SOLVELIX_INI_FILE_NAME = "mpx.ini";

    public override void Awake()
    {
        base.Awake();
        GenericPanel<InventoryPanel>.Hide();
        GenericPanel<MinigamePanel>.Hide();

        // Falls back to MovieFadeOut when HideDynamically returns false.
        if (!IngamePanel.HideDynamically())
            IngamePanel.MovieFadeOut();

        var logo = AnimatedLogo.Create();
        logo.AttachTo(this.gameObject);
        logo.transform.position = new Vector3(95 + 100, 635, -100);
        logo.transform.localScale = new Vector3(0.6f, 0.6f, 1);

        // Get link from manifest file
        GetLink();

        m_buttonBuy.onMouseClick = OnBuyClick;
        m_buttonPlay.onMouseClick = OnPlayClick;
    }

    public override void Start()
    {
        base.Start();
    
            if (s_trialTimer != null)
            {
                UnityEngine.Object.Destroy(s_trialTimer);
                s_trialTimer = null;
            }

            SaveOptions();
            ResetOptions();

        // The stored value is in seconds, so it is converted to minutes to match a period of 60
        // minutes (TRIAL_TIME / 60). For example, 1500 s stored gives 25 minutes used, 35
        // remaining, the fill's x scale multiplied by 35/60, and text reading 35 of 60 minutes.
        float startTime = (float)AppState.Get("solvelix_trial_time", 0.0f) / 60.0f;
        float period = 60;
        var p = m_progressFill.transform.localScale;
        float restTime = period - startTime;
        // Clamps at zero so that time past the limit cannot give a negative bar width.
        restTime = restTime < 0 ? 0 : restTime;
        p.x = restTime / period * p.x;
        m_progressFill.transform.localScale = p;
        m_progressText.text = string.Empty + (int)restTime + " " + Localization.GetString("time_of", "mpx") + " " + period + " " + Localization.GetString("time_minutes", "mpx");

        if (startTime >= period)
        {
            m_buttonPlay.Disable();
        }
    }

    public override void Destroy()
    {
        // Options are restored before base.Destroy runs.
        RestoreOptions();
        base.Destroy();
    }

    private void SaveOptions()
    {
        if (Profiles.current != null)
        {
            m_fullScreen = Profiles.current.options.fullScreen;
        }
    }

    private void ResetOptions()
    {
        UnityEngine.Screen.fullScreen = false;
        App.useSystemCursor = true;
    }

    /// <summary>
    /// With a profile, fullscreen is overwritten only if it was saved, and Apply re-applies the
    /// profile's options. Without a profile, fullscreen is switched on and the custom cursor is
    /// used.
    /// </summary>
    private void RestoreOptions()
    {
        if (Profiles.current != null)
        {
            if (m_fullScreen.HasValue)
                Profiles.current.options.fullScreen = ((bool)m_fullScreen);

            Profiles.current.Apply();
        }
        else
        {
            UnityEngine.Screen.fullScreen = true;
            App.useSystemCursor = false;
        }
    }

    void GetLink()
    {
        // Errors are only logged, so any failure leaves m_link empty.
        try
        {
            var manifestPath = !Application.isEditor ? Application.dataPath + "/../" : Path.Combine(Directory.GetCurrentDirectory(), "build" + (App.COLLECTORS_EDITION ? "_CE" : string.Empty));
            manifestPath = Path.Combine(manifestPath, SOLVELIX_INI_FILE_NAME);
            if (File.Exists(manifestPath))
            {
                StringTable iniFile = new StringTable();
                iniFile.Load(manifestPath);

                m_link = iniFile.GetString("CEPurchaseLink");
            }
        }
        catch (Exception ex)
        {
            LOG.Log(ex.ToString());
        }
    }

    private void OnBuyClick(MouseResponder m)
    {
        if (m_link.Length > 0)
            Application.OpenURL(m_link);
        // Quits whether or not a link was opened.
        Application.Quit();
    }

    private void OnPlayClick(MouseResponder m)
    {
        CheckTrialTimeFinished();

        App.LoadLevelWithoutAnim("publisher_logo");     
    }

    private void CheckTrialTimeFinished()
    {
        // Each tick adds 60 s to the persisted total and then schedules a new timer, replacing
        // s_trialTimer. For example, with 3540 s stored, the next tick reaches 3600, which equals
        // TRIAL_TIME, so the trial screen loads and no further timer is scheduled.
        s_trialTimer = App.instance.AddTimer(60, t =>
        {
            var timeFromStart = (float)AppState.Get("solvelix_trial_time", 0.0f);
            timeFromStart += 60.0f;
            AppState.Set("solvelix_trial_time", timeFromStart);

            if (timeFromStart >= TRIAL_TIME)
            {
                App.LoadLevelWithoutAnim("solvelix_trial_screen");
            }
            else
            {
                CheckTrialTimeFinished();
            }
        });
    }
}
