/*
 * Lets the player take the living flower, then closes the zoom.
 */
using UnityEngine;
using UnityEngine.Serialization;

public class Scene_23_zoom_living_flower : ZoomScene
{
    // @ Zones

    [SerializeField] private ActiveZone m_zoneTakeFlower ;
    [SerializeField] private Sprite     m_layerFlower    ;

    //==================================================================================================================

    public override void Awake()
    {
        base.Awake();
    }

    //==================================================================================================================

    public override void Start()
    {
        base.Start();

        AddFindToolTask("23_living_flower", m_layerFlower.gameObject, m_zoneTakeFlower, task => 
        {
            // Taken now, it stores "23_take_living_flower", which the living-tree scene reads to
            // stop its flower animation, and closes after 1.5 s. With task.complete set, it closes
            // at once.
            if (!task.complete)
            {
                GameState.Set("23_take_living_flower", true);

                DisableAt(1.5f);
            }
            else
            {
                Disable();
            }
        });
    }
}
