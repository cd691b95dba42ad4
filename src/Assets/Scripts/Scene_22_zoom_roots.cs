/*
 * Runs a close-up in three steps: applying termites removes the roots, the sleeping Benny is
 * collected, and applying the cork yields a bottle item. Beholder eye number 53 is also registered
 * here. Each task callback either restores the finished layout when task.complete is set, or plays
 * the step now and writes GameState. The zoom closes itself only when both the bottle and the eye
 * are done. Two handlers cover either order: the cork callback checks the eye flag, and the eye
 * click checks the bottle flag.
 */
using UnityEngine;

public class Scene_22_zoom_roots : ZoomScene
{
    // @ Zones

    [SerializeField] private ActiveZone m_zoneApplyTermites     ;
    [SerializeField] private ActiveZone m_zoneTakeSleepingBenny;
    [SerializeField] private ActiveZone m_zoneApplyCork         ;

    // @ Layers

    [SerializeField] private Sprite m_layerRoots             ;
    [SerializeField] private Sprite m_layerBenny             ;
    [SerializeField] private Sprite m_layerBottle            ;
    [SerializeField] private Sprite m_layerBottleWithoutCork ;

    // @ Effects

    [SerializeField] private CompositionSequence m_animationApplyTermites;
    [SerializeField] private CompositionSequence m_animationBenny        ;

    // @ Beholder

    [SerializeField] private ActiveZone m_zoneEyeWormHide;
    [SerializeField] private ActiveZone m_zoneEyeWormIdle;

    [SerializeField] private CompositionSequence m_eyeWormHide;
    [SerializeField] private CompositionSequence m_eyeWormCome;
    [SerializeField] private CompositionSequence m_eyeWormIdle;

    //==================================================================================================================

    public override void Awake()
    {
        base.Awake();

        ShowTipOnClick(m_zoneApplyTermites, "22_roots_1", 
                                            "22_roots_2", 
                                            "22_roots_3");

        ShowTipOnClick(m_zoneApplyCork, "22_no_cork_1",
                                        "22_no_cork_2");

        m_zoneTakeSleepingBenny.Hide();
        m_zoneApplyCork        .Hide();

        m_animationApplyTermites.StopAndHide();

        m_layerBenny             .Hide();
        m_layerBottle            .Hide();
    }

    //==================================================================================================================

    public override void Start()
    {
        base.Start();

        // @ Beholder

        int eyeNum = 53;

        // eyeNum also builds the "find_beholder_" key checked in the cork callback, so both places
        // read the same number.
        Beholder.AddBeholderEye(name, eyeNum, m_zoneEyeWormHide, m_eyeWormHide, m_eyeWormCome, m_zoneEyeWormIdle, m_eyeWormIdle);

        // A click on the idle eye closes the zoom after 1.5 s only if the bottle is already taken.
        // Otherwise the cork callback closes it later, once the eye flag exists.
        m_zoneEyeWormIdle.onMouseClick += a => 
        {  
            if (GameState.Has("22_bottle_taked"))
            {
                DisableAt(1.5f);
            }
        };

        // This looping sound keeps playing until the Benny callback stops it.
        PlaySound("22/roots_benny", true);

        AddApplyToolTask("23_termites", m_zoneApplyTermites, task => 
        {
            m_zoneApplyTermites.Hide();
            m_layerRoots       .Hide();

            // With task.complete set, the Benny zone is shown immediately. The live path makes it
            // clickable only from the termite animation's onFinish.
            if (task.complete)
            {
                m_zoneTakeSleepingBenny.Show();
            }
            else
            {
                GameState.Set("22_take_off_roots", true);

                PlaySound("22/apply_termites");
                m_animationApplyTermites.ShowAndPlay();

                m_animationApplyTermites.onFinish = a => 
                {
                    m_animationApplyTermites.Hide();
                    m_zoneTakeSleepingBenny .Show();
                };
            }
                
        }, false);

        // This callback runs in both cases: it opens the cork zone and ends the Benny animation
        // and its looping sound. The Benny sprite is shown only when the take happens now.
        AddFindToolTask("22_sleeping_benny", m_layerBenny.gameObject, m_zoneTakeSleepingBenny, task => 
        {
            m_zoneApplyCork        .Show();
            m_animationBenny       .StopAndHide();

            StopSound("22/roots_benny");

            if (!task.complete)
            {
                m_layerBenny.Show();
            }
        });

        AddApplyToolTask("22_cork", m_zoneApplyCork, task => 
        {
            m_zoneApplyCork            .Hide();
            m_layerBottleWithoutCork   .Hide();

            // The bottle flag, sound and "22_bottle" tool come only from this branch. When
            // task.complete is set, the bottle layer stays hidden as Awake left it.
            if (!task.complete)
            {
                GameState.Set("22_bottle_taked", true);

                PlaySound("22/close_glass_bottle");
                m_layerBottle.Show();

                // The bottle stays on screen for 1 s before it flies to the panel. The tool is
                // added and the inventory reloaded when the flight completes.
                AddTimer(1f, t =>
                {
                    ToolFoundScreen.FlyToPanel(m_layerBottle, a => 
                    {
                        Tools.Add("22_bottle");

                        InventoryPanel.Reload(true);
                    });
                });

                // If the eye was found first, this is the point that closes the zoom, after 2 s.
                if (GameState.Has("find_beholder_" + eyeNum))
                {
                    DisableAt(2f);
                }
            }
                
        }, false);
    }
}
