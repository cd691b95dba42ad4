/*
 * Keeps control nodes in m_path and the sampled curve in m_pathCurve, and the indexer reads and
 * writes the samples, not the nodes. Add only appends a node, so ReDraw or Init must run before
 * new nodes appear in the samples. Clear empties both lists.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MG_Tools
{
    // A Catmull-Rom curve through the path's nodes, sampled m_pointsPerSegment times between two nodes.
    public class PathCurve : MonoBehaviour, IPath<Vector3>
    {
        [SerializeField]
        private List<Vector3> m_path = new List<Vector3>();
        [SerializeField]
        private int m_pointsPerSegment = 20;

        private List<Vector3> m_pathCurve = new List<Vector3>();

        public List<Vector3> path
        {
            get { return m_path; }
            set { m_path = value; }
        }

        public List<Vector3> path_curve
        {
            get { return m_pathCurve; }
            set { m_pathCurve = value; }
        }

        public Vector3 this[int pos]
        {
            get { return m_pathCurve[pos]; }
            set { m_pathCurve[pos] = value; }
        }

        public void Add(Vector3 m_node)
        {
            m_path.Add(m_node);
        }

        public void Clear()
        {
            m_path.Clear();
            m_pathCurve.Clear();
        }

        public void Init()
        {
            ReDraw();
        }

        public void ReDraw()
        {
            m_pathCurve = new List<Vector3>();
            int last = m_path.Count - 1;
            for (int i = 0; i < last; i++)
            {
                // End nodes stand in as their own missing neighbours, so the first and last
                // segments still get four points.
                Vector3 p0 = m_path[Mathf.Max(i - 1, 0)];
                Vector3 p1 = m_path[i];
                Vector3 p2 = m_path[i + 1];
                Vector3 p3 = m_path[Mathf.Min(i + 2, last)];
                for (int s = 0; s < m_pointsPerSegment; s++)
                {
                    // t runs from 0 up to but not including 1, so each segment starts exactly on
                    // p1 and the closing node is added after the loop. Three nodes at 20 per
                    // segment give 41 samples, one node gives one sample, and no nodes give none.
                    float t = (float)s / m_pointsPerSegment;
                    float t2 = t * t;
                    float t3 = t2 * t;
                    m_pathCurve.Add(0.5f * (2f * p1 + (p2 - p0) * t + (2f * p0 - 5f * p1 + 4f * p2 - p3) * t2 + (3f * p1 - p0 - 3f * p2 + p3) * t3));
                }
            }
            if (last >= 0)
            {
                m_pathCurve.Add(m_path[last]);
            }
        }
    }
}
