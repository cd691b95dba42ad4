/*
 * Runs the mailbox close-up as a chain of trigger tasks. Opening the cover reveals the paper, and
 * taking the paper shows a postcard and then reveals the battery. Taking the iron flag and the
 * battery together make up the composite task 17_mailbox_done. Each callback has a first-time
 * branch and a branch for an already complete task. The first-time branch plays sound and
 * animation, sets a flag the street scene reads, and hands items over in fly-to-panel callbacks.
 * The other branch jumps straight to the end state.
 */
using System;
using UnityEngine;

public class Scene_17_zoom_mailbox : ZoomScene
{
    [SerializeField]
    private Sprite m_layerBattery;
    [SerializeField]
    private Sprite m_layerIronFlag;
    [SerializeField]
    private Sprite m_layerCoverOpened;
    [SerializeField]
    private Sprite m_layerCoverClosed;
    [SerializeField]
    private Sprite m_layerLetterBig;
    [SerializeField]
    private Sprite m_layerLetterForDiary;
    
    [SerializeField]
    private ActiveZone m_zoneTakeBattery;
    [SerializeField]
    private ActiveZone m_zoneTakeIronFlag;
    [SerializeField]
    private ActiveZone m_zoneTakePaper;
    [SerializeField]
    private ActiveZone m_zoneOpenCover;

    [SerializeField]
    private CompositionSequence m_animationLight;
    [SerializeField]
    private CompositionSequence m_animationOpeningMailbox;
    [SerializeField]
    private CompositionSequence m_animationTakeBattery;        
    [SerializeField]
    private CompositionSequence m_animationTakeIronFlag;
    [SerializeField]
    private CompositionSequence m_animationTakePaper;

    [SerializeField]
    private ActiveZone m_zoneEyeHide;
    [SerializeField]
    private ActiveZone m_zoneEyeIdle;

    [SerializeField]
    private CompositionSequence m_eyeCome;
    [SerializeField]
    private CompositionSequence m_eyeHide;
    [SerializeField]
    private CompositionSequence m_eyeIdle;

    public override void Awake()
    {
        base.Awake();
        // Hiding each child GameElement as well as the letter keeps every part of it out of view
        // until the paper is taken.
        m_layerLetterForDiary.Hide();

        m_layerLetterBig.Hide();
        GameElement[] gameElemLetterBig = m_layerLetterBig.GetComponentsInChildren<GameElement>();
        foreach(GameElement elem in gameElemLetterBig)
        {
            elem.Hide();
        }

        m_zoneTakeBattery.Hide();
        m_zoneTakePaper.Hide();

        m_layerCoverOpened.Hide();
        m_layerIronFlag.Hide();
        m_layerBattery.Hide();

        // The iron-flag animation is stopped but left visible, so it shows the flag in place until
        // it is taken. Its zone is not hidden here either.
        m_animationTakeIronFlag.Stop();
        
        m_animationLight.Stop();
        m_animationLight.Hide();
        
        m_animationOpeningMailbox.Stop();
        m_animationOpeningMailbox.Hide();
        
        m_animationTakeBattery.Stop();
        m_animationTakeBattery.Hide();
        
        m_animationTakePaper.Stop();
        m_animationTakePaper.Hide();
    }

    public override void Start()
    {
        base.Start();

        // eyeNum also builds the find_beholder_ flag key in the composite onComplete, so it must
        // match the eye number passed to AddBeholderEye.
        int eyeNum = 39;
        Beholder.AddBeholderEye(name, 39, m_zoneEyeHide, m_eyeHide, m_eyeCome, m_zoneEyeIdle, m_eyeIdle);

        // Pairs with the composite onComplete below. The eye click disables the zoom only if
        // 13_mailbox_find_all is set, and onComplete does so only if this eye's find_beholder flag
        // is set. DisableAt therefore comes from whichever of the two happens last.
        m_zoneEyeIdle.onMouseClick += (MouseResponder a) =>
        {
            if (GameState.Has("13_mailbox_find_all"))
            {
                DisableAt(1.5f);

            }
        };

        // The light animation starts in both branches, so it is running whenever the mailbox is
        // open. Only the first opening sets 17_mailbox_opened and plays the opening animation
        // before the paper is revealed.
        AddTriggerTask(m_zoneOpenCover, (Task task) => 
        {
            m_zoneOpenCover.Hide();
            m_layerCoverClosed.Hide();
            m_animationLight.Show();
            m_animationLight.Play();

            if (!task.complete)
            {
                PlaySound("17/zoom_mailbox_open");
                GameState.Set("17_mailbox_opened", true);
                m_animationOpeningMailbox.Show();
                m_animationOpeningMailbox.Play();
                m_animationOpeningMailbox.onFinish = (CompositionSequence a) =>
                {
                    m_animationOpeningMailbox.Hide();
                    m_animationTakePaper.Show();
                    m_layerCoverOpened.Show();
                    m_zoneTakePaper.Show();
                };
            }
            else
            {
                m_animationTakePaper.Show();
                m_layerCoverOpened.Show();
                m_zoneTakePaper.Show();
            }
        }, Cursor.Type.HandAnimated);

        // In the first-time branch the battery zone appears only in the postcard callback, so the
        // battery cannot be taken before the letter has flown to the diary. When the task is
        // already complete, chapter_07 is added to the journal directly instead.
        AddTriggerTask(m_zoneTakePaper, (Task task) =>
        {
            m_zoneTakePaper.Hide();
            
            if (!task.complete)
            {
                PlaySound("17/zoom_mailbox_get");
                GameState.Set("17_take_paper", true);
                m_animationTakePaper.Play();
                m_animationTakePaper.onFinish = (CompositionSequence a) =>
                {
                    m_layerLetterForDiary.Show();
                    ShowPostCard(m_layerLetterBig, () =>
                    {
                        FlyToDiary(m_layerLetterForDiary, "chapter_07");
                        m_animationTakePaper.Hide();
                        
                        m_animationTakeBattery.Show();
                        m_zoneTakeBattery.Show();
                    });
                };
            }
            else
            {
                m_animationTakePaper.Hide();
                m_animationTakeBattery.Show();
                m_zoneTakeBattery.Show();
                Profiles.current.journal.AddPage("chapter_07");
            }
        }, Cursor.Type.HandAnimated);

        // Only the iron-flag and battery tasks form 17_mailbox_done. The cover and paper tasks are
        // outside it, though the battery zone is reached only through them.
        MakeCompositeTask
        (
            "17_mailbox_done",
            AddTriggerTask(m_zoneTakeIronFlag, (Task task) =>
            {
                m_zoneTakeIronFlag.Hide();
                {
                    if (!task.complete)
                    {
                        PlaySound("17/zoom_mailbox_flag");
                        // The flag is set at click time, while the tool itself is added only in
                        // the FlyToPanel callback. The street scene adds the tool if the flag is
                        // set and the tool is missing.
                        GameState.Set("17_take_iron_flag", true);
                        m_animationTakeIronFlag.Play();
                        m_animationTakeIronFlag.onFinish = (a) =>
                        {
                            m_animationTakeIronFlag.Hide();
                            m_layerIronFlag.Show();
                            ToolFoundScreen.FlyToPanel(m_layerIronFlag, 
                                (b) =>
                                    {
                                        Tools.Add("17_iron_flag");
                                        InventoryPanel.Reload();
                                    });

                        };
                    }
                    else
                    {
                        m_animationTakeIronFlag.Hide();
                    }
                }
            }, Cursor.Type.HandAnimated),

            AddTriggerTask(m_zoneTakeBattery, (Task task) => 
            {
                m_zoneTakeBattery.Hide();
                m_animationLight.Stop();
                m_animationLight.Hide();

                // 17_zoom_mailbox_take_battery is set at click time, but the piece flag is set
                // only when the animation finishes, just before FlyToPanel counts the piece. If
                // the zoom is left before that, the street scene finds the piece flag unset and
                // counts the piece itself.
                if (!task.complete)
                {
                    GameState.Set("17_zoom_mailbox_take_battery", true);
                    PlaySound("17/zoom_mailbox_get_battery");
                    m_animationTakeBattery.Play();
                    m_animationTakeBattery.onFinish = (a) =>
                    {
                        m_animationTakeBattery.Hide();
                        GameState.Set("17_zoom_mailbox_new_battery_piece", true);
                        m_layerBattery.Show();
                        ToolFoundScreen.FlyToPanel(m_layerBattery,
                            (b) =>
                            {
                                // Adds the battery tool if it is absent, otherwise reuses it, then
                                // increments piecesFound in both cases, so each call counts one
                                // piece.
                                Tool tool = null;
                                if (!Tools.Have("17_battery"))
                                {
                                    tool = Tools.Add("17_battery");
                                }
                                else
                                {
                                    tool = Tools.Get("17_battery");
                                }
                                ++tool.piecesFound;
                                InventoryPanel.Reload();
                            });
                    };
                }
                else
                {
                    m_animationTakeBattery.Hide();
                }
            }, Cursor.Type.HandAnimated)
        ).onComplete = (a) =>
        {
            GameState.Set("13_mailbox_find_all", true);
            if (GameState.Has("find_beholder_" + eyeNum))
            {
                DisableAt(1.5f);
            }
        };
    }
}
