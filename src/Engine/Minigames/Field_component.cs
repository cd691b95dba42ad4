/*
 * Grid for minigames whose size and starting cell values are set in the inspector. Init builds a
 * Field_matrix over a BoxCollider's bounds and fills it, and grid queries are then forwarded to
 * that matrix. needReInit is true until a matrix exists, and before that every forwarded member
 * has no matrix to read, while width and height come from this component's own fields.
 */
using UnityEngine;

namespace MG_Tools
{
    public class Field_component : MonoBehaviour, IField
    {
        [SerializeField]
        private int m_width;
        [SerializeField]
        private int m_height;
        // the starting map, row by row from the top row
        [SerializeField]
        private int[] m_cells = new int[0];

        private Field_matrix m_field;

        public bool needReInit { get { return m_field == null; } }

        public void ReInit()
        {
            // Uses the BoxCollider on this same GameObject as the field's area.
            Init(GetComponent<BoxCollider>());
        }

        public void Init(BoxCollider collider)
        {
            m_field = new Field_matrix();
            m_field.width = m_width;
            m_field.height = m_height;
            m_field.Init(collider);
            // Copies m_cells row-major and stops at whichever is shorter, the array or the grid.
            // With width 4, index 6 lands in row 1, column 2, and cells that are not covered keep
            // 0. A zero width ends the loop before any division.
            for (int i = 0; i < m_cells.Length && i < m_width * m_height; i++)
            {
                m_field[i / m_width, i % m_width] = m_cells[i];
            }
        }

        public int height { get { return m_height; } }
        public int width { get { return m_width; } }
        public float cellHeight { get { return m_field.cellHeight; } }
        public float cellWidth { get { return m_field.cellWidth; } }
        public int[,] map { get { return m_field.map; } }
        public int this[int yPos, int xPos] { get { return m_field[yPos, xPos]; } }
        public int this[Point pos] { get { return m_field[pos]; } }
        public Rect rect { get { return m_field.rect; } }

        public int RevertCoordY(int val) { return m_field.RevertCoordY(val); }
        public Vector3 GetNearestPos(Point coord) { return m_field.GetNearestPos(coord); }
        public Vector2 PositionOnField(Vector3 m_currentCoord) { return m_field.PositionOnField(m_currentCoord); }
        public Point GetCoordByCenter(Vector3 m_currentCoord) { return m_field.GetCoordByCenter(m_currentCoord); }
        public bool IsInBounds(Point p) { return m_field.IsInBounds(p); }
        public Point GetCoordByDir(Vector3 m_currentCoord, Direction dir) { return m_field.GetCoordByDir(m_currentCoord, dir); }
        public bool IsAllowDirection(Vector3 partPos, Direction dir, int type) { return m_field.IsAllowDirection(partPos, dir, type); }
        public Direction CurrDirection(Vector2 startPos, Vector2 nextPos, ref float distance) { return m_field.CurrDirection(startPos, nextPos, ref distance); }
        public void ShowMap() { m_field.ShowMap(); }
    }
}
