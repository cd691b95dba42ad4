/*
 * Models one ball of a draggable chain on a square grid. Each ball turns its local position into a
 * grid cell, 73 units per cell, and writes its type into a static occupancy matrix that all balls
 * share. Centering methods snap a ball back to a cell centre. While the mouse button is held,
 * DoUpdate calls MoveCheinByOthers on each pointer move; that finds the chain end being pulled,
 * picks a direction toward a free neighbouring cell and moves that end with MoveChain, and
 * trailing balls follow once gaps open. On release, positions are settled, OnCheckWin runs and the
 * field map is fixed; m_index must match each ball's slot in chain.balls.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;

public class mg24_ball : GameElement
{
	public const float BALL_DIAMETER = 73;
	/// <summary>
	/// Half the diameter (36.5); added with a 5-unit margin when probing the neighbouring cell in
	/// GetCoordByDir.
	/// </summary>
	public const float BALL_RADIUS = BALL_DIAMETER / 2.0f;

	[SerializeField]
	private Vector3 m_win_pos = Vector3.zero;
	/// <summary>
	/// Mouse position at the previous drag step; compared with App.mousePosition each frame while
	/// the button is held, then overwritten.
	/// </summary>
	public Vector3 m_start_pos = Vector3.zero;

	[SerializeField]
	private int m_Type = 0;
	[SerializeField]
	private int m_index = 0;
	[SerializeField]
	private Sprite m_Light = null;
	[SerializeField]
	private Sprite m_ChainPart = null;

	public Vector2 m_coords = new Vector2(-1, -1);
	public Point Coords;
	public Point OldCoords = new Point(0, 0);
	public mg24_snake.Direction ball_dir = mg24_snake.Direction.None;
	public bool m_readiToRecalcDir = true;

	/// <summary>
	/// Local position from the last centering call, i.e. the last snapped resting point;
	/// CenteredByOld returns the ball here.
	/// </summary>
	public Vector3 m_coord = Vector3.zero;
	/// <summary>
	/// Live local position, updated on every MoveBall step; PositionOnField and the thread drawing
	/// read it.
	/// </summary>
	public Vector3 m_currentCoord = Vector3.zero;
	public Vector3 oldCoord = Vector3.zero;
	/// <summary>
	/// Set by the centering methods only when the grid cell differs from the snapshot taken before
	/// the move.
	/// </summary>
	public bool changePos = false;
	/// <summary>
	/// Grid shared by every ball: each cell holds the type of the ball on it, and 0 means empty, as
	/// FindeNearType(0) and IsDontColideBall treat it.
	/// </summary>
	public static int[,] Matrix;
	public mg24_snake.Chain chain;
	/// <summary>
	/// Centre of the cell this ball is heading to; once the ball comes within BALL_RADIUS of it,
	/// the ball may pick a new direction.
	/// </summary>
	Vector2 nextCoord = Vector2.zero;
	/// <summary>
	/// Drag distance gathered since the chain was last re-settled; reset each time it reaches 68.
	/// </summary>
	float sumDistanse = 0;
	/// <summary>
	/// Chain end currently being pulled, found by MoveCheinByOthers; the release handling in
	/// DoUpdate only runs when it is set.
	/// </summary>
	mg24_ball extremeBall;
	mg24_snake.Direction m_tmpDirCheck = mg24_snake.Direction.None;
	public bool m_isDrag = false;
	public System.Action OnCheckWin;
	/// <summary>
	/// Whether extremeBall was the chain's beginning on the last drag step; passed to
	/// UpdatePositions so settling uses the orientation the move was made in.
	/// </summary>
	bool m_oldBegin;

	public void SetWinPos()
	{
		transform.localPosition = m_win_pos;
		ActivateLight(true);
	}

	static public void ShowMap()
	{
		Debug.Log("------------------------------");
		// Logs the first 10 rows and 10 columns, each row as its cell values joined with no
		// separator.
		for(int i = 0; i < 10; i++)
		{
			string message = String.Empty;

			for(int j = 0; j < 10; j++)
			{
				message += Matrix[i, j];
			}

			Debug.Log(message);
		}
		Debug.Log("-----------------------------");
	}

	public bool IsWinPos()
	{
		// WinningMatrix is indexed row first, so y comes before x, as in Matrix.
		if(mg24_snake.Field.WinningMatrix[Coords.y, Coords.x] == m_Type)
		{
			return true;
		}

		return false;
	}

	public void ActivateLight(bool activate)
	{
		m_Light.visible = activate;
		m_Light.ignoreMouse = true;
	}

	public int index
	{
		get
		{
			return m_index;
		}
	}

	public int type
	{
		get
		{
			return m_Type;
		}
	}

	public void MoveFieldMarker(bool init = false)
	{
		// With init true the old cell is not cleared, so the caller must have cleared it or the
		// ball's type stays there as well.
		if(init == false)
			Matrix[OldCoords.y, OldCoords.x] = 0;
		// The check only logs; the write below still runs with the same indices.
		if(Coords.y > 9 ||
		   Coords.y < 0 ||
		   Coords.x > 9 ||
		   Coords.x < 0)
		{
			Debug.Log("Errore!!!!:" + Coords);
		}
		Matrix[Coords.y, Coords.x] = m_Type;
	}

	public Vector2 PositionOnField
	{
		get
		{
			// Offset from the field's lower-left bounds, so cell column = x / 73; for example x
			// offset 150 gives column 2.
			return new Vector2(m_currentCoord.x - mg24_snake.Field.Bounds_.xMin, m_currentCoord.y - mg24_snake.Field.Bounds_.yMin);
		}
	}

	public Point GetCoordByDir(mg24_snake.Direction dir)
	{
		switch(dir)
		{
		case mg24_snake.Direction.Left:
			// Probes just past the ball's left edge: an offset x of 150 gives (150 - 41.5) / 73 =
			// 1.48, truncated to column 1.
			return new Point((int)((PositionOnField.x - BALL_RADIUS - 5.0f) / BALL_DIAMETER), mg24_snake.Field.RevertCoordY((int)((PositionOnField.y) / BALL_DIAMETER)));
		case mg24_snake.Direction.Right:
			return new Point((int)((PositionOnField.x + BALL_RADIUS + 5.0f) / BALL_DIAMETER), mg24_snake.Field.RevertCoordY((int)((PositionOnField.y) / BALL_DIAMETER)));
		case mg24_snake.Direction.Up:
			return new Point((int)(PositionOnField.x / BALL_DIAMETER), mg24_snake.Field.RevertCoordY((int)((PositionOnField.y + BALL_RADIUS + 5.0f) / BALL_DIAMETER)));
		case mg24_snake.Direction.Down:
			return new Point((int)(PositionOnField.x / BALL_DIAMETER), mg24_snake.Field.RevertCoordY((int)((PositionOnField.y - BALL_RADIUS - 5.0f) / BALL_DIAMETER)));
		}
		// Returned for Direction.None or any other value, so cell (0,0) also stands for "no
		// direction".
		return new Point(0, 0);
	}

	public Point GetCoordByCenter()
	{
		return new Point((int)(PositionOnField.x / BALL_DIAMETER), mg24_snake.Field.RevertCoordY((int)((PositionOnField.y) / BALL_DIAMETER)));
	}

	/// <summary>
	/// Snaps the ball to the centre of the given cell. Before moving it takes snapshots of the
	/// previous position and cell; each snapshot stays zero when the old and current values already
	/// match. Afterwards oldCoord and OldCoords take the snapshots only if they differ from the new
	/// values, and the new cell is marked in Matrix without clearing the old one.
	/// </summary>
	public void CenteredPositionByNewCoord(Point newCord)
	{
		m_readiToRecalcDir = true;
		changePos = false;
		Vector3 oldPosTemp = Vector3.zero;
		if(oldCoord.x != m_coord.x || oldCoord.y != m_coord.y)
		{
			oldPosTemp.x = m_coord.x;
			oldPosTemp.y = m_coord.y;
		}
		Point OldCordTemp = new Point(0, 0);
		if(OldCoords.x != Coords.x || OldCoords.y != Coords.y)
		{
			OldCordTemp.x = Coords.x;
			OldCordTemp.y = Coords.y;
		}
		m_currentCoord = new Vector3(mg24_snake.Field.GetNearestPos(newCord).x, mg24_snake.Field.GetNearestPos(newCord).y, -100);
		transform.localPosition = m_currentCoord;
		m_coord = m_currentCoord;
		Coords = GetCoordByCenter();
		m_coords = new Vector2(Coords.x, Coords.y);
		if(oldPosTemp.x != m_coord.x || oldPosTemp.y != m_coord.y)
		{
			oldCoord.x = oldPosTemp.x;
			oldCoord.y = oldPosTemp.y;
		}
		if(OldCordTemp.x != Coords.x || OldCordTemp.y != Coords.y)
		{
			changePos = true;
			OldCoords.x = OldCordTemp.x;
			OldCoords.y = OldCordTemp.y;
		}
		MoveFieldMarker(true);
	}

	/// <summary>
	/// Same steps as CenteredPositionByNewCoord, but it snaps to the centre of the cell already
	/// stored in Coords.
	/// </summary>
	public void CenteredPositionByCoord()
	{
		m_readiToRecalcDir = true;
		changePos = false;
		Vector3 oldPosTemp = Vector3.zero;
		if(oldCoord.x != m_coord.x || oldCoord.y != m_coord.y)
		{
			oldPosTemp.x = m_coord.x;
			oldPosTemp.y = m_coord.y;
		}
		Point OldCordTemp = new Point(0, 0);
		if(OldCoords.x != Coords.x || OldCoords.y != Coords.y)
		{
			OldCordTemp.x = Coords.x;
			OldCordTemp.y = Coords.y;
		}
		m_currentCoord = new Vector3(mg24_snake.Field.GetNearestPos(Coords).x, mg24_snake.Field.GetNearestPos(Coords).y, -100);
		transform.localPosition = m_currentCoord;
		m_coord = m_currentCoord;
		Coords = GetCoordByCenter();
		m_coords = new Vector2(Coords.x, Coords.y);
		if(oldPosTemp.x != m_coord.x || oldPosTemp.y != m_coord.y)
		{
			oldCoord.x = oldPosTemp.x;
			oldCoord.y = oldPosTemp.y;
		}
		if(OldCordTemp.x != Coords.x || OldCordTemp.y != Coords.y)
		{
			changePos = true;
			OldCoords.x = OldCordTemp.x;
			OldCoords.y = OldCordTemp.y;
		}
		MoveFieldMarker(true);
	}

	/// <summary>
	/// Same steps, but it puts the ball back at m_coord, its last snapped position, undoing any
	/// drag offset since then.
	/// </summary>
	public void CenteredByOld()
	{
		m_readiToRecalcDir = true;
		changePos = false;
		Vector3 oldPosTemp = Vector3.zero;
		if(oldCoord.x != m_coord.x || oldCoord.y != m_coord.y)
		{
			oldPosTemp.x = m_coord.x;
			oldPosTemp.y = m_coord.y;
		}
		Point OldCordTemp = new Point(0, 0);
		if(OldCoords.x != Coords.x || OldCoords.y != Coords.y)
		{
			OldCordTemp.x = Coords.x;
			OldCordTemp.y = Coords.y;
		}
		m_currentCoord = new Vector3(m_coord.x, m_coord.y, -100);
		transform.localPosition = m_currentCoord;
		m_coord = m_currentCoord;
		Coords = GetCoordByCenter();
		m_coords = new Vector2(Coords.x, Coords.y);
		if(oldPosTemp.x != m_coord.x || oldPosTemp.y != m_coord.y)
		{
			oldCoord.x = oldPosTemp.x;
			oldCoord.y = oldPosTemp.y;
		}
		if(OldCordTemp.x != Coords.x || OldCordTemp.y != Coords.y)
		{
			changePos = true;
			OldCoords.x = OldCordTemp.x;
			OldCoords.y = OldCordTemp.y;
		}
		MoveFieldMarker(true);
	}

	/// <summary>
	/// Same steps, but it places the ball at an arbitrary pixel position and derives the cell from
	/// that position.
	/// </summary>
	public void CenteredNewPos(Vector3 newPos)
	{
		m_readiToRecalcDir = true;
		changePos = false;
		Vector3 oldPosTemp = Vector3.zero;
		if(oldCoord.x != m_coord.x || oldCoord.y != m_coord.y)
		{
			oldPosTemp.x = m_coord.x;
			oldPosTemp.y = m_coord.y;
		}
		Point OldCordTemp = new Point(0, 0);
		if(OldCoords.x != Coords.x || OldCoords.y != Coords.y)
		{
			OldCordTemp.x = Coords.x;
			OldCordTemp.y = Coords.y;
		}
		m_currentCoord = new Vector3(newPos.x, newPos.y, -100);
		transform.localPosition = m_currentCoord;
		m_coord = m_currentCoord;
		Coords = GetCoordByCenter();
		m_coords = new Vector2(Coords.x, Coords.y);
		if(oldPosTemp.x != m_coord.x || oldPosTemp.y != m_coord.y)
		{
			oldCoord.x = oldPosTemp.x;
			oldCoord.y = oldPosTemp.y;
		}
		if(OldCordTemp.x != Coords.x || OldCordTemp.y != Coords.y)
		{
			changePos = true;
			OldCoords.x = OldCordTemp.x;
			OldCoords.y = OldCordTemp.y;
		}
		MoveFieldMarker(true);
	}

	/// <summary>
	/// Same steps, but it snaps to the centre of the cell under the ball's current centre, so a
	/// partly dragged ball settles in the nearest cell.
	/// </summary>
	public void CenteredPosition()
	{
		m_readiToRecalcDir = true;
		changePos = false;
		Vector3 oldPosTemp = Vector3.zero;
		if(oldCoord.x != m_coord.x || oldCoord.y != m_coord.y)
		{
			oldPosTemp.x = m_coord.x;
			oldPosTemp.y = m_coord.y;
		}
		Point OldCordTemp = new Point(0, 0);
		if(OldCoords.x != Coords.x || OldCoords.y != Coords.y)
		{
			OldCordTemp.x = Coords.x;
			OldCordTemp.y = Coords.y;
		}
		m_currentCoord = new Vector3(mg24_snake.Field.GetNearestPos(GetCoordByCenter()).x, mg24_snake.Field.GetNearestPos(GetCoordByCenter()).y, -100);
		transform.localPosition = m_currentCoord;
		m_coord = m_currentCoord;
		Coords = GetCoordByCenter();
		m_coords = new Vector2(Coords.x, Coords.y);
		if(oldPosTemp.x != m_coord.x || oldPosTemp.y != m_coord.y)
		{
			oldCoord.x = oldPosTemp.x;
			oldCoord.y = oldPosTemp.y;
		}
		if(OldCordTemp.x != Coords.x || OldCordTemp.y != Coords.y)
		{
			changePos = true;
			OldCoords.x = OldCordTemp.x;
			OldCoords.y = OldCordTemp.y;
		}
		MoveFieldMarker(true);
	}

	/// <summary>
	/// Picks the dominant axis toward next_ball; ties and zero distance fall to the vertical
	/// branch. For example dx=73, dy=-10 gives Right, and dx=0, dy=0 gives Down.
	/// </summary>
	public mg24_snake.Direction BestWay(mg24_ball next_ball)
	{
		var xDistance = next_ball.PositionOnField.x - PositionOnField.x;
		var yDistance = next_ball.PositionOnField.y - PositionOnField.y;

		if(Math.Abs(xDistance) > Math.Abs(yDistance))
		{
			if(xDistance > 0)
			{
				return mg24_snake.Direction.Right;
			}
			else
			{
				return mg24_snake.Direction.Left;
			}
		}
		if(yDistance > 0)
		{
			return mg24_snake.Direction.Up;
		}
		else
		{
			return mg24_snake.Direction.Down;
		}
	}
	/// <summary>
	/// Acts only while m_readiToRecalcDir is set; it then fixes ball_dir and the target cell, and
	/// clears the flag until MoveBall reaches that target.
	/// </summary>
	public void RecalcDirByNextBall(mg24_ball nextBall)
	{
		if(m_readiToRecalcDir == true)
		{
			if(mg24_snake.Field.IsAllowDirection(this, BestWay(nextBall)))
			{
				ball_dir = BestWay(nextBall);
			}
			else
			{
				ball_dir = BestWay(nextBall);
			}
			// The target is the centre of the cell one step from the current cell in the chosen
			// direction.
			nextCoord = mg24_snake.Field.GetNearestPos(GetCoordByCenter() + mg24_snake.Field.GetShiftByDirection(ball_dir));
			m_readiToRecalcDir = false;
		}
	}

	public void RecalcDirections()
	{
		// When this ball is the chain's beginning, each later ball aims at the ball before it;
		// otherwise each ball aims at the one after it, so every ball steers toward the dragged
		// end.
		if(chain.BallOnBegin(this))
		{
			for(int i = chain.balls.Count - 1; i != 0; i--)
			{
				chain.balls[i].RecalcDirByNextBall(chain.balls[i - 1]);
			}
		}
		else
		{
			for(int i = 0; i < chain.balls.Count - 1; i++)
			{
				chain.balls[i].RecalcDirByNextBall(chain.balls[i + 1]);
			}
		}
	}
	public void MoveBall(mg24_snake.Direction dir, float distanced)
	{
		Vector2 shift = new Vector2(0, 0);

		switch(dir)
		{
		case mg24_snake.Direction.Left:
			shift = new Vector2(-1, 0);
			break;
		case mg24_snake.Direction.Right:
			shift = new Vector2(1, 0);
			break;
		case mg24_snake.Direction.Up:
			shift = new Vector2(0, 1);
			break;
		case mg24_snake.Direction.Down:
			shift = new Vector2(0, -1);
			break;
		default:
			break;
		}

		// Steps of 50 or more are dropped here, though direction and m_currentCoord are still
		// refreshed, which keeps a large pointer jump from throwing the ball.
		if(distanced < 50)
			transform.localPosition = new Vector3(transform.localPosition.x + shift.x * distanced, transform.localPosition.y + shift.y * distanced, -100);
		m_currentCoord = transform.localPosition;
		ball_dir = dir;

		// Within BALL_RADIUS of the target centre the ball is allowed to choose a new direction on
		// the next RecalcDirections.
		if((pos - nextCoord).magnitude < BALL_RADIUS)
			m_readiToRecalcDir = true;
	}
	/// <summary>
	/// Moves this ball as the leading end, then walks outward from it. Each follower moves along
	/// its own ball_dir only when the gap to the ball nearer the lead is at least 63 (73 - 10); a
	/// gap of 70 makes it move, 60 leaves it still.
	/// </summary>
	public void MoveChain(mg24_snake.Direction dir, float distanced)
	{
		MoveBall(dir, distanced);
		RecalcDirections();
		if(chain.BallOnBegin(this))
		{
			for(int i = 1; i < chain.balls.Count; i++)
			{
				if((chain.balls[i].pos - chain.balls[i - 1].pos).magnitude >= BALL_DIAMETER - 10f)
				{
					chain.balls[i].MoveBall(chain.balls[i].ball_dir, distanced);
				}
			}
		}
		else
		{
			for(int i = chain.balls.Count - 2; i >= 0; i--)
			{
				if((chain.balls[i].pos - chain.balls[i + 1].pos).magnitude >= BALL_DIAMETER - 10f)
				{
					chain.balls[i].MoveBall(chain.balls[i].ball_dir, distanced);
				}
			}
		}
	}

	public override void Awake()
	{
		base.Awake();
		Coords = GetCoordByCenter();
		m_coords = new Vector2(Coords.x, Coords.y);
		m_currentCoord = transform.localPosition;
	}

	public void Start()
	{
		Coords = GetCoordByCenter();
		m_coords = new Vector2(Coords.x, Coords.y);
		m_currentCoord = transform.localPosition;
	}

	/// <summary>
	/// Only the chain ends are checked: index 0 is compared with balls[1] and any other index with
	/// the second-to-last ball. It returns true when the ball is not on the same row or column as
	/// that neighbour along the move axis, or when it moves away from the neighbour into a cell
	/// that is empty or holds its own type.
	/// </summary>
	public bool IsDontColideBall(mg24_snake.Direction direction)
	{
		if(index == 0)
		{
			switch(direction)
			{
			case mg24_snake.Direction.Left:
				if(m_coord.y != chain.balls[1].m_coord.y || (m_coord.x < chain.balls[1].m_coord.x && (Matrix[Coords.y, Coords.x - 1] == 0 || Matrix[Coords.y, Coords.x - 1] == type)))
				{
					return true;
				}
				break;
			case mg24_snake.Direction.Right:
				if(m_coord.y != chain.balls[1].m_coord.y || (m_coord.x > chain.balls[1].m_coord.x && (Matrix[Coords.y, Coords.x + 1] == 0 || Matrix[Coords.y, Coords.x + 1] == type)))
				{
					return true;
				}
				break;
			case mg24_snake.Direction.Up:
				if(m_coord.x != chain.balls[1].m_coord.x || (m_coord.y > chain.balls[1].m_coord.y && (Matrix[Coords.y + 1, Coords.x] == 0 || Matrix[Coords.y + 1, Coords.x] == type)))
				{
					return true;
				}
				break;
			case mg24_snake.Direction.Down:
				if(m_coord.x != chain.balls[1].m_coord.x || (m_coord.y < chain.balls[1].m_coord.y && (Matrix[Coords.y - 1, Coords.x] == 0 || Matrix[Coords.y - 1, Coords.x] == type)))
				{
					return true;
				}
				break;
			default:
				break;
			}
		}
		else
		{
			switch(direction)
			{
			case mg24_snake.Direction.Left:
				if(m_coord.y != chain.balls[chain.balls.Count - 2].m_coord.y || (m_coord.x < chain.balls[chain.balls.Count - 2].m_coord.x && (Matrix[Coords.y, Coords.x - 1] == 0 || Matrix[Coords.y, Coords.x - 1] == type)))
				{
					return true;
				}
				break;
			case mg24_snake.Direction.Right:
				if(m_coord.y != chain.balls[chain.balls.Count - 2].m_coord.y || (m_coord.x > chain.balls[chain.balls.Count - 2].m_coord.x && (Matrix[Coords.y, Coords.x + 1] == 0 || Matrix[Coords.y, Coords.x + 1] == type)))
				{
					return true;
				}
				break;
			case mg24_snake.Direction.Up:
				if(m_coord.x != chain.balls[chain.balls.Count - 2].m_coord.x || (m_coord.y > chain.balls[chain.balls.Count - 2].m_coord.y && (Matrix[Coords.y + 1, Coords.x] == 0 || Matrix[Coords.y + 1, Coords.x] == type)))
				{
					return true;
				}
				break;
			case mg24_snake.Direction.Down:
				if(m_coord.x != chain.balls[chain.balls.Count - 2].m_coord.x || (m_coord.y < chain.balls[chain.balls.Count - 2].m_coord.y && (Matrix[Coords.y - 1, Coords.x] == 0 || Matrix[Coords.y - 1, Coords.x] == type)))
				{
					return true;
				}
				break;
			default:
				break;
			}
		}
		return false;
	}

	public void UpdateThreadPos(mg24_ball otherBall)
	{
		// Vector from this ball to the other ball; the chain sprite sits at its midpoint and is
		// turned to its angle. For example, a ball 73 units to the right gives position (36.5, 0)
		// and 0 degrees, and one straight above gives 90 degrees.
		Vector2 threadDir = new Vector2(otherBall.pos.x - m_currentCoord.x, otherBall.pos.y - m_currentCoord.y);
		Vector2 newThreadPos = new Vector2(threadDir.x / 2, threadDir.y / 2);
		m_ChainPart.pos = newThreadPos;
		m_ChainPart.transform.localRotation = Quaternion.AngleAxis(Mathf.Atan2(threadDir.y, threadDir.x) * Mathf.Rad2Deg, new Vector3(0.0f, 0.0f, 1.0f));
	}

	/// <summary>
	/// Checks the four neighbours in the order +x, -x, +y, -y and returns the first in-bounds cell
	/// holding the given type, or (-1,-1) if there is none.
	/// </summary>
	public Point FindeNearType(int type)
	{
		Point pos = GetCoordByCenter();
		if(mg24_snake.Field.IsInBounds(new Point(pos.x + 1, pos.y)) && Matrix[pos.y, pos.x + 1] == type)
		{
			return new Point(pos.x + 1, pos.y);
		}
		if(mg24_snake.Field.IsInBounds(new Point(pos.x - 1, pos.y)) && Matrix[pos.y, pos.x - 1] == type)
		{
			return new Point(pos.x - 1, pos.y);
		}
		if(mg24_snake.Field.IsInBounds(new Point(pos.x, pos.y + 1)) && Matrix[pos.y + 1, pos.x] == type)
		{
			return new Point(pos.x, pos.y + 1);
		}
		if(mg24_snake.Field.IsInBounds(new Point(pos.x, pos.y - 1)) && Matrix[pos.y - 1, pos.x] == type)
		{
			return new Point(pos.x, pos.y - 1);
		}
		return new Point(-1, -1);
	}

	/// <summary>
	/// Only the four orthogonal neighbours count; diagonal cells and the ball's own cell return
	/// false.
	/// </summary>
	public bool IsNear(Point nearPos)
	{
		Point pos = GetCoordByCenter();
		if(new Point(pos.x + 1, pos.y) == nearPos)
		{
			return true;
		}
		if(new Point(pos.x - 1, pos.y) == nearPos)
		{
			return true;
		}
		if(new Point(pos.x, pos.y + 1) == nearPos)
		{
			return true;
		}
		if(new Point(pos.x, pos.y - 1) == nearPos)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Chain neighbours by list position, not by grid adjacency: an end ball gets one and an inner
	/// ball gets two.
	/// </summary>
	public List<mg24_ball> FindeAllNear()
	{
		List<mg24_ball> balls = new List<mg24_ball>();
		if(index > 0)
		{
			balls.Add(chain.balls[index - 1]);
		}
		if(index < chain.balls.Count - 1)
		{
			balls.Add(chain.balls[index + 1]);
		}
		return balls;
	}

	public override void DoUpdate(float timeDelta)
	{
		base.DoUpdate(timeDelta);

		// On release the drag always ends, but settling, the win check, FixMap and the sound only
		// happen if some drag step picked an extremeBall.
		if(Input.GetMouseButtonUp(0))
		{
			if(m_isDrag == true)
			{
				if(extremeBall != null)
				{
					extremeBall.chain.UpdatePositions(m_oldBegin);
					if(OnCheckWin != null)
						OnCheckWin();
					mg24_snake.Field.FixMap();
					AudioSystem.PlaySound("24/mg_shake/drop_chain");
				}
			}
			m_isDrag = false;
		}

		if(Input.GetMouseButton(0))
		{
			if(m_start_pos != App.mousePosition && m_isDrag == true)
			{
				MoveCheinByOthers(m_start_pos, App.mousePosition);
				m_start_pos = App.mousePosition;
			}
		}
	}

	public void MoveCheinByOthers(Vector3 tPrev, Vector3 tNext)
	{
		List<mg24_ball> balls = FindeAllNear();
		if(balls.Count > 0)
		{
			List<float> distance = new List<float>();
			foreach(mg24_ball ball in balls)
			{
				// How much closer the pointer moved to each neighbour; the neighbour it approached
				// most (the first one on ties) sets which way along the chain the pull goes.
				distance.Add((tPrev - ball.transform.position).magnitude - (tNext - ball.transform.position).magnitude);
			}
			float mostDistance = distance[0];
			int ballNum = 0;
			for(int i = 0; i < distance.Count; i++)
			{
				if(distance[i] > mostDistance)
				{
					mostDistance = distance[i];
					ballNum = i;
				}
			}
			// Walks from that neighbour away from this ball to the end of the chain; that end ball
			// leads the move.
			extremeBall = balls[ballNum].FindeNearByPrev(this);
			Point board = extremeBall.FindeNearType(0);
			Vector2 start = new Vector2(extremeBall.GetCoordByCenter().x, extremeBall.GetCoordByCenter().y);
			mg24_snake.Direction curDirection = mg24_snake.SetMouseDirection(start, new Vector2(board.x, board.y));
			// Up and Down from SetMouseDirection are swapped before the direction is used for
			// movement.
			if(curDirection == mg24_snake.Direction.Up)
			{
				curDirection = mg24_snake.Direction.Down;
			}
			else if(curDirection == mg24_snake.Direction.Down)
			{
				curDirection = mg24_snake.Direction.Up;
			}
			if(mg24_snake.Field.IsAllowDirection(extremeBall, curDirection) && extremeBall.IsDontColideBall(curDirection))
			{
				// When the direction changes and the leading end switches, the chain is first
				// settled using the previous orientation, so the two ends' moves don't mix.
				if(m_tmpDirCheck != curDirection && m_oldBegin != extremeBall.chain.BallOnBegin(extremeBall))
				{
					extremeBall.chain.UpdatePositions(m_oldBegin);
					m_tmpDirCheck = curDirection;
				}
				ChainNeedRecalc(true);
				m_oldBegin = extremeBall.chain.BallOnBegin(extremeBall);
				float dist = (tPrev - tNext).magnitude;
				extremeBall.MoveChain(curDirection, dist);
				sumDistanse += dist;
				// After about one cell of travel (68 units) the chain is settled into cells again,
				// which keeps the drag from drifting off the grid.
				if(sumDistanse >= 68f)
				{
					extremeBall.chain.UpdatePositions(m_oldBegin);
					sumDistanse = 0;
				}
			}
			else
			{
				extremeBall.chain.UpdatePositions(m_oldBegin);
			}
		}
	}

	/// <summary>
	/// Recursive walk along chain.balls. It drops the ball it came from and goes on into the
	/// remaining neighbour until none is left. Example: in a five-ball chain,
	/// balls[3].FindeNearByPrev(balls[2]) goes on to balls[4] and returns it.
	/// </summary>
	public mg24_ball FindeNearByPrev(mg24_ball prev)
	{
		List<mg24_ball> balls = FindeAllNear();
		for(int i = 0; i < balls.Count; i++)
		{
			if(balls[i] == prev)
			{
				balls.RemoveAt(i);
			}
		}
		if(balls.Count > 0)
		{
			return balls[0].FindeNearByPrev(this);
		}
		return this;
	}

	/// <summary>
	/// Sets the flag on every ball so each one picks a fresh direction on the next
	/// RecalcDirections.
	/// </summary>
	public void ChainNeedRecalc(bool tIsNeed)
	{
		foreach(mg24_ball ball in chain.balls)
		{
			ball.m_readiToRecalcDir = true;
		}
	}
}
