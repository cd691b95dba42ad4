/*
 * Drives the living-tree location: links to the forest, a mini-game and three zooms, an
 * owl-and-slingshot step that yields a feather, and three beholder eyes. Most of the layout is not
 * task-driven. ValidateLayers reads GameState flags, several of them set by the zooms (such as
 * "23_hollow_done" and "23_take_living_flower"), and shows or hides sprites, zones and effects to
 * match. It runs once in Start and again each time a zoom closes. The hollow opens only after the
 * slingshot step, and the first time the hollow flag is seen a one-off flowers movie plays before
 * the living-flower zoom is exposed.
 */
using UnityEngine;

/// <summary>
/// Carries an index set in the inspector. Scene_23_zoom_hollow reads it with GetComponent from a
/// clicked termite zone to pick the matching entries of its arrays, so the value must stay within 0
/// to 3.
/// </summary>
public class IndexedZone : MonoBehaviourEx
{
    // @ Values

    [SerializeField] private int m_index;

    //==================================================================================================================

    public int Index
    {
        get
        {
            return m_index;
        }
    }

}

public class Scene_23_living_tree : QuestScene
{
    // @ Zones

    [SerializeField] private ActiveZone m_zone_zoom_stump   ;
    [SerializeField] private ActiveZone m_zoneZoomHollow    ;
    [SerializeField] private ActiveZone m_zoneZoomLivingFlower;
    [SerializeField] private ActiveZone m_zoneZoomMushroom  ;
    [SerializeField] private ActiveZone m_zoneApplySlingshot;
    [SerializeField] private ActiveZone m_zoneTakeFeather   ;

    //@ Effects

    [SerializeField] private CompositionElement  m_animationSpores        ;
    [SerializeField] private CompositionSequence m_animationGlows         ;
    [SerializeField] private CompositionSequence m_animationGlowsInWeb    ;
    [SerializeField] private CompositionSequence m_animationLivingFlower  ;
    [SerializeField] private CompositionSequence m_animationSpider        ;
    [SerializeField] private CompositionSequence m_animationOwl           ;

    // @ Layers

    [SerializeField] private Sprite m_layerClownPart       ;
    [SerializeField] private Sprite m_layerBottle          ;
    [SerializeField] private Sprite m_layerBottleCork      ;
    [SerializeField] private Sprite m_layerFlowers         ;
    [SerializeField] private Sprite m_layerSleepingBenny   ;
    [SerializeField] private Sprite m_layerWeb             ;
    [SerializeField] private Sprite m_layerFeather         ;
    [SerializeField] private Sprite m_layerSpreader        ;
    [SerializeField] private Sprite m_layerCracks          ;


    // @ Beholder

    [SerializeField] private ActiveZone m_zoneEyeWormHide;
    [SerializeField] private ActiveZone m_zoneEyeWormIdle;

    [SerializeField] private CompositionSequence m_eyeWormCome;
    [SerializeField] private CompositionSequence m_eyeWormHide;
    [SerializeField] private CompositionSequence m_eyeWormIdle;

    [SerializeField] private ActiveZone m_zoneEyeWormHide2;
    [SerializeField] private ActiveZone m_zoneEyeWormIdle2;

    [SerializeField] private CompositionSequence m_eyeWormHide2;
    [SerializeField] private CompositionSequence m_eyeWormCome2;
    [SerializeField] private CompositionSequence m_eyeWormIdle2;

    [SerializeField] private ActiveZone m_zoneEyeWormHide3;
    [SerializeField] private ActiveZone m_zoneEyeWormIdle3;

    [SerializeField] private CompositionSequence m_eyeWormCome3;
    [SerializeField] private CompositionSequence m_eyeWormHide3;
    [SerializeField] private CompositionSequence m_eyeWormIdle3;

    //==================================================================================================================

    public override void Awake()
    {
        base.Awake();

        #region Глобальная подсказка для запуска МГ, если нет инструмента

        m_returnLocationID = "22_magic_forest";

        // Ties the hollow zoom to the global hint under "23_if_no_termites_tool". The slingshot
        // callback sets that flag, and the hollow zoom clears it once every termite piece is
        // found.
        GlobalHint.RegisterMiniQuestInfo(name, m_zoneZoomHollow.name, "23_if_no_termites_tool", true);

        #endregion

        AudioSystem.PlayInternoise("23/23_idle");

        CreateLevelLink("portal_back", "22_magic_forest", Cursor.Type.MoveDown);

        CreateMGLink(m_zone_zoom_stump   , "23_mg_bottle_glows", Cursor.Type.Zoom);
        CreateZoomLink(m_zoneZoomHollow  , "23_zoom_hollow");
        CreateZoomLink(m_zoneZoomLivingFlower  , "23_zoom_living_flower");
        CreateZoomLink(m_zoneZoomMushroom, "23_zoom_mushroom");

        ShowTipOnClick(m_zoneApplySlingshot, "23_no_slingshot_1", "23_no_slingshot_2");

        // The living-flower zoom, the feather and the hollow start hidden. The slingshot callback
        // and ValidateLayers reveal them.
        m_zoneZoomLivingFlower.Hide();
        m_zoneTakeFeather     .Hide();
        m_zoneZoomHollow      .Hide();

        m_zoneApplySlingshot.onMouseClick += OnZoneSlingshotClick;

        m_animationSpores      .Hide();

        m_animationGlows       .StopAndHide();
        m_animationLivingFlower.StopAndHide();
        // The owl is stopped but left visible; the slingshot callback hides it.
        m_animationOwl         .Stop();

        m_layerBottle      .Hide();
        m_layerBottleCork  .Hide();
        m_layerFlowers     .Hide();
        m_layerSleepingBenny.Hide();
        m_layerFeather     .Hide();
    }

    //==================================================================================================================

    public override void Start()
    {
        base.Start();

        // @ Beholder

        Beholder.AddBeholderEye(name, 56, m_zoneEyeWormHide, m_eyeWormHide, m_eyeWormCome, m_zoneEyeWormIdle, m_eyeWormIdle);
        Beholder.AddBeholderEye(name, 57, m_zoneEyeWormHide2, m_eyeWormHide2, m_eyeWormCome2, m_zoneEyeWormIdle2, m_eyeWormIdle2);
        Beholder.AddBeholderEye(name, 58, m_zoneEyeWormHide3, m_eyeWormHide3, m_eyeWormCome3, m_zoneEyeWormIdle3, m_eyeWormIdle3);
        
        // Matches the three eyes registered above.
        Beholder.SetLevelBeholdersCount(name, 3);

        // @ Zones
        
        AddApplyToolTask("22_slingshot", m_zoneApplySlingshot, task => 
        {
            m_zoneApplySlingshot.Hide();

            // When the apply happens now, the camera zooms out and fades over 0.3 s, then the 6 s
            // movie plays with the bird sound. The feather and hollow appear only in the movie's
            // onFinish. With task.complete set, the same end state is applied at once.
            if (!task.complete)
            {
                GameState.SetIfNot("23_if_no_termites_tool", true);

                ZoomOut(0.3f);

                m_movieFade.ShowAndFadeIn();

                AddTimer(0.3f, t => 
                { 
                    PlaySound("23/living_tree_bird");

                    PlayMovie("23_slingshot", 6f).onFinish = () => 
                    {
                        StopSound("23/living_tree_bird");
                        m_movieFade.FadeOutAndHide();

                        m_animationOwl.StopAndHide();

                        m_layerFeather.Show();

                        m_zoneZoomHollow.Show();
                        m_zoneTakeFeather.Show();
                    };
                });
            }
            else
            {
                m_animationOwl.StopAndHide();

                m_zoneZoomHollow.Show();
                m_zoneTakeFeather.Show();

                m_layerFeather.Show();
            }

        }, false);

        AddFindToolTask("23_feather", m_layerFeather.gameObject, m_zoneTakeFeather, task => 
        {
        });

        // Runs before the spore loop so the scene opens already matching the stored flags.
        ValidateLayers();

        PlayRandomAnimationWithSpores();
    }

    //==================================================================================================================

    public override void OnZoomClose(ZoomScene zoom)
    {
        // Zooms write flags while open, so the layout is worked out again whenever one closes. For
        // example, closing the hollow after "23_hollow_done" is set triggers the flowers movie.
        base.OnZoomClose(zoom);
        ValidateLayers();
    }

    //==================================================================================================================

    private void ValidateLayers()
    {
        // Each check only pushes its objects one way, so order settles conflicts and a later check
        // wins over an earlier one on the same object. With both "23_take_off_web" and
        // "23_mg_done" set, the glows are shown and then hidden, and the cork is shown.
        if (GameState.Has("23_take_spreader"))
        {
            m_layerSpreader.Hide();
        }

        if (GameState.Has("23_mg_bottle_glows_complete"))
        { 
            m_zone_zoom_stump.Hide();

            // Runs on every pass that sees the mini-game flag, both in Start and on each zoom
            // close.
            PublisherLib.instance.ActivateRating(name);
        }

        if (GameState.Has("23_take_clown_part"))
        {
            m_layerClownPart.Hide();
        }

        if (GameState.Has("23_show_sleeping_benny"))
        {
            m_layerSleepingBenny.Show();
        }

        // Comes after the show check, so Benny stays hidden when both flags exist.
        if (GameState.Has("23_hide_benny_and_spider"))
        {
            m_layerSleepingBenny.Hide();
            m_animationSpider.StopAndHide();
        }

        if (GameState.Has("23_take_off_web"))
        {
            m_layerWeb.Hide();
            m_animationGlowsInWeb.StopAndHide();

            m_animationGlows.ShowAndPlay();
        }

        if (GameState.Has("23_show_bottle"))
        {
            m_layerBottle.Show();
        }

        if (GameState.Has("23_mg_done"))
        {
            m_animationGlows.StopAndHide();
            m_layerBottleCork.Show();
        }

        // Placed after the bottle and cork checks, so taking the new bottle overrides
        // "23_show_bottle" and "23_mg_done".
        if (GameState.Has("23_take_new_bottle"))
        {
            m_layerBottle.Hide();
            m_layerBottleCork.Hide();
        }

        if (GameState.Has("23_get_termites_tool"))
        {
            m_layerCracks.Hide();
        }

        if (GameState.Has("23_hollow_done"))
        {
            m_zoneZoomHollow.Hide();
            
            m_layerFlowers.Show();

            // The "23_flowers" flag is written before the movie starts, so any later pass skips
            // the movie and goes to the branch below.
            if (!GameState.Has("23_flowers"))
            {
                GameState.Set("23_flowers", true);

                m_movieFade.ShowAndFadeIn();

                AddTimer(0.3f, tt => 
                { 
                    PlaySound("23/living_tree_green");

                    PlayMovie("23_flowers", 6f).onFinish = () => 
                    {
                        StopSound("23/living_tree_green");
                        m_movieFade.FadeOutAndHide();

                        m_zoneZoomLivingFlower.Show();
                        m_animationLivingFlower.ShowAndPlay();

                        AddTimer(1f, t => 
                        {
                            ShowTip("23_green");
                        });
                    };
                });
            }
            else if(!GameState.Has("23_take_living_flower"))
            {
                // On later passes the living-flower zoom and its animation come back directly,
                // until the flower is taken.
                m_zoneZoomLivingFlower.Show();
                m_animationLivingFlower.ShowAndPlay();
            }
        }


        // Kept outside the hollow block so the flower animation is stopped on every pass once the
        // flower is taken.
        if (GameState.Has("23_take_living_flower"))
        {
            m_animationLivingFlower.StopAndHide();
        }

    }

    private void OnZoneSlingshotClick(MouseResponder m)
    {
        // With no active tool, the zone is hidden and the camera zooms out for the owl's full
        // duration. The owl is rewound so it plays from the start, and the zone returns when it
        // finishes.
        if (GenericPanel<InventoryPanel>.instance.activeTool == null)
        {
            m_zoneApplySlingshot.Hide();

            ZoomOut(m_animationOwl.duration);

            PlaySound("23/owl");

            m_animationOwl.Rewind();
            m_animationOwl.Play();

            m_animationOwl.onFinish = a => 
            {
                m_zoneApplySlingshot.Show();
            };
        }
    }

    //==================================================================================================================

    private void PlayRandomAnimationWithSpores()
    {
        // Waits a random 4 to 8 s, shows the spores, plays them start to end once, hides them and
        // reschedules. The loop lasts while the scene runs.
        AddTimer((float)Randomizer.Int(4, 8), t => 
        {
            m_animationSpores.Show();
            m_animationSpores.PlayAnimation(ChangeType.StartToEnd).onFinish = () => 
            {
                m_animationSpores.Hide();
                PlayRandomAnimationWithSpores(); 
            };
        });
    }

}
