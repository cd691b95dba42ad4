/*
 * Runs the house interior room: it links back to the tree and into four close-ups, hosts two
 * Beholder eyes and a looping spider, and mirrors what the close-ups changed. ValidateLayers reads
 * flags set in the window and box close-ups (nut given, key taken, diary page taken, crowbar
 * applied). It runs in Start and after every zoom closes, so the room follows those scenes without
 * them touching its sprites.
 */
using UnityEngine;
using System;

public class Scene_110_house_inside : QuestScene
{
    //////////////////////////////////////////////////////////////////////////
    // properties

    // house inside zones
    [SerializeField] private ActiveZone m_zoneZoomBed;
    [SerializeField] private ActiveZone m_zoneZoomBox;
    [SerializeField] private ActiveZone m_zoneZoomPoster;
    [SerializeField] private ActiveZone m_zoneZoomWindow;

    // house inside graphic
    [SerializeField] private Sprite m_layerKey;
    [SerializeField] private Sprite m_layerBoxOpen;
    [SerializeField] private Sprite m_layerDiaryPage;

    [SerializeField] private CompositionSequence m_animationSquirrelGetOut;
    [SerializeField] private CompositionSequence m_animationSquirrelIdle;
    [SerializeField] private CompositionSequence m_animationSpider;

    [SerializeField] private CompositionSequence m_eyeCome1;
    [SerializeField] private CompositionSequence m_eyeHide1;
    [SerializeField] private CompositionSequence m_eyeIdle1;

    [SerializeField] private ActiveZone m_zoneEyeHide1;
    [SerializeField] private ActiveZone m_zoneEyeIdle1;
    [SerializeField] private CompositionSequence m_eyeCome2;
    [SerializeField] private CompositionSequence m_eyeHide2;
    [SerializeField] private CompositionSequence m_eyeIdle2;

    [SerializeField] private ActiveZone m_zoneEyeHide2;
    [SerializeField] private ActiveZone m_zoneEyeIdle2;

    public override void Awake()
    {
        base.Awake();

        // return location
        m_returnLocationID = "109_tree";

        // back to tree link
        CreateLevelLink("portal_back", "109_tree", Cursor.Type.MoveDown);

        // zoom link
        CreateZoomLink(m_zoneZoomBed, "110_zoom_bed");

        // zoom link
        CreateZoomLink(m_zoneZoomBox, "110_zoom_box");

        // zoom link
        CreateZoomLink(m_zoneZoomPoster, "110_zoom_poster");

        // zoom link
        CreateZoomLink(m_zoneZoomWindow, "110_zoom_window");

        // The squirrel exit animation and the open box start hidden, and ValidateLayers shows them
        // from flags.
        m_animationSquirrelGetOut.StopAndHide();
        m_layerBoxOpen.Hide();
        AudioSystem.PlayInternoise("110/idle");
    }

    public override void Start()
    {
        base.Start();

        Beholder.AddBeholderEye(name, 127, m_zoneEyeHide1, m_eyeHide1, m_eyeCome1, m_zoneEyeIdle1, m_eyeIdle1);
        Beholder.AddBeholderEye(name, 128, m_zoneEyeHide2, m_eyeHide2, m_eyeCome2, m_zoneEyeIdle2, m_eyeIdle2);
        // Tells Beholder this level has 2 eyes, matching the two registrations above.
        Beholder.SetLevelBeholdersCount(name, 2);

        // The first-visit tip shows once, and the flag stops it on later Starts.
        if (!GameState.Has("110_first_time"))
        {
            GameState.Set("110_first_time", true);
            ShowTip("110_first_time");
        }

        ValidateLayers();

        // spiders
        m_animationSpider.onFinish += PlayRandomAnimation;
        PlayRandomAnimation(m_animationSpider);
    }

    /// <summary>
    /// Close-ups change GameState, so the room re-reads the flags each time one closes.
    /// </summary>
    public override void OnZoomClose(ZoomScene zoom)
    {
        base.OnZoomClose(zoom);

        ValidateLayers();
    }

    private void ValidateLayers()
    {
        // The nut flag comes from the window close-up, and the second flag makes the squirrel
        // leave only once. The first pass plays the exit with sound, hides the window zoom link
        // for 2.5 and shows a tip when done. Later passes only show the exit rewound.
        if (GameState.Has("110_squirrel_take_away_nut"))
        {
            m_animationSquirrelIdle.StopAndHide();

            if (!GameState.Has("110_squirrel_taking_away_nut"))
            {
                PlaySound("110/squirrel");
                GameState.Set("110_squirrel_taking_away_nut", true);

                m_zoneZoomWindow.Hide();
                AddTimer(2.5f, delegate(Timer t)
                    {
                        m_zoneZoomWindow.Show();
                    });

                m_animationSquirrelGetOut.ShowAndPlay();
                m_animationSquirrelGetOut.onFinish = delegate(CompositionSequence a)
                {
                    ShowTip("110_after_feed");
                };                
            }
            else
            {
                m_animationSquirrelGetOut.Show();
                m_animationSquirrelGetOut.Rewind(true);
            }
        }
        // The key and diary page sprites hide once they are taken in the window close-up, and the
        // open box shows after the crowbar has been applied.
        if (GameState.Has("110_take_key"))
        {
            m_layerKey.Hide();
        }
        if (GameState.Has("110_window_take_diary_page"))
        {
            m_layerDiaryPage.Hide();
        }
        if (GameState.Has("110_crowbar_applied"))
        {
            m_layerBoxOpen.Show();
        }
    }

    /// <summary>
    /// Randomizer.Float(10, 20) picks the delay for PlayAt. For example, 14.2 delays the next play
    /// by that amount, and onFinish then calls this again.
    /// </summary>
    private void PlayRandomAnimation(CompositionSequence seq)
    {
        seq.PlayAt(Randomizer.Float(10, 20));
    }
}
