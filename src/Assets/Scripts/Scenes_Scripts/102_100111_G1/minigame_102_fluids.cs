/*
 * Runs a fluid-mixing minigame: once the tubes are inserted with a tool, the player selects a tube
 * and clicks the flask, and each pour is compared in order with m_winCombination. Correct pours
 * advance colbReact and the reaction sprites, a wrong pour resets progress, and the final correct
 * pour sets 102_drug_final and reveals the drug. The scene completes once both the drug and the
 * small key have been collected. GameState flags restore the inserted tubes and the finished drug
 * on re-entry.
 */
using System;
using UnityEngine;
using MG_Tools;

public class minigame_102_fluids : MinigameScene {
  [SerializeField]
  private Sprite m_layerKey;
  [SerializeField]
  private CompositionSequence m_animation_win;
  [SerializeField]
  private CompositionSequence m_animation_insert;
  [SerializeField]
  private CompositionSequence m_animation_useCyan;
  [SerializeField]
  private Sprite[] m_reactAnims;

  [SerializeField]
  private mg102_tube m_tube_blue;
  [SerializeField]
  private mg102_tube m_tube_cyan;
  [SerializeField]
  private mg102_tube m_tube_green;
  [SerializeField]
  private mg102_tube m_tube_purpple;
  [SerializeField]
  private mg102_tube m_tube_red;
  [SerializeField]
  private mg102_tube m_tube_yellow;

  [SerializeField]
  private ActiveZone m_zoneTakeKey;
  [SerializeField]
  private ActiveZone m_zoneApplyTube;
  [SerializeField]
  private ActiveZone m_zoneTakeDrug;

  [SerializeField]
  private ActiveZone m_zoneColbe;
  [SerializeField]
  private Sprite m_waterBlue;
  [SerializeField]
  private Sprite m_waterGreen;
  [SerializeField]
  private Sprite m_colb;

  [SerializeField]
  private int[] m_winCombination;

  private bool m_win;

  /// <summary>
  /// Number of correct pours minus one; -1 means none, and m_winCombination[colbReact + 1] is the
  /// tube expected next.
  /// </summary>
  private int colbReact = -1;
  public bool IsWin() {
    // Checked before the current pour is counted, so with colbReact at 4 after five correct pours,
    // a sixth correct tube wins; m_winCombination needs at least six entries.
    return colbReact >= 4;
  }

  public void IncreasReact( mg102_tube tt ) {
    colbReact++;

    if ( colbReact < 5 ) {
      PlaySound( "102/mg_fluids/blobing", true );
      PlaySound( "102/mg_fluids/pouring_1", false );

      // The ready tip appears only on the first correct pour.
      if ( colbReact == 0 )
        ShowTip( "102_ready_fluid" );

      // Only the sprite at colbReact is shown, fading in faster at later stages (0.7, 0.5 and 0.4
      // seconds for stages 2 to 4, 1 second otherwise); any other visible stage fades out.
      for ( int i = 0; i < m_reactAnims.Length; i++ ) {
        if ( i != colbReact ) {
          if ( m_reactAnims[i].visible ) {
            m_reactAnims[i].Hide();
            m_reactAnims[i].FadeOut();
          }
        } else {
          if ( !m_reactAnims[i].visible ) {
            m_reactAnims[i].Show();
            if ( i == 2 )
              m_reactAnims[i].FadeIn( 0.7f );
            else if ( i == 3 )
              m_reactAnims[i].FadeIn( 0.5f );
            else if ( i == 4 )
              m_reactAnims[i].FadeIn( 0.4f );
            else
              m_reactAnims[i].FadeIn( 1f );
          }
        }
      }
    }

    mg102_tube.m_selected = null;
  }

  public void ResetReact( mg102_tube tt ) {
    colbReact = -1;
    StopSound( "102/mg_fluids/blobing" );
    PlaySound( "102/mg_fluids/pouring_2", false );

    foreach ( Sprite anim in m_reactAnims ) {
      if ( anim.visible ) {
        anim.Hide();
        anim.FadeOut();
      }
    }

    mg102_tube.m_selected = null;
    // Picks one of three wrong-pour tips; a random value outside 0 to 2 shows none.
    switch ( Randomizer.Byte( 0, 3 ) ) {
      case 0:
        ShowTip( "102_wrong_1" );
        break;
      case 1:
        ShowTip( "102_wrong_2" );
        break;
      case 2:
        ShowTip( "102_wrong_3" );
        break;
    }
  }

  public override void Awake() {
    base.Awake();

    m_returnLocationID = "102_storage_room";

    m_zoneTakeDrug.Hide();
  }

  public override void Start() {
    base.Start();

    m_waterBlue.Hide();
    m_waterGreen.Show();

    m_zoneColbe.onMouseClick = delegate( MouseResponder a ) {
      if ( mg102_tube.m_selected == null )
        ShowTip( "102_zoom_table_bulb" );
    };


    m_animation_insert.StopAndHide();
    m_animation_win.StopAndHide();
    m_animation_useCyan.StopAndHide();

    m_animation_win.onFinish = delegate( CompositionSequence a ) {
      AddTimer( 0.3f, delegate( Timer t ) {
        foreach ( Sprite anim in m_reactAnims ) {
          anim.RunAction( Actions.FadeOut.Create( 0.5f ) );
        }
      } );
    };

    foreach ( Sprite anim in m_reactAnims )
      anim.Hide();

    // Before insertion, blue, green and purple are hidden, and cyan, red and yellow ignore clicks
    // until the tool is applied.
    if ( !GameState.Has( "102_mg_tubes_inserted" ) ) {
      m_tube_blue.Hide();
      m_tube_cyan.ignoreMouse = true;
      m_tube_green.Hide();
      m_tube_red.ignoreMouse = true;
      m_tube_purpple.Hide();
      m_tube_yellow.ignoreMouse = true;
    } else {
      m_tube_blue.Show();
      m_tube_cyan.Show();
      m_tube_green.Show();
      m_tube_red.Show();
      m_tube_purpple.Show();
      m_tube_yellow.Show();

      m_tube_cyan.ignoreMouse = false;
      m_tube_red.ignoreMouse = false;
      m_tube_yellow.ignoreMouse = false;
    }

    // Every tube reports back to the scene: wrong pours reset progress and right pours advance it.
    m_tube_blue.onWrongAnimFinish = ResetReact;
    m_tube_cyan.onWrongAnimFinish = ResetReact;
    m_tube_green.onWrongAnimFinish = ResetReact;
    m_tube_red.onWrongAnimFinish = ResetReact;
    m_tube_purpple.onWrongAnimFinish = ResetReact;
    m_tube_yellow.onWrongAnimFinish = ResetReact;

    m_tube_blue.onRightAnimFinish = IncreasReact;
    m_tube_cyan.onRightAnimFinish = IncreasReact;
    m_tube_green.onRightAnimFinish = IncreasReact;
    m_tube_red.onRightAnimFinish = IncreasReact;
    m_tube_purpple.onRightAnimFinish = IncreasReact;
    m_tube_yellow.onRightAnimFinish = IncreasReact;

    // A finished drug from an earlier visit locks all tubes and shows the blue water and the
    // take-drug zone.
    if ( GameState.Has( "102_drug_final" ) ) {
      m_tube_blue.ignoreMouse = true;
      m_tube_cyan.ignoreMouse = true;
      m_tube_green.ignoreMouse = true;
      m_tube_red.ignoreMouse = true;
      m_tube_purpple.ignoreMouse = true;
      m_tube_yellow.ignoreMouse = true;

      m_zoneTakeDrug.Show();
      m_zoneColbe.Hide();
      m_waterBlue.Show();
      m_waterGreen.Hide();

      MinigamePanel.Hide();
      InventoryPanel.Show();
      Debug.Log( "need Show Inventory" );
    }

    m_zoneColbe.onMouseDown = delegate( MouseResponder a ) {
      if ( mg102_tube.m_selected != null ) {
        mg102_tube.m_selected.swiched = false;
        // Compares the selected tube's index with the next expected entry; a mismatch plays the
        // wrong sequence, which ends in ResetReact.
        if ( m_winCombination[colbReact + 1] == mg102_tube.m_selected.index ) {
          if ( IsWin() ) {
            GameState.Set( "102_drug_final", true );
            ShowTip( "102_proper_fluid" );

            MinigamePanel.Hide();
            InventoryPanel.Show();

            m_win = true;
            Debug.Log( "WIN!!!" );
            m_zoneColbe.Hide();
            // On the winning pour this tube's callback is replaced, so IncreasReact is not called;
            // instead the bubbling stops after 2 seconds and the take-drug zone appears after 3.4.
            mg102_tube.m_selected.onRightAnimFinish = delegate( mg102_tube b ) {

              AddTimer( 2f, delegate( Timer ttimer ) {

                StopSound( "102/mg_fluids/blobing" );
              } );
              m_waterBlue.Show();
              m_waterGreen.Hide();
              AddTimer( 3.4f, delegate( Timer t ) {

                m_zoneTakeDrug.Show();
              } );
            };
          }
          mg102_tube.m_selected.PlayRightAnim();
        } else
          mg102_tube.m_selected.PlayWrongAnim();
      }
    };

    // Every tube shows once the insertion sequence ends.
    m_animation_insert.onFinish = delegate( CompositionSequence a ) {
      m_tube_blue.Show();
      m_tube_cyan.Show();
      m_tube_green.Show();
      m_tube_red.Show();
      m_tube_purpple.Show();
      m_tube_yellow.Show();
      m_animation_insert.StopAndHide();
    };

    InventoryPanel.Show();
    MinigamePanel.Hide();

    // readyToPlay stays false until the test tube tool is applied to m_zoneApplyTube.
    readyToPlay = false;


    m_zoneApplyTube.onMouseClick = delegate( MouseResponder click ) {
      if ( !GameState.Has( "102_mg_tubes_inserted" ) ) {
        ShowTip( "102_not_all_tubes" );
      }
    };

    AddApplyToolTask( "101_test_tube", m_zoneApplyTube, delegate( Task task ) {
      m_zoneApplyTube.Hide();
      if ( !GameState.Has( "102_drug_final" ) ) {
        InventoryPanel.Hide();
        MinigamePanel.Show();
      }
      readyToPlay = true;

      m_tube_cyan.ignoreMouse = false;
      m_tube_red.ignoreMouse = false;
      m_tube_yellow.ignoreMouse = false;

      // The insertion sound, sequence and 102_mg_tubes_inserted flag run only while the task is
      // not yet complete; otherwise the callback just enables the three tubes.
      if ( !task.complete ) {
        PlaySound( "102/mg_fluids/insert", false );
        m_animation_insert.ShowAndPlay();
        GameState.Set( "102_mg_tubes_inserted", true );
        ShowTip( "102_all_tubes" );
      }
    }, false );

    // Drug and key can be taken in either order; whichever comes second schedules OnComplete one
    // second later.
    AddFindToolTask( "102_drug", m_colb.gameObject, m_zoneTakeDrug, delegate( Task task ) {
      m_zoneTakeDrug.Hide();
      if ( !task.complete ) {
        GameState.Set( "102_Drug_taked", true );
        if ( GameState.Has( "102_Key_taked" ) ) {
          Invoke( "OnComplete", 1f );
        }
      }
    } );

    AddFindToolTask( "102_small_key", m_layerKey.gameObject, m_zoneTakeKey, delegate( Task task ) {
      m_zoneTakeKey.Hide();
      if ( !task.complete ) {
        GameState.Set( "102_Key_taked", true );
        if ( GameState.Has( "102_Drug_taked" ) ) {
          Invoke( "OnComplete", 1f );
        }
      }
    } );
  }

  public override void OnSkip() {
    // Skipping shows the win animation and the take-drug zone after the same 3.4 seconds as a
    // played win, without setting 102_drug_final here.
    if ( !m_win ) {
      m_win = true;
      MinigamePanel.Hide();
      InventoryPanel.Show();

      m_animation_win.ShowAndPlay();
      m_waterBlue.Show();
      m_waterGreen.Hide();
      AddTimer( 3.4f, delegate( Timer t ) {
        m_zoneTakeDrug.Show();
      } );
    }
  }
}
