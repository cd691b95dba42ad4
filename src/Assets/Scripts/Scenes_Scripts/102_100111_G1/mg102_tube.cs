/*
 * Selectable tube of fluid: clicks toggle a single shared selection, highlighted through a
 * shininess value, and the play methods hide the tube, run a pouring sequence, then after 0.2
 * seconds play the right or wrong sequence and report to the owner through a callback. The tube
 * reappears when the pouring sequence finishes.
 */
using UnityEngine;
using System;
using MG_Tools;

public class mg102_tube : GameElement {
  [SerializeField]
  private int m_index = -1;
  [SerializeField]
  private CompositionSequence m_anim_right;
  [SerializeField]
  private CompositionSequence m_anim_wrong;
  [SerializeField]
  private CompositionSequence m_useTube;

  /// <summary>
  /// Static, so at most one tube in the scene is selected at a time; owners clear it after a pour.
  /// </summary>
  public static mg102_tube m_selected = null;

  public Sprite selfSprite { get { return GetComponent<Sprite>(); } }
  public int index { get { return m_index; } }

  private bool m_swiched;
  public bool swiched {
    get { return m_swiched; }
    set {
      if ( value )
        renderer.material.SetFloat( "_Shininess", 1f );
      else
        renderer.material.SetFloat( "_Shininess", 0 );

      m_swiched = value;
    }
  }

  public Action<mg102_tube> onWrongAnimFinish;
  public Action<mg102_tube> onRightAnimFinish;

  public override void Awake() {
    base.Awake();
  }

  public void Start() {
    m_anim_right.StopAndHide();
    m_anim_wrong.StopAndHide();
    m_useTube.StopAndHide();

    onMouseDown += delegate( MouseResponder mr ) {
      mg102_tube tmp = mr.GetComponent<mg102_tube>();
      // Clicking with nothing selected selects this tube, clicking another tube moves the
      // highlight, and clicking the selected tube again clears it.
      if ( m_selected == null ) {
        swiched = true;
        m_selected = tmp;
      } else if ( m_selected != tmp ) {
        m_selected.swiched = false;
        m_selected = tmp;
        swiched = true;
      } else if ( m_selected == tmp ) {
        m_selected = null;
        swiched = false;
      }


    };
  }

  public void Show() {
    selfSprite.Show();
    foreach ( Sprite sprite in GetObjects<Sprite>( false ) ) {
      sprite.Show();
      sprite.ignoreMouse = true;
    }
  }

  public void Hide() {
    selfSprite.Hide();
    foreach ( Sprite sprite in GetObjects<Sprite>( false ) ) {
      sprite.Hide();
    }
  }

  public void PlayWrongAnim() {
    Hide();

    // The callback fires 0.2 seconds in, alongside the result sequence, not when it ends.
    AddTimer( 0.2f, delegate( Timer t ) {
      m_anim_wrong.ShowAndPlay();
      if ( onWrongAnimFinish != null )
        onWrongAnimFinish( this );
    } );

    m_useTube.onFinish = delegate( CompositionSequence a ) {
      Show();
      m_useTube.StopAndHide();
    };
    m_useTube.ShowAndPlay();
  }

  public void PlayRightAnim() {
    Hide();

    AddTimer( 0.2f, delegate( Timer t ) {
      m_anim_right.ShowAndPlay();
      // Only the tube with index 1 plays the victory sound.
      if ( index == 1 )
        AudioSystem.PlaySound( "102/mg_fluids/victory", false );
      if ( onRightAnimFinish != null )
        onRightAnimFinish( this );
    } );

    m_useTube.onFinish = delegate( CompositionSequence a ) {
      Show();
      m_useTube.StopAndHide();
    };

    m_useTube.ShowAndPlay();
  }
}
