/*
 * Moves one circle sprite along an MG_Tools.PathCurve and can snap it onto fixed target points. A
 * slider calls MoveToPercent with a fraction of the path, the position setter places the sprite,
 * and OnWinCheck then lets the minigame test the targets. While snapped, m_realPos keeps the
 * requested position and the transform shows the target.
 */
using System;


using MG_Tools;

using UnityEngine;


public class mg101_circles : Sprite {
    [SerializeField] private MG_Tools.PathCurve m_path;
    [SerializeField] private Vector3[] m_winPoses;
    public System.Action OnWinCheck;
    private Vector3 m_realPos = Vector3.zero;
    private float m_alighneCoef = 15.0f;

    public Vector3 position {
        get { return m_realPos; }
        // The snap test uses m_realPos from before this assignment. A match snaps the transform to
        // that target and ends the loop; otherwise the sprite follows value. With an empty
        // m_winPoses nothing is updated.
        set {
            foreach (Vector3 _winPos in m_winPoses) {
                if (MG_Tool_Functions.IsNear(m_realPos, _winPos, m_alighneCoef)) {
                    transform.position = new Vector3(_winPos.x, _winPos.y, transform.position.z);
                    m_realPos = value;
                    break;
                } else {
                    m_realPos = value;
                    transform.position = new Vector3(value.x, value.y, transform.position.z);
                }
            }
        }
    }

    public Vector3[] winPos {
        get { return m_winPoses;  }
    }

    public override void Awake() {
        base.Awake();
    }

    public override void Start() {
        base.Start();

        m_path.ReDraw();

        position = new Vector3(m_path[0].x, m_path[0].y, transform.position.z);
    }
    public void MoveToPercent(float m_percent) {
        float count = m_path.path_curve.Count;
        // m_percent is a 0..1 fraction, so index is count times m_percent: 200 points at 0.5 give
        // index 100. At 1.0 the index is 200, which fails the range check and leaves the circle
        // where it was.
        int index = (int)((count / 100f) * (m_percent * 100f));

        if (index >= 0 && index < count) {
            position = new Vector3(m_path[index].x, m_path[index].y, transform.position.z);
        }
        if (OnWinCheck !=null) {
            OnWinCheck();
        }
    }
    public void Show() {
        CompositionSequence composition = null;
        composition  = GetComponent<CompositionSequence>();
        if (composition!=null) {
            composition.ShowAndPlay();
        }

    }
    public void Hide() {
        CompositionSequence composition = null;
        composition = GetComponent<CompositionSequence>();
        if (composition != null) {
            composition.StopAndHide();
        }
    }
}
