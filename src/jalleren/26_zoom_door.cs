/*
 * Handles the door lock close-up. Applying the nail pin sets "26_open_door", plays the local door
 * animation and disables the zoom once it ends. The entrance scene then plays its own door
 * opening.
 */
using UnityEngine;

public class Scene_26_zoom_door : ZoomScene
{
    [SerializeField] private ActiveZone m_zoneApplyNailPin = null;
    [SerializeField] private CompositionSequence m_animationDoorOpening = null;

    public override void Awake()
    {
        base.Awake();

        ShowTipOnClick(m_zoneApplyNailPin, "26_door_lock");
        m_animationDoorOpening.Stop();
    }

    public override void Start()
    {
        base.Start();

        AddApplyToolTask("27_nail_pin", m_zoneApplyNailPin, (task) =>
        {
            m_zoneApplyNailPin.Hide();

            if (task.complete == false)
            {
                PlaySoundAt("26/open_door", 0.1f);
                GameState.Set("26_open_door", true);
                m_animationDoorOpening.Play();
                // The zoom stays open exactly as long as the local animation runs. A restored task
                // disables it straight away.
                DisableAt(m_animationDoorOpening.duration);
            }
            else
                Disable();
        }, false);
    }
}
