/*
 * Handles a mast close-up with two chained steps: taking an octopus part, and then cutting the
 * mast with the gasoline saw. The saw zone stays hidden until the octopus is taken. Cutting plays
 * the saw animation and closes the zoom when it ends. Game-state flags record the first visit, the
 * octopus pickup and the fallen mast.
 */
using UnityEngine;

public class Scene_14_zoom_mast
  : ZoomScene
{
  [SerializeField]
  private Sprite m_layerMastPart1;
  [SerializeField]
  private Sprite m_layerMastPart2;
  [SerializeField]
  private Sprite m_layerMastPart3;
  [SerializeField]
  private ActiveZone m_zoneApplyGasolineSaw;
  [SerializeField]
  private ActiveZone m_zoneTipMast;
  [SerializeField]
  private ActiveZone m_zoneTakeOctopus;
  [SerializeField]
  private Sprite[] m_octopus;
  [SerializeField]
  private CompositionSequence m_animationApplyGasolineSaw;

  public override void Awake()
  {
    base.Awake();
    // The tip zone and the saw zone show the same pair of tips, so a click gives the same hint
    // before and after the octopus is taken.
    this.ShowTipOnClick(this.m_zoneTipMast, "14_zoom_mast_click_mast", "14_zoom_mast_click_mast1");
    this.ShowTipOnClick(this.m_zoneApplyGasolineSaw, "14_zoom_mast_click_mast", "14_zoom_mast_click_mast1");
    this.m_animationApplyGasolineSaw.Stop();
    this.m_animationApplyGasolineSaw.Hide();
    this.m_zoneApplyGasolineSaw.Hide();
  }

  public override void Start()
  {
    base.Start();
    // The cut-mast tip is shown once, with the flag set at the same time.
    if (!GameState.Has("14_mast_cuting"))
    {
      this.ShowTip("14_cut_mast");
      GameState.Set("14_mast_cuting", true);
    }
    // This callback also runs when the task is already done, so the zone changes always happen.
    // Only the state flag is limited to the first time.
    this.AddFindToolTask("14_octopus#1", this.m_octopus[0].gameObject, this.m_zoneTakeOctopus, task =>
    {
      this.m_octopus[1].Hide();
      this.m_zoneTipMast.Hide();
      this.m_zoneApplyGasolineSaw.Show();
      if (task.complete)
        return;
      GameState.Set("14_take_octopus_part", true);
    });
    this.AddApplyToolTask("15_gasoline_saw", this.m_zoneApplyGasolineSaw, task =>
    {
      this.m_zoneApplyGasolineSaw.Hide();
      this.m_layerMastPart1.Hide();
      this.m_layerMastPart2.Hide();
      this.m_layerMastPart3.Hide();
      if (task.complete)
        return;
      this.PlaySound("14/zoom_mast_saw_mast", false);
      GameState.Set("14_mast_fall", true);
      this.m_animationApplyGasolineSaw.Show();
      this.m_animationApplyGasolineSaw.Play();
      // The zoom closes only after the saw animation finishes.
      this.m_animationApplyGasolineSaw.onFinish = a => this.Disable();
    }, false);
    this.RecalcTasksFlag();
  }
}
