/*
 * Runs a shelf close-up where three stacked objects must be moved aside in a fixed order (pounder,
 * then bottle, then jar) before the red fuse can be taken. Each trigger task hides its own zone
 * and reveals the next step's zone, so only one move zone is active at a time. The "wrong move"
 * zones make a blocked object shake instead of moving. Taking the fuse updates journal goals once
 * all three fuses are held, then disables the scene.
 */
using UnityEngine;
using System;

public class Scene_02_zoom_shelf : ZoomScene
{
#pragma warning disable 0649
    [SerializeField]
    private Sprite m_layerFuse;
    [SerializeField]
    private Sprite m_layerJar;
    [SerializeField]
    private Sprite m_layerBottle;
    [SerializeField]
    private Sprite m_layerPounder;
    [SerializeField]
    private ActiveZone m_zoneMoveJar;
    [SerializeField]
    private ActiveZone m_zoneMoveBottle;
    [SerializeField]
    private ActiveZone m_zoneMovePounder;
    [SerializeField]
    private ActiveZone m_zoneWrongMoveJar;
    [SerializeField]
    private ActiveZone m_zoneWrongMoveBottle;
    [SerializeField]
    private ActiveZone m_zoneWrongMovePounder;
    [SerializeField]
    private ActiveZone m_zoneTakeFuse;
#pragma warning restore 0649

    public override void Awake ()
    {
        base.Awake();

        // While an object is still blocked by the one in front of it, clicking it only shakes it.
        // The pounder's wrong-move zone starts hidden because the pounder is free to move from the
        // start.
        m_zoneWrongMoveJar.cursor = Cursor.Type.HandAnimated;
        m_zoneWrongMoveJar.onMouseClick = (m) => {
            DoShakeForLayer(m_layerJar, m_zoneWrongMoveJar);
        };
        m_zoneWrongMoveBottle.cursor = Cursor.Type.HandAnimated;
        m_zoneWrongMoveBottle.onMouseClick = (m) => {
            DoShakeForLayer(m_layerBottle, m_zoneWrongMoveBottle);
        };
        m_zoneWrongMovePounder.cursor = Cursor.Type.HandAnimated;
        m_zoneWrongMovePounder.onMouseClick = (m) => {
            DoShakeForLayer(m_layerPounder, m_zoneWrongMovePounder);
        };

        // Only the pounder's move zone stays visible at start. Every other move or take zone is
        // revealed by the preceding trigger task.
        m_zoneMoveJar.Hide();
        m_zoneMoveBottle.Hide();
        m_zoneWrongMovePounder.Hide();
        m_zoneTakeFuse.Hide();
    }

    public override void Start ()
    {
        base.Start();

        // Moving the pounder unblocks the bottle: its real move zone appears and its shake zone
        // goes away.
        AddTriggerTask(m_zoneMovePounder, (task) => {
            m_zoneMovePounder.Hide();
            m_zoneMoveBottle.Show();
            m_zoneWrongMoveBottle.Hide();
            // An already completed task snaps the sprite to its end position without sound or
            // animation. A fresh one slides it over 0.5 s and only then re-enables shaking for the
            // moved object, so a click mid-slide can't start a shake.
            if (!task.complete) {
                PlaySound("02/zoom_move_glass_jar");
                float duration = 0.5f;
                m_layerPounder.MoveTo(new Vector2(569, 287), duration);
                AddTimer(duration, (t) => {
                    m_zoneWrongMovePounder.Show();
                });
            } else {
                m_layerPounder.pos = new Vector2(569, 287);
            }
        }, Cursor.Type.HandAnimated);

        AddTriggerTask(m_zoneMoveBottle, (task) => {
            m_zoneMoveBottle.Hide();
            m_zoneMoveJar.Show();
            m_zoneWrongMoveJar.Hide();
            if (!task.complete) {
                PlaySound("02/zoom_move_glass_jar");
                float duration = 0.5f;
                m_layerBottle.MoveTo(new Vector2(608, 373), duration);
                AddTimer(duration, (t) => {
                    m_zoneWrongMoveBottle.Show();
                });
            } else {
                m_layerBottle.pos = new Vector2(608, 373);
            }
        }, Cursor.Type.HandAnimated);

        // The jar is last in the chain, so moving it exposes the fuse rather than another move
        // zone.
        AddTriggerTask(m_zoneMoveJar, (task) => {
            m_zoneMoveJar.Hide();
            m_zoneTakeFuse.Show();
            if (!task.complete) {
                PlaySound("02/zoom_move_glass_jar");
                float duration = 0.5f;
                m_layerJar.MoveTo(new Vector2(510, 338), duration);
                AddTimer(duration, (t) => {
                    m_zoneWrongMoveJar.Show();
                });
            } else {
                m_layerJar.pos = new Vector2(510, 338);
            }
        }, Cursor.Type.HandAnimated);

        AddFindToolTask("02_fuse_red", m_layerFuse.gameObject, m_zoneTakeFuse, (task) => {
            // The journal goal switches from finding fuses to replacing them only when the yellow
            // fuse from level 01 and both level 02 fuses are in the inventory.
            if (Tools.Have("01_fuse_yellow") && Tools.Have("02_fuse_blue") && Tools.Have("02_fuse_red")) {
                Profiles.current.journal.GoalsAdd("goals_001_replace_fuses");
                Profiles.current.journal.GoalsRemove("goals_001_find_fuses");
            }
            // A fresh pickup waits 1.5 s before disabling the scene. A restored one disables it at
            // once.
            if (!task.complete) {
                DisableAt(1.5f);
            } else {
                Disable();
            }
        });
    }

    /// <summary>
    /// Wiggles the layer by -4, +4, -4, +4 pixels at 0.1 s per step, so it ends where it started
    /// after 0.4 s. The zone is hidden for the whole shake and re-shown by the final CallFunc, so
    /// repeated clicks can't stack overlapping shakes that would leave the sprite off position.
    /// </summary>
    private void DoShakeForLayer(Sprite layer, ActiveZone zone)
    {
        float duration = 0.1f;
        int offset = 4;
        var moveLeft = Actions.MoveBy.Create(duration, new Vector3(-offset, 0, 0));
        var moveRight = Actions.MoveBy.Create(duration, new Vector3(offset, 0, 0));
        zone.Hide();
        // The second left/right pair is cloned so the sequence holds four distinct action
        // instances.
        layer.RunAction(Actions.Sequence.Create(new Actions.SingleAction[] {
            moveLeft,
            moveRight,
            (Actions.SingleAction)moveLeft.Clone(),
            (Actions.SingleAction)moveRight.Clone(),
            Actions.CallFunc.Create(() => { zone.Show(); })
        }));
    }
}
