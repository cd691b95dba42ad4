/*
 * Runs an options screen whose volume sliders and checkboxes change the current profile's options
 * and the live audio, screen and cursor settings while the user is still editing. Start loads the
 * controls from Profiles.current.options and snapshots those values into m_optionValues before it
 * subscribes the change handlers. OK saves the profile as it stands. Cancel, or Escape, writes the
 * snapshot back and calls Apply. Both end in Close, which pops the screen off the stack and
 * disables all ten controls, with m_fade.ignoreMouse acting as a once-only flag.
 */
using UnityEngine;

public class OptionsScreen : Screen
{
    [SerializeField]
    Sprite m_background;

    [SerializeField]
    ColorPlane m_fade;

    [SerializeField]
    TextButton m_buttonOK;

    [SerializeField]
    TextButton m_buttonCancel;

    [SerializeField]
    ScrollBar m_sliderMusicVolume;

    [SerializeField]
    ScrollBar m_sliderSoundVolume;

    [SerializeField]
    ScrollBar m_sliderAmbientVolume;

    [SerializeField]
    ScrollBar m_sliderVoiceVolume;

    [SerializeField]
    CheckBox m_fullScreenCheckBox;

    [SerializeField]
    CheckBox m_customCursorCheckBox;

    [SerializeField]
    CheckBox m_regularModeCheckBox;
    
    [SerializeField]
    CheckBox m_expertModeCheckBox;

    /// <summary>
    /// The values the screen opened with, which Cancel writes back over anything the handlers
    /// changed.
    /// </summary>
    OptionValues m_optionValues;

    /// <summary>
    /// The fullscreen state seen on the previous DoUpdate, kept so that a switch made outside this
    /// screen can be detected.
    /// </summary>
    bool m_prevFullscreenState;

    /// <summary>
    /// A single feedback sound shared by all four sliders, created once in Start.
    /// </summary>
    AudioItem m_sliderSound;

    struct OptionValues
    {
        public float music;
        public float sound;
        public float interNoise;
        public float voice;
        public bool  fullScreen;
        public bool  customCursor;
        /// <summary>
        /// Holds the int value of GameType, the same form the profile stores.
        /// </summary>
        public int   gameType;
    }

    override public void Awake()
    {
        base.Awake();
        if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android)
        {
            // On iPhone and Android builds the background is scaled to 1.2 times its size in x and
            // y, while z stays at 1.
            m_background.transform.localScale = new Vector3(1.2f, 1.2f, 1);
        }
    }
    override public void Start()
    {
        base.Start();

        // The profile is overwritten with the real window state first, so the checkbox and the
        // snapshot both start from the actual mode rather than a stale saved value.
        Profiles.current.options.fullScreen = UnityEngine.Screen.fullScreen;
        m_prevFullscreenState = UnityEngine.Screen.fullScreen;
        m_sliderMusicVolume.Value = Profiles.current.options.musicVolume;
        m_sliderSoundVolume.Value = Profiles.current.options.soundVolume;
        m_sliderAmbientVolume.Value = Profiles.current.options.interNoiseVolume;
        m_sliderVoiceVolume.Value = Profiles.current.options.voiceVolume;
        m_fullScreenCheckBox.Value = Profiles.current.options.fullScreen;
        m_customCursorCheckBox.Value = Profiles.current.options.customCursor;

        m_buttonOK.onMouseClick += OnBtnOk;
        m_buttonCancel.onMouseClick += OnBtnCancel;


        // The snapshot is taken after the controls are loaded and before any handler is attached,
        // so it holds exactly what the screen showed on opening.
        m_optionValues.music = m_sliderMusicVolume.Value;
        m_optionValues.sound = m_sliderSoundVolume.Value;
        m_optionValues.interNoise = m_sliderAmbientVolume.Value;
        m_optionValues.voice = m_sliderVoiceVolume.Value;
        m_optionValues.fullScreen = m_fullScreenCheckBox.Value;
        m_optionValues.customCursor = m_customCursorCheckBox.Value;
        m_optionValues.gameType = Profiles.current.options.gameType;

        m_sliderSound = AudioItem.Create("sounds/common/options_slider", this.gameObject, () => 1);

        // Each slider handler writes to the profile and the audio system at once, then plays the
        // feedback sound at the slider's own level. For example, dragging music to 0.4 also plays
        // the click at 0.4.
        m_sliderMusicVolume.onChange += (ScrollBar sender) =>
        {
            Profiles.current.options.musicVolume = sender.Value;
            AudioSystem.MusicVolume = sender.Value;
            m_sliderSound.volume = sender.Value;
            m_sliderSound.Continue();
        };

        m_sliderSoundVolume.onChange += (ScrollBar sender) =>
        {
            Profiles.current.options.soundVolume = sender.Value;
            AudioSystem.SoundVolume = sender.Value;
            m_sliderSound.volume = sender.Value;
            m_sliderSound.Continue();
        };

        m_sliderAmbientVolume.onChange += (ScrollBar sender) =>
        {
            Profiles.current.options.interNoiseVolume = sender.Value;
            AudioSystem.InternoiseVolume = sender.Value;
            m_sliderSound.volume = sender.Value;
            m_sliderSound.Continue();
        };

        m_sliderVoiceVolume.onChange += (ScrollBar sender) =>
        {
            Profiles.current.options.voiceVolume = sender.Value;
            AudioSystem.VoiceVolume = sender.Value;
            m_sliderSound.volume = sender.Value;
            m_sliderSound.Continue();
        };

        m_fullScreenCheckBox.onChange += (CheckBox sender) =>
        {
            Profiles.current.options.fullScreen = sender.Value;
            UnityEngine.Screen.fullScreen = sender.Value;
        };
        m_customCursorCheckBox.onChange += (CheckBox sender) =>
        {
            Profiles.current.options.customCursor = sender.Value;
            // The setting is inverted: a checked custom cursor means the system cursor is turned
            // off.
            App.useSystemCursor = !sender.Value;
        };

        // GameType

         m_regularModeCheckBox.onChange += (CheckBox a) => {
            // The pair acts like radio buttons. Clicking regular forces it back on even if it was
            // already checked, which makes expert false, so gameType is always set to Regular
            // here.
            m_regularModeCheckBox.Value = true;
            m_expertModeCheckBox.Value = !m_regularModeCheckBox.Value;

            Profiles.current.options.gameType = m_regularModeCheckBox.Value ? (int)GameType.Regular : (int)GameType.Expert;
        };

        m_expertModeCheckBox.onChange += (CheckBox a) => {
            m_expertModeCheckBox.Value = true;
            m_regularModeCheckBox.Value = !m_expertModeCheckBox.Value;

            Profiles.current.options.gameType = m_regularModeCheckBox.Value ? (int)GameType.Regular : (int)GameType.Expert;
        };

        // If the stored gameType is neither Regular nor Expert, both checkboxes are left as they
        // are.
        if (Profiles.current.options.gameType == (int)GameType.Regular)
            m_regularModeCheckBox.Value = true;
        else if (Profiles.current.options.gameType == (int)GameType.Expert)
            m_expertModeCheckBox.Value = true;
    }

    override public void DoUpdate(float timeDelta)
    {
        base.DoUpdate(timeDelta);

        if (Input.GetKeyUp(KeyCode.Escape))
        {
            // Escape takes the same path as Cancel and passes no responder.
            OnBtnCancel(null);
        }

        // The window mode can change without this screen, so it is polled every frame. When it
        // differs from the last frame, the profile and the checkbox follow it.
        var fullScreenState = UnityEngine.Screen.fullScreen;
        if (m_prevFullscreenState != fullScreenState)
        {
            Profiles.current.options.fullScreen = fullScreenState;
            m_fullScreenCheckBox.Value = fullScreenState;
        }

        // Updated every frame so that each change is acted on once.
        m_prevFullscreenState = fullScreenState;
    }

    void PLaySliderSound(ref float p)
    {
    }

    void CreateText(string idText, float x, float y)
    {
        // Builds a localized label as a child of this screen at z -200. Because the colour is set
        // on sharedMaterial, every renderer that uses that material is tinted too.
        var text = TextMeshExtensions.CreateTextMesh(Localization.GetString(idText), "nrkis", 10.0f, false, 0.0f, string.Empty);
        text.name = "Text_" + idText;
        text.transform.parent = transform;
        text.transform.localPosition = new Vector3(x, y, -200);
        text.renderer.sharedMaterial.color = new Color(0.5f, 0.76f, 0.67f);
    }

    void Close(MouseResponder close)
    {
        // After the first Close, ignoreMouse is true, so a later OK, Cancel or Escape returns here
        // before popping the screen a second time.
        if (m_fade.ignoreMouse)
            return;

        if (m_screenStack != null)
            m_screenStack.Pop(this);

        m_fade.ignoreMouse = true;

        m_buttonOK.Disable();
        m_buttonCancel.Disable();

        m_sliderMusicVolume.Disable();
        m_sliderSoundVolume.Disable();
        m_sliderAmbientVolume.Disable();
        m_sliderVoiceVolume.Disable();

        m_fullScreenCheckBox.Disable();
        m_customCursorCheckBox.Disable();

        m_regularModeCheckBox.Disable();
        m_expertModeCheckBox.Disable();
    }

    void OnBtnOk(MouseResponder responder)
    {
        // OK only persists the profile, because every control has already written its value into
        // Profiles.current.options.
        Profiles.current.Save();
        Close(null);
    }

    void OnBtnCancel(MouseResponder responder)
    {
        Profiles.current.options.musicVolume = m_optionValues.music;
        Profiles.current.options.soundVolume = m_optionValues.sound;
        Profiles.current.options.interNoiseVolume = m_optionValues.interNoise;
        Profiles.current.options.voiceVolume = m_optionValues.voice;
        Profiles.current.options.fullScreen = m_optionValues.fullScreen;
        Profiles.current.options.customCursor = m_optionValues.customCursor;
        Profiles.current.options.gameType = m_optionValues.gameType;
        // Apply runs after every field is restored, so volumes and modes changed live by the
        // handlers are pushed back in one step.
        Profiles.current.Apply();
        Close(null);
    }
}
