/*
 * Mirror zoom where clicking the zone shows a tip until the mirror shard is applied. Applying it
 * shows the shard layer and, the first time, sets "40_mirror_shard_applied", plays a sound and
 * disables after one second. The arena's ValidateLayers then shows the repaired mirror and starts
 * its ray.
 */
using UnityEngine;

public class Scene_40_zoom_mirror : ZoomScene
{
    [SerializeField]
    private ActiveZone m_zoneApplyMirrorShard;

    [SerializeField]
    private Sprite m_layerMirrorShard;

    public override void Awake()
    {
        base.Awake();

        ShowTipOnClick(m_zoneApplyMirrorShard, new string[] { "40_mirror_broken"});

    }

    public override void Start()
    {
        base.Start();

        AddApplyToolTask("25_mirror_shard", m_zoneApplyMirrorShard, (Task task) =>
        {
            m_zoneApplyMirrorShard.Hide();
            m_layerMirrorShard.Show();

            if (!task.complete)
            {
                GameState.Set("40_mirror_shard_applied", true);
                PlaySound("40/mirror_shard");
                DisableAt(1);
            }
            else
            {
                Disable();
            }
        }, false);
    }
}
