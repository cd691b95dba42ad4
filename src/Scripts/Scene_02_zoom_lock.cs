/*
 * Runs the lock close-up. The key is inserted as an apply-tool task, and once 02_board_clean is
 * also set, the wheels get a hand cursor and mouse handlers. When three wheels report their win
 * position, the unlocked layers fade in after 1 s. At the same time 02_shelf_opened is set for the
 * storage room, and the zoom disables itself at 2 s.
 */
using System;
using UnityEngine;

public class Scene_02_zoom_lock : ZoomScene
{
  [SerializeField]
  private MG02_Lock_Wheel[] Wheels;
  [SerializeField]
  private MG02_Lock_Wheel[] Unlocked_Wheels;

  [SerializeField]
  private ActiveZone m_zoneApplyKey;

  [SerializeField]
  private ActiveZone m_zoneTipNeedCode;

  [SerializeField]
  private Sprite m_layerLock;

  [SerializeField]
  private Sprite m_layerLockMask;

  [SerializeField]
  private Sprite m_layerLockOpenMask;

  [SerializeField]
  private Sprite m_layerLockOpen;

  [SerializeField]
  private CompositionSequence m_animationInsertKey;

  [SerializeField]
  private CompositionSequence m_animationMechanismOpen;

  /// <summary>
  /// Set when the solved state is first reached. Later clicks still count wheels but cannot start
  /// the opening again.
  /// </summary>
  private bool m_startOpening;

  public override void Awake()
  {
    base.Awake();
    GlobalHint.RegisterMiniQuestInfo(name, Wheels[1].name, "02_board_clean", true);
    ShowTipOnClick(m_zoneApplyKey, new string[1]
    {
      "02_zoom_apply_key"
    });
    ShowTipOnClick(m_zoneTipNeedCode, new string[1]
    {
      "02_zoom_need_code"
    });
    m_layerLockOpenMask.Hide();
    m_layerLockOpen.Hide();
    foreach (MG02_Lock_Wheel unlockedWheel in Unlocked_Wheels)
      unlockedWheel.Hide();
    m_animationInsertKey.Stop();
    m_animationMechanismOpen.Stop();
  }

  public override void Start()
  {
    base.Start();
    if (GameState.Has("02_board_clean"))
      m_zoneTipNeedCode.Hide();
    AddApplyToolTask("02_key", m_zoneApplyKey, task =>
    {
      m_zoneApplyKey.Hide();
      if (!task.complete)
      {
        GameState.Set("02_inserted_key", true);
        // The insert sound starts 0.5 s in and chains the rotate sound. The mechanism animation
        // and lock sounds follow once the insert animation finishes.
        AddTimer(0.5f, time =>
        {
          AudioItem audioItem = PlaySound("02/insert_key");
          audioItem.onFinish += t => PlaySound("02/rotate_key");
        });
        m_animationInsertKey.Play();
        m_animationInsertKey.onFinish = seq =>
        {
          m_animationInsertKey.Hide();
          m_animationMechanismOpen.Rewind(true);
          m_animationMechanismOpen.Rewind();
          m_animationMechanismOpen.Play();
          AudioItem audioItem = PlaySound("02/open_lock");
          audioItem.onFinish += t => PlaySound("02/open_lock_2");
          AddTimer(2f, a =>
          {
            if (GameState.Has("02_board_clean"))
              ShowTip("02_zoom_code_saw");
            else
              ShowTip("02_zoom_need_code");
          });
        };
        // At 3.07 s the wheels become usable, but only if the board is already clean. Otherwise a
        // later visit activates them from the completed-task branch.
        AddTimer(3.07f, t =>
        {
          if (!GameState.Has("02_board_clean"))
            return;
          WheelsActivate();
          m_zoneTipNeedCode.Hide();
        });
      }
      else
      {
        m_animationInsertKey.Hide();
        m_animationMechanismOpen.Rewind();
        m_animationMechanismOpen.Rewind(true);
        if (!GameState.Has("02_board_clean"))
          return;
        WheelsActivate();
      }
    }, false);
    RecalcTasksFlag();
  }

  private void WheelsActivate()
  {
    // Handlers are assigned with =, so calling this again replaces them rather than stacking them.
    foreach (MG02_Lock_Wheel lockWheel in Wheels)
      lockWheel.cursor = Cursor.Type.HandAnimated;
    foreach (MG02_Lock_Wheel lockWheel in Wheels)
    {
      lockWheel.onMouseDown = OnWheelMouseDown;
      lockWheel.onMouseEnter = OnWheelMouseEnter;
      lockWheel.onMouseLeave = OnWheelMouseLeave;
    }
  }

  public void OnWheelMouseDown(MouseResponder m)
  {
    // Wheels stop turning once the shelf flag is set, though the count below still runs on every
    // click.
    if (m.GetComponent<MG02_Lock_Wheel>().readyToClick && !GameState.Has("02_shelf_opened"))
    {
      PlaySound("02/ring_rotate");
      m.GetComponent<MG02_Lock_Wheel>().RotationDown();
    }
    int wheelsInPlace = 0;
    foreach (MG02_Lock_Wheel lockWheel in Wheels)
    {
      if (lockWheel.GetComponent<MG02_Lock_Wheel>().isWinPos())
        ++wheelsInPlace;
    }
    // Exactly three wheels must be in place: a count of 3 starts the opening, while 2 does
    // nothing.
    if (wheelsInPlace != 3 || m_startOpening)
      return;
    m_startOpening = true;
    AddTimer(1f, t =>
    {
      PlaySound("02/lock_unlock");
      foreach (MG02_Lock_Wheel wheel in Wheels)
        wheel.Hide();
      m_animationMechanismOpen.Hide();
      m_layerLock.FadeOut();
      m_layerLockMask.FadeOut();
      m_layerLockOpenMask.FadeIn();
      m_layerLockOpenMask.Show();
      m_layerLockOpen.FadeIn();
      m_layerLockOpen.Show();
      foreach (MG02_Lock_Wheel lockWheel in Unlocked_Wheels)
      {
        lockWheel.Show();
        lockWheel.FadeIn();
      }
    });
    // The flag is set at once while the visual swap waits 1 s. The zoom disables at 2 s, after the
    // swap has begun.
    GameState.Set("02_shelf_opened", true);
    DisableAt(2f);
  }

  /// <summary>
  /// Hover drops _Shininess to 0 and leaving restores 1, which highlights the wheel under the
  /// pointer.
  /// </summary>
  public void OnWheelMouseEnter(MouseResponder m) => m.renderer.material.SetFloat("_Shininess", 0.0f);

  public void OnWheelMouseLeave(MouseResponder m) => m.renderer.material.SetFloat("_Shininess", 1f);

  public override Vector2? HintCandidate()
  {
    Vector2? hintCandidate = base.HintCandidate();
    // With the key zone hidden after insertion and no base hint, the hint points at the need-code
    // zone.
    if (!hintCandidate.HasValue && !m_zoneApplyKey.visible)
      return new Vector2?((Vector2) m_zoneTipNeedCode.transform.position);
    return hintCandidate;
  }
}
