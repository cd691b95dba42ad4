/*
 * Runs a labyrinth minigame in which the player drags a wheel to turn the maze, a ball moves
 * through it under a strong custom gravity, and the scene completes once the door reports a win.
 * Awake sets up the sprite reveal, replaces global gravity (restored in OnDestroy) and hooks the
 * dead-centre zone. Start keeps every child Rigidbody kinematic until the octopus item is applied,
 * which unlocks play. DoUpdate then runs in a fixed order each frame: drag or coast the wheel,
 * start or stop looping sounds from frame-to-frame motion, open or close the door from the two
 * switches, and fade the ball out on a win.
 */
using System;
using UnityEngine;

public class Minigame_15_Labirinth
  : MinigameScene
{
  [SerializeField]
  private GameElement wheel;
  [SerializeField]
  private MouseResponder deadCetre;
  [SerializeField]
  private mg15_labirinth_switch switch1;
  [SerializeField]
  private mg15_labirinth_switch switch2;
  [SerializeField]
  private mg15_labirinth_door door;
  [SerializeField]
  private Sprite ball;
  [SerializeField]
  private Sprite[] m_wheels;
  [SerializeField]
  private Sprite[] m_BoxPart;
  [SerializeField]
  private Sprite[] m_OctopusPart;
  [SerializeField]
  private ActiveZone m_zone_apply_octopus;
  [SerializeField]
  private ActiveRegion m_region_rotation;
  /// <summary>
  /// Starts true so that the stop branch in DoUpdate can run first and silence the ball loop if the
  /// ball starts at rest.
  /// </summary>
  private bool m_ballSoundPlayed = true;
  private float m_interval = 0.7f;
  private float m_intervalBall = 0.2f;
  private Vector3 m_oldBallPos = new Vector3(0.0f, 0.0f, 0.0f);
  private Vector3 m_PhysicsGraviti;
  private Vector2 dragPos;
  private Vector2 axis;
  private float oldAngle;
  private float ttAngle;
  private float inertAngle;
  private float ang;
  private bool isDeadCenter;
  private bool isDrag;
  private bool m_start_hiding;
  private bool m_soundPlayed;
  private float m_tmpAngl;
  private float m_timer;
  private float m_timerBall;

  public bool m_activate { get; private set; }

  public override void Awake()
  {
    base.Awake();
    this.m_returnLocationID = "15_boat_station_inside";
    // Before the box is opened, everything except the two box halves is hidden, and the rest is
    // shown 0.6 seconds later. Once it is open, the rest is shown at once. In both paths the
    // octopus and block sprites are skipped, so they keep their current visibility.
    if (!GameState.Has("15_box_open"))
    {
      foreach (Sprite componentsInChild in this.GetObjects<Sprite>(true))
      {
        if (componentsInChild.name != "BoxPart1" && componentsInChild.name != "BoxPart2")
          componentsInChild.Hide();
      }
      this.AddTimer(0.6f, t =>
      {
        foreach (Sprite componentsInChild in this.GetObjects<Sprite>(true))
        {
          if (componentsInChild.name != "Octopus1" && componentsInChild.name != "Octopus2" && componentsInChild.name != "Blocks2" && componentsInChild.name != "Blocks1" && componentsInChild.name != "Blocks3")
            componentsInChild.Show();
        }
      });
    }
    else
    {
      foreach (Sprite componentsInChild in this.GetObjects<Sprite>(true))
      {
        if (componentsInChild.name != "Octopus1" && componentsInChild.name != "Octopus2" && componentsInChild.name != "Blocks2" && componentsInChild.name != "Blocks1" && componentsInChild.name != "Blocks3")
          componentsInChild.Show();
      }
    }
    // The previous gravity is kept so OnDestroy can restore it, because Physics.gravity is global
    // and would otherwise stay at -700 for every later scene.
    this.m_PhysicsGraviti = Physics.gravity;
    Physics.gravity = new Vector3(0.0f, -700f, 0.0f);
    // Passing false turns collisions between objects on layer 0 back on.
    Physics.IgnoreLayerCollision(0, 0, false);
    // Entering the dead centre cancels any drag, because both drag branches in DoUpdate require
    // isDeadCenter to be false. It also zeroes the angle bookkeeping and limits any coasting spin
    // to ±8 degrees per frame.
    this.deadCetre.onMouseEnter += a =>
    {
      this.isDeadCenter = true;
      this.oldAngle = 0.0f;
      this.ttAngle = 0.0f;
      this.ang = 0.0f;
      if (this.inertAngle > 8f && this.inertAngle > 0f)
        this.inertAngle = 8f;
      else if (this.inertAngle < -8f && this.inertAngle < 0f)
        this.inertAngle = -8f;
    };
    // The early return makes a leave event without a matching enter change nothing.
    this.deadCetre.onMouseLeave += a =>
    {
      if (!this.isDeadCenter)
        return;
      this.isDeadCenter = false;
      this.oldAngle = 0.0f;
      this.ttAngle = 0.0f;
      this.ang = 0.0f;
    };
  }

  public override void Start()
  {
    base.Start();
    this.PlayInternoise("15/mg/idle");
    this.m_activate = false;
    this.readyToPlay = false;
    Physics.IgnoreLayerCollision(0, 0, false);
    GenericPanel<InventoryPanel>.Show();
    GenericPanel<MinigamePanel>.Hide();
    // All child bodies stay frozen until the octopus is applied, so neither the ball nor the
    // blocks can fall before play is unlocked.
    foreach (Rigidbody componentsInChild in this.GetObjects<Rigidbody>(true))
      componentsInChild.isKinematic = true;
    this.ShowTipOnClick(this.m_zone_apply_octopus, "15_empty_octopus");
    // Applying the octopus sets m_activate, enables physics and swaps the inventory panel for the
    // minigame panel. Block sounds are allowed one second later.
    this.AddApplyToolTask("14_octopus", this.m_zone_apply_octopus, task =>
    {
      this.m_activate = true;
      this.m_zone_apply_octopus.Hide();
      this.AddTimer(1f, t =>
      {
        mg15_labirinth_block.m_canPlaySound = true;
        Debug.Log("CanPlay");
      });
      this.readyToPlay = true;
      GenericPanel<InventoryPanel>.Hide();
      GenericPanel<MinigamePanel>.Show();
      foreach (Rigidbody componentsInChild in this.GetObjects<Rigidbody>(true))
        componentsInChild.isKinematic = false;
      // When task.complete is false, the sounds play, the 15_box_open flag is set and the box
      // halves slide apart. When it is true, the same end state is applied at once with no sounds.
      if (!task.complete)
      {
        this.PlaySound("15/mg/move_door", false);
        this.PlaySound("15/insert_octopus", false);
        GameState.Set("15_box_open", true);
        this.m_OctopusPart[0].Show();
        this.m_OctopusPart[1].Show();
        this.m_BoxPart[0].gameObject.AddComponent<PositionChanger>().Change(new Vector3(-263.4951f, 384f, -450f), 0.2f, 1f, ChangeType.StartToEnd);
        this.m_BoxPart[1].gameObject.AddComponent<PositionChanger>().Change(new Vector3(1277.569f, 384f, -450f), 0.2f, 1f, ChangeType.StartToEnd);
      }
      else
      {
        this.m_OctopusPart[0].Hide();
        this.m_OctopusPart[1].Hide();
        this.m_BoxPart[0].Hide();
        this.m_BoxPart[1].Hide();
      }
    }, false);
  }

  /// <summary>
  /// Puts the wheel back to zero rotation and the ball at its fixed start position, fully opaque.
  /// m_oldBallPos is synced afterwards, so DoUpdate does not read the jump as ball movement.
  /// </summary>
  public void Reset()
  {
    this.wheel.gameObject.transform.eulerAngles = Vector3.zero;
    this.ball.gameObject.transform.localPosition = new Vector3(187.5652f, -65.38293f, -100f);
    this.ball.gameObject.transform.eulerAngles = Vector3.zero;
    this.ball.opacity = 1f;
    this.ball.Show();
    this.m_oldBallPos = this.ball.gameObject.transform.localPosition;
  }

  public override void DoUpdate(float timeDelta)
  {
    base.DoUpdate(timeDelta);
    // A drag starts only on a press inside the rotation region, away from the dead centre, and not
    // on a box half unless both halves are hidden.
    if (Input.GetMouseButtonDown(0) && this.AlphaCast(this.m_region_rotation.collider) && !this.isDeadCenter && (!this.AlphaCast(this.m_BoxPart[0].collider) && !this.AlphaCast(this.m_BoxPart[1].collider) || !this.m_BoxPart[0].visible && !this.m_BoxPart[1].visible))
    {
      this.dragPos = this.wheel.transform.position;
      // The grab angle is the mouse's angle from straight up around the wheel centre, signed
      // negative on the right, with the wheel's current rotation folded in so the wheel does not
      // snap. For example, with the wheel at 30 and the mouse directly right, oldAngle = -(90+30)
      // = -120. The next frame gives ang = -90 - (-120) = 30, which keeps the current rotation.
      this.axis = new Vector2(App.mousePosition.x, App.mousePosition.y) - this.dragPos;
      this.oldAngle = Vector2.Angle(this.axis, new Vector2(0.0f, 1f));
      this.oldAngle += (App.mousePosition.x > this.dragPos.x ? 1f : -1f) * this.wheel.transform.eulerAngles.z;
      if (App.mousePosition.x > this.dragPos.x)
        this.oldAngle *= -1f;
      if (this.oldAngle > 360f)
        this.oldAngle -= 360f;
      this.isDrag = true;
    }
    // While dragging, the wheel follows the mouse, and the decorative wheel sprites turn by the
    // opposite angle. inertAngle records this frame's change so the wheel can coast after release.
    if (Input.GetMouseButton(0) && !this.isDeadCenter && this.isDrag)
    {
      this.dragPos = this.wheel.transform.position;
      this.axis = new Vector2(App.mousePosition.x, App.mousePosition.y) - this.dragPos;
      this.ang = Vector2.Angle(this.axis, new Vector2(0.0f, 1f));
      if (App.mousePosition.x > this.dragPos.x)
        this.ang *= -1f;
      this.ang -= this.oldAngle;
      this.inertAngle = this.ang - this.ttAngle;
      this.wheel.transform.eulerAngles = new Vector3(0.0f, 0.0f, this.ang);
      foreach (Sprite wheel in this.m_wheels)
        wheel.transform.eulerAngles = new Vector3(0.0f, 0.0f, -this.ang);
      this.ttAngle = this.ang;
    }
    else
    {
      // After release the last per-frame change keeps turning the wheel and is then clamped to ±20
      // and cut by a tenth each frame, for example 20 → 18 → 16.2. The clamp runs after the
      // rotation is applied, so the first coasting frame uses the unclamped value.
      this.isDrag = false;
      this.wheel.transform.eulerAngles = new Vector3(0.0f, 0.0f, this.wheel.transform.eulerAngles.z + this.inertAngle);
      foreach (Sprite wheel in this.m_wheels)
        wheel.transform.eulerAngles = new Vector3(0.0f, 0.0f, wheel.transform.eulerAngles.z - this.inertAngle);
      if (this.inertAngle > 20f && this.inertAngle > 0f)
        this.inertAngle = 20f;
      else if (this.inertAngle < -20f && this.inertAngle < 0f)
        this.inertAngle = -20f;
      this.inertAngle -= this.inertAngle / 10f;
    }
    // The wheel-turning loop stops only after 0.7 seconds in which both the drag angle and the
    // coast are under 0.1 per frame. It starts again on any motion, but only once 15_box_open is
    // set.
    if (Mathf.Abs(this.m_tmpAngl - this.ang) < 0.1f && Mathf.Abs(this.inertAngle) < 0.1f)
    {
      if (this.m_soundPlayed)
      {
        this.m_timer += timeDelta;
        if (this.m_timer >= this.m_interval)
        {
          this.StopSound("15/mg/move_circle");
          this.m_soundPlayed = false;
          this.m_timer = 0.0f;
        }
      }
    }
    else if (!this.m_soundPlayed && GameState.Has("15_box_open"))
    {
      this.PlaySound("15/mg/move_circle", true);
      this.m_soundPlayed = true;
      Debug.Log("aaaaaaaaaaaaa");
    }
    // The ball's rolling loop works the same way: it stops after 0.2 seconds of less than 0.1
    // units of movement per frame and restarts as soon as the ball moves.
    if (Mathf.Abs(this.ball.transform.localPosition.x - this.m_oldBallPos.x) < 0.1f && Mathf.Abs(this.ball.transform.localPosition.y - this.m_oldBallPos.y) < 0.1f)
    {
      if (this.m_ballSoundPlayed)
      {
        this.m_timerBall += timeDelta;
        if (this.m_timerBall >= this.m_intervalBall)
        {
          this.StopSound("15/mg/ball_move");
          this.m_ballSoundPlayed = false;
          this.m_timerBall = 0.0f;
        }
      }
    }
    else if (!this.m_ballSoundPlayed)
    {
      this.PlaySound("15/mg/ball_move", true);
      this.m_ballSoundPlayed = true;
    }
    // These previous-frame values must be stored after both checks above, because the checks
    // compare against them.
    this.m_oldBallPos = this.ball.gameObject.transform.localPosition;
    this.m_tmpAngl = this.ang;
    // The door is rechecked every frame, so it closes again as soon as either switch turns off.
    if (this.switch1.swtichOn && this.switch2.swtichOn)
      this.door.Open();
    else
      this.door.Close();
    // m_start_hiding makes the win sequence start only once, even though isWin stays set on later
    // frames.
    if (!this.door.isWin || this.m_start_hiding)
      return;
    this.m_start_hiding = true;
    // The ball is faded out with an OpacityChanger, and OnComplete is called only when that fade
    // finishes.
    this.ball.gameObject.AddComponent<OpacityChanger>().Change(0.0f, 0.0f, 0.5f, ChangeType.StartToEnd).onFinish += (Action) (() =>
    {
      Debug.Log("Win!!!");
      this.OnComplete();
    });
  }

  public override void OnSkip() => base.OnSkip();

  public override void OnDestroy()
  {
    Physics.gravity = this.m_PhysicsGraviti;
    base.OnDestroy();
  }

  /// <summary>
  /// Casts a ray along +z from z = -10000, 11000 units long, through the mouse position. It reports
  /// any hit on the given collider and returns false when the collider is null.
  /// </summary>
  private bool AlphaCast(Collider castSprite, float alphaFactor = 0.1f)
  {
    if (castSprite != null)
    {
      RaycastHit hitInfo;
      if (castSprite.Raycast(new Ray(new Vector3(App.mousePosition.x, App.mousePosition.y, -10000f), new Vector3(0.0f, 0.0f, 1f)), out hitInfo, 11000f))
        return true;
    }
    return false;
  }

  /// <summary>
  /// Stops the plate loop that the labyrinth blocks start, since that loop is played on this scene.
  /// </summary>
  public override void OnLeave()
  {
    base.OnLeave();
    AudioSystem.StopSound("15/mg/plate_move");
  }
}
