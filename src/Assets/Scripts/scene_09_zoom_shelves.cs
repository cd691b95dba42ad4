/*
 * Sets up the shelves zoom: two find-tool tasks, for the towing cable and the iron bar, are joined
 * into the composite task 09_shelves_disable. The composite task's completion handler disables
 * this zoom 1.5 s later, while the per-tool handlers are empty.
 */
using UnityEngine;

public class Scene_09_zoom_shelves : ZoomScene
{
    override public void Awake()
    {
        base.Awake();
    }

    override public void Start()
    {
        base.Start();

		MakeCompositeTask("09_shelves_disable", AddFindToolTask("09_towing_cable", m_layerTowingCable.gameObject, m_zoneTakeTowingCable, (task) =>
		{
		}), 
	    AddFindToolTask("09_iron_bar", m_layerIronBar.gameObject, m_zoneTakeIronBar, (task) =>
					{
					})).onComplete += (a) =>
		{
			DisableAt(1.5f);
		};
    }

    [SerializeField] Sprite m_layerTowingCable;
    [SerializeField] Sprite m_layerIronBar;
	
	[SerializeField] ActiveZone m_zoneTakeTowingCable;
	[SerializeField] ActiveZone m_zoneTakeIronBar;

}
