/*
 * Runs a grid puzzle that stays hidden and locked until a broken chip is applied to a zone. It
 * then traces four light beams that enter from the board edges, stop on movable parts and may turn
 * once, and checks for a win. The apply callback copies the editor field into m_partsField and
 * gives each part that shared grid and the SetLight callback. SetLight rebuilds every beam from
 * scratch: it zeroes part counters, uses FindePart to find the nearest part in line with each
 * source, draws the entry line and at most one turned segment, and counts hits on each part. A win
 * grants the microscheme tool once and schedules completion.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class minigame_102_microcircuit : MinigameScene
{
    /// <summary>
    /// Edge coordinates, in the same units as part transform positions, where each entry line
    /// starts; the top and bottom values set Y, the left and right values set X.
    /// </summary>
    public const float topYBorder = 647.3839f;
    public const float buttomBorder = 153.4577f;
    public const float leftXBorder = 276.8145f;
    public const float rightXBorder = 851.4529f;
    [SerializeField]
    private mg102_movableParts[] m_movableParts;
    [SerializeField]
    private MG_Tools.Field_component m_field;
    [SerializeField]
    private Sprite[] m_greenLights;
    [SerializeField]
    private mg102_lightLines[] m_lightLines;
    [SerializeField]
    private Sprite[] m_objectsNeedHide;
    [SerializeField]
    private ActiveZone m_zoneApplyBrokenChip;
    [SerializeField]
    private Sprite m_layerMicroscheme;

    /// <summary>
    /// Grid copy shared by all parts; it holds no cells until the apply callback fills it.
    /// </summary>
    public PartsField m_partsField = new PartsField();

    /// <summary>
    /// Returns true as soon as any part marked as receiver has swich set, and false when none
    /// qualifies, including an empty array.
    /// </summary>
    public bool IsWin()
    {
        foreach(mg102_movableParts part in m_movableParts)
        {
            if (part.isReceiver && part.swich)
                return true;
        }
        return false;
    }

    public override void Awake()
    {
        base.Awake();
        m_returnLocationID = "102_storage_room";
        // Clicking the apply zone shows a tip keyed by the microscope item id.
        ShowTipOnClick(m_zoneApplyBrokenChip, new string[]
        {
            "102_microscope_with_objective"
        });
    }

    public override void Start()
    {
        base.Start();
        InventoryPanel.Show();
        MinigamePanel.Hide();
        // The board stays locked and its pieces hidden until the apply-tool task below fires.
        this.readyToPlay = false;
        foreach (Sprite sprite in this.m_objectsNeedHide)
        {
            sprite.Hide();
            if (sprite.GetComponent<GameContainer>())
            {
                sprite.GetComponent<GameContainer>().Hide();
            }
        }
        // Runs when the broken chip is applied to the zone: it reveals the board, swaps the
        // inventory panel for the minigame panel, and wires up the parts before the first
        // SetLight.
        AddApplyToolTask("101_broken_microscheme", this.m_zoneApplyBrokenChip,
            delegate (Task task)
            {
                foreach (Sprite sprite in this.m_objectsNeedHide)
                {
                    sprite.Show();
                    if (sprite.GetComponent<GameContainer>())
                    {
                        sprite.GetComponent<GameContainer>().Show();
                    }
                }
                InventoryPanel.Hide();
                MinigamePanel.Show();
                this.readyToPlay = true;
                this.m_zoneApplyBrokenChip.Hide();
                foreach (Sprite sprite2 in this.m_greenLights)
                {
                    sprite2.Show();
                }
                // Re-initialise the editor field when it asks for it, so the copy below reads
                // current cell values.
                if (this.m_field.needReInit)
                {
                    this.m_field.ReInit();
                }
                this.m_partsField.InitByOther(this.m_field);
                // Each part gets the shared grid and a way to trigger a full relight.
                foreach(mg102_movableParts part in m_movableParts)
                {
                    part.SetLightsAction = this.SetLight;
                    part.partsField = m_partsField;
                }
                // Start with every beam hidden; SetLight then shows only those it can route.
                foreach(mg102_lightLines light in m_lightLines)
                {
                    light.Hide();
                }
                SetLight();
                // The flag is written only when the task is not already complete.
                if (!task.complete)
                {
                    GameState.Set("102_broken_microsheme_applied", true);
                }
            },
            false);
    }

    /// <summary>
    /// Counters must be zeroed before each trace because SetLight only ever increments them.
    /// </summary>
    public void ResetParts()
    {
        foreach(mg102_movableParts part in m_movableParts)
        {
            part.counter = 0;
        }
    }

    /// <summary>
    /// Collects parts on the same column or row as from in direction dir, picks the nearest, and
    /// returns it only if it has the port facing the incoming beam.
    /// </summary>
    public mg102_movableParts FindePart(Point from, MG_Tools.Direction dir)
    {
        List<mg102_movableParts> reciversPart = new List<mg102_movableParts>();
        foreach(mg102_movableParts part in m_movableParts)
        {
            switch (dir)
            {
                case MG_Tools.Direction.Down:
                    // Down scans rows from.y+1 to height-2 in from's column; Left scans columns
                    // down to 1, Right up to width-2, and Up rows down to 1.
                    if(from.y < m_partsField.height-1)
                        for(int y = from.y + 1; y < m_partsField.height-1; y++)
                        {
                            if(part.currentPos == new Point(from.x, y))
                            {
                                reciversPart.Add(part);
                            }
                        }
                    break;
                case MG_Tools.Direction.Left:
                    if(from.x > 0)
                        for(int x = from.x - 1; x > 0; x--)
                        {
                            if (part.currentPos == new Point(x, from.y))
                            {
                                reciversPart.Add(part);
                            }
                        }
                    break;
                case MG_Tools.Direction.Right:
                    if(from.x < m_partsField.width-1)
                        for(int x = from.x + 1; x < m_partsField.width - 1; x++)
                        {
                            if (part.currentPos == new Point(x, from.y))
                            {
                                reciversPart.Add(part);
                            }
                        }
                    break;
                case MG_Tools.Direction.Up:
                    if(from.y > 0)
                        for(int y = from.y - 1; y > 0; y--)
                        {
                            if (part.currentPos == new Point(from.x, y))
                            {
                                reciversPart.Add(part);
                            }
                        }
                    break;
            }
        }
        // No part in line means the beam runs unblocked, so null is returned.
        if (reciversPart.Count < 1) return null;
        int distantId = 0;
        // Example: from (9,0) going Down with parts at (9,2) and (9,5) gives distances 2 and 5, so
        // (9,2) is chosen; on a tie the earlier part in m_movableParts is kept because the
        // comparison is strict.
        float distant = (new Vector2(from.x, from.y) -
            new Vector2(reciversPart[distantId].currentPos.x, reciversPart[distantId].currentPos.y)).magnitude;
        for(int i = 0; i < reciversPart.Count; i++)
        {
            float getDistant= (new Vector2(from.x, from.y) -
        new Vector2(reciversPart[i].currentPos.x, reciversPart[i].currentPos.y)).magnitude;
            if(getDistant < distant)
            {
                distant = getDistant;
                distantId = i;
            }
        }
        // The nearest part blocks the beam: if it lacks the port facing the source (the top port
        // when travelling down, and so on), null is returned even when a farther part has a
        // matching port.
        switch (dir)
        {
            case MG_Tools.Direction.Down:
                if (!reciversPart[distantId].topLightPort)
                {
                    return null;
                }
                else
                    return reciversPart[distantId];
            case MG_Tools.Direction.Left:
                if (!reciversPart[distantId].rightLightPort)
                    return null;
                else
                    return reciversPart[distantId];
            case MG_Tools.Direction.Right:
                if (!reciversPart[distantId].leftLightPort)
                    return null;
                else
                    return reciversPart[distantId];
            case MG_Tools.Direction.Up:
                if (!reciversPart[distantId].buttomLightPort)
                    return null;
                else
                    return reciversPart[distantId];
            default:
                return reciversPart[distantId];
        }
    }

    /// <summary>
    /// Four fixed sources each find their first part, draw an entry line from the border to it,
    /// then follow one turn through a side port to a second part. Left is checked before right and
    /// top before bottom, so only one turn is taken. At most two parts per source are counted, and
    /// turned segments are not traced further.
    /// </summary>
    public void SetLight()
    {
        m_lightLines[4].Hide();
        m_lightLines[5].Hide();
        m_lightLines[6].Hide();
        m_lightLines[7].Hide();
        ResetParts();
        mg102_movableParts part;
        // Top source at cell (9,0) shining down; its entry line runs from topYBorder at the part's
        // X down to the part.
        part = FindePart(new Point(9, 0), MG_Tools.Direction.Down);
        if (part != null)
        {
            part.counter++;
            Vector3 endLinePos = new Vector3(part.transform.position.x, topYBorder, part.transform.position.z);
            m_lightLines[2].StayBetween(endLinePos, part.transform.position);
            if (part.leftLightPort)
            {
                mg102_movableParts lightPart = FindePart(part.currentPos, MG_Tools.Direction.Left);
                if (lightPart != null)
                {
                    lightPart.counter++;
                    m_lightLines[4].StayBetween(part.transform.position, lightPart.transform.position);
                }
            }
            else if (part.rightLightPort)
            {
                part.counter++;
                mg102_movableParts lightPart = FindePart(part.currentPos, MG_Tools.Direction.Right);
                if (lightPart != null)
                {
                    lightPart.counter++;
                    m_lightLines[4].StayBetween(part.transform.position, lightPart.transform.position);
                }
            }
        }
        else
        {
            m_lightLines[2].Hide();
        }
        // Left source at cell (0,3) shining right; its entry line starts at leftXBorder on the
        // part's Y.
        part = FindePart(new Point(0, 3), MG_Tools.Direction.Right);
        if (part != null)
        {
            part.counter++;
            Vector3 endLinePos = new Vector3(leftXBorder, part.transform.position.y, part.transform.position.z);
            m_lightLines[0].StayBetween(endLinePos, part.transform.position);
            if (part.topLightPort)
            {
                mg102_movableParts lightPart = FindePart(part.currentPos, MG_Tools.Direction.Up);
                if (lightPart != null)
                {
                    lightPart.counter++;
                    m_lightLines[7].StayBetween(part.transform.position, lightPart.transform.position);
                }
            }
            else if (part.buttomLightPort)
            {
                mg102_movableParts lightPart = FindePart(part.currentPos, MG_Tools.Direction.Down);
                if (lightPart != null)
                {
                    lightPart.counter++;
                    m_lightLines[7].StayBetween(part.transform.position, lightPart.transform.position);
                }
            }
        }
        else
        {
            m_lightLines[0].Hide();
        }
        // Right source at cell (10,7) shining left; its entry line starts at rightXBorder.
        part = FindePart(new Point(10, 7), MG_Tools.Direction.Left);
        if (part != null)
        {
            part.counter++;
            Vector3 endLinePos = new Vector3(rightXBorder, part.transform.position.y, part.transform.position.z);
            m_lightLines[1].StayBetween(endLinePos, part.transform.position);
            if (part.topLightPort)
            {
                mg102_movableParts lightPart = FindePart(part.currentPos, MG_Tools.Direction.Up);
                if (lightPart != null)
                {
                    lightPart.counter++;
                    m_lightLines[6].StayBetween(part.transform.position, lightPart.transform.position);
                }
            }
            else if (part.buttomLightPort)
            {
                mg102_movableParts lightPart = FindePart(part.currentPos, MG_Tools.Direction.Down);
                if (lightPart != null)
                {
                    lightPart.counter++;
                    m_lightLines[6].StayBetween(part.transform.position, lightPart.transform.position);
                }
            }
        }
        else
        {
            m_lightLines[1].Hide();
        }
        // Bottom source at cell (1,10) shining up; its entry line starts at buttomBorder on the
        // part's X.
        part = FindePart(new Point(1, 10), MG_Tools.Direction.Up);
        if (part != null)
        {
            part.counter++;
            Vector3 endLinePos = new Vector3(part.transform.position.x, buttomBorder, part.transform.position.z);
            m_lightLines[3].StayBetween(endLinePos, part.transform.position);
            if (part.leftLightPort)
            {
                mg102_movableParts lightPart = FindePart(part.currentPos, MG_Tools.Direction.Left);
                if (lightPart != null)
                {
                    lightPart.counter++;
                    m_lightLines[5].StayBetween(part.transform.position, lightPart.transform.position);
                }
            }
            else if (part.rightLightPort)
            {
                mg102_movableParts lightPart = FindePart(part.currentPos, MG_Tools.Direction.Right);
                if (lightPart != null)
                {
                    lightPart.counter++;
                    m_lightLines[5].StayBetween(part.transform.position, lightPart.transform.position);
                }
            }
        }
        else
        {
            m_lightLines[3].Hide();
        }
        // The win check runs only after all four sources have updated the counters.
        if (IsWin())
        {
            Debug.Log("Win!!!");
            // The flag limits the reward to one grant, but OnComplete is still scheduled on every
            // winning SetLight call.
            if (!GameState.Has("102_take_microscheme"))
            {
                GameState.Set("102_take_microscheme", true);
                // After 0.6 seconds the tool is added and the found-tool animation flies the
                // sprite to the panel; its callback adds the tool and reloads the inventory again.
                AddTimer(0.6f, delegate (Timer t)
                {
                    Tools.Add("102_microscheme");
                    InventoryPanel.Reload(true);
                    ToolFoundScreen.FlyToPanel(m_layerMicroscheme, delegate (ToolFoundScreen tfs)
                    {
                        Tools.Add("102_microscheme");
                        InventoryPanel.Reload(true);
                    });
                });
            }
            Invoke("OnComplete", 2.0f);
        }
    }

    /// <summary>
    /// Pressing Space calls ShowMap on the grid copy and recomputes every beam.
    /// </summary>
    public override void DoUpdate(float timeDelta)
    {
        base.DoUpdate(timeDelta);
        if(Input.GetKeyDown(KeyCode.Space))
        {
            m_partsField.ShowMap();
            SetLight();
        }
    }

    /// <summary>
    /// Grants the reward before the base skip runs, so the inventory already holds it.
    /// </summary>
    public override void OnSkip()
    {
        Tools.Add("102_microscheme");
        InventoryPanel.Reload(true);
        base.OnSkip();
    }

    /// <summary>
    /// Grid matrix shared by the parts, with lookups by cell value and checks across several cell
    /// types.
    /// </summary>
    public class PartsField : MG_Tools.Field_matrix
    {
        /// <summary>
        /// Copies bounds and size, then every cell row by row, reading the source indexer as [row,
        /// column]; any previous map is replaced.
        /// </summary>
        public void InitByOther(MG_Tools.IField otherField)
        {
            this.bounds = otherField.rect;
            this.width = otherField.width;
            this.height = otherField.height;
            this.m_map = new int[this.height, this.width];
            for (int i = 0; i < this.height; i++)
            {
                for (int j = 0; j < this.width; j++)
                {
                    this.m_map[i, j] = otherField[i, j];
                }
            }
        }

        /// <summary>
        /// Returns the first cell holding dig, scanning row by row; when none matches, it logs a
        /// warning and returns Point(-1, -1).
        /// </summary>
        public Point FindePosByDig(int dig)
        {
            for(int y = 0; y < this.height; y++)
            {
                for(int x = 0; x < width; x++)
                {
                    if (this.map[y, x] == dig)
                        return new Point(y, x);
                }
            }
            Debug.LogWarning("NotFound!!!");
            return new Point(-1, -1);
        }

        /// <summary>
        /// Returns true if dir is allowed for any listed type; an empty type list gives false.
        /// </summary>
        public bool IsAllowDirectionB(Vector3 partPos, MG_Tools.Direction dir, params int[] type)
        {
            for(int i = 0; i < type.Length; i++)
            {
                if (this.IsAllowDirection(partPos, dir, type[i])) return true;
            }
            return false;
        }

        /// <summary>
        /// Collects every matching cell in row-major order; an empty list is logged and still
        /// returned.
        /// </summary>
        public List<Point> FindeAllPosByDig(int dig)
        {
            List<Point> pos = new List<Point>();
            for (int y = 0; y < this.height; y++)
            {
                for (int x = 0; x < width; x++)
                {
                    if (this.map[y, x] == dig)
                        pos.Add(new Point(y, x));
                }
            }
            if (pos.Count < 1)
                Debug.Log("NotFound!!!");
            return pos;
        }
    }
}
