/*
 * Offers a tooltip on the bed scheme and lets the player pick up the third test tube. The take
 * callback is empty, so the find task does all the work.
 */
using UnityEngine;

public class Scene_101_zoom_bed : ZoomScene {
    [SerializeField] private ActiveZone m_zoneTakeTestTube;
    [SerializeField] private ActiveZone m_zoneTip;
    [SerializeField] private Sprite m_layerTestTube;

    public override void Awake() {
        base.Awake();

        ShowTipOnClick(m_zoneTip, "101_zoom_bed_scheme");
    }

    public override void Start() {
        base.Start();

        AddFindToolTask(
            "101_test_tube#3",
            m_layerTestTube.gameObject,
            m_zoneTakeTestTube,
            delegate(Task task) {
            }
        );
    }
}
