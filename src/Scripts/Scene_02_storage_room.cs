/*
 * Runs the storage room scene. Awake wires the zones to tips, zoom scenes and a link back to the
 * laboratory, and hides every layer that depends on progress. Start and each OnZoomClose then call
 * ValidateLayers, which shows those layers from GameState flags set inside the zoom scenes. Two
 * rat animations loop on random timers. While the tutorial is open, the scene drives steps 6 to 8
 * and reopens the board zoom for steps 9 to 11.
 */
using System;
using UnityEngine;

public class Scene_02_storage_room : QuestScene
{
  [SerializeField]
  private ActiveZone m_portalBack;

  [SerializeField]
  private ActiveZone m_zoneBoard;

  [SerializeField]
  private ActiveZone m_zoneHourglass;

  [SerializeField]
  private ActiveZone m_zoneShelf;

  [SerializeField]
  private ActiveZone m_zoneLock;

  [SerializeField]
  private ActiveZone m_zoneTable;

  [SerializeField]
  private ActiveZone m_zoneTipBucket;

  [SerializeField]
  private Sprite m_layerDoorClosed;

  [SerializeField]
  private Sprite m_layerTableOpened;

  [SerializeField]
  private Sprite m_layerHourglassBroken;

  [SerializeField]
  private Sprite m_layerBoardNew;

  [SerializeField]
  private Sprite m_layerHummer;

  [SerializeField]
  private CompositionSequence m_animationRats1;

  [SerializeField]
  private CompositionSequence m_animationRats2;

  [SerializeField]
  private CompositionSequence m_animationDoorOpen;

  public override void Awake()
  {
    base.Awake();
    m_returnLocationID = "01_laboratory";
    AudioSystem.PlayInternoise("02/internoise");
    ShowTipOnClick(m_zoneTipBucket, new string[1]
    {
      "02_empty_bucket"
    });
    RegisterClosesApplyTool("02_sponge", m_zoneBoard);
    RegisterClosesApplyTool("02_hammer", m_zoneHourglass);
    RegisterClosesApplyTool("02_hammer", m_zoneTable);
    RegisterClosesApplyTool("02_key", m_zoneLock);
    CreateLevelLink(m_portalBack, "01_laboratory", Cursor.Type.MoveDown);
    CreateZoomLink(m_zoneBoard, "02_zoom_board");
    CreateZoomLink(m_zoneHourglass, "02_zoom_hourglass");
    CreateZoomLink(m_zoneLock, "02_zoom_lock");
    CreateZoomLink(m_zoneShelf, "02_zoom_shelf");
    CreateZoomLink(m_zoneTable, "02_zoom_table");
    m_zoneShelf.Hide();
    m_animationRats1.Stop();
    m_animationRats2.Stop();
    m_animationDoorOpen.Stop();
    m_animationDoorOpen.Hide();
    m_layerTableOpened.Hide();
    m_layerHourglassBroken.Hide();
    m_layerBoardNew.Hide();
  }

  public override void Start()
  {
    base.Start();
    AddTutorial();
    ValidateLayers();
    RandomAnimationRats1();
    RandomAnimationRats2();
  }

  /// <summary>
  /// Waits a random 5 to 15 seconds, then plays the first rat animation with its sound. It sets
  /// onFinish to call this method again, so the loop re-arms itself for as long as the scene runs.
  /// RandomAnimationRats2 does the same on its own timer, so the two groups drift out of step.
  /// </summary>
  private void RandomAnimationRats1()
  {
    int delay = Randomizer.Int(5, 15);
    AddTimer(delay, (Timer t) =>
    {
      m_animationRats1.Play();
      PlaySound("02/mouses");
      m_animationRats1.onFinish = a => RandomAnimationRats1();
    });
  }

  private void RandomAnimationRats2()
  {
    int delay = Randomizer.Int(5, 15);
    AddTimer(delay, (Timer t) =>
    {
      m_animationRats2.Play();
      PlaySound("02/mouses");
      m_animationRats2.onFinish = a => RandomAnimationRats2();
    });
  }

  /// <summary>
  /// Flags set inside a zoom, such as a clean board or an opened shelf, only appear here because
  /// ValidateLayers runs again when the zoom closes.
  /// </summary>
  public override void OnZoomClose(ZoomScene zoom)
  {
    base.OnZoomClose(zoom);
    ValidateLayers();
  }

  private void ValidateLayers()
  {
    if (GameState.Has("02_shelf_opened"))
    {
      // This is the first pass after the lock zoom sets 02_shelf_opened. The companion flag is set
      // before the timer, so another ValidateLayers call during the animation takes the else
      // branch instead of replaying the door.
      if (!GameState.Has("02_shelf_is_opened"))
      {
        GameState.SetIfNot("02_shelf_is_opened", true);
        // The zoom-out time covers the 0.3 s delay plus the door animation, e.g. 0.3 + 1.2 = 1.5 s
        // for a 1.2 s sequence. The shelf zone only appears when the animation finishes.
        ZoomOut(0.3f + m_animationDoorOpen.duration);
        AddTimer(0.3f, (Timer t) =>
        {
          m_layerDoorClosed.Hide();
          PlaySound("02/open_door");
          m_animationDoorOpen.ShowAndPlay();
          m_animationDoorOpen.onFinish = a => m_zoneShelf.Show();
        });
      }
      else
      {
        // On later visits the door sequence is shown through Rewind(true) with no sound. The shelf
        // zone stays hidden once its zoom has been disabled.
        m_layerDoorClosed.Hide();
        m_animationDoorOpen.Show();
        m_animationDoorOpen.Rewind(true);
        if (!GameState.Has("02_zoom_shelf_disabled"))
          m_zoneShelf.Show();
      }
    }
    if (GameState.Has("02_table_opened"))
      m_layerTableOpened.Show();
    if (GameState.Has("02_take_hammer"))
      m_layerHummer.Hide();
    if (GameState.Has("02_board_clean"))
      m_layerBoardNew.Show();
    if (!GameState.Has("02_hourglass"))
      return;
    m_layerHourglassBroken.Show();
  }

  public override Vector2? HintCandidate()
  {
    Vector2? hintCandidate = base.HintCandidate();
    // Used only when the base class finds no hint: with the key inserted but the lock zoom not yet
    // disabled, the hint points at the lock zone.
    if (!hintCandidate.HasValue && GameState.Has("02_inserted_key") && !GameState.Has("02_zoom_lock_disabled"))
      return new Vector2?((Vector2) m_zoneLock.transform.position);
    return hintCandidate;
  }

  private void AddTutorial()
  {
    // GameState.Get defaults to true, so with no tutorial_closed entry the tutorial counts as
    // closed and nothing here runs.
    if (!(bool) GameState.Get("tutorial_closed", true))
    {
      Tutorial.CreateTutorial(this);
      PrepareInfoForTutorial();
      // The step checks are separate ifs, not else-ifs. If CurrentStepDone(5) advances the current
      // step, the step-6 block below runs in the same call.
      if (Tutorial.GetCurrentStep() == 5)
        Tutorial.CurrentStepDone(5);
      if (Tutorial.GetCurrentStep() == 6)
      {
        IngamePanel.BacklightReturnButton();
        AddTimer(0.2f, (Timer t) =>
        {
          // After 0.2 s the inventory is closed and made to ignore the mouse for step 6. The
          // dismissal callback and OnPortalBackClick restore it.
          GenericPanel<InventoryPanel>.instance.UnlockInventory(null);
          InventoryPanel.DoClose();
          GenericPanel<InventoryPanel>.instance.IgnoreMouse = true;
        });
        Tutorial.ShowSecondArrow(new Vector2(589f, 133f), 221f);
        Tutorial.ShowCurrentStep();
        m_portalBack.userInfo["cursorShowed"] = true;
        // Copies the portal's cursor image 110 units nearer on z and parents it to the portal. It
        // is named so OnBecameTop and OnResignTop can find and fade it, and it is destroyed when
        // step 6 is dismissed.
        Sprite sp = TouchScreenHint.CopyCursor(App.cursors[m_portalBack.cursor], new Vector3(m_portalBack.transform.position.x, m_portalBack.transform.position.y, m_portalBack.transform.position.z - 110f), m_portalBack.transform);
        sp.ignoreMouse = true;
        sp.opacity = 1f;
        sp.name = "tutorial_help_cursor";
        IngamePanel.BacklightObject(sp);
        Tutorial.HideTutorialByMouseClick(6, (Action) (() =>
        {
          IngamePanel.SetHintButtonIgnoreMouse(false);
          IngamePanel.SetReturnButtonIgnoreMouse(true);
          GenericPanel<InventoryPanel>.instance.IgnoreMouse = false;
          UnityEngine.Object.Destroy(sp.gameObject);
          Tutorial.HideSecondArrow();
          Tutorial.ShowCurrentStep();
        }));
      }
      if (Tutorial.GetCurrentStep() == 7)
      {
        AddTimer(0.2f, (Timer t) => IngamePanel.instance.hintCooldown = 0.0f);
        Tutorial.ShowCurrentStep();
      }
      if (Tutorial.GetCurrentStep() == 8)
        Tutorial.ShowCurrentStep();
      // Only steps 9, 10 and 11 get past this check. They are handled in the board zoom, so that
      // zoom is reopened after 0.5 s.
      if (Tutorial.GetCurrentStep() <= 8 || Tutorial.GetCurrentStep() >= 12)
        return;
      AddTimer(0.5f, (Timer t) => App.LoadScreen("02_zoom_board"));
    }
  }

  private void PrepareInfoForTutorial()
  {
    Tutorial.AddTutorialStep(6, "02_return", "02_return_click", App.isPhone ? new Vector2(708f, 321f) : new Vector2(738f, 321f), App.isPhone ? new Vector2(854f, 135f) : new Vector2(886f, 121f), App.isPhone ? 340 : 320, m_portalBack);
    Tutorial.AddTutorialStep(7, "02_hint", "02_hint_click", App.isPhone ? new Vector2(704f, 298f) : new Vector2(715f, 295f), App.isPhone ? new Vector2(920f, 98f) : new Vector2(931f, 95f), 310f, null);
    Tutorial.AddTutorialStep(8, "02_zoom", "02_zoom_click", new Vector2(510f, 595f), new Vector2(775f, 630f), 340f, m_zoneBoard);
    m_portalBack.onMouseClick += new Action<MouseResponder>(OnPortalBackClick);
  }

  /// <summary>
  /// Finishes step 6 when the portal is clicked and restores inventory mouse input. It then
  /// unsubscribes itself, so later portal clicks skip it.
  /// </summary>
  private void OnPortalBackClick(MouseResponder m)
  {
    if (Tutorial.GetCurrentStep() != 6)
      return;
    Tutorial.CurrentStepDone(6);
    Tutorial.HideSecondArrow();
    Tutorial.HideTutorial();
    Tutorial.HideInputBlocker();
    Tutorial.HideZoneForClick();
    GenericPanel<InventoryPanel>.instance.IgnoreMouse = false;
    m_portalBack.onMouseClick -= new Action<MouseResponder>(OnPortalBackClick);
  }

  public override void OnBecameTop()
  {
    if (!(bool) GameState.Get("tutorial_closed", true))
    {
      Tutorial.CreateTutorial(this);
      // Only steps 6 to 8 fade back in when this scene becomes top again. OnResignTop fades the
      // tutorial out when a zoom opens on top.
      if (Tutorial.GetCurrentStep() > 5 && Tutorial.GetCurrentStep() < 9)
        Tutorial.FadeInTutorial();
      if (Tutorial.GetCurrentStep() == 6)
        m_portalBack.GetObject<Sprite>("tutorial_help_cursor", true).FadeIn();
    }
    base.OnBecameTop();
  }

  public override void OnResignTop()
  {
    if (!(bool) GameState.Get("tutorial_closed", true))
    {
      Tutorial.FadeOutTutorial();
      if (Tutorial.GetCurrentStep() == 6)
        m_portalBack.GetObject<Sprite>("tutorial_help_cursor", true).FadeOut();
    }
    base.OnResignTop();
  }

  public override void OnLeave()
  {
    if (!(bool) GameState.Get("tutorial_closed", true))
      Tutorial.HideTutorial();
    base.OnLeave();
  }
}
