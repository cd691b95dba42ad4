/*
 * Base for quad sprites. It builds a two-triangle mesh of width by height with its origin at
 * hotSpot, measured from the bottom-left corner, and keeps a mesh or box collider matched to it.
 * The renderer and a default material are created on demand. A scene object with a box collider
 * but zero width takes its size from that collider.
 */
using UnityEngine;

public class SpriteBase : GameElement
{
    protected const string c_defaultShader = "evnodor/Sprites/Normal";

    public Vector2 hotSpot;
    public float width;
    public float height;
    public bool omitColliderAutoCreation;
    public bool hitTestBoundsOnly = true;

    public override void Awake()
    {
        base.Awake();
        EnsureRenderer();
        Resize();
    }

    void AdoptCollider()
    {
        BoxCollider box = collider as BoxCollider;
        if (width == 0f && box != null)
        {
            width = box.size.x;
            height = box.size.y;
            // E.g. a 100 by 50 box centred at (0, 0) gives hotSpot (50, 25), the middle of the
            // quad.
            hotSpot = new Vector2(width / 2f - box.center.x, height / 2f - box.center.y);
        }
    }

    public Vector2 size
    {
        get { return new Vector2(width, height); }
    }

    protected Material material
    {
        get
        {
            EnsureRenderer();
            // sharedMaterial is used without copying it; Build gives each sprite it builds a new
            // Material, and CloneElement gives each clone its own.
            return renderer.sharedMaterial;
        }
    }

    public Color color
    {
        get { return material.color; }
        set { material.color = value; }
    }

    public override float opacity
    {
        get { return material.color.a; }
        set
        {
            Color c = material.color;
            c.a = value;
            material.color = c;
        }
    }

    void EnsureRenderer()
    {
        if (renderer == null)
            gameObject.AddComponent<MeshRenderer>();
        if (renderer.sharedMaterial == null)
            renderer.sharedMaterial = new Material(Shader.Find(c_defaultShader));
    }

    protected void Build(Shader shader)
    {
        EnsureRenderer();
        // Replaces any existing material, so earlier color or texture settings on this object are
        // discarded.
        renderer.sharedMaterial = new Material(shader != null ? shader : Shader.Find(c_defaultShader));
        if (!omitColliderAutoCreation && collider == null)
            gameObject.AddComponent<MeshCollider>();
        Resize();
    }

    public void Resize()
    {
        AdoptCollider();
        MeshFilter filter = GetComponent<MeshFilter>();
        if (filter == null)
            filter = gameObject.AddComponent<MeshFilter>();
        // Width 100, height 50 and hotSpot (50, 25) give x from -50 to 50 and y from -25 to 25.
        float l = -hotSpot.x, b = -hotSpot.y, r = width - hotSpot.x, t = height - hotSpot.y;
        Mesh mesh = new Mesh();
        mesh.vertices = new[] { new Vector3(l, b), new Vector3(l, t), new Vector3(r, t), new Vector3(r, b) };
        // These UVs cover the whole texture; Sprite narrows them to one frame through the
        // material.
        mesh.uv = new[] { new Vector2(0f, 0f), new Vector2(0f, 1f), new Vector2(1f, 1f), new Vector2(1f, 0f) };
        mesh.triangles = new[] { 0, 1, 2, 0, 2, 3 };
        filter.sharedMesh = mesh;
        MeshCollider meshCollider = collider as MeshCollider;
        if (meshCollider != null)
            meshCollider.sharedMesh = mesh;
        BoxCollider box = collider as BoxCollider;
        if (box != null)
        {
            box.center = new Vector3(width / 2f - hotSpot.x, height / 2f - hotSpot.y, 0f);
            box.size = new Vector3(width, height, 1f);
        }
    }

    public void HotSpotToCenter()
    {
        AdoptCollider();
        hotSpot = new Vector2(width / 2f, height / 2f);
        Resize();
    }

    public override GameElement CloneElement()
    {
        GameElement copy = base.CloneElement();
        copy.renderer.sharedMaterial = new Material(material);
        return copy;
    }
}
