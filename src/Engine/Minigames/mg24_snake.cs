/*
 * Sets up and judges the snake puzzle. Start centres each ball, groups the balls of each type into
 * a Chain sorted by index, and rebuilds occupancy through Field.FixMap. Field holds static state
 * shared with the balls (the field rectangle, the target colours and the ball list), while
 * occupancy lives in mg24_ball.Matrix. Each ball calls CheckWin back, which relights the balls and
 * completes the scene a second after all of them are in place.
 */
using System.Collections.Generic;
using UnityEngine;

// Level 24_mg_snake: chains of coloured balls are dragged like snakes over a 10x10 field
// until every ball lies on a cell of its colour.
public class mg24_snake : MinigameScene
{
    public enum Direction
    {
        None,
        Left,
        Right,
        Up,
        Down
    }

    public class Chain
    {
        public List<mg24_ball> balls = new List<mg24_ball>();

        public bool BallOnBegin(mg24_ball ball)
        {
            return balls[0] == ball;
        }

        // Puts the balls on cells again: the leading one on its nearest cell and, when that is a new cell, each next one
        // on the cell that the one before it has left (else on its own cell).
        public void UpdatePositions(bool fromBegin)
        {
            // fromBegin picks which end of the chain leads, and the rest of the chain is walked
            // from that end.
            mg24_ball leader = balls[fromBegin ? 0 : balls.Count - 1];
            Point next = leader.GetCoordByCenter();
            bool moved = next != leader.Coords;
            for (int i = 0; i < balls.Count; i++)
            {
                mg24_ball ball = balls[fromBegin ? i : balls.Count - 1 - i];
                Point left = ball.Coords;
                // For a chain A, B, C where A's nearest cell changes from (3,4) to (4,4), A goes
                // to (4,4), B to A's old (3,4) and C to B's old cell. If A stays in its cell,
                // every ball is re-centred on its own cell.
                ball.CenteredPositionByNewCoord(moved ? next : left);
                next = left;
            }
        }
    }

    public static class Field
    {
        public const int SIZE = 10;

        public static int[,] WinningMatrix = new int[SIZE, SIZE];
        public static Rect Bounds_;
        public static mg24_ball[] balls = new mg24_ball[0];

        public static int RevertCoordY(int val)
        {
            return SIZE - 1 - val;
        }

        public static bool IsInBounds(Point p)
        {
            return p.x >= 0 && p.x < SIZE && p.y >= 0 && p.y < SIZE;
        }

        public static Vector2 GetNearestPos(Point coord)
        {
            // Uses the ball diameter as the cell size and flips the row so that row 0 is at the
            // highest y. With Bounds_ at (0,0) and a diameter of 50, cell (1,0) is at (75, 475).
            return new Vector2(Bounds_.xMin + (coord.x + 0.5f) * mg24_ball.BALL_DIAMETER, Bounds_.yMin + (RevertCoordY(coord.y) + 0.5f) * mg24_ball.BALL_DIAMETER);
        }

        public static Point GetShiftByDirection(Direction dir)
        {
            switch (dir)
            {
                case Direction.Left: return new Point(-1, 0);
                case Direction.Right: return new Point(1, 0);
                case Direction.Up: return new Point(0, -1);
                case Direction.Down: return new Point(0, 1);
            }
            return new Point(0, 0);
        }

        public static bool IsAllowDirection(mg24_ball ball, Direction dir)
        {
            Point p = ball.GetCoordByDir(dir);
            // A cell is open when it is in bounds and its Matrix value is either 0 or equal to the
            // moving ball's type.
            return IsInBounds(p) && (mg24_ball.Matrix[p.y, p.x] == 0 || mg24_ball.Matrix[p.y, p.x] == ball.type);
        }

        public static void FixMap()
        {
            // Rebuilds occupancy from a fresh all-zero matrix, so no earlier markers remain before
            // the balls are marked again.
            mg24_ball.Matrix = new int[SIZE, SIZE];
            foreach (mg24_ball ball in balls)
            {
                ball.MoveFieldMarker(true);
            }
        }
    }

    [SerializeField]
    private Sprite m_field;
    [SerializeField]
    private mg24_ball[] m_balls;
    // the colour of each cell when solved, row by row from the top row (0: any)
    [SerializeField]
    private int[] m_winningCells = new int[0];

    private bool m_win;

    public static Direction SetMouseDirection(Vector2 start, Vector2 end)
    {
        Vector2 d = end - start;
        // Follows the same axis rule as Field_matrix.CurrDirection: the larger component wins and
        // ties go vertical, so (3,-3) gives Down.
        if (d == Vector2.zero)
        {
            return Direction.None;
        }
        if (Mathf.Abs(d.x) > Mathf.Abs(d.y))
        {
            return d.x > 0 ? Direction.Right : Direction.Left;
        }
        return d.y > 0 ? Direction.Up : Direction.Down;
    }

    public override void Awake()
    {
        base.Awake();
        m_returnLocationID = "24_dreamworld_4";
    }

    public override void Start()
    {
        base.Start();
        GenericPanel<InventoryPanel>.Hide();
        GenericPanel<MinigamePanel>.Show();
        readyToPlay = true;

        float side = Field.SIZE * mg24_ball.BALL_DIAMETER;
        // Treats the field sprite's local position as the centre of a square SIZE balls wide on
        // each side.
        Field.Bounds_ = new Rect(m_field.transform.localPosition.x - side / 2, m_field.transform.localPosition.y - side / 2, side, side);
        Field.WinningMatrix = new int[Field.SIZE, Field.SIZE];
        // A short m_winningCells leaves the remaining cells 0.
        for (int i = 0; i < m_winningCells.Length; i++)
        {
            Field.WinningMatrix[i / Field.SIZE, i % Field.SIZE] = m_winningCells[i];
        }
        Field.balls = m_balls;
        mg24_ball.Matrix = new int[Field.SIZE, Field.SIZE];

        // Keeps one chain per ball type, and the inspector order of m_balls does not matter
        // because each chain is sorted by index afterwards.
        var chains = new Dictionary<int, Chain>();
        foreach (mg24_ball ball in m_balls)
        {
            if (!chains.ContainsKey(ball.type))
            {
                chains[ball.type] = new Chain();
            }
            ball.chain = chains[ball.type];
            ball.chain.balls.Add(ball);
            ball.OnCheckWin = CheckWin;
            // Pressing a ball flags it as dragged and stores the mouse position where the drag
            // began.
            ball.onMouseDown += delegate(MouseResponder mr)
            {
                ball.m_isDrag = true;
                ball.m_start_pos = App.mousePosition;
            };
            ball.CenteredPosition();
        }
        foreach (Chain chain in chains.Values)
        {
            chain.balls.Sort((a, b) => a.index.CompareTo(b.index));
        }
        Field.FixMap();
        foreach (mg24_ball ball in m_balls)
        {
            ball.ActivateLight(ball.IsWinPos());
        }
    }

    void CheckWin()
    {
        GameState.Set("24_mg_snake_input", true);
        bool win = true;
        foreach (mg24_ball ball in m_balls)
        {
            ball.ActivateLight(ball.IsWinPos());
            win &= ball.IsWinPos();
        }
        // m_win keeps OnComplete from being scheduled twice when later moves still report a win.
        // OnComplete is invoked by name, so renaming it would stop completion.
        if (win && !m_win)
        {
            m_win = true;
            Invoke("OnComplete", 1.0f);
        }
    }

    public override void OnSkip()
    {
        // Skipping calls SetWinPos on every ball and completes after the same one-second delay,
        // and after a win it does nothing.
        if (!m_win)
        {
            m_win = true;
            foreach (mg24_ball ball in m_balls)
            {
                ball.SetWinPos();
            }
            Invoke("OnComplete", 1.0f);
        }
    }
}
