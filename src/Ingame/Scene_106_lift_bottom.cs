/*
 * Drives a lift scene whose car stops at levels 0, 1 and 8. On start and after each zoom closes,
 * it reads the stored current and requested levels from GameState. When they differ, it chains
 * door, shadow, thorn and level-change animations through onFinish callbacks, and the zones for
 * the reached level appear only when the chain ends. Awake hides every zone and layer, so the
 * validations alone decide what is visible. ShowAnim is the shared helper that sets a sequence to
 * its start or end frame, optionally plays it and hooks a finish callback; the other ShowAnim
 * helpers build on it.
 */
using UnityEngine;
using System;
using Random = UnityEngine.Random;

public class Scene_106_lift_bottom : QuestScene
{
    [SerializeField] ActiveZone m_portalForwardShaft;
    [SerializeField] ActiveZone m_portalForwardRoof;
    [SerializeField] ActiveZone m_zoneZoomArrow;
    [SerializeField] ActiveZone m_zoneZoomCrystal;
    [SerializeField] ActiveZone m_zoneZoomHandle;
    [SerializeField] ActiveZone m_zoneApplySpray;
    [SerializeField] ActiveZone m_zoneTipHole;
    [SerializeField] ActiveZone m_zoneTipNoPass;

    /// <summary>
    /// One arrow layer per level (0, 1, 8); ValidateLayers shows only the one matching m_newLevel,
    /// and only once "106_arrow_applied" is set.
    /// </summary>
    [SerializeField] Sprite m_layerArrow0;
    [SerializeField] Sprite m_layerArrow1;
    [SerializeField] Sprite m_layerArrow8;
    [SerializeField] Sprite m_layerDiaryPage;

    [SerializeField] CompositionSequence m_animationDoorOpen;
    [SerializeField] CompositionSequence m_animationLightLevel8;
    [SerializeField] CompositionElement m_layerBg1;
    [SerializeField] CompositionElement m_layerBg8;

    [SerializeField] CompositionSequence m_animationGrateOpen;
    [SerializeField] CompositionElement m_layerHandle;

    /// <summary>
    /// Level-change sequences play forward when moving to a lower level and backwards when moving
    /// to a higher one; 8To1 covers both directions between levels 1 and 8, and 8To0 both
    /// directions between 0 and 8.
    /// </summary>
    [SerializeField] CompositionSequence m_animationLevelChange1To0;
    [SerializeField] CompositionSequence m_animationLevelChange8To0;
    [SerializeField] CompositionSequence m_animationLevelChange8To1;
    [SerializeField] CompositionSequence m_animationShadowLong;
    [SerializeField] CompositionSequence m_animationShadowShort;
    [SerializeField] CompositionElement m_layerLightLevel8;
    /// <summary>
    /// ShowAnimThorns puts this sequence at its start, half or end frame. m_animationThornsUp or
    /// m_animationThornsDown then plays after it, chosen by whether the spray has been applied.
    /// </summary>
    [SerializeField] CompositionSequence m_animationThornsChangeLong;

    [SerializeField] CompositionSequence m_animationApplySpray;
    [SerializeField] CompositionSequence m_animationThornsDown;
    [SerializeField] CompositionSequence m_animationThornsUp;

    /// <summary>
    /// Each eye group (come, hide and idle sequences plus hide and idle zones) is handed to
    /// Beholder in Start; all four groups are registered the same way.
    /// </summary>
    [SerializeField] CompositionSequence m_eyeCome1;
    [SerializeField] CompositionSequence m_eyeHide1;
    [SerializeField] CompositionSequence m_eyeIdle1;
    [SerializeField] ActiveZone m_zoneEyeHide1;
    [SerializeField] ActiveZone m_zoneEyeIdle1;

    [SerializeField] CompositionSequence m_eyeCome2;
    [SerializeField] CompositionSequence m_eyeHide2;
    [SerializeField] CompositionSequence m_eyeIdle2;
    [SerializeField] ActiveZone m_zoneEyeHide2;
    [SerializeField] ActiveZone m_zoneEyeIdle2;

    [SerializeField] CompositionSequence m_eyeCome3;
    [SerializeField] CompositionSequence m_eyeHide3;
    [SerializeField] CompositionSequence m_eyeIdle3;
    [SerializeField] ActiveZone m_zoneEyeHide3;
    [SerializeField] ActiveZone m_zoneEyeIdle3;

    [SerializeField] CompositionSequence m_eyeCome4;
    [SerializeField] CompositionSequence m_eyeHide4;
    [SerializeField] CompositionSequence m_eyeIdle4;
    [SerializeField] ActiveZone m_zoneEyeHide4;
    [SerializeField] ActiveZone m_zoneEyeIdle4;

    /// <summary>
    /// Levels are loaded from GameState in ValidateLiftLevels and only 0, 1 and 8 are handled.
    /// m_newLevel also picks the arrow layer and the central zone.
    /// </summary>
    int m_curLevel;
    int m_newLevel;

    /// <summary>
    /// Two-value enums stand in for bool parameters, so a call such as ShowAnim(x, WithPlaying.Yes,
    /// Backwards.No) reads by name.
    /// </summary>
    enum Backwards
    {
        Yes,
        No
    }

    enum WithPlaying
    {
        Yes,
        No
    }

    enum WithLight
    {
        Yes,
        No
    }

    /// <summary>
    /// Frame at which ShowAnimThorns places the thorns change sequence before it optionally plays:
    /// its start, the fixed half offset, or its end.
    /// </summary>
    enum Rewind
    {
        Start,
        Half,
        End
    }

    //-----------------------------------


    public override void Awake()
    {
        // Links and tips are registered once. Every zone and layer is then hidden, so
        // ValidateLiftLevels and ValidateLayers in Start alone decide what appears.
        base.Awake();
        CreateLevelLink(m_portalForwardShaft, "105_shaft", Cursor.Type.MoveRight);
        CreateLevelLink(m_portalForwardRoof, "107_roof", Cursor.Type.MoveRight);

        CreateZoomLink(m_zoneZoomArrow, "106_zoom_arrow");
        CreateZoomLink(m_zoneZoomCrystal, "106_zoom_crystal");
        CreateZoomLink(m_zoneZoomHandle, "106_zoom_handle");
        
        ShowTipOnClick(m_zoneApplySpray, "106_prickle");
        ShowTipOnClick(m_zoneTipNoPass, "106_no_pass");
        ShowTipOnClick(m_zoneTipHole, "106_hole_1", "106_hole_2");
        
        m_zoneZoomArrow.Hide();
        m_zoneZoomHandle.Hide();
        m_zoneTipHole.Hide();
        m_zoneTipNoPass.Hide();
        m_zoneApplySpray.Hide();
        m_zoneZoomCrystal.Hide();
        m_portalForwardRoof.Hide();
        m_portalForwardShaft.Hide();

        m_layerArrow0.Hide();
        m_layerArrow1.Hide();
        m_layerArrow8.Hide();

        m_animationDoorOpen.Stop();
        m_animationLightLevel8.StopAndHide();
        m_layerBg1.Hide();
        m_layerBg8.Hide();

        m_animationGrateOpen.Stop();
        m_layerHandle.Hide();

        m_animationLevelChange1To0.StopAndHide();
        m_animationLevelChange8To0.StopAndHide();
        m_animationLevelChange8To1.StopAndHide();
        m_animationShadowLong.StopAndHide();
        m_animationShadowShort.StopAndHide();
        m_layerLightLevel8.Hide();
        m_animationThornsChangeLong.StopAndHide();
        
        m_animationApplySpray.StopAndHide();
    }

    public override void Start()
    {
        base.Start();
        // Four eyes are registered with ids 115 to 118, and the level's count is set to the same
        // four.
        Beholder.AddBeholderEye(name, 115, m_zoneEyeHide1, m_eyeHide1, m_eyeCome1, m_zoneEyeIdle1, m_eyeIdle1);
        Beholder.AddBeholderEye(name, 116, m_zoneEyeHide2, m_eyeHide2, m_eyeCome2, m_zoneEyeIdle2, m_eyeIdle2);
        Beholder.AddBeholderEye(name, 117, m_zoneEyeHide3, m_eyeHide3, m_eyeCome3, m_zoneEyeIdle3, m_eyeIdle3);
        Beholder.AddBeholderEye(name, 118, m_zoneEyeHide4, m_eyeHide4, m_eyeCome4, m_zoneEyeIdle4, m_eyeIdle4);
        Beholder.SetLevelBeholdersCount(name, 4);
        // Level validation must come before layer validation, because it loads m_newLevel, which
        // ValidateLayers uses to pick the arrow layer.
        ValidateLiftLevels();
        ValidateLayers();
        // Callback for using the spray on m_zoneApplySpray. The zone is hidden whatever the
        // outcome, and the spray effect runs only while the task is not yet complete.
        AddApplyToolTask("107_weed_spray", m_zoneApplySpray, (Task task) =>
        {
            m_zoneApplySpray.Hide();
            if(!task.complete)
            {
                // The flag is set first, so ShowAnimThorns and ShowCentralZone take their
                // post-spray branches from now on: thorns-down instead of thorns-up, and the
                // crystal zoom instead of the spray zone.
                GameState.Set("106_spray_applied", true);
				m_zoneZoomArrow.Hide();
				// Thorns-up is stopped and deactivated, so only the spray animation and then
				// thorns-down are on screen.
				m_animationThornsUp.StopAndHide();
				m_animationThornsUp.gameObject.SetActiveRecursively(false);
                PlaySound("106/apply_spray", false);
                m_animationApplySpray.ShowAndPlay();
                // When the spray sequence ends, thorns-down is reactivated with manualUpdate off
                // so it plays by itself, and the arrow and crystal zooms are offered again.
                m_animationApplySpray.onFinish = (CompositionSequence a) =>
                {
					ShowTip("106_after_apply_spray");
				    m_animationApplySpray.Hide();
                    m_animationThornsDown.gameObject.SetActiveRecursively( true );
                    m_animationThornsDown.manualUpdate = false;
                    m_animationThornsDown.ShowAndPlay();
					m_zoneZoomArrow.Show();
					m_zoneZoomCrystal.Show();
                };
            }
        }, false);
    }

    public override void OnZoomClose(ZoomScene zoom)
    {
        // Both validations run again after a zoom. If the stored requested level now differs from
        // the current one, the move animation starts here.
        base.OnZoomClose(zoom);
        ValidateLiftLevels();
        ValidateLayers();
    }

    public override void OnLeave()
    {
        // ValidateLiftLevels makes the hint button ignore the mouse until a move chain finishes,
        // so leaving the scene restores it in case the chain had not ended.
        base.OnLeave();
        IngamePanel.SetHintButtonIgnoreMouse(false);
    }

    //-----------------------------------


    void ValidateLayers()
    {
        //arrow
        if( GameState.Has( "106_arrow_applied" ) )
        {
            // Syncs layers with GameState flags using the m_newLevel loaded by ValidateLiftLevels.
            // Exactly one arrow layer is shown for levels 0, 1 or 8, and any other value leaves
            // the arrow layers unchanged.
            if (m_newLevel == 0)
            {
                m_layerArrow0.Show();
                m_layerArrow1.Hide();
                m_layerArrow8.Hide();
            }
            else if (m_newLevel == 1)
            {
                m_layerArrow0.Hide();
                m_layerArrow1.Show();
                m_layerArrow8.Hide();
            }
            else if (m_newLevel == 8)
            {
                m_layerArrow0.Hide();
                m_layerArrow1.Hide();
                m_layerArrow8.Show();
            }
        }

        //handle
        if( GameState.Has( "106_handle_take_diary_page" ) )
        {
            // Once the page has been taken, its layer is hidden again on every later validation.
            m_layerDiaryPage.Hide();
        }

        if( GameState.Has( "106_handle_applied" ) )
        {
            m_layerHandle.Show();
        }

        //grate
        if (GameState.Has("106_handle_pushed"))
        {
            // The first validation after the handle is pushed sets "106_gate_opening" and plays
            // the grate opening with sound. Every later one only jumps the sequence to its end
            // frame, so the grate shows open on return without replaying.
            if (!GameState.Has("106_gate_opening"))
            {
                GameState.Set("106_gate_opening", true);
                PlaySound("106/gate_open", false);
                m_animationGrateOpen.Play();
            }
            else
            {
                m_animationGrateOpen.Rewind(true);
            }
        }
    }

    void ShowCentralZone()
    {
        // ShowCentralZone is the last step of every level branch, so it also releases the hint
        // button that ValidateLiftLevels disabled.
        IngamePanel.SetHintButtonIgnoreMouse(false);
        // Before the handle is pushed, the handle zoom shows on every level, plus the hole tip
        // away from level 0. Afterwards, level 0 shows the spray zone until the spray is applied,
        // then the crystal zoom unless it is disabled; any other level shows the no-pass tip.
        if ( !GameState.Has( "106_handle_pushed" ) )
        { 
            m_zoneZoomHandle.Show();
            if (m_newLevel != 0)
            {
                m_zoneTipHole.Show();
            }
        }
        else if( m_newLevel == 0 )
            {
                if (!GameState.Has("106_spray_applied"))
                {
                    m_zoneApplySpray.Show();
                }
                else if (!GameState.Has("106_zoom_crystal_disabled"))
                {
                    m_zoneZoomCrystal.Show();
                }
            }
            else
            {
                m_zoneTipNoPass.Show();
            }
    }

    void ValidateLiftLevels()
    {
        // All level-dependent zones are hidden first. Each branch shows again only those valid for
        // the reached level, and during a move only at the end of the animation chain.
        m_zoneZoomArrow.Hide();
        m_zoneZoomHandle.Hide();
        m_zoneTipHole.Hide();
        m_zoneTipNoPass.Hide();
        m_zoneApplySpray.Hide();
        m_zoneZoomCrystal.Hide();
        m_portalForwardShaft.Hide();
        m_portalForwardRoof.Hide();

        // Both levels default to 1 when nothing is stored, so a first visit takes the still
        // level-1 branch. Levels are stored as floats (0f, 1f, 8f) and truncated to int.
        m_curLevel = (Int32)(float)GameState.Get( "106_current_level", 1f );
        m_newLevel = (Int32)(float)GameState.Get( "106_new_level", 1f );
        // The hint button ignores the mouse until ShowCentralZone runs at the end of the chosen
        // branch.
        IngamePanel.SetHintButtonIgnoreMouse(true);

        //change levels
        if (m_curLevel == 0)
        {
            //-----------------------------FROM 0

            if (m_newLevel == 0)
            {
                // Still case at level 0: the thorns and the 1To0 sequence are set to their end
                // frames without playing, and the matching thorn follow-up starts at once.
                ShowAnimThorns(WithPlaying.No, Backwards.No, Rewind.End);
                ShowAnim(m_animationLevelChange1To0, WithPlaying.No, Backwards.Yes);
                m_zoneZoomArrow.Show();
                ShowCentralZone();
            }
            else if (m_newLevel == 1)
            {
                // The current level is written before the animation starts, so any later
                // validation sees equal levels and takes the still level-1 branch.
                GameState.Set("106_current_level", 1f);
                m_animationLevelChange8To0.StopAndHide();

                // Going up from 0, the thorns, the short shadow and 1To0 play backwards. The door
                // then opens on background 1 without light, and the level-1 zones and shaft portal
                // appear.
                ShowAnimThorns(WithPlaying.Yes, Backwards.Yes, Rewind.End);
                ShowAnimShadowShort(WithPlaying.Yes, Backwards.Yes, WithLight.No);
                PlaySound("106/motion_short", false);

                ShowAnim(m_animationLevelChange1To0, WithPlaying.Yes, Backwards.Yes, delegate ()
                {
                    ShowAnimDoorOpen(WithPlaying.Yes, Backwards.No, WithLight.No, m_layerBg1, delegate ()
                    {
                        m_zoneZoomArrow.Show();
                        ShowCentralZone();
                        m_portalForwardShaft.Show();
                    });
                });
            }
            else if (m_newLevel == 8)
            {
                // Same pattern as the move to level 1, but with the long shadow, the 8To0 sequence
                // and background 8 with light; the roof portal appears instead of the shaft
                // portal.
                GameState.Set("106_current_level", 8f);
                m_animationLevelChange1To0.StopAndHide();

                ShowAnimThorns(WithPlaying.Yes, Backwards.Yes, Rewind.End);
                ShowAnimShadowLong(WithPlaying.Yes, Backwards.Yes);
                PlaySound("106/motion_long", false);

                ShowAnim(m_animationLevelChange8To0, WithPlaying.Yes, Backwards.Yes, delegate ()
                {
                    ShowAnimDoorOpen(WithPlaying.Yes, Backwards.No, WithLight.Yes, m_layerBg8, delegate ()
                    {
                        m_zoneZoomArrow.Show();
                        ShowCentralZone();
                        m_portalForwardRoof.Show();
                    });
                });
            }
        }
        //-----------------------------FROM 1
        else if (m_curLevel == 1)
        {
            if (m_newLevel == 1)
            {
                // Still case at level 1: 1To0 is at its start frame and the door at its end frame
                // on background 1, with no light.
                ShowAnim(m_animationLevelChange1To0, WithPlaying.No, Backwards.No);
                ShowAnimDoorOpen(WithPlaying.No, Backwards.Yes, WithLight.No, m_layerBg1);

                m_zoneZoomArrow.Show();
                ShowCentralZone();
                m_portalForwardShaft.Show();
            }
            else if (m_newLevel == 0)
            {
                // Going down from 1, the sequences are first set to their start frames and the
                // door plays backwards. Only after it finishes do the thorns play from the half
                // offset and the shadow and 1To0 play forward; the level-0 zones and the
                // first-visit tip come last.
                GameState.Set("106_current_level", 0f);
                m_animationLevelChange8To1.StopAndHide();

                ShowAnim(m_animationLevelChange1To0, WithPlaying.No, Backwards.No);
                ShowAnimShadowShort(WithPlaying.No, Backwards.No, WithLight.No);

                ShowAnimDoorOpen(WithPlaying.Yes, Backwards.Yes, WithLight.No, m_layerBg1, delegate ()
                {
                    ShowAnimThorns(WithPlaying.Yes, Backwards.No, Rewind.Half);
                    ShowAnimShadowShort(WithPlaying.Yes, Backwards.No, WithLight.No);
                    PlaySound("106/motion_short", false);

                    ShowAnim(m_animationLevelChange1To0, WithPlaying.Yes, Backwards.No, delegate ()
                    {
                        m_zoneZoomArrow.Show();
                        ShowCentralZone();
                        ShowNeededTip();
                    });
                });
            }
            else if (m_newLevel == 8)
            {
                // Moving from 1 to 8 runs in two legs. The door closes on background 1 while the
                // short shadow with light and 8To1 play backwards, then the door opens on
                // background 8 with light and the roof portal appears.
                GameState.Set("106_current_level", 8f);
                m_animationLevelChange1To0.StopAndHide();

                ShowAnim(m_animationLevelChange8To1, WithPlaying.No, Backwards.Yes);
                ShowAnimShadowShort(WithPlaying.No, Backwards.Yes, WithLight.Yes);

                ShowAnimDoorOpen(WithPlaying.Yes, Backwards.Yes, WithLight.No, m_layerBg1, delegate ()
                {
                    ShowAnimShadowShort(WithPlaying.Yes, Backwards.Yes, WithLight.Yes);
                    PlaySound("106/motion_short", false);

                    ShowAnim(m_animationLevelChange8To1, WithPlaying.Yes, Backwards.Yes, delegate ()
                    {
                        ShowAnimDoorOpen(WithPlaying.Yes, Backwards.No, WithLight.Yes, m_layerBg8, delegate ()
                        {
                            m_zoneZoomArrow.Show();
                            ShowCentralZone();
                            m_portalForwardRoof.Show();
                        });
                    });
                });
            }
        }
        //-----------------------------FROM 8
        else if (m_curLevel == 8)
        {
            // Still case at level 8: 8To1 and the long shadow are at their start frames, and the
            // door is at its end frame on background 8 with light.
            if (m_newLevel == 8)
            {
                ShowAnim(m_animationLevelChange8To1, WithPlaying.No, Backwards.No);
                ShowAnimShadowLong(WithPlaying.No, Backwards.No);
                ShowAnimDoorOpen(WithPlaying.No, Backwards.Yes, WithLight.Yes, m_layerBg8);

                m_zoneZoomArrow.Show();
                ShowCentralZone();
                m_portalForwardRoof.Show();
            }
            else if (m_newLevel == 0)
            {
                // From 8 to 0, the thorns play forward from their start (Rewind.Start) rather than
                // from the half offset used when coming from 1. The long shadow and 8To0 follow
                // once the door has closed.
                GameState.Set("106_current_level", 0f);
                m_animationLevelChange8To1.StopAndHide();

                ShowAnimShadowLong(WithPlaying.No, Backwards.No);
                ShowAnim(m_animationLevelChange8To0, WithPlaying.No, Backwards.No);
                ShowAnimDoorOpen(WithPlaying.Yes, Backwards.Yes, WithLight.Yes, m_layerBg8, delegate ()
                {
                    ShowAnimThorns(WithPlaying.Yes, Backwards.No, Rewind.Start);
                    ShowAnimShadowLong(WithPlaying.Yes, Backwards.No);
                    PlaySound("106/motion_long", false);

                    ShowAnim(m_animationLevelChange8To0, WithPlaying.Yes, Backwards.No, delegate ()
                    {
                        m_zoneZoomArrow.Show();
                        ShowCentralZone();
                        ShowNeededTip();
                    });
                });
            }
            else if (m_newLevel == 1)
            {
                // Moving from 8 to 1 mirrors the move from 1 to 8. The door closes on background
                // 8, the short shadow and 8To1 play forward, then the door opens on background 1
                // without light and the shaft portal appears.
                GameState.Set("106_current_level", 1f);
                m_animationLevelChange8To0.StopAndHide();

                ShowAnimShadowShort(WithPlaying.No, Backwards.No, WithLight.Yes);
                ShowAnim(m_animationLevelChange8To1, WithPlaying.No, Backwards.No);
                ShowAnimDoorOpen(WithPlaying.Yes, Backwards.Yes, WithLight.Yes, m_layerBg8, delegate ()
                {
                    ShowAnimShadowShort(WithPlaying.Yes, Backwards.No, WithLight.Yes);
                    PlaySound("106/motion_short", false);

                    ShowAnim(m_animationLevelChange8To1, WithPlaying.Yes, Backwards.No, delegate ()
                    {
                        ShowAnimDoorOpen(WithPlaying.Yes, Backwards.No, WithLight.No, m_layerBg1, delegate ()
                        {
                            m_zoneZoomArrow.Show();
                            ShowCentralZone();
                            m_portalForwardShaft.Show();
                        });
                    });
                });
            }
        }
        else
        {
            // Reached for any stored current level other than 0, 1 or 8. No zone is shown and
            // ShowCentralZone does not run.
            Debug.Log("ERROR!");
        }
    }

    void ShowNeededTip()
    {
        // The prickle tip shows only on the first arrival at level 0 after a move; the flag keeps
        // later arrivals silent.
        if( !GameState.Has( "106_level_0_first_in" ) )
        {
            GameState.Set( "106_level_0_first_in", true );
            ShowTip("106_look_prickle");
        }
    }

    void ShowAnimShadowShort(WithPlaying withPlaying, Backwards backwards, WithLight withLight)
    {
        // Only one shadow sequence is visible at a time, so the long one is stopped and hidden
        // first. The level-8 light layer is activated and made visible when withLight is Yes, and
        // deactivated and hidden otherwise.
        m_animationShadowLong.StopAndHide();
        ShowAnim(m_animationShadowShort, withPlaying, backwards);
        m_layerLightLevel8.gameObject.SetActiveRecursively((Boolean) (withLight == WithLight.Yes) );
        m_layerLightLevel8.visible = (Boolean) (withLight == WithLight.Yes ); 
    }

    void ShowAnimShadowLong(WithPlaying withPlaying, Backwards backwards)
    {
        // The short shadow is stopped and hidden before the long one shows; unlike the short
        // variant, this leaves the level-8 light layer as it is.
        m_animationShadowShort.StopAndHide();
        ShowAnim(m_animationShadowLong, withPlaying, backwards);
    }

    void ShowAnimDoorOpen(WithPlaying withPlaying, Backwards backwards, WithLight withLight, Sprite background, Action onFinish = null)
    {
        // The door is set up and optionally played through ShowAnim, so onFinish fires only when
        // it plays. The backgrounds switch at once, before the door moves, and the light sequence
        // is shown or hidden to match withLight.
        ShowAnim(m_animationDoorOpen, withPlaying, backwards, onFinish);

        if (withPlaying == WithPlaying.Yes)
        {
            // The sound plays only when the door actually animates.
            PlaySound("106/lift_open", false);
        }

        m_layerBg1.Hide();
        m_layerBg8.Hide();
        background.Show();

        if (withLight == WithLight.Yes)
        {
            m_animationLightLevel8.Show();
        }
        else
        {
            m_animationLightLevel8.Hide();
        }
    }

    void ShowAnim(CompositionSequence anim, WithPlaying withPlaying, Backwards backwards, Action onFinish = null)
    {
        // Backward runs start from the end frame and forward runs from the start frame. Example:
        // ShowAnim(seq, WithPlaying.No, Backwards.Yes) leaves seq shown and still at its end
        // frame.
        anim.Show();
        anim.Rewind( backwards == Backwards.Yes );

        if ( withPlaying == WithPlaying.Yes )
        {
            if ( backwards == Backwards.Yes )
            {
                anim.PlayBackwards();
            }
            else
            {
                anim.Play();
            }

            // The finish handler is assigned, not added, so it replaces any handler an earlier
            // call set on the same sequence.
            if ( null != onFinish )
            {
                anim.onFinish = delegate ( CompositionSequence a )
                {
                    onFinish();
                };
            }
        }
    }

    void ShowAnimThorns( WithPlaying withPlaying, Backwards backwards, Rewind rewind )
    {
        // Both thorn follow-up sequences are activated in manual-update mode first. The one not
        // matching the spray state is then deactivated: Down before the spray, Up after it.
        m_animationThornsChangeLong.Show();

        m_animationThornsDown.gameObject.SetActiveRecursively( true );
        m_animationThornsDown.manualUpdate = true;
        m_animationThornsDown.Show();
        
        m_animationThornsUp.gameObject.SetActiveRecursively( true );
        m_animationThornsUp.manualUpdate = true;
        m_animationThornsUp.Show();

        // Start rewinds to the beginning, End to the end, and Half to the 7.034 offset. PlayFrom
        // below uses the same offset, so the two must change together.
        if (rewind == Rewind.Start)
        {
            m_animationThornsChangeLong.Rewind( false );
        }
        else if ( rewind == Rewind.Half )
        {
            //half
            m_animationThornsChangeLong.Rewind(7.034f);
        }
        else if ( rewind == Rewind.End )
        {
            m_animationThornsChangeLong.Rewind( true );
        }

        if(!GameState.Has("106_spray_applied"))
        {
            m_animationThornsDown.gameObject.SetActiveRecursively( false );
        }
        else
        {
            m_animationThornsUp.gameObject.SetActiveRecursively( false );
        }

        // Without playing, the change sequence stays at its rewound frame, and the matching
        // follow-up is switched to automatic update and plays at once.
        if ( withPlaying == WithPlaying.No )
        {
            if (!GameState.Has("106_spray_applied"))
            {
                m_animationThornsUp.manualUpdate = false;
                m_animationThornsUp.Play();
            }
            else
            {
                m_animationThornsDown.manualUpdate = false;
                m_animationThornsDown.Play();
            }
            return;
        }

        // Start plays forward and End plays backwards from the end. Half plays backwards or
        // forward from the half offset depending on backwards; backwards has no effect for Start
        // and End.
        if ( rewind == Rewind.Start )
        {
            m_animationThornsChangeLong.Play();
        }
        else if ( rewind == Rewind.Half )
        {
            if ( backwards == Backwards.Yes )
            {
                m_animationThornsChangeLong.PlayBackwards();
            }
            else
            {
                m_animationThornsChangeLong.PlayFrom(7.034f); //7.034f - half position
            }
        }
        else if ( rewind == Rewind.End )
        {
            m_animationThornsChangeLong.PlayBackwards();
        }

        // The spray flag is read when the change sequence ends, not when it starts. The matching
        // follow-up is then switched to automatic update and played.
        m_animationThornsChangeLong.onFinish = delegate (CompositionSequence a)
        {
            if(!GameState.Has("106_spray_applied"))
            {
                m_animationThornsUp.manualUpdate = false;
                m_animationThornsUp.Play();
            }
            else
            {
                m_animationThornsDown.manualUpdate = false;
                m_animationThornsDown.Play();
            }
        };
    }
}
