/*
 * Runs the tree yard: tips, level links, zoom links into three close-ups, two ambient animal
 * loops, and a rocket launch driven by GameState. ValidateLayers runs from Start and after every
 * zoom closes. When 109_rocket_launched is set, it plays the rocket movie once, then swaps the
 * ladder and rocket layers for the ladder animation and opens the forward portal to
 * 110_house_inside.
 */
using UnityEngine;


public class Scene_109_tree : QuestScene
{
    [SerializeField] ActiveZone m_portalForward;
    [SerializeField] ActiveZone m_zoneZoomBicycle;
    [SerializeField] ActiveZone m_zoneZoomSandbox;
    [SerializeField] ActiveZone m_zoneZoomWheel;
    [SerializeField] ActiveZone m_zoneTipHouse;
    [SerializeField] ActiveZone m_zoneTipBench;
    [SerializeField] ActiveZone m_zoneTipFence;
    [SerializeField] Sprite m_layerRocket;
    [SerializeField] Sprite m_layerLadder;
    [SerializeField] Sprite m_layerWheel;
    [SerializeField] CompositionSequence m_animationColibriCome;
    [SerializeField] CompositionSequence m_animationColibriGetout;
    [SerializeField] CompositionSequence m_animationColibriIdle;
    [SerializeField] CompositionSequence m_animationHedgehogCome;
    [SerializeField] CompositionSequence m_animationHedgehogGetout;
    [SerializeField] CompositionSequence m_animationHedgehogIdle;
    [SerializeField] CompositionSequence m_animationLadder;
    [SerializeField] CompositionSequence m_eyeCome1, m_eyeHide1, m_eyeIdle1;
    [SerializeField] ActiveZone m_zoneEyeHide1, m_zoneEyeIdle1;
    [SerializeField] CompositionSequence m_eyeCome2, m_eyeHide2, m_eyeIdle2;
    [SerializeField] ActiveZone m_zoneEyeHide2, m_zoneEyeIdle2;


    public override void Awake()
    {
        base.Awake();

        // The return target is set only before launch; the launch sequence clears it and refreshes
        // the return button.
        if (!GameState.Has("109_rocket_launched"))
            m_returnLocationID = "105_shaft";

        ShowTipOnClick(m_zoneTipHouse, "109_house_so_high", "109_house_so_high1");
        ShowTipOnClick(m_zoneTipBench, "109_bench");
        ShowTipOnClick(m_zoneTipFence, "109_fence");

        CreateLevelLink("portal_back", "105_shaft", Cursor.Type.MoveDown);
        CreateLevelLink(m_portalForward, "110_house_inside", Cursor.Type.MoveUp);
        CreateZoomLink(m_zoneZoomBicycle, "109_zoom_bicycle");
        CreateZoomLink(m_zoneZoomSandbox, "109_zoom_sandbox");
        CreateZoomLink(m_zoneZoomWheel, "109_zoom_wheel");

        m_portalForward.Hide();
        m_animationColibriCome.StopAndHide();
        m_animationColibriGetout.StopAndHide();
        m_animationColibriIdle.StopAndHide();
        m_animationHedgehogCome.StopAndHide();
        m_animationHedgehogGetout.StopAndHide();
        m_animationHedgehogIdle.StopAndHide();
        m_animationLadder.StopAndHide();

        AudioSystem.PlayInternoise("109/idle");
    }


    public override void Start()
    {
        base.Start();
        
        Beholder.AddBeholderEye(name, 124, m_zoneEyeHide1, m_eyeHide1, m_eyeCome1, m_zoneEyeIdle1, m_eyeIdle1);
        Beholder.AddBeholderEye(name, 125, m_zoneEyeHide2, m_eyeHide2, m_eyeCome2, m_zoneEyeIdle2, m_eyeIdle2);
        Beholder.SetLevelBeholdersCount(name, 3);

        ValidateLayers();

        PlayRandomAnimation(m_animationColibriCome, m_animationColibriIdle, m_animationColibriGetout);
        PlayRandomAnimation(m_animationHedgehogCome, m_animationHedgehogIdle, m_animationHedgehogGetout);
    }


    public override void OnZoomClose(ZoomScene zoom)
    {
        base.OnZoomClose(zoom);
        ValidateLayers();
    }


    void ValidateLayers()
    {
        if (GameState.Has("109_rocket_launched"))
        {
            m_zoneTipHouse.Hide();

            // 109_rocket_launching is the one-shot guard. It is set before the movie so later
            // ValidateLayers calls take the else branch, which shows the post-launch scene without
            // replaying it.
            if (!GameState.Has("109_rocket_launching"))
            {
                GameState.Set("109_rocket_launching", true);
                ZoomOut(0.3f);
                // The fade layer is made fully opaque before the movie starts and faded out in
                // onFinish, when the ladder and portal are swapped in.
                m_movieFade.Show();
                m_movieFade.opacity = 1f;
                PlaySound("109/rocket_fly", false);

                PlayMovie("109_rocket", 6.33f).onFinish = () =>
                {
                    StopSound("109/rocket_fly");
                    m_movieFade.FadeOutAndHide();
                    m_layerLadder.Hide();
                    m_layerRocket.Hide();
                    m_animationLadder.ShowAndPlay();
                    m_portalForward.Show();
                };

                // The return target is cleared and the panel refreshed right after the movie
                // starts, not when it finishes.
                m_returnLocationID = string.Empty;
                IngamePanel.instance.ShowReturnButtonIfNeeded(this);
            }
            else
            {
                m_layerLadder.Hide();
                m_layerRocket.Hide();
                m_animationLadder.ShowAndPlay();
                m_portalForward.Show();
            }
        }

        if (GameState.Has("109_knife_applied"))
            m_layerWheel.Hide();
    }


    /// <summary>
    /// Endless loop for one animal: it comes in, idles for animIdle.duration times
    /// Randomizer.Int(1, 3), gets out, waits Randomizer.Int(7, 15), then calls itself. For example,
    /// an idle of 2 with a multiplier of 2 stays 4 before leaving. Each pass assigns onFinish with
    /// =, replacing the previous handler, so repeats don't stack callbacks. The two loops started
    /// in Start run independently.
    /// </summary>
    void PlayRandomAnimation(CompositionSequence animCome, CompositionSequence animIdle, CompositionSequence animGetout)
    {
        animCome.ShowAndPlay();

        animCome.onFinish = (a) =>
        {
            // The come animation is hidden before the idle one is shown, so only one state of the
            // animal is visible.
            animCome.Hide();
            animIdle.ShowAndPlay();

            AddTimer(animIdle.duration * Randomizer.Int(1, 3), (t) =>
            {
                animIdle.StopAndHide();
                animGetout.ShowAndPlay();

                animGetout.onFinish = (b) =>
                {
                    animGetout.Hide();

                    AddTimer(Randomizer.Int(7, 15), (tt) =>
                    {
                        PlayRandomAnimation(animCome, animIdle, animGetout);
                    });
                };
            });
        };
    }
}
