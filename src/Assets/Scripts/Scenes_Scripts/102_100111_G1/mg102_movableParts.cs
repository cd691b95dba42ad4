/*
 * Draggable part on a grid PartsField whose cells hold part indices, with 0 as empty. A press
 * records the part and pointer, DoUpdate slides it along the drag direction while the field allows
 * it, and release snaps it to the nearest cell. Each cell change rewrites the index in the field
 * and calls SetLightsAction, while counter drives the green light through swich. partsField must
 * be assigned before any move.
 */
using System;
using UnityEngine;
using MG_Tools;

public class mg102_movableParts : Sprite {

  [SerializeField]
  private int m_index = -1;
  [SerializeField]
  private Sprite m_greenLight;
  [SerializeField]
  private bool m_isReceiver;


  [SerializeField]
  private bool m_leftLightPort;
  [SerializeField]
  private bool m_rightLightPort;
  [SerializeField]
  private bool m_topLightPort;
  [SerializeField]
  private bool m_buttomLightPort;

  public int index { get { return m_index; } }
  public bool leftLightPort { get { return m_leftLightPort; } }
  public bool rightLightPort { get { return m_rightLightPort; } }
  public bool topLightPort { get { return m_topLightPort; } }
  public bool buttomLightPort { get { return m_buttomLightPort; } }
  public bool isReceiver { get { return m_isReceiver; } }

  private bool m_swich;
  private int m_counter;

  /// <summary>
  /// Receivers light at four or more, other parts at one or more; a counter of 2 lights a plain
  /// part but not a receiver.
  /// </summary>
  public int counter {
    get { return m_counter; }
    set {
      m_counter = value;
      if ( isReceiver && m_counter >= 4 ) swich = true;
      else if ( !isReceiver && m_counter >= 1 ) swich = true;
      else swich = false;
    }
  }

  private minigame_102_microcircuit.PartsField m_partsField;
  public Point oldCoords = new Point( -1, -1 );
  public Point coords = new Point( -1, -1 );
  public Point currentPos {
    get { return coords; }
    set {
      // oldCoords takes the current cell only when it differs from both oldCoords and the new
      // value, so repeated sets of the same cell leave the previous cell intact.
      if ( oldCoords != coords && coords != value )
        oldCoords = coords;
      coords = value;
      MoveFieldMarker();
      if ( SetLightsAction != null )
        SetLightsAction();
    }
  }

  private Vector2 m_oldCurrPos = Vector2.zero;
  private MG_Tools.Direction m_prevDir = MG_Tools.Direction.None;

  public bool swich {
    get { return m_swich; }
    set {
      if ( value == true ) {
        m_greenLight.Show();
        m_greenLight.ignoreMouse = true;
      } else
        m_greenLight.Hide();
      m_swich = value;
    }
  }

  public minigame_102_microcircuit.PartsField partsField {
    get { return m_partsField; }
    set {
      m_partsField = value;
      // Snaps the part to the center of the cell its position falls in and marks it in the field;
      // oldCoords starts equal to coords.
      coords = m_partsField.GetCoordByCenter( transform.position );
      oldCoords = coords;
      transform.position = m_partsField.GetNearestPos( coords );
      MoveFieldMarker();
    }
  }

  public Action SetLightsAction;

  private mg102_movableParts m_clicked;
  public Vector3 NewPos( MG_Tools.Direction dir, float distance ) {
    Vector2 tmpDir = new Vector2(0, 0);
    if ( dir == MG_Tools.Direction.Left )
      tmpDir = new Vector2( -1, 0 );
    else if ( dir == MG_Tools.Direction.Right )
      tmpDir = new Vector2( 1, 0 );
    else if ( dir == MG_Tools.Direction.Up )
      tmpDir = new Vector2( 0, 1 );
    else if ( dir == MG_Tools.Direction.Down )
      tmpDir = new Vector2( 0, -1 );

    // Steps are capped at 30 units, and a zero remainder after division by 2 trims 0.1, so 30
    // becomes 29.9; Direction.None returns the current x and y.
    if ( distance > 30 ) distance = 30;
    if ( distance % 2 == 0 )
      distance -= 0.1f;
    return new Vector3( transform.position.x + tmpDir.x * distance, transform.position.y + tmpDir.y * distance, -100 );
  }

  private float m_passDistance = 0;
  public float distance = 0;
  public void MoveFieldMarker( bool init = false ) {
    // Clears every cell already carrying this index before writing the new one, unless init is
    // set.
    if ( !init )
      foreach ( Point pos in m_partsField.FindeAllPosByDig( index ) )
        m_partsField[pos.x, pos.y] = 0;

    if ( coords.y > m_partsField.height || coords.y < 0 || coords.x > m_partsField.height || coords.x < 0 )
      Debug.Log( "Errore!!!!:" + coords );

    if ( index == 0 )
      Debug.Log( "Errore!!!" );

    m_partsField[coords.y, coords.x] = index;
  }

  public override void Awake() {
    base.Awake();
  }

  public override void Start() {
    base.Start();

    onMouseDown += delegate( MouseResponder mr ) {
      m_clicked = mr.GetComponent<mg102_movableParts>();
      // The press point is kept only when no drag is active; release resets it to zero.
      if ( m_oldCurrPos == Vector2.zero )
        m_oldCurrPos = App.mousePosition;
    };
  }

  public override void DoUpdate( float timeDelta ) {
    base.DoUpdate( timeDelta );

    if ( m_clicked != null ) {
      MG_Tools.Direction dir = m_partsField.CurrDirection( m_oldCurrPos, App.mousePosition2D, ref distance );
      // On a new non-None direction the part's cell is resynced, and after travelling more than
      // one cell width it is snapped to that cell's center.
      if ( dir != m_prevDir && dir != MG_Tools.Direction.None ) {
        Debug.Log( "change Dir " + dir );
        m_clicked.currentPos = m_partsField.GetCoordByCenter( m_clicked.transform.position );
        m_prevDir = dir;
        if ( m_passDistance > partsField.cellWidth )
          m_clicked.transform.position = m_partsField.GetNearestPos( m_partsField.GetCoordByCenter( m_clicked.transform.position ) );
      }
      distance = (m_oldCurrPos - App.mousePosition2D).magnitude;
      m_oldCurrPos = App.mousePosition2D;
      // The step is accepted only when the field allows it, treating empty cells and cells with
      // this part's own index as passable.
      if ( m_partsField.IsAllowDirectionB( m_clicked.NewPos( dir, distance ), dir, new int[] { 0, index } ) ) {
        m_clicked.transform.position = m_clicked.NewPos( dir, distance );
        m_passDistance += distance;
        m_clicked.currentPos = m_partsField.GetCoordByCenter( m_clicked.transform.position );
      }
    }
    // Releasing the left button snaps the dragged part to its nearest cell, commits that cell and
    // ends the drag.
    if ( Input.GetMouseButtonUp( 0 ) && m_clicked != null ) {
      m_clicked.transform.position = m_partsField.GetNearestPos( m_partsField.GetCoordByCenter( m_clicked.transform.position ) );
      m_clicked.currentPos = m_partsField.GetCoordByCenter( m_clicked.transform.position );
      m_clicked = null;
      m_oldCurrPos = Vector2.zero;
    }

  }

  public new void Show() {
    base.Show();
    foreach ( Sprite sprite in GetObjects<Sprite>( true ) ) {
      sprite.Show();
    }
  }

  public new void Hide() {
    base.Hide();
    foreach ( Sprite sprite in GetObjects<Sprite>( true ) ) {
      sprite.Hide();
    }
  }
}
