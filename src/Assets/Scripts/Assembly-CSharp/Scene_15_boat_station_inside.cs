/*
 * Runs the boat station interior hub and keeps its layers, animations and zones in step with
 * game-state flags. Awake wires zoom, minigame and level links and hides what is not yet
 * reachable. Start registers two watcher eyes and the Benny trigger and starts ambient rat
 * animations. ValidateLayer runs on Start and again after each zoom closes, because the zooms set
 * the flags it reads. One-shot flags make the boat-lowering and gate-opening animations play only
 * once; later visits jump to their end state.
 */
using UnityEngine;

public class Scene_15_boat_station_inside
  : QuestScene
{
  [SerializeField]
  private Sprite m_layerMaskController;
  [SerializeField]
  private Sprite m_layerPaperCat;
  [SerializeField]
  private ActiveZone m_zoneThresholdWithBenny;
  [SerializeField]
  private ActiveZone m_zoneZoomThreshold;
  [SerializeField]
  private ActiveZone m_zoneZoomMGLabirinth;
  [SerializeField]
  private ActiveZone m_zoneZoomControlPanel;
  [SerializeField]
  private ActiveZone m_zoneZoomBoat;
  [SerializeField]
  private ActiveZone m_zoneZoomTable;
  [SerializeField]
  private CompositionSequence m_animationRat1;
  [SerializeField]
  private CompositionSequence m_animationRat2;
  [SerializeField]
  private CompositionSequence m_animationBoatTop;
  [SerializeField]
  private CompositionSequence m_animationBoatDown;
  [SerializeField]
  private CompositionSequence m_animationGateOpening;
  [SerializeField]
  private CompositionSequence m_animationCycleOpenGate;
  [SerializeField]
  private ActiveZone m_zoneEyeLarvaHide;
  [SerializeField]
  private ActiveZone m_zoneEyeLarvaIdle;
  [SerializeField]
  private CompositionSequence m_eyeLarvaCome;
  [SerializeField]
  private CompositionSequence m_eyeLarvaHide;
  [SerializeField]
  private CompositionSequence m_eyeLarvaIdle;
  [SerializeField]
  private ActiveZone m_zoneEyeSpiderHide;
  [SerializeField]
  private ActiveZone m_zoneEyeSpiderIdle;
  [SerializeField]
  private CompositionSequence m_eyeSpiderCome;
  [SerializeField]
  private CompositionSequence m_eyeSpiderHide;
  [SerializeField]
  private CompositionSequence m_eyeSpiderIdle;

  public override void Awake()
  {
    base.Awake();
    this.m_returnLocationID = "14_boat_station";
    // Registers the control-panel zone for the 15_button item.
    this.RegisterClosesApplyTool("15_button", this.m_zoneZoomControlPanel);
    AudioSystem.PlayInternoise("15/main");
    this.CreateZoomLink(this.m_zoneZoomBoat, "15_zoom_boat");
    this.CreateZoomLink(this.m_zoneZoomTable, "15_zoom_table");
    this.CreateZoomLink(this.m_zoneZoomControlPanel, "15_zoom_control_panel");
    this.CreateLevelLink("portal_back", "14_boat_station", Cursor.Type.MoveDown);
    this.CreateZoomLink(this.m_zoneZoomThreshold, "15_zoom_threshold");
    this.CreateMGLink(this.m_zoneZoomMGLabirinth, "15_mg_labirinth", Cursor.Type.Zoom);
    this.m_zoneZoomBoat.Hide();
    this.m_zoneZoomThreshold.Hide();
    this.m_zoneThresholdWithBenny.Hide();
    this.m_animationBoatDown.Stop();
    this.m_animationBoatDown.Hide();
    this.m_animationGateOpening.Stop();
    this.m_animationCycleOpenGate.Stop();
    this.m_animationCycleOpenGate.Hide();
  }

  public override void Start()
  {
    base.Start();
    Beholder.AddBeholderEye(this.name, 32, this.m_zoneEyeLarvaHide, this.m_eyeLarvaHide, this.m_eyeLarvaCome, this.m_zoneEyeLarvaIdle, this.m_eyeLarvaIdle);
    Beholder.AddBeholderEye(this.name, 33, this.m_zoneEyeSpiderHide, this.m_eyeSpiderHide, this.m_eyeSpiderCome, this.m_zoneEyeSpiderIdle, this.m_eyeSpiderIdle);
    // The level's watcher count is set to 4, although only two eyes are added here. The boat and
    // threshold zooms each add one more.
    Beholder.SetLevelBeholdersCount(this.name, 4);
    if (!GameState.Has("15_first"))
    {
      GameState.Set("15_first", true);
      this.ShowTip("15_boat_station_inside");
    }
    this.ValidateLayer();
    // When task.complete is false, the Benny movie plays behind a fade and then reveals the
    // threshold zoom. When it is true, the threshold zoom is shown again unless
    // 15_zoom_threshold_disabled is set.
    this.AddTriggerTask(this.m_zoneThresholdWithBenny, task =>
    {
      this.m_zoneThresholdWithBenny.Hide();
      if (!task.complete)
      {
        GameState.Set("15_benny_done", true);
        this.m_movieFade.ShowAndFadeIn();
        this.AddTimer(0.3f, t =>
        {
          this.PlaySound("15/benny", false);
          this.PlayMovie("15_benny", 7.41f).onFinish = (System.Action) (() =>
          {
            this.StopSound("15/benny");
            this.m_movieFade.FadeOutAndHide();
            this.ShowTip("15_zoom_threshold");
            this.m_zoneZoomThreshold.Show();
          });
        });
      }
      else
      {
        if (GameState.Has("15_zoom_threshold_disabled"))
          return;
        this.m_zoneZoomThreshold.Show();
      }
    }, Cursor.Type.Zoom);
    // Two looping ambient animations are started. The first reschedules itself through a timer,
    // and the second through its own onFinish handler.
    this.RandomAnimationRat1();
    this.m_animationRat2.onFinish += new System.Action<CompositionSequence>(this.RandomAnimationRats);
    this.RandomAnimationRats(this.m_animationRat2);
  }

  /// <summary>
  /// Waits 20–30 seconds, plays the first rat once, hides it and schedules the next run.
  /// </summary>
  private void RandomAnimationRat1()
  {
    int time = Randomizer.Int(20, 30);
    this.AddTimer(time, t =>
    {
      this.m_animationRat1.Show();
      this.m_animationRat1.Play();
      this.m_animationRat1.onFinish = a =>
      {
        this.m_animationRat1.Hide();
        this.RandomAnimationRat1();
      };
    });
  }

  /// <summary>
  /// Reschedules the sequence with PlayAt and a random 20–30 second value.
  /// </summary>
  private void RandomAnimationRats(CompositionSequence seq) => seq.PlayAt(Randomizer.Float(20f, 30f));

  /// <summary>
  /// A closing zoom may have set flags such as 15_boat_down or 15_take_paper_cat, so the layers are
  /// checked again here.
  /// </summary>
  public override void OnZoomClose(ZoomScene zoom)
  {
    base.OnZoomClose(zoom);
    this.ValidateLayer();
  }

  private void ValidateLayer()
  {
    if (GameState.Has("15_show_button"))
      this.m_layerMaskController.Hide();
    if (GameState.Has("15_take_paper_cat"))
      this.m_layerPaperCat.Hide();
    if (GameState.Has("15_boat_down"))
    {
      this.m_animationBoatTop.Stop();
      this.m_animationBoatTop.Hide();
      this.m_animationBoatDown.Show();
      // 15_downing marks that the lowering animation has played. The first time, the view zooms
      // out for its duration and the boat zone appears when it ends. Later, the animation is
      // rewound and the zone shows unless 15_zoom_boat_disabled is set.
      if (!GameState.Has("15_downing"))
      {
        GameState.Set("15_downing", true);
        this.ZoomOut(this.m_animationBoatDown.duration);
        this.PlaySound("15/boat_down", false);
        this.m_animationBoatDown.Play();
        this.m_animationBoatDown.onFinish = a => this.m_zoneZoomBoat.Show();
      }
      else
      {
        this.m_animationBoatDown.Rewind(true);
        if (!GameState.Has("15_zoom_boat_disabled"))
          this.m_zoneZoomBoat.Show();
      }
    }
    // The minigame link is replaced by the looping open-gate animation once the labyrinth is
    // complete.
    if (!GameState.Has("15_mg_labirinth_complete"))
      return;
    this.m_zoneZoomMGLabirinth.Hide();
    this.m_animationCycleOpenGate.Show();
    this.m_animationCycleOpenGate.Play();
    // The first time, the gate animation plays, the leftover minigame sounds stop and the Benny
    // trigger appears when it ends. Later, the gate animation is rewound and the trigger is shown
    // only while 15_benny_done is unset.
    if (!GameState.Has("15_opening"))
    {
      GameState.Set("15_opening", true);
      this.ZoomOut(this.m_animationGateOpening.duration);
      this.StopSound("15/mg/plate_move");
      this.StopSound("15/mg/lamp_on");
      this.PlaySound("15/gate_open", false);
      this.m_animationGateOpening.Play();
      this.m_animationGateOpening.onFinish = a =>
      {
        PublisherLib.instance.ActivateRating(this.name);
        this.m_zoneThresholdWithBenny.Show();
      };
    }
    else
    {
      this.m_animationGateOpening.Rewind(true);
      if (GameState.Has("15_benny_done"))
        return;
      this.m_zoneThresholdWithBenny.Show();
    }
  }
}
