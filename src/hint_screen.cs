/*
 * Cuts the texture passed to DoShow into a 6x6 grid of triangle meshes, groups neighbouring
 * triangles into random regions and pushes regions and shared vertices to random depths, so the
 * picture looks broken up until the container is turned back to face front. Start builds the
 * pieces and sets a random starting tilt. DoUpdate turns mouse drags inside m_circleZone into a
 * target rotation and eases toward it. AutoCorrect then detects the front-facing pose, snaps the
 * rotation and ends the puzzle. The static m_texture is the only way data reaches the screen, and
 * it also keeps a second screen from opening. Tutorial code narrows the rotation on the first
 * showing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class HintScreen : Screen
{
    [SerializeField]
    private GameObject m_container;
    [SerializeField]
    private ActiveZone m_zoneBounds;
    [SerializeField]
    private Button m_btnClose;
    [SerializeField]
    private ColorPlane m_fade;
    [SerializeField]
    private CompositionSequence m_flash;

    [SerializeField]
    private MouseResponder m_circleZone;

    private bool m_closing;

    /// <summary>
    /// Mouse position where the current drag began; null whenever no drag is in progress, which
    /// turns off the drag branch of DoUpdate.
    /// </summary>
    private Vector3? m_startDragPoint = default(Vector3);

    /// <summary>
    /// Full range of random depth given to shared vertices in Shuffle; set in Start from the
    /// texture height.
    /// </summary>
    private int m_vertexDepthRange;

    private Vector2? m_startContainerRotation = default(Vector2);

    private Vector2 m_containerTargetRotation = default(Vector2);

    private Vector3 m_containerRotation;

    private Vector3 m_startDrag;

    private Vector3 m_earlyContainerAngle;

    private bool m_isWin;

    /// <summary>
    /// Grid cells per side: 6 gives 6*6 cells of two triangles each, so 72 triangles.
    /// </summary>
    const int TRIANGLES_RATE = 6;

    /// <summary>
    /// Largest side, in pixels, the picture is allowed on screen; AutoCorrect also uses 350 as the
    /// lower edge of its "near 360 degrees" window.
    /// </summary>
    const float MAX_TEXTURE_SIZE = 350f;

    const int MAX_ROTATE_ANGLE = 80;

    /// <summary>
    /// Angle tolerance in degrees for AutoCorrect; it also multiplies the retry limits in region
    /// building and is the tutorial step number checked in AddTutorial.
    /// </summary>
    const int CORRECT_RANGE = 10;

    /// <summary>
    /// Static so DoShow can pass the texture to the instance that App.LoadScreen creates; while it
    /// is non-null, further DoShow calls are refused.
    /// </summary>
    static Texture m_texture;

    /// <summary>
    /// Returns true and loads the screen only when no texture is pending or shown; Close and
    /// Destroy reset m_texture to null so the next hint can open.
    /// </summary>
    public static bool DoShow(Texture texture)
    {
        if (m_texture == null)
        {
            m_texture = texture;
            App.LoadScreen("hint_screen");
            return true;
        }

        return false;
    }

    /// <summary>
    /// Both the close button and a click on the fade backdrop go to Close; the flash effect stays
    /// hidden and stopped until the win timer starts it.
    /// </summary>
    public override void Awake()
    {
        base.Awake();

        m_zoneBounds.Hide();

        m_btnClose.onMouseClick += Close;
        m_fade.onMouseClick += Close;

        m_flash.Hide();
        m_flash.Stop();
    }

    Sprite m_firstPoint;
    Sprite m_secondPoint;
    Sprite m_arrow;

    public override void Start()
    {
        base.Start();

        // Integer arithmetic: a height of 300 gives 300/6*3 = 150, so Shuffle offsets fall roughly
        // within -75..75.
        m_vertexDepthRange = m_texture.height / 6 * 3;

        // Triangles are in normalized 0..1 texture space; CreateSpritePart scales them to pixels.
        List<Vector2[]> triangles = SplitOnTriangles(TRIANGLES_RATE);

        //Создаем объекты записываем их в список
        List<TriangleObj> triangleObjs = new List<TriangleObj>();
        for (int i = 0; i < triangles.Count; i++)
        {
            var obj = CreateSpritePart(triangles[i], m_texture);
            obj.name += i;
            triangleObjs.Add(new TriangleObj(triangles[i], obj));
        }

        //Создаем регионы
        var regionObjs = BuildRegions.Build(triangleObjs);

        //задаем нужные параметры
        foreach (var region in regionObjs)
        {
            // Meshes span 0..width and 0..height, so this offset centres the picture on the
            // container origin, which is also the pivot of the drag rotation.
            region.mainObj.transform.parent = m_container.transform;
            region.mainObj.transform.localPosition = new Vector3(-m_texture.width / 2, -m_texture.height / 2, 0);
            // Each region gets its own random depth; x and y are unchanged, so the pieces form the
            // picture only when seen face on.
            region.mainObj.transform.SetLocalZ(Randomizer.Int(-m_texture.height/2, m_texture.height/2));
        }

        // Shuffle runs after regions exist, since it compares vertices within one region's
        // triangles.
        Shuffle(regionObjs,new Vector2(m_texture.width,m_texture.height));

        // Scales by the longer side: a 700x500 texture gives 350/700 = 0.5. Textures whose longer
        // side is at most 350 give 1 or more and keep scale 1.
        float fixScale = MAX_TEXTURE_SIZE / (m_texture.width > m_texture.height ? m_texture.width : m_texture.height);

        //коэф для маштабирования текстуры, если она большого размера
        if (fixScale < 1)
        {
            m_container.transform.localScale = new Vector3(fixScale, fixScale, fixScale);
        }

        // Random starting tilt about X and Y within ±80 degrees. AddTutorial runs next and may
        // overwrite this angle, which is why it is called before the rotation is applied to the
        // container.
        m_earlyContainerAngle = new Vector3(Randomizer.Int(-MAX_ROTATE_ANGLE, MAX_ROTATE_ANGLE), Randomizer.Int(-MAX_ROTATE_ANGLE, MAX_ROTATE_ANGLE), 0);

        //добавляем обучение
        AddTutorial();

        //X and Z are not orientation change on screen
        m_container.transform.localRotation = Quaternion.Euler(m_earlyContainerAngle);

        // Clears any drag state so DoUpdate only begins dragging after a real mouse press.
        m_startDragPoint = null;
        m_startContainerRotation = null;

        // The start rotation, the target and the current rotation all begin at the starting angle,
        // so easing has nothing to do until the user drags.
        m_startContainerRotation = (Vector2)m_earlyContainerAngle;

        m_containerTargetRotation = (Vector2)m_earlyContainerAngle;

        m_containerRotation = m_earlyContainerAngle;

        if (App.isPhone)
        {
            this.transform.localScale = new Vector3(1.2f, 1.2f, 1.2f);

            pos = new Vector2(-100, -100);
        }
    }

    /// <summary>
    /// Each frame, when not yet won, this handles drag start and stop, eases the current rotation
    /// toward the target, wraps it, applies it and checks for the winning pose.
    /// </summary>
    public override void DoUpdate(float timeDelta)
    {
        base.DoUpdate(timeDelta);

        if (m_isWin) return;

        if (m_circleZone.mouseOver)
        {
            if (Input.GetMouseButtonDown(0))
            {
                //play sound if rotation begins
                PlaySound("common/hint_rotation", true);

                // Records where the drag began and the rotation at that moment; the target is
                // later measured from both.
                m_startDragPoint = App.mousePosition;

                m_startContainerRotation = (Vector2)m_containerRotation;
            }
            if (Input.GetMouseButtonUp(0))
            {
                //not playing sound if rotation stoped
                StopSound("common/hint_rotation");

                // Releasing the button ends the drag but leaves m_containerTargetRotation as it
                // was, so the easing still finishes toward the last target.
                m_startDragPoint = null;
                m_startContainerRotation = null;
            }

        }
        else
        {
            // Leaving the circle zone also ends the drag, so the drag code never reads a stale
            // start point.
            m_startDragPoint = null;
            m_startContainerRotation = null;
        }

        Vector2 containerCurrentRotation = Vector2.zero;

        if (m_startDragPoint != null)
        {
            // Pixel movement maps 1:1 to degrees. Vertical mouse movement (delta y) changes the X
            // angle and horizontal movement changes the Y angle. Dragging 30 px with start
            // rotation (10, 0) gives a target of (40, 0) or (10, 30), depending on direction.
            containerCurrentRotation = m_startDragPoint.Value - App.mousePosition;

            m_containerTargetRotation = new Vector2(m_startContainerRotation.Value.x + containerCurrentRotation.y, m_startContainerRotation.Value.y + containerCurrentRotation.x);
        }

        // Replaces the drag delta with a per-frame step: 10% of the shortest angular distance to
        // the target.
        containerCurrentRotation = easeDegrees(m_containerRotation, m_containerTargetRotation);

        // During the first tutorial showing, the step is limited to the X axis at half speed.
        containerCurrentRotation = TutorialDeltaChange(containerCurrentRotation);

        m_containerRotation += new Vector3(containerCurrentRotation.x, containerCurrentRotation.y);

        // Keeps each stored angle within about ±360 so the values do not grow without bound;
        // easeDegrees wraps differences, so this shift does not change the motion.
        if (m_containerRotation.x > 360)
        {
            m_containerRotation -= new Vector3(360, 0, 0);
        }
        else if (m_containerRotation.x < (-360))
        {
            m_containerRotation += new Vector3(360, 0, 0);
        }

        if (m_containerRotation.y > 360)
        {
            m_containerRotation -= new Vector3(0, 360, 0);
        }
        else if (m_containerRotation.y < (-360))
        {
            m_containerRotation += new Vector3(0, 360, 0);
        }

        // Applies the angles directly; Z stays at whatever the starting angle held, which is 0.
        m_container.transform.localEulerAngles = m_containerRotation;

        // AutoCorrect returns true once the container faces front; m_isWin then stops DoUpdate
        // from running the rotation again.
        if (AutoCorrect(m_container))
        {
            //stops if image full turns
            StopSound("common/hint_rotation");

            PlaySound("common/hint_done", false);

            m_isWin = true;
            // After a 0.5 s delay the tutorial arrows are cleared and the success flash plays.
            AddTimer(0.5f, t =>
            {
                TutorialAfterFirstShow();
                m_flash.Show();
                m_flash.Play();
            });
        }
    }

    /// <summary>
    /// Returns the step from param1 toward param2: the difference on each axis is wrapped into
    /// -180..180 so the turn takes the short way, then scaled by 0.1. For example, current 350 and
    /// target 10 give -340, wrapped to 20, so the step is 2 degrees.
    /// </summary>
    private Vector2 easeDegrees(Vector2 param1, Vector2 param2)
    {
        Vector2 result = param2 - param1;

        if (result.x > 180)
        {
            result -= new Vector2(360, 0);
        }
        else if (result.x < -180)
        {
            result += new Vector2(360, 0);
        }

        if (result.y > 180)
        {
            result -= new Vector2(0, 360);
        }
        else if (result.y < -180)
        {
            result += new Vector2(0, 360);
        }

        result = result * 0.1f;

        return result;
    }

    /// <summary>
    /// Counts as solved when both X and Y Euler angles are within 10 degrees of 0 (below 10 or
    /// above 350) and Z is not within 10 of 180. When solved, it starts a 0.2 s tween that turns X
    /// back to 360, and when that finishes, another one for Y.
    /// </summary>
    private bool AutoCorrect(GameObject obj)
    {
        if ((obj.transform.localEulerAngles.x < CORRECT_RANGE || obj.transform.localEulerAngles.x > MAX_TEXTURE_SIZE) && (obj.transform.localEulerAngles.y < CORRECT_RANGE || obj.transform.localEulerAngles.y > MAX_TEXTURE_SIZE))
        {
            // Unity can report the same orientation with angles such as (180, 180, 180); this Z
            // test excludes that form.
            if (!MathHelper.IsSame(obj.transform.localEulerAngles.z, 180, CORRECT_RANGE))
            {
                obj.AddComponent<RotationChanger3D>().Change(360f - obj.transform.localEulerAngles.x, Vector3.right, 0, 0.2f, TransformSpace.Parent).onFinish += () =>
                {
                    obj.AddComponent<RotationChanger3D>().Change(360f - obj.transform.localEulerAngles.y, Vector3.up, 0, 0.2f, TransformSpace.Parent);
                };
                return true;

            }
        }

        return false;
    }

    /// <summary>
    /// Splits the unit square into rate*rate cells. Each cell is cut along its diagonal from (x,y)
    /// to (x+1,y+1) into a lower-right and an upper-left triangle, both listed counter-clockwise
    /// from the cell's lower-left corner.
    /// </summary>
    private List<Vector2[]> SplitOnTriangles(int rate)
    {
        List<Vector2[]> triangles = new List<Vector2[]>();

        float step = 1f / rate;

        for (int x = 0; x < rate; x++)
        {
            for (int y = 0; y < rate; y++)
            {
                Vector2[] points = new Vector2[3];

                points[0] = new Vector2(x * step, y * step);
                points[1] = new Vector2((x + 1) * step, y * step);
                points[2] = new Vector2((x + 1) * step, (y + 1) * step);

                triangles.Add(points);

                points = new Vector2[3];

                points[0] = new Vector2(x * step, y * step);
                points[1] = new Vector2((x + 1) * step, (y + 1) * step);
                points[2] = new Vector2(x * step, (y + 1) * step);

                triangles.Add(points);
            }
        }

        return triangles;
    }

    /// <summary>
    /// Turns a 0..1 coordinate into a pixel-space vertex, shifted by hotSpot and lying in the z = 0
    /// plane.
    /// </summary>
    Vector3 CoordToVertices(Vector2 coord, Vector2 textureSize, float z, Vector2 hotSpot)
    {
        return new Vector3(coord.x * textureSize.x - hotSpot.x, coord.y * textureSize.y - hotSpot.y, 0);
    }

    /// <summary>
    /// Builds one GameObject with its own material, mesh and MeshCollider for a triangle. The uv of
    /// each vertex is its normalized position, so the pieces put back together reproduce the
    /// texture exactly.
    /// </summary>
    private GameObject CreateSpritePart(Vector2[] points, Texture texture)
    {
        GameObject part = new GameObject("part");

        MeshCollider col = part.AddComponent<MeshCollider>();
        Renderer rend = part.AddComponent<MeshRenderer>();

        Shader shader = Shader.Find("evnodor/Sprites/NormalShiny");

        rend.sharedMaterial = new Material(shader);

        rend.sharedMaterial.color = Color.white;

        rend.sharedMaterial.mainTexture = texture;

        rend.sharedMaterial.SetFloat("_Shininess", 1);

        // Looks up the filter on the screen object first and only adds one to the part when none
        // is found there.
        MeshFilter meshFilter = GetComponent<MeshFilter>();

        if (meshFilter == null)
        {
            meshFilter = part.AddComponent<MeshFilter>();
        }

        if (meshFilter.sharedMesh == null)
        {
            meshFilter.sharedMesh = new Mesh();
            meshFilter.sharedMesh.name = name + "Mesh";
        }

        // Clears the mesh so that setting vertices and triangles starts from an empty mesh.
        meshFilter.sharedMesh.Clear();
        meshFilter.sharedMesh.subMeshCount = 1;

        Vector3[] vers = new Vector3[points.Length];

        for (int i = 0; i < vers.Length; ++i)
        {
            vers[i] = CoordToVertices(points[i], new Vector2(texture.width, texture.height), -100, new Vector2(0, 0));
        }

        // With three points the triangulation yields the index order of the single triangle.
        List<Delauney.Triangle> tris = Delauney.Triangulate(new List<Vector3>(vers));

        int[] triangles = new int[tris.Count * 3];
        for (int i = 0; i < tris.Count; ++i)
        {
            triangles[i * 3 + 0] = tris[i].p1;
            triangles[i * 3 + 1] = tris[i].p2;
            triangles[i * 3 + 2] = tris[i].p3;
        }

        meshFilter.sharedMesh.vertices = vers;
        meshFilter.sharedMesh.triangles = triangles;
        meshFilter.sharedMesh.RecalculateBounds();
        Bounds newBounds = meshFilter.sharedMesh.bounds;
        // Moves the bounds centre to the local origin while keeping the recalculated size.
        newBounds.center = Vector3.zero;
        meshFilter.sharedMesh.bounds = newBounds;
        col.sharedMesh = meshFilter.sharedMesh;
        // UVs are set after the vertices because a mesh only accepts a uv array whose length
        // matches its vertex count.
        meshFilter.sharedMesh.uv = points;
        part.transform.localPosition = new Vector3(0, 0, 0);

        return part;
    }

    /// <summary>
    /// For each region, gives vertices shared by exactly two of its triangles a random depth. The
    /// same position always gets the same offset, so neighbouring triangles inside a region stay
    /// joined. Other vertices keep z = 0.
    /// </summary>
    private void Shuffle(List<RegionObj> regions, Vector2 textureSize)
    {
        foreach (var r in regions)
        {
            List<KeyValuePair<Vector3, int>> zPointsOffsets = new List<KeyValuePair<Vector3, int>>();
            List<Vector3> points = new List<Vector3>();
            // First pass gathers every vertex of the region's triangles, counting duplicates, for
            // GetJoinedCount.
            foreach (Transform m in r.mainObj.transform)
            {
                var meshObj = m.gameObject.GetComponent<MeshFilter>();
                points.AddRange(meshObj.sharedMesh.vertices);
            }

            foreach (Transform m in r.mainObj.transform)
            {
                var meshObj = m.gameObject.GetComponent<MeshFilter>();

                Vector3[] vertices = meshObj.sharedMesh.vertices;

                for (int i = 0; i < vertices.Length; i++)
                {
                    // A position counted exactly twice lies on two triangles of this region;
                    // positions counted once or three or more times are left flat.
                    if (GetJoinedCount(points, vertices[i]) == 2)
                    {
                        int zOffset;
                        // Looks up a previously chosen offset for this position within 0.001, so
                        // both triangles receive the same depth.
                        int point = zPointsOffsets.FindIndex(d => MathHelper.IsSame(d.Key, vertices[i], 0.001f));
                        if (point != -1)
                        {
                            zOffset = zPointsOffsets[point].Value;
                        }
                        else
                        {
                            // New positions get a random depth within about half of
                            // m_vertexDepthRange either way.
                            zOffset = Randomizer.Int(-m_vertexDepthRange / 2, m_vertexDepthRange / 2);
                            zPointsOffsets.Add(new KeyValuePair<Vector3, int>(vertices[i], zOffset));
                        }

                        vertices[i] = new Vector3(vertices[i].x, vertices[i].y, zOffset);
                    }
                }

                // The vertex array is a copy, so it has to be written back through Resize to take
                // effect.
                Resize(meshObj.sharedMesh,vertices);
            }
        }
    }

    /// <summary>
    /// Counts how many entries of points equal point using Vector3 equality.
    /// </summary>
    private int GetJoinedCount(List<Vector3> points, Vector3 point)
    {
        int result = 0;

        foreach (var p in points)
        {
            if (p == point) result++;
        }

        return result;
    }

    /// <summary>
    /// Replaces the vertices of a mesh that already has triangles and uv. It copies both arrays,
    /// clears the mesh and sets vertices first, so the triangle indices and uv length are checked
    /// against the new vertex array.
    /// </summary>
    private void Resize(Mesh sharedMesh, Vector3[] newVertices)
    {
        int[] savedTriangles = new int[sharedMesh.triangles.Length];
        Vector2[] savedUV = new Vector2[sharedMesh.uv.Length];

        Array.Copy(sharedMesh.triangles, savedTriangles, savedTriangles.Length);

        Array.Copy(sharedMesh.uv, savedUV, savedUV.Length);

        sharedMesh.subMeshCount = 1;

        sharedMesh.Clear();

        sharedMesh.vertices = newVertices;
        sharedMesh.triangles = savedTriangles;

        sharedMesh.uv = savedUV;
    }

    /// <summary>
    /// Fades each triangle part (the children of every region under the container) to alpha `to`
    /// over 0.5 s, since these meshes do not take part in the base screen fade.
    /// </summary>
    public override void FadeIn(float to)
    {
        base.FadeIn(to);

        foreach (Transform m in m_container.transform)
        {
            foreach (Transform g in m.transform)
            {
                g.gameObject.AddComponent<ColorChanger>().Change(new Color(1, 1, 1, to), 0, 0.5f, ChangeType.StartToEnd);
            }

        }
    }

    /// <summary>
    /// Same traversal as FadeIn, ending at alpha 0.
    /// </summary>
    public override void FadeOut()
    {
        base.FadeOut();

        foreach (Transform m in m_container.transform)
        {
            foreach (Transform g in m.transform)
            {
                g.gameObject.AddComponent<ColorChanger>().Change(new Color(1, 1, 1, 0), 0, 0.5f, ChangeType.StartToEnd);
            }
        }
    }

    /// <summary>
    /// m_closing makes the pop happen once even if both close targets fire. Clearing m_texture lets
    /// DoShow open a new hint.
    /// </summary>
    void Close(MouseResponder sender)
    {
        if (m_closing) return;
        m_closing = true;

        if (m_screenStack != null)
        {
            m_screenStack.Pop(this);
        }

        m_texture = null;
    }



    /// <summary>
    /// Clears the static texture again in case the screen is destroyed without Close.
    /// </summary>
    public override void Destroy()
    {
        base.Destroy();

        m_texture = null;
    }

    #region Tutorial

    /// <summary>
    /// Runs only while the tutorial is open ("tutorial_closed" defaults to true, so a missing key
    /// means closed). If step 10 is active, it finishes that step. If step 11 is active, it shows
    /// the step and arms the one-click dismissal.
    /// </summary>
    private void AddTutorial()
    {
        if (!(bool)GameState.Get("tutorial_closed", true))
        {
            Tutorial.CreateTutorial(this);

            PrepareInfoForTutorial();

            // Here CORRECT_RANGE, which is 10, is used as the tutorial step number.
            if (Tutorial.GetCurrentStep() == CORRECT_RANGE)
            {
                GenericPanel<InventoryPanel>.instance.IgnoreMouse = false;

                Tutorial.HideSecondArrow();

                Tutorial.CurrentStepDone(CORRECT_RANGE);
            }

            // Step 11 sets "hint_first_show", which the checks below and TutorialDeltaChange read.
            if (Tutorial.GetCurrentStep() == 11)
            {
                GameState.Set("hint_first_show", true);

                Tutorial.ShowCurrentStep();

                Tutorial.HideInputBlocker();

                Tutorial.HideTutorialByMouseClick(11, () =>
                {
                    IngamePanel.instance.ShowReturnButtonIfNeeded(this);

                    if (GameState.Has("01_take_diary"))
                    {
                        Tutorial.CurrentStepDone(13);
                    }
                });
            }

            // First showing: draws the guide arrow and replaces the random tilt with 220 degrees
            // about X only, which matches the X-only rotation allowed by TutorialDeltaChange.
            if ((bool)GameState.Get("hint_first_show", false))
            {
                ShowArrow();

                m_earlyContainerAngle = new Vector3(220, 0, 0);
            }
        }
    }

    /// <summary>
    /// Creates the two point markers and the arrow as children of the screen at fixed local
    /// positions, in front at z = -200. They ignore the mouse so they do not block dragging.
    /// </summary>
    private void ShowArrow()
    {
        m_firstPoint = Sprite.Create("first_point", Shader.Find("evnodor/Sprites/Normal"), (Texture2D) Resources.Load("tutorial/texture/point_1"), new Vector2(57, 58));
        m_firstPoint.transform.parent = this.transform;
        m_firstPoint.HotSpotToCenter();
        m_firstPoint.transform.localPosition = new Vector3(625, 220, -200);
        m_firstPoint.ignoreMouse = true;

        m_secondPoint = Sprite.Create("second_point", Shader.Find("evnodor/Sprites/Normal"), (Texture2D)Resources.Load("tutorial/texture/point_2"), new Vector2(57, 57));
        m_secondPoint.transform.parent = this.transform;
        m_secondPoint.HotSpotToCenter();
        m_secondPoint.transform.localPosition = new Vector3(632, 642, -200);
        m_secondPoint.ignoreMouse = true;

        m_arrow = Sprite.Create("arrow", Shader.Find("evnodor/Sprites/Normal"), (Texture2D)Resources.Load("tutorial/texture/arrow"), new Vector2(117, 400));
        m_arrow.transform.parent = this.transform;

        m_arrow.HotSpotToCenter();

        m_arrow.transform.localPosition = new Vector3(712, 432, -200);

        m_arrow.ignoreMouse = true;
    }

    /// <summary>
    /// Null checks allow this to run even when ShowArrow was never called.
    /// </summary>
    private void HideArrow()
    {
        if (m_arrow != null)
        {
            m_arrow.Hide();
        }

        if (m_firstPoint != null)
        {
            m_firstPoint.Hide();
        }

        if (m_secondPoint != null)
        {
            m_secondPoint.Hide();
        }
    }

    /// <summary>
    /// Zeroes the Y step and halves the X step while the tutorial is open and on its first hint
    /// showing. Otherwise it returns delta unchanged.
    /// </summary>
    private Vector2 TutorialDeltaChange(Vector2 delta)
    {
        if (!(bool)GameState.Get("tutorial_closed", true))
        {
            if ((bool)GameState.Get("hint_first_show", false))
            {
                delta.y = 0;
                delta.x *= 0.5f;
            }    
        }

        return delta;
    }

    /// <summary>
    /// Called from the win timer: clears the first-show flag so later hints rotate freely, and
    /// hides the arrow.
    /// </summary>
    private void TutorialAfterFirstShow()
    {
        if (!(bool)GameState.Get("tutorial_closed", true))
        {
            if ((bool)GameState.Get("hint_first_show", false))
            {
                GameState.Set("hint_first_show", false);

                HideArrow();
            }
        }
    }

    /// <summary>
    /// Registers step 11 with its text keys, two screen positions and a value of 315, for use by
    /// AddTutorial.
    /// </summary>
    private void PrepareInfoForTutorial()
    {
        //Обучение по второй
        Tutorial.AddTutorialStep(11, "02_about_tool_help", "02_about_tool_help_click", new Vector2(214, 616),
            new Vector2(-458, 603), 315);
    }

    /// <summary>
    /// Brings the tutorial overlay back only when step 11 is current and this screen becomes top
    /// again.
    /// </summary>
    public override void OnBecameTop()
    {
        if (!(bool)GameState.Get("tutorial_closed", true))
        {
            if (Tutorial.GetCurrentStep() == 11)
            {
                Tutorial.FadeInTutorial();
            }
        }

        base.OnBecameTop();
    }

    /// <summary>
    /// Fades the tutorial overlay out whenever another screen covers this one while the tutorial is
    /// open.
    /// </summary>
    public override void OnResignTop()
    {
        if (!(bool)GameState.Get("tutorial_closed", true))
        {
            Tutorial.FadeOutTutorial();
        }

        base.OnResignTop();
    }

    #endregion

    /// <summary>
    /// Groups triangles into regions of about 5 to 8 triangles that share edges.
    /// </summary>
    private class BuildRegions
    {
        private const int MIN_TRIANGLES = 5;

        private const int MAX_TRIANGLES = 8;

        public static List<Region> Build(List<Vector2[]> aTriangles)
        {
            List<Triangle> triangles = new List<Triangle>();

            for (int i = 0; i < aTriangles.Count; i++)
            {
                triangles.Add(new Triangle(aTriangles[i]));
            }

            List<Region> regions = new List<Region>();

            while (!buildFinished(triangles) && regions.Count < 200)
            {
                Region region = new Region(triangles);

                region.Build(Randomizer.Int(MIN_TRIANGLES, MAX_TRIANGLES));

                regions.Add(region);
            }

            if (regions.Count >= 200)
            {
                Debug.Log("exeption.");
            }

            Debug.Log("region count: " + regions.Count);

            return regions;
        }

        /// <summary>
        /// Wraps each entry in a new TriangleObj with the same GameObject, so every "choosed" flag
        /// starts false. It then keeps building regions until all triangles are taken, stopping at
        /// count*10 regions (720 for 72 triangles).
        /// </summary>
        public static List<RegionObj> Build(List<TriangleObj> aTriangles)
        {
            List<Triangle> triangles = new List<Triangle>();

            for (int i = 0; i < aTriangles.Count; i++)
            {
                triangles.Add(new TriangleObj(aTriangles[i].triangle, aTriangles[i].obj));
            }

            List<RegionObj> regions = new List<RegionObj>();

            while (!buildFinished(triangles) && regions.Count < aTriangles.Count*CORRECT_RANGE)
            {
                RegionObj region = new RegionObj(triangles);

                region.Build(Randomizer.Int(MIN_TRIANGLES, MAX_TRIANGLES));

                regions.Add(region);

                // Sets a world position at z = -20; Start later re-parents the region and replaces
                // its local position.
                region.mainObj.transform.position = new Vector3(0f, 0f, -20);
            }

            if (regions.Count >= aTriangles.Count * CORRECT_RANGE)
            {
                Debug.Log("exeption.");
            }

            return regions;
        }

        /// <summary>
        /// True only when every triangle is marked chosen; an empty list counts as finished.
        /// </summary>
        private static bool buildFinished(List<Triangle> triangles)
        {
            foreach (var t in triangles)
            {
                if (!t.choosed) return false;
            }

            return true;
        }
    }

    /// <summary>
    /// A triangle by its three points, plus a flag recording whether some region has already
    /// claimed it.
    /// </summary>
    private class Triangle
    {
        public Vector2 p1;

        public Vector2 p2;

        public Vector2 p3;

        public Triangle(Vector2[] points)
        {
            choosed = false;

            p1 = points[0];

            p2 = points[1];

            p3 = points[2];
        }

        public Vector2[] triangle
        {
            get { return new[] {p1, p2, p3}; }
        }

        public bool choosed { get; set; }

        /// <summary>
        /// Two triangles share an edge when two point pairs match within 0.001. The count is
        /// checked after each outer point and returns as soon as it reaches 2.
        /// </summary>
        public bool IsHaveJointEdge(Triangle aTriangle)
        {
            int numberJointPoints = 0;

            foreach (var p1 in triangle)
            {
                foreach (var p2 in aTriangle.triangle)
                {
                    if (MathHelper.IsSame(p1, p2, 0.001f))
                    {
                        numberJointPoints++;
                    }
                }

                if (numberJointPoints == 2)
                {
                    return true;
                }
            }

            return false;
        }
    }

    /// <summary>
    /// Grows one region from the shared triangle list and marks triangles as chosen so no other
    /// region takes them.
    /// </summary>
    private class Region
    {
        private List<Triangle> m_createFrom;

        protected List<Triangle> m_triangles = new List<Triangle>();  

        public Region(List<Triangle> triangles)
        {
            m_createFrom = triangles;
        }

        /// <summary>
        /// Seeds with the first unchosen triangle in list order and attaches one neighbour. It then
        /// tries to attach neighbours of random members until preferredCount is reached or
        /// preferredCount*10 attempts fail. If the seed has no free neighbour, the region stays a
        /// single triangle.
        /// </summary>
        public virtual void Build(int preferredCount)
        {
            // The caller only builds while an unchosen triangle exists, so a seed is found.
            Triangle triangle = null;
            for (int i = 0; i < m_createFrom.Count; i++)
            {
                if (!m_createFrom[i].choosed)
                {
                    triangle = m_createFrom[i];
                    Add(triangle);
                    break;
                }
            }

            if (triangle == null)
            {
                Debug.Log("build fail.");
            }

            if (!TryAttachToTriangle(triangle))
            {
                return;
            }

            // Starts at 2 because the seed and its first neighbour are already in the region.
            int numberChoosed = 2;

            int numberOfAttemption = 0;

            while ((numberChoosed < preferredCount) && (numberOfAttemption < preferredCount*CORRECT_RANGE))
            {
                if (TryAttachToTriangle(m_triangles[Randomizer.Int(0, m_triangles.Count - 1)]))
                {
                    numberChoosed++;
                }
                else
                {
                    numberOfAttemption++;
                }
            }
        }

        protected virtual void Add(Triangle triangle)
        {
            m_triangles.Add(triangle);
            triangle.choosed = true;
        }

        /// <summary>
        /// Adds the first unchosen triangle, in list order, that shares an edge with aTriangle.
        /// </summary>
        bool TryAttachToTriangle(Triangle aTriangle)
        {
            foreach (var t in m_createFrom)
            {
                if (!t.choosed && aTriangle.IsHaveJointEdge(t))
                {
                    Add(t);
                    return true;
                }
            }

            return false;

        }
    }

    /// <summary>
    /// A Triangle paired with the GameObject built for it in CreateSpritePart.
    /// </summary>
    private class TriangleObj : Triangle
    {
        public GameObject obj;

        public TriangleObj(Vector2[] points, GameObject aObj) : base(points)
        {
            obj = aObj;
        }
    }

    /// <summary>
    /// A Region that also collects the GameObjects of its triangles and parents them under a new
    /// mainObj.
    /// </summary>
    private class RegionObj : Region
    {
        public GameObject mainObj;
        
        private List<GameObject> m_triangleObjs = new List<GameObject>();

        public RegionObj(List<Triangle> triangles) : base(triangles)
        {

        }

        /// <summary>
        /// Casts to TriangleObj, which holds because BuildRegions.Build for TriangleObj fills the
        /// list with TriangleObj instances only.
        /// </summary>
        protected override void Add(Triangle triangle)
        {
            m_triangles.Add(triangle);
            triangle.choosed = true;

            var triangleObj = triangle as TriangleObj;
            m_triangleObjs.Add(triangleObj.obj);
        }

        /// <summary>
        /// mainObj is created only after the base Build, so it exists once all of the region's
        /// triangles are known.
        /// </summary>
        public override void Build(int preferredCount)
        {
            base.Build(preferredCount);

            mainObj = new GameObject("region");

            foreach (var t in m_triangleObjs)
            {
                t.transform.parent = mainObj.transform;
            }
        }
    }
}
