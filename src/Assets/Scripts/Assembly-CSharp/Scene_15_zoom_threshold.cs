/*
 * Lets the player take the button from the threshold close-up while a watcher eye also sits here.
 * The zoom closes 1.5 seconds after the second of the two is found, in either order.
 */
using UnityEngine;

public class Scene_15_zoom_threshold
  : ZoomScene
{
  [SerializeField]
  private Sprite m_layerButton;
  [SerializeField]
  private ActiveZone m_zoneTakeButton;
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
    int eyeNum = 35;
    Beholder.AddBeholderEye(this.name, 35, this.m_zoneEyeHide, this.m_eyeHide, this.m_eyeCome, this.m_zoneEyeIdle, this.m_eyeIdle);
    // Clicking the eye closes the zoom only once the button has been taken.
    this.m_zoneEyeIdle.onMouseClick += a =>
    {
      if (!GameState.Has("13_find_button"))
        return;
      this.DisableAt(1.5f);
    };
    this.AddFindToolTask("15_button", this.m_layerButton.gameObject, this.m_zoneTakeButton, task =>
    {
      if (task.complete)
        return;
      GameState.Set("13_find_button", true);
      // After taking the button, the zoom closes only if eye 35 was already found.
      if (!GameState.Has("find_beholder_" + eyeNum))
        return;
      this.DisableAt(1.5f);
    });
  }
}
