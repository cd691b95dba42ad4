/*
 * Declares shared contracts for grid-based movement: a generic ordered container of path nodes
 * with a second curve list, a rectangular integer map of cells with coordinate conversion and
 * direction checks, and a five-value Direction enum.
 */
using UnityEngine;
using System.Collections.Generic;

namespace MG_Tools
{
    public interface IPath<T>
    { 
        List<T> path { get; set;}
        List<T> path_curve { get; set;}
        void Add(T m_node);
        T this [int pos]
        {
            get;
            set;
        }
        void Clear();
        void Init();
    }

    public interface IField
    {
        int height
        {
            get;
        }
        int width
        {
            get;
        }
        float cellHeight
        {
            get;
        }
        float cellWidth
        {
            get;
        }
        int[,] map
        {
            get;
        }
        /// <summary>
        /// Takes yPos before xPos, the reverse of the usual x, y order, while the Point overload
        /// takes both in one value.
        /// </summary>
        int this [int yPos, int xPos]
        {
            get;
        }
        int this [Point pos]
        {
            get;
        }

        Rect rect
        {
            get;
        }
        void Init(BoxCollider collider);
        int RevertCoordY(int val);
        Vector3 GetNearestPos(Point coord);
        Vector2 PositionOnField(Vector3 m_currentCoord);
        Point GetCoordByCenter(Vector3 m_currentCoord);
        bool IsInBounds(Point p);
        Point GetCoordByDir(Vector3 m_currentCoord, Direction dir);
        bool IsAllowDirection(Vector3 partPos, Direction dir, int type);
        Direction CurrDirection(Vector2 startPos, Vector2 nextPos, ref float distance);
        void ShowMap();
    }

    public enum Direction
    {
        Left,
        Right,
        Up,
        Down,
        /// <summary>
        /// None comes after the four moves, so casting the ints 0 to 3 gives a move and 4 gives
        /// None.
        /// </summary>
        None
    }
}
