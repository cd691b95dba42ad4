/*
 * Lets the player pick up the gasoline saw from the boat close-up while one watcher eye also sits
 * here. The zoom closes 1.5 seconds after the second of the two is done, whether the saw is taken
 * first or the eye is clicked first.
 */
using UnityEngine;

public class Scene_15_zoom_boat
  : ZoomScene
{
  [SerializeField]
  private Sprite m_layerGasolineSaw;
  [SerializeField]
  private ActiveZone m_zoneTakeGasolineSaw;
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
  }

  public override void Start()
  {
    base.Start();
    // The eye number is also used in the find_beholder_ key read below, so both must stay the
    // same.
    int eyeNum = 34;
    Beholder.AddBeholderEye(this.name, 34, this.m_zoneEyeHide, this.m_eyeHide, this.m_eyeCome, this.m_zoneEyeIdle, this.m_eyeIdle);
    // Clicking the eye closes the zoom only if the saw has already been found.
    this.m_zoneEyeIdle.onMouseClick += a =>
    {
      if (!GameState.Has("13_find_gasoline_saw"))
        return;
      this.DisableAt(1.5f);
    };
    this.AddFindToolTask("15_gasoline_saw", this.m_layerGasolineSaw.gameObject, this.m_zoneTakeGasolineSaw, task =>
    {
      if (task.complete)
        return;
      GameState.Set("13_find_gasoline_saw", true);
      // The zoom closes after taking the saw only if this eye was already found.
      if (!GameState.Has("find_beholder_" + eyeNum))
        return;
      this.DisableAt(1.5f);
    });
  }
}
