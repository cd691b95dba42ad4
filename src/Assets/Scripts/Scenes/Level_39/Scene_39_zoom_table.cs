/*
 * Runs a potion-mixing puzzle on a table close-up. The player places a flask, a funnel and water,
 * grinds beetle, seeds and egg shell in mortars, adds a pulverizer, and takes the finished potion,
 * which loads the house level. Each step is a task whose callback reveals the next ActiveZone, so
 * the order comes from which zones are visible. GameState flags link the steps. The blue pencil
 * and water flags together gate the seeds zone. '39_show_pulverizer' records a pulverizer placed
 * early, and it decides whether the last step is a push or a tool application. A float counter in
 * GameState tracks which powder stage is shown.
 */
using UnityEngine;

public class Scene_39_zoom_table : QuestScene
{
    [SerializeField]
    private ActiveZone m_zoneApplyBeetles;

    [SerializeField]
    private ActiveZone m_zoneApplyEggShell;

    [SerializeField]
    private ActiveZone m_zoneApplyFlask;

    [SerializeField]
    private ActiveZone m_zoneApplyFunnel;

    [SerializeField]
    private ActiveZone m_zoneApplySeeds;

    [SerializeField]
    private ActiveZone m_zoneApplyWater;

    [SerializeField]
    private ActiveZone m_zoneApplyPulverizer;

    [SerializeField]
    private ActiveZone m_zoneTipNotFullBottle;

    [SerializeField]
    private ActiveZone m_zoneTakeAntiSnakePotion;

    [SerializeField]
    private ActiveZone m_zoneTipPulverizer;

    [SerializeField]
    private ActiveZone m_zonePushPulverizer;

    [SerializeField]
    private ActiveZone m_zoneTipMortars;

    [SerializeField]
    private ActiveZone m_zoneTakeBluePencil;

    [SerializeField]
    private Sprite m_layerBluePencil;

    [SerializeField]
    private CompositionSequence m_animationAntiSnakePotion;

    [SerializeField]
    private CompositionSequence m_animationMortarBeetle;

    [SerializeField]
    private CompositionSequence m_animationMortarEggShell;

    [SerializeField]
    private CompositionSequence m_animationMortarSeeds;

    [SerializeField]
    private CompositionSequence m_animationPutPulverizer;

    [SerializeField]
    private CompositionSequence m_animationWater;

    [SerializeField]
    private CompositionSequence m_animationFunnelIn;

    [SerializeField]
    private CompositionSequence m_animationFunnelOut;

    [SerializeField]
    private CompositionSequence[] m_animationPowder;

    public override void Awake()
    {
        base.Awake();

        // This is also the level loaded after the potion is taken.
        m_returnLocationID = "39_tuareg_house_inside";

        CreateLevelLink("portal_back", "39_tuareg_house_inside", Cursor.Type.MoveDown);

        ShowTipOnClick(m_zoneApplyFlask, new []{"39_no_flask"});
        ShowTipOnClick(m_zoneApplyWater, new []{"39_no_water"});
        ShowTipOnClick(m_zoneApplyBeetles, new []{"39_mortar_beetles"});
        ShowTipOnClick(m_zoneApplyEggShell, new []{"39_mortar_eggs"});
        ShowTipOnClick(m_zoneApplySeeds, new []{"39_mortar_seeds"}); 
        ShowTipOnClick(m_zoneTipNotFullBottle, new []{"39_not_full"});
        ShowTipOnClick(m_zoneApplyPulverizer, new []{"39_no_pulvelizer"});
        ShowTipOnClick(m_zoneApplyFunnel, new []{"39_no_funnel"});
        ShowTipOnClick(m_zoneTipPulverizer, new []{"39_not_pulverizer"});

        // Among the zone fields, only the flask zone, the mortar tip zone and the blue pencil zone
        // are left visible at start.
        m_zoneApplyBeetles.Hide();
        m_zoneApplyEggShell.Hide();
        m_zoneApplyFunnel.Hide();
        m_zoneApplySeeds.Hide();
        m_zoneApplyWater.Hide();
        m_zoneTipNotFullBottle.Hide();
        m_zoneApplyPulverizer.Hide();
        m_zoneTipPulverizer.Hide();
        m_zonePushPulverizer.Hide();
        m_zoneTakeAntiSnakePotion.Hide();

        m_zoneTipMortars.cursor = Cursor.Type.Zoom;
        // Assigning with = replaces any earlier click handler. The not-full zone uses += and later
        // -=, so its handler sits beside any existing one and can be removed on its own.
        m_zoneTipMortars.onMouseClick = OnZoneMortarsClick;
        m_zoneTipNotFullBottle.onMouseClick += OnNotFullZoneClick;

        m_animationAntiSnakePotion.StopAndHide();
        // The mortar animations are stopped but left visible. The other sequences are also hidden.
        m_animationMortarBeetle.Stop();
        m_animationMortarEggShell.Stop();
        m_animationMortarSeeds.Stop();
        m_animationPutPulverizer.StopAndHide();
        m_animationWater.StopAndHide();
        m_animationFunnelIn.StopAndHide();
        m_animationFunnelOut.StopAndHide();

        // Every powder stage starts hidden. PlayAnimationPowder and ShowAnimationPowder bring them
        // in one at a time.
        foreach (var animation in m_animationPowder)
            animation.StopAndHide();
    }

    public override void Start()
    {
        base.Start();

        // The seeds zone needs both the pencil and the water. This handles taking the pencil after
        // the water; the water callback handles the other order.
        AddFindToolTask("39_blue_pencil", m_layerBluePencil.gameObject, m_zoneTakeBluePencil, task =>
        {
            if (GameState.Has("39_water_applied"))
                m_zoneApplySeeds.Show();

            if (!task.complete)
               GameState.Set("39_take_blue_pencil", true); 
        });

        // Placing the flask makes the water animation visible without playing it, so it is already
        // in place when water is poured.
        AddApplyToolTask("38_flask", m_zoneApplyFlask, task =>
        {
            m_zoneApplyFlask.Hide();
            m_zoneApplyFunnel.Show();
            m_animationWater.Show();

            if (!task.complete)
            {
                GameState.Set("39_flask_applied", true);
                PlaySound("39/place_bottle");
            }
        });

        // On a fresh placement, the water zone opens only when the funnel animation finishes, so
        // water cannot be poured mid-animation. When restoring, it opens at once.
        AddApplyToolTask("38_funnel", m_zoneApplyFunnel, task =>
        {
            m_zoneApplyFunnel.Hide();
            m_animationFunnelIn.Show();

            if (!task.complete)
            {
                PlaySound("39/load_funel");
                m_animationFunnelIn.Play();
                m_animationFunnelIn.onFinish = a =>
                {
                    m_zoneApplyWater.Show();
                };
            }
            else
            {
                m_animationFunnelIn.Rewind(true);
                m_zoneApplyWater.Show();
            }
        });

        // Pouring water also hides the mortar tip zone. Once the pour animation ends, the
        // ingredient zones open, and the seeds zone additionally needs the blue pencil.
        AddApplyToolTask("36_water", m_zoneApplyWater, task =>
        {
            m_zoneApplyWater.Hide();
            m_zoneTipMortars.Hide();

            if (!task.complete)
            {
                GameState.Set("39_water_applied", true);
                GenericPanel<InventoryPanel>.instance.DropActiveTool(true, true);
                PlaySound("39/load_water");
                m_animationWater.Play();
                m_animationWater.onFinish = a =>
                {
                    m_zoneTipNotFullBottle.Show();
                    m_zoneApplyBeetles.Show();
                    m_zoneApplyEggShell.Show();

                    if (GameState.Has("39_take_blue_pencil"))
                        m_zoneApplySeeds.Show();
                };
            }
            else
            {
                m_animationWater.Rewind(true);
                m_zoneTipNotFullBottle.Show();
                m_zoneApplyBeetles.Show();
                m_zoneApplyEggShell.Show();

                if (GameState.Has("39_take_blue_pencil"))
                    m_zoneApplySeeds.Show();
            }
        }, true);

        // If a pulverizer was placed early on an earlier visit, it is shown again. Its tool state
        // is set to 0 before the inventory reloads.
        if (GameState.Has("39_show_pulverizer"))
        {
            m_animationPutPulverizer.Show();
            m_zoneTipPulverizer.Show();

            Tools.Get("35_pulverizer").state = 0;
            InventoryPanel.Reload();
        }

        // The three ingredient tasks are grouped into one composite task. Its onComplete starts
        // the funnel removal, and the ingredients can go in any order.
        var comositTask = MakeCompositeTask("39_mortals_done",
            AddApplyToolTask("35_beetle", m_zoneApplyBeetles, task =>
        {
            m_zoneApplyBeetles.Hide();

            // While one grinding animation runs, the other ingredient zones are hidden so a second
            // ingredient can't start mid-animation. The onFinish reopens only the ingredients not
            // yet applied.
            if (!task.complete)
            {
                GameState.Set("39_beetle_applied", true);
                m_zoneApplyEggShell.Hide();
                m_zoneApplySeeds.Hide();

                // The value passed here is the delay before the next powder stage appears.
                PlayAnimationPowder(3.7f);

                m_animationMortarBeetle.Play();
                m_animationMortarBeetle.onFinish = animation =>
                {
                    if (!GameState.Has("39_egg_shell_applied"))
                        m_zoneApplyEggShell.Show();

                    if (!GameState.Has("39_seeds_applied") && GameState.Has("39_take_blue_pencil"))
                        m_zoneApplySeeds.Show();
                };
            }
            else
            {
                // When restoring, the grinding animation is hidden and the latest powder stage is
                // shown instead. Each restore branch reads the same counter, so repeated calls
                // show the same stage.
                ShowAnimationPowder();
                m_animationMortarBeetle.StopAndHide();
            }
        }),

        AddApplyToolTask("36_seeds", m_zoneApplySeeds, task =>
        {
            m_zoneApplySeeds.Hide();

            // This is the same pattern as the beetle step, with its own powder delay.
            if (!task.complete)
            {
                GameState.Set("39_seeds_applied", true);
                m_zoneApplyBeetles.Hide();
                m_zoneApplyEggShell.Hide();

                PlayAnimationPowder(2.367f);

                m_animationMortarSeeds.Play();
                m_animationMortarSeeds.onFinish = animation =>
                {
                    if (!GameState.Has("39_beetle_applied"))
                        m_zoneApplyBeetles.Show();

                    if (!GameState.Has("39_egg_shell_applied"))
                        m_zoneApplyEggShell.Show();
                };
            }
            else
            {
                ShowAnimationPowder();
                m_animationMortarSeeds.StopAndHide();
            }
        }),

        AddApplyToolTask("37_egg_shell", m_zoneApplyEggShell, task =>
        {
            m_zoneApplyEggShell.Hide();

            // This is the same pattern as the beetle step, with its own powder delay.
            if (!task.complete)
            {
                GameState.Set("39_egg_shell_applied", true);
                m_zoneApplyBeetles.Hide();
                m_zoneApplySeeds.Hide();

                PlayAnimationPowder(3.3f);

                m_animationMortarEggShell.Play();
                m_animationMortarEggShell.onFinish = animation =>
                {
                    if (!GameState.Has("39_beetle_applied"))
                        m_zoneApplyBeetles.Show();

                    if (!GameState.Has("39_seeds_applied") && GameState.Has("39_take_blue_pencil"))
                        m_zoneApplySeeds.Show();
                };
            }
            else
            {
                ShowAnimationPowder();
                m_animationMortarEggShell.StopAndHide();
            }
        }));

        comositTask.onComplete += a =>
        {
            m_zoneTipNotFullBottle.Hide();

            // The first completion sets the flag and waits 5 seconds before swapping the funnel-in
            // animation for funnel-out. When the flag is already set, the swap happens with no
            // animation.
            if (!GameState.Has("39_take_off_funnel"))
            {
                GameState.Set("39_take_off_funnel", true);
                AddTimer(5f, t =>
                {
                    m_animationFunnelIn.StopAndHide();
                    m_animationFunnelOut.ShowAndPlay();
                    m_animationFunnelOut.onFinish = b =>
                    {
                        m_animationFunnelOut.Hide();

                        // A pulverizer already on the table gets a push zone. Otherwise the
                        // pulverizer must be applied from the inventory.
                        if (!GameState.Has("39_show_pulverizer"))
                        {
                            m_zoneApplyPulverizer.Show();
                        }
                        else
                        {
                            m_zoneTipPulverizer.Hide();
                            m_zonePushPulverizer.Show();
                        }
                    };
                });
            }
            else
            {
                m_animationFunnelIn.StopAndHide();

                if (!GameState.Has("39_show_pulverizer"))
                {
                    m_zoneApplyPulverizer.Show();
                }
                else
                {
                    m_zoneTipPulverizer.Hide();
                    m_zonePushPulverizer.Show();
                }
            }
        };

        // This is the last step when the pulverizer was placed early. Pushing it plays the placing
        // animation, then swaps the water animation for the potion and opens the potion's take
        // zone.
        AddTriggerTask(m_zonePushPulverizer, task =>
        {
            m_zonePushPulverizer.Hide();

            if (!task.complete)
            {
                GameState.Set("39_pulverizer_applied", true);
                PlaySound("39/load_spray");

                m_animationPutPulverizer.Play();
                m_animationPutPulverizer.onFinish = a =>
                {
                    m_animationPutPulverizer.Hide();
                    m_animationWater.StopAndHide();
                    m_animationAntiSnakePotion.ShowAndPlay();
                    m_zoneTakeAntiSnakePotion.Show();
                };
            }
            else
            {
                m_animationPutPulverizer.Hide();
                m_animationWater.StopAndHide();
                m_animationAntiSnakePotion.ShowAndPlay();
                m_zoneTakeAntiSnakePotion.Show();
            }
        
        }, Cursor.Type.HandAnimated);

        // This is the last step when the pulverizer is still in the inventory. It ends in the same
        // layout as the push zone.
        AddApplyToolTask("35_pulverizer", m_zoneApplyPulverizer, task =>
        {
            m_zoneApplyPulverizer.Hide();
            
            if (!task.complete)
            {
                GameState.Set("39_pulverizer_applied", true);
                PlaySound("39/load_spray");
                PlaySound("39/placed_spray");

                m_animationPutPulverizer.ShowAndPlay();
                m_animationPutPulverizer.onFinish = a =>
                {
                    m_animationPutPulverizer.Hide();
                    m_animationWater.StopAndHide();
                    m_animationAntiSnakePotion.ShowAndPlay();
                    m_zoneTakeAntiSnakePotion.Show();
                };
            }
            else
            {
                m_animationPutPulverizer.Hide();
                m_animationWater.StopAndHide();
                m_animationAntiSnakePotion.ShowAndPlay();
                m_zoneTakeAntiSnakePotion.Show();
            }
        });

        AddFindToolTask("39_anti_snake_potion", m_animationAntiSnakePotion.gameObject,
            m_zoneTakeAntiSnakePotion, task =>
        {
            // The counter is the last shown stage index plus one, so this hides the stage still
            // visible. For example, counter 3 hides stage 2.
            var n = (float)GameState.Get("39_powder_number", 0f);

            if (n > 0f)
                m_animationPowder[(int)(n - 1f)].StopAndHide();

            // A fresh pick-up waits 1.5 seconds before loading the house level. Restoring loads it
            // at once.
            if (!task.complete)
            {
                GameState.Set("39_zoom_table_unused", true);
                AddTimer(1.5f, t =>
                {
                    App.LoadLevel("39_tuareg_house_inside");
                });
            }
            else
            {
                App.LoadLevel("39_tuareg_house_inside");
            }
        });
    }

    /// <summary>
    /// Increments the powder counter at once. After the given delay, it shows the stage whose index
    /// is the counter's old value, and when that stage finishes it hides the previous one. With one
    /// call per ingredient the counter goes 0, 1, 2, 3: the first call shows stage 0 and hides
    /// nothing, and the second shows stage 1 and hides stage 0 on finish. The closure captures the
    /// old value, so later increments don't change which stage this timer shows. m_animationPowder
    /// needs more entries than the counter reaches.
    /// </summary>
    private void PlayAnimationPowder(float time)
    {
        var powderNumber = (float)GameState.Get("39_powder_number", 0f);
        // The counter is stored before the timer starts, so any call made during the delay reads
        // the next value and gets the next stage.
        GameState.Set("39_powder_number", powderNumber + 1f);

        PlaySound("39/powder");

        AddTimer(time, t =>
        {
            PlaySound("39/powder_in_botlte");
            m_animationPowder[(int)powderNumber].ShowAndPlay();
            m_animationPowder[(int)powderNumber].onFinish = a =>
            {
                if (powderNumber > 0f)
                    m_animationPowder[(int)powderNumber - 1].Hide();
            };
        });
    }

    /// <summary>
    /// Shows the latest recorded stage without playing it, for the restore branches. It expects the
    /// counter to be at least 1. With counter 3, n becomes 2; since 2 - 1 &gt; 0, stage 1 is hidden
    /// and stage 2 shown.
    /// </summary>
    private void ShowAnimationPowder()
    {
        var n = (float)GameState.Get("39_powder_number", 0f);
        n -= 1f;

        if (n - 1f > 0f)
            m_animationPowder[(int)n - 1].Hide();

        m_animationPowder[(int)n].Show();
        m_animationPowder[(int)n].Rewind(true);
    }

    /// <summary>
    /// Handles clicks on the mortar tip zone. A held ingredient gives a random mortar tip, any
    /// other held tool gives a random wrong-tool tip, and an empty hand gives the click tip.
    /// </summary>
    private void OnZoneMortarsClick(MouseResponder m)
    {
        if (GenericPanel<InventoryPanel>.instance.activeTool != null)
        {
            var name = GenericPanel<InventoryPanel>.instance.activeTool.name;

            if (name == "37_egg_shell" || name == "36_seeds" || name == "35_beetle")
                ShowTip("39_mortars_" + Randomizer.Int(1, 3));
            else
                ShowTip("wrong_tool_" + Randomizer.Int(1, 3));
        }
        else
        {
            ShowTip("39_mortars_click");
        }
    }

    /// <summary>
    /// Lets the pulverizer be placed early on the not-full bottle zone. It is dropped from the
    /// hand, its tool state is set to 0, the flag is set, and it is shown with its tip zone. The
    /// handler then unsubscribes itself. The flag check keeps it idle if OnWrongTool already placed
    /// the pulverizer.
    /// </summary>
    private void OnNotFullZoneClick(MouseResponder m)
    {
        if (!GameState.Has("39_show_pulverizer") && GenericPanel<InventoryPanel>.instance.activeTool != null)
        {
            if (GenericPanel<InventoryPanel>.instance.activeTool.name == "35_pulverizer")
            {
                GenericPanel<InventoryPanel>.instance.DropActiveTool(false);

                Tools.Get("35_pulverizer").state = 0;
                InventoryPanel.Reload();

                GameState.Set("39_show_pulverizer", true);
                PlaySound("39/placed_spray");

                m_animationPutPulverizer.Show();
                m_zoneTipPulverizer.Show();

                ShowTip("39_not_pulverizer");

                m_zoneTipNotFullBottle.onMouseClick -= OnNotFullZoneClick;
            }
        }
    }

    /// <summary>
    /// Intercepts wrong-tool drops and expects a tool to be held when called. The pulverizer on the
    /// funnel or water zone is placed early, just as in OnNotFullZoneClick. Water on the funnel
    /// zone gets its own tip. Anything else goes to the base handling.
    /// </summary>
    public override void OnWrongTool(ApplyToolTask task)
    {
        var toolName = GenericPanel<InventoryPanel>.instance.activeTool.name;

        if (!GameState.Has("39_show_pulverizer") && toolName == "35_pulverizer")
        {
            if (task.trigger == m_zoneApplyFunnel || task.trigger == m_zoneApplyWater)
            {
                GenericPanel<InventoryPanel>.instance.DropActiveTool(false);

                Tools.Get(toolName).state = 0;
                InventoryPanel.Reload();

                GameState.Set("39_show_pulverizer", true);
                PlaySound("39/placed_spray");

                m_animationPutPulverizer.Show();
                m_zoneTipPulverizer.Show();

                ShowTip("39_not_pulverizer");

                return;
            }
        }

        if (toolName == "36_water" && task.trigger == m_zoneApplyFunnel)
        {
            ShowTip("39_wrong_water_apply");
            return;
        }

        base.OnWrongTool(task);
    }
}
