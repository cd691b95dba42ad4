/*
 * Runs the control panel close-up as a three-step chain: taking the paper cat reveals the button
 * socket, applying the button makes it pushable, and pushing it lowers the boat. Each step's
 * callback also runs on revisits to restore visuals, while sounds, state flags and closing the
 * zoom happen only when the task is not yet complete.
 */
using UnityEngine;

public class Scene_15_zoom_control_panel
  : ZoomScene
{
  [SerializeField]
  private Sprite m_layerButtonDown;
  [SerializeField]
  private Sprite m_layerButtonDownActive;
  [SerializeField]
  private Sprite m_layerButtonUp;
  [SerializeField]
  private Sprite m_layerCat;
  [SerializeField]
  private ActiveZone m_zoneApplyButton;
  [SerializeField]
  private ActiveZone m_zonePushButton;
  [SerializeField]
  private ActiveZone m_zoneTakeCat;

  public override void Awake()
  {
    base.Awake();
    // The button layers and zones start hidden, and the find and apply callbacks reveal them in
    // order.
    this.m_zonePushButton.Hide();
    this.m_zoneApplyButton.Hide();
    this.m_layerButtonDown.Hide();
    this.m_layerButtonDownActive.Hide();
    this.m_layerButtonUp.Hide();
    this.m_zoneTakeCat.Show();
  }

  public override void Start()
  {
    base.Start();
    this.ShowTipOnClick(this.m_zoneApplyButton, "15_zoom_control_panel_empty_button", "15_zoom_control_panel_empty_button1");
    this.AddFindToolTask("15_paper_cat", this.m_layerCat.gameObject, this.m_zoneTakeCat, task =>
    {
      this.m_zoneTakeCat.Hide();
      this.m_zoneApplyButton.Show();
      if (task.complete)
        return;
      GameState.Set("15_take_paper_cat", true);
    });
    this.AddApplyToolTask("15_button", this.m_zoneApplyButton, task =>
    {
      this.m_zoneApplyButton.Hide();
      this.m_zonePushButton.Show();
      // ShowItemForTask receives the task, so the pressed-button layer can reflect whether this
      // step is already done.
      this.ShowItemForTask(this.m_layerButtonDown, task);
      if (task.complete)
        return;
      this.PlaySound("15/insert_button", false);
      GameState.Set("15_show_button", true);
    }, false);
    this.AddTriggerTask(this.m_zonePushButton, task =>
    {
      this.m_zonePushButton.Hide();
      this.m_layerButtonDown.FadeOutAndHide();
      this.ShowItemForTask(this.m_layerButtonDownActive, task);
      this.ShowItemForTask(this.m_layerButtonUp, task);
      if (task.complete)
        return;
      this.PlaySound("15/press_button", false);
      // The 15_boat_down flag is set here, and the boat station's ValidateLayer reads it after
      // this zoom closes to play the lowering animation.
      GameState.Set("15_boat_down", true);
      this.DisableAt(1f);
    }, Cursor.Type.HandAnimated);
    this.RecalcTasksFlag();
  }
}
