/*
 * Offers two pickups on the table, the lens and a second octopus part, where the octopus part can
 * be reached only after the lens is taken. Taking the octopus part closes the zoom, either at once
 * on revisit or after 1.5 seconds.
 */
using UnityEngine;

public class Scene_15_zoom_table
  : ZoomScene
{
  [SerializeField]
  private Sprite m_layerPartOfOctopus;
  [SerializeField]
  private Sprite m_layerLens;
  [SerializeField]
  private ActiveZone m_zoneTakePartOfOctopus;
  [SerializeField]
  private ActiveZone m_zoneTakeLens;

  public override void Awake()
  {
    base.Awake();
    this.m_zoneTakePartOfOctopus.Hide();
  }

  public override void Start()
  {
    base.Start();
    this.AddFindToolTask("15_lens", this.m_layerLens.gameObject, this.m_zoneTakeLens, task =>
    {
      this.m_zoneTakePartOfOctopus.Show();
    });
    // When task.complete is true, the zoom closes at once; otherwise it closes after 1.5 seconds.
    this.AddFindToolTask("14_octopus#2", this.m_layerPartOfOctopus.gameObject, this.m_zoneTakePartOfOctopus, task =>
    {
      if (task.complete)
        this.Disable();
      else
        this.DisableAt(1.5f);
    });
  }
}
