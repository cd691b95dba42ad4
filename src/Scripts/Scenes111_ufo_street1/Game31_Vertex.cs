/*
 * Runs an untangling puzzle in which vertex items are dragged inside a frame. Every frame, each
 * wire sprite is stretched between the two end items named by its Game31_VertexCollision.
 * Releasing an item pushes it off any item it overlaps and animates it there with input blocked,
 * then checks for the win. The win needs every wire to report zero collision contacts. Winning or
 * skipping sets m_complete and invokes OnComplete.
 */
using System.Collections.Generic;
using UnityEngine;


public class Game31_Vertex : MinigameScene
{
    private enum Direction
    { 
        None    = 0,
        Left    = 1,
        Right   = 2,
        Up      = 3,
        Down    = 4,
    }

    /// <summary>
    /// Items are looked up as item0 to item16, and DoUpdate and CheckWin walk the first 29 entries
    /// of m_Wires, so the Wires object needs at least that many children.
    /// </summary>
    const int                   m_ITEMSCOUNT = 17;
    const int                   m_WIRESCOUNT = 29;
    /// <summary>
    /// RADIUS sets the frame margin, and twice it (40) is both the overlap distance and the step
    /// SetNearPosition takes.
    /// </summary>
    const float                 RADIUS = 20;
    const float                 SCALE_FACTOR = 1.1f;
    
    /// <summary>
    /// SetNearPosition stops after 20 calls per drop; an overlapping drop within 120 units of the
    /// pick-up point snaps back instead of being nudged.
    /// </summary>
    const int                   maxRecursive = 20;
    const float                 maxDistantion = 120;

    float                       m_ScrBorderMinX;
    float                       m_ScrBorderMinY;
    float                       m_ScrBorderMaxX;
    float                       m_ScrBorderMaxY;

    Sprite                      m_Current;
    Sprite[]                    m_Wires;

    bool                        m_win;
    float                       m_wireWidth;
    float                       m_startItemZ;

    Vector3                     m_startPos;
    /// <summary>
    /// True while a released item slides to its settled spot; picks are ignored until it finishes.
    /// </summary>
    bool                        m_isBlockGame;

    [SerializeField]
    BoxCollider                 m_frame;

    public List<Sprite>         m_Items = new List<Sprite>();

    public override void Awake()
    {
        m_returnLocationID = "111_ufo_street";
        base.Awake();
    }

    public override void Start()
    {
        base.Start();

        var bounds          = m_frame.GetComponent<BoxCollider>().bounds;
        m_ScrBorderMinX     = bounds.min.x; 
        m_ScrBorderMaxX     = bounds.max.x;
        m_ScrBorderMinY     = bounds.min.y; 
        m_ScrBorderMaxY     = bounds.max.y;

        m_Wires             = this.GetObject<Sprite>("Wires").GetObjects<Sprite>().ToArray();
        

        var Items = this.GetObject<Sprite>("Items");
        for (int i = 0; i < m_ITEMSCOUNT; i++)
        {
            var sp = Items.GetObject<Sprite>("item" + i);
            if(sp == null) continue;
            m_Items.Add(sp);
            // Picks are refused while a drop animation runs or once the puzzle is complete.
            sp.onMouseDown += (mr) =>
            {
                if(m_isBlockGame || m_complete) return;
                Pick(sp);
            };
        }

        foreach (var item in m_Items)
        {
            FillItem(item.GetComponent<Game31_Item>());
        }

        // Wire scale is computed against the first wire's width, so all wire sprites share that
        // base width; items rest at the first item's z.
        m_wireWidth = m_Wires[0].GetComponent<Sprite>().width;
        m_startItemZ = m_Items[0].transform.localPosition.z;

        for (int i = 0; i < m_Wires.Length; i++)
        {
            if (m_Wires[i].GetComponent<Game31_VertexCollision>().CollisionContacts > 0)
            {
                m_Wires[i].color = Color.red;
            }
            
            // Unity reports collider contacts only when a Rigidbody is involved; FreezeAll and no
            // gravity keep physics from moving the wires.
            var rb                  = m_Wires[i].gameObject.AddComponent<Rigidbody>();
            rb.constraints          = RigidbodyConstraints.FreezeAll;
            rb.angularDrag          = 0f;
            rb.useGravity           = false;
        }
    }

    public override void DoUpdate(float timeDelta)
    {
        base.DoUpdate(timeDelta);

        // The held item follows the mouse only while the cursor stays RADIUS inside the frame,
        // otherwise it stays put.
        if (m_Current != null && !Outside())
        {            
            var mpos        = new Vector2(App.mousePosition.x, App.mousePosition.y);
            m_Current.pos   = mpos;
        }

        // The counter must be reset here because SetNearPosition keeps its recursion count in a
        // field.
        if (Input.GetMouseButtonUp(0) && m_Current != null)
        {
            m_Current.transform.localPosition = new Vector3(m_Current.transform.localPosition.x, m_Current.transform.localPosition.y, m_startItemZ);
            recursiveCounter = 0;
            var newPos = SetNearPosition(m_Current.transform.localPosition, m_Current);

            m_isBlockGame = true;
            m_Current.gameObject.ReplaceComponent<LocalPositionChanger>().Change(newPos, 0, 0.1f)
            .onFinish += () => 
            {
                m_isBlockGame = false;
            };
            
            m_Current = null;          

            if (CheckWin())
            {
                Wins();
            }
        }

        for (int i = 0; i < m_WIRESCOUNT; i++)
        {
            UpdateWire(m_Wires[i].GetComponent<Game31_VertexCollision>().m_first, m_Wires[i].GetComponent<Game31_VertexCollision>().m_second, m_Wires[i]);
        }
    }

    /// <summary>
    /// Matches wires to the item by GameObject name at either end.
    /// </summary>
    void FillItem(Game31_Item item)
    {
        for (int i = 0; i < m_Wires.Length; i++)
        {
            var vc = m_Wires[i].GetComponent<Game31_VertexCollision>();
            if (vc.m_first.name == item.name || vc.m_second.name == item.name)
            {
                item.wires.Add(vc);
            }
        }
    }

    void Pick(Sprite sp)
    {       
        m_Current = sp;
        m_startPos = sp.transform.localPosition;
        sp.transform.localPosition = new Vector3(sp.transform.localPosition.x, sp.transform.localPosition.y, m_startItemZ - 0.2f);
    }

    /// <summary>
    /// Centres the wire at the items' midpoint and rotates it to the angle of Item0 minus Item1,
    /// with x scale equal to distance over base width. The collider's x size divided by that scale
    /// gives a world length 50 under the distance. Example: items (300,400) and (0,0), width 100:
    /// distance 500, centre (150,200), about 53 degrees, scale 5, collider x 90.
    /// </summary>
    void UpdateWire(Sprite Item0, Sprite Item1, Sprite wire)
    {
        var q   = new Vector2(Item0.pos.x - Item1.pos.x, Item0.pos.y - Item1.pos.y);
        var qc  = new Vector2(Item1.pos.x + (q.x / 2), Item1.pos.y + (q.y / 2));
        var aRad= Mathf.Atan2(q.y, q.x);
        wire.transform.transform.localRotation = Quaternion.AngleAxis(aRad * Mathf.Rad2Deg, new Vector3(0, 0, 1));
        wire.pos = qc;
        wire.scale = new Vector2(q.magnitude / m_wireWidth, 1f);
        wire.GetComponent<BoxCollider>().size = new Vector3((q.magnitude - 50) / wire.scale.x, 1, 2);
    }

    /// <summary>
    /// Clears mouse-down handlers so no item can be picked again; OnComplete follows one second
    /// later.
    /// </summary>
    void Wins()
    {
        m_Current =  null;

        foreach (var item in m_Items)
        {
            item.onMouseDown = null;
        }

        Invoke("OnComplete", 1.0f);
        LedAnimation();
        m_complete  = true;
    }

    bool CheckWin()
    {
        for (int i = 0; i < m_WIRESCOUNT; i++)
        {
            if (m_Wires[i].GetComponent<Game31_VertexCollision>().CollisionContacts > 0)
            {
                return false;
            }
        }
        m_win = true;
        return true;
    }

    /// <summary>
    /// True unless the mouse is strictly more than RADIUS inside every edge. Example: left edge
    /// 100, x 120 gives 100 &gt; 100 false, so outside.
    /// </summary>
    bool Outside()
    {
        if (App.mousePosition.x - RADIUS > m_ScrBorderMinX)
        {
            if (App.mousePosition.x + RADIUS < m_ScrBorderMaxX)
            {
                if (App.mousePosition.y - RADIUS > m_ScrBorderMinY)
                {
                    if (App.mousePosition.y + RADIUS < m_ScrBorderMaxY)
                    {
                        return false;
                    }
                }
            }
        }
        return true;
    }

    bool OutsideItem(Vector3 pos)
    {
        if (pos.x - RADIUS > m_ScrBorderMinX && pos.x + RADIUS < m_ScrBorderMaxX && pos.y - RADIUS > m_ScrBorderMinY && pos.y + RADIUS < m_ScrBorderMaxY)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// A centre distance of 40 or less counts as a collision.
    /// </summary>
    bool IsCollide(Vector3 item1, Vector3 item2)
    {
        float distance  = Vector3.Distance(item1, item2);
        if (distance > RADIUS * 2)
        {
            return false;
        }
        return true;
    }

    int recursiveCounter = 0;
    /// <summary>
    /// For the first other item overlapping pos, a drop near the pick-up point returns m_startPos.
    /// Otherwise it tries one random 40-unit step, kept if it stays inside the frame and clears
    /// that item, and then recurses. From the 14th call on (20 × 0.666 ≈ 13.3), a step only has to
    /// stay inside the frame. Without any overlap, or after 20 calls, pos comes back unchanged.
    /// </summary>
    Vector3 SetNearPosition(Vector3 pos, Sprite item)
    {
        if (recursiveCounter++ >= maxRecursive)
        {
            Debug.Log("MAX COUNTER");
            return pos;
        }
        for (int i = 0; i < m_Items.Count; i++)
        {
            if (m_Items[i] == item) continue;
            if(IsCollide(m_Items[i].transform.localPosition, pos))
            {
                if (Vector3.Distance(m_startPos, pos) < maxDistantion)
                {
                    pos = m_startPos;
                    return pos;
                }
                Direction   d           = (Direction)Randomizer.Int(1, 4);
                Vector3     stepCount   = Vector3.zero;

                switch (d)
                {
                    case Direction.Left : stepCount = new Vector3(-RADIUS * 2, 0);    break;
                    case Direction.Right: stepCount = new Vector3(RADIUS * 2, 0);     break;
                    case Direction.Up   : stepCount = new Vector3(0, RADIUS * 2);     break;
                    case Direction.Down : stepCount = new Vector3(0, -RADIUS * 2);    break;
                }

                var temp    = pos + stepCount;

                if (!OutsideItem(temp) && !IsCollide(temp, m_Items[i].transform.localPosition))
                {                    
                    pos = temp;
                }
                else if (recursiveCounter >= maxRecursive * 0.666f && !OutsideItem(temp))
                { 
                    pos = temp;
                }                

                return SetNearPosition(pos, item);   
            }
        }
        return pos;
    }

    /// <summary>
    /// Every child sprite whose name contains sp_led_ gets a cycled opacity change from 0 to 1 over
    /// 0.3 seconds.
    /// </summary>
    void LedAnimation()
    {
        var tmp = this.GetObjects<Sprite>();
        foreach (var item in tmp)
        {
            if (item.name.Contains("sp_led_"))
            {
                item.gameObject.AddComponent<OpacityChanger>().Change(0, 1, 0, 0.3f, ChangeType.StartToEndCycled);
            }
        }
    }

    /// <summary>
    /// Moves item i to the i-th preset position over 0.5 seconds and invokes OnComplete after two
    /// seconds, unless the puzzle is already won or complete.
    /// </summary>
    public override void OnSkip()
    {
        if (!m_win)
        {
            m_win = true;
            if (m_complete) return;
            m_complete                          = true;
                    
            List<Vector3> coordinates           = new List<Vector3>();
            coordinates.Add(new Vector3(499, 500, -100));
            coordinates.Add(new Vector3(383, 395, -100));
            coordinates.Add(new Vector3(549, 312, -100));
            coordinates.Add(new Vector3(158, 249, -100));
            coordinates.Add(new Vector3(549, 496, -100));
            coordinates.Add(new Vector3(679, 415, -100));
            coordinates.Add(new Vector3(850, 637, -100));
            coordinates.Add(new Vector3(404, 555, -100));
            coordinates.Add(new Vector3(365, 453, -100));
            coordinates.Add(new Vector3(823, 321, -100));
            coordinates.Add(new Vector3(865, 242, -100));
            coordinates.Add(new Vector3(772, 396, -100));
            coordinates.Add(new Vector3(706, 540, -100));
            coordinates.Add(new Vector3(262, 371, -100));
            coordinates.Add(new Vector3(175, 636, -100));           

            for (int i = 0; i < m_Items.Count; i++)
            {
                m_Items[i].gameObject.ReplaceComponent<LocalPositionChanger>().Change(coordinates[i], 0f, 0.5f, ChangeType.StartToEnd);
            }
            
            Invoke("OnComplete", 2.0f);            
        } 
    }
}
