/*
 * Runs the hourglass close-up. Applying the hammer breaks the glass, sets 02_hourglass for the
 * storage room's broken layer, and reveals the fuse zone once the animation ends. Taking the blue
 * fuse then disables this zoom.
 */
using UnityEngine;

public class Scene_02_zoom_hourglass : ZoomScene
{
  [SerializeField]
  private ActiveZone m_zoneApplyHammer;

  [SerializeField]
  private CompositionSequence m_animationGlassBraking;

  [SerializeField]
  private CompositionElement m_layerFuse;

  [SerializeField]
  private ActiveZone m_zoneTakeFuse;

  public override void Awake()
  {
    base.Awake();
    ShowTipOnClick(m_zoneApplyHammer, new string[1]
    {
      "02_zoom_hourglass"
    });
    m_animationGlassBraking.StopAndHide();
    m_zoneTakeFuse.Hide();
  }

  public override void Start()
  {
    base.Start();
    AddApplyToolTask("02_hammer", m_zoneApplyHammer, task =>
    {
      m_zoneApplyHammer.Hide();
      if (!task.complete)
      {
        GameState.Set("02_hourglass", true);
        CheckApplyHammer();
        PlaySound("02/zoom_broke_hourglass");
        m_animationGlassBraking.ShowAndPlay();
        m_animationGlassBraking.onFinish = a => m_zoneTakeFuse.Show();
      }
      else
      {
        m_animationGlassBraking.Show();
        m_animationGlassBraking.Rewind(true);
        m_zoneTakeFuse.Show();
      }
    }, true);
    AddFindToolTask("02_fuse_blue", m_layerFuse.gameObject, m_zoneTakeFuse, task =>
    {
      // Only when the yellow, blue and red fuses are all held does the journal swap the find-fuses
      // goal for replace-fuses.
      if (Tools.Have("01_fuse_yellow") && Tools.Have("02_fuse_blue") && Tools.Have("02_fuse_red"))
      {
        Profiles.current.journal.GoalsAdd("goals_001_replace_fuses");
        Profiles.current.journal.GoalsRemove("goals_001_find_fuses");
      }
      m_zoneTakeFuse.Hide();
      // A task that was already complete disables the zoom at once; a fresh pickup waits 1.5 s.
      if (task.complete)
        Disable();
      else
        DisableAt(1.5f);
    });
    RecalcTasksFlag();
  }

  /// <summary>
  /// Drops the hammer from the cursor after use. If 02_table is already set, the hammer's state is
  /// reset to 0 and the inventory reloaded.
  /// </summary>
  private void CheckApplyHammer()
  {
    GenericPanel<InventoryPanel>.instance.DropActiveTool(true, true);
    if (!GameState.Has("02_table"))
      return;
    Tools.Get("02_hammer").state = 0;
    InventoryPanel.Reload(true);
  }
}
