/*
 * Runs the close-up of the wall as a chain of three item steps: applying the lens reveals the
 * mirror shard zone, taking the shard reveals the idol sign zone, and taking the sign closes the
 * zoom. Each step's callback has two branches. One records a GameState flag and plays sound or
 * animation. The other goes straight to the finished look.
 */
using UnityEngine;

public class Scene_25_zoom_wall : ZoomScene
{
    [SerializeField]
    ActiveZone m_zoneApplyLens; // hole ==> no lens
    [SerializeField]
    ActiveZone m_zoneTakeIdolSign; // idol sign
    [SerializeField]
    ActiveZone m_zoneTakeMirrorShard; // mirror shard
    [SerializeField]
    Sprite m_layerIdolSign;
    [SerializeField]
    Sprite m_layerMirrorShard;
    [SerializeField]
    CompositionSequence m_animationApplyLens;

    public override void Awake()
    {
        base.Awake();

        // Until the lens task succeeds, clicking the hole shows these tips; the zone is hidden as
        // soon as the lens callback runs.
        ShowTipOnClick(m_zoneApplyLens, new string[] {
            "25_no_lens_1", 
            "25_no_lens_2", 
            "25_no_lens_3"
        });
        m_zoneTakeIdolSign.Hide();
        m_zoneTakeMirrorShard.Hide();
        m_animationApplyLens.Stop();
    }

    public override void Start()
    {
        base.Start();

        AddApplyToolTask("15_lens", m_zoneApplyLens, (task) => {
            m_zoneApplyLens.Hide();
            // The flag 25_lens_applied is what Scene_25_dreamworld_5.ValidateLayers reads to swap
            // the wall layers. The shard zone only appears once the lens animation has finished.
            if (!task.complete)
            {
                GameState.Set("25_lens_applied", true);
                PlaySound("25/zoom_wall");
                m_animationApplyLens.Play();
                m_animationApplyLens.onFinish = (CompositionSequence a) =>
                {
                    m_zoneTakeMirrorShard.Show();
                };
            }
            else
            {
                // Rewinds the animation and shows the shard zone at once, with no sound.
                m_animationApplyLens.Rewind(true);
                m_zoneTakeMirrorShard.Show();
            }
		}, false);

        AddFindToolTask("25_mirror_shard", m_layerMirrorShard.gameObject, m_zoneTakeMirrorShard, (task) => {
            m_zoneTakeIdolSign.Show();
            if (!task.complete)
            {
                GameState.Set("25_take_mirror", true);
            }
		});

        AddFindToolTask("25_idol_sign", m_layerIdolSign.gameObject, m_zoneTakeIdolSign, (task) => {
            if (!task.complete)
            {
                GameState.Set("25_take_idol", true);
                // Closes the zoom 1.5 seconds after a first pickup; the other branch disables it
                // immediately.
                DisableAt(1.5f);
            }
            else
            {
                Disable();
            }
		});
    }
}
