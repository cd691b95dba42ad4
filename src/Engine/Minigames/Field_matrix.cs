/*
 * Integer grid laid over a world rectangle, with row 0 at the rectangle's highest y, so row
 * indices run opposite to world y. Init takes the rectangle from a BoxCollider's bounds and sizes
 * the map to height rows by width columns. Each conversion between world positions and cells goes
 * through bounds, cellWidth, cellHeight and RevertCoordY.
 */
using UnityEngine;

namespace MG_Tools
{
    public class Field_matrix : IField
    {
        protected int[,] m_map;

        public Rect bounds;

        public int width { get; set; }
        public int height { get; set; }

        /// <summary>
        /// Cell size is recomputed from bounds and the current width and height, so it changes if
        /// either is set after Init.
        /// </summary>
        public float cellWidth { get { return bounds.width / width; } }
        public float cellHeight { get { return bounds.height / height; } }
        public int[,] map { get { return m_map; } }
        public Rect rect { get { return bounds; } }

        public int this[int yPos, int xPos]
        {
            get { return m_map[yPos, xPos]; }
            set { m_map[yPos, xPos] = value; }
        }

        public int this[Point pos]
        {
            get { return m_map[pos.y, pos.x]; }
        }

        public void Init(BoxCollider collider)
        {
            Bounds b = collider.bounds;
            bounds = new Rect(b.min.x, b.min.y, b.size.x, b.size.y);
            // Keeps an existing map whose size already matches, so its values survive a repeated
            // Init; otherwise it allocates a zeroed map of height by width.
            if (m_map == null || m_map.GetLength(0) != height || m_map.GetLength(1) != width)
            {
                m_map = new int[height, width];
            }
        }

        public int RevertCoordY(int val)
        {
            // Flips a row index between top-down and bottom-up order; with height 8, row 0 becomes
            // 7.
            return height - 1 - val;
        }

        public Vector3 GetNearestPos(Point coord)
        {
            // Gives the cell's centre in world space with z fixed at -100. With bounds starting at
            // (0,0), 10-unit cells and height 8, cell (2,0) gives (25, 75).
            return new Vector3(bounds.xMin + (coord.x + 0.5f) * cellWidth, bounds.yMin + (RevertCoordY(coord.y) + 0.5f) * cellHeight, -100f);
        }

        public Vector2 PositionOnField(Vector3 m_currentCoord)
        {
            return new Vector2(m_currentCoord.x - bounds.xMin, m_currentCoord.y - bounds.yMin);
        }

        public Point GetCoordByCenter(Vector3 m_currentCoord)
        {
            Vector2 p = PositionOnField(m_currentCoord);
            // Floors to the cell containing the point and then flips the row. Points outside
            // bounds give indices outside the grid, which IsInBounds rejects.
            return new Point(Mathf.FloorToInt(p.x / cellWidth), RevertCoordY(Mathf.FloorToInt(p.y / cellHeight)));
        }

        public bool IsInBounds(Point p)
        {
            return p.x >= 0 && p.x < width && p.y >= 0 && p.y < height;
        }

        public Point GetCoordByDir(Vector3 m_currentCoord, Direction dir)
        {
            // Steps half a cell plus 5 units from the point, so from a cell centre it reaches into
            // the neighbouring cell. Any other direction, such as None, returns the point's own
            // cell.
            float dx = cellWidth / 2f + 5f;
            float dy = cellHeight / 2f + 5f;
            switch (dir)
            {
                case Direction.Left: return GetCoordByCenter(m_currentCoord + new Vector3(-dx, 0f, 0f));
                case Direction.Right: return GetCoordByCenter(m_currentCoord + new Vector3(dx, 0f, 0f));
                case Direction.Up: return GetCoordByCenter(m_currentCoord + new Vector3(0f, dy, 0f));
                case Direction.Down: return GetCoordByCenter(m_currentCoord + new Vector3(0f, -dy, 0f));
            }
            return GetCoordByCenter(m_currentCoord);
        }

        public bool IsAllowDirection(Vector3 partPos, Direction dir, int type)
        {
            Point p = GetCoordByDir(partPos, dir);
            return IsInBounds(p) && this[p] == type;
        }

        public Direction CurrDirection(Vector2 startPos, Vector2 nextPos, ref float distance)
        {
            Vector2 d = nextPos - startPos;
            distance = d.magnitude;
            if (distance == 0f)
            {
                return Direction.None;
            }
            if (Mathf.Abs(d.x) > Mathf.Abs(d.y))
            {
                return d.x > 0f ? Direction.Right : Direction.Left;
            }
            return d.y > 0f ? Direction.Up : Direction.Down;
        }

        public void ShowMap()
        {
            for (int y = 0; y < height; y++)
            {
                string row = string.Empty;
                for (int x = 0; x < width; x++)
                {
                    row += m_map[y, x] + " ";
                }
                Debug.Log(row);
            }
        }
    }
}
