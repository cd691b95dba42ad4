/*
 * Button that shows a TextMesh label whose colour follows the button's state: default, hover,
 * pressed or disabled. Awake builds the label as a child when none is assigned. Each mouse
 * override runs the base handler first and recolours only while the component is enabled.
 */
using UnityEngine;

public class TextButton : Button
{
    public TextMesh m_text;
    public Color m_defaultColor = Color.white;
    public Color m_overColor = Color.white;
    public Color m_pressedColor = Color.white;
    public Color m_disableColor = Color.white;
    public float alignWidth;
    public float alignHeight;

    public static new TextButton Create(string name, Shader shader, Texture texture, Vector2 size)
    {
        return Create<TextButton>(name, shader, texture, size);
    }

    public override void Awake()
    {
        base.Awake();
        if (m_text == null)
        {
            // Runs only when the inspector left m_text empty; the label is anchored middle-centre
            // at the button's local origin, with local z -1.
            GameObject text = new GameObject("text");
            text.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find(c_defaultShader));
            m_text = text.AddComponent<TextMesh>();
            m_text.anchor = TextAnchor.MiddleCenter;
            m_text.transform.parent = transform;
            m_text.transform.localPosition = new Vector3(0f, 0f, -1f);
        }
    }

    public void Autoalign()
    {
        // Uses the alignWidth and alignHeight fields as the box, and both stay 0 unless they are
        // set.
        m_text.AlignWords(alignWidth, alignHeight);
    }

    void SetTextColor(Color color)
    {
        m_text.color = color;
    }

    public override void Enable()
    {
        base.Enable();
        SetTextColor(m_defaultColor);
    }

    public override void Disable()
    {
        base.Disable();
        SetTextColor(m_disableColor);
    }

    public override void MouseEntered(Vector2 pos)
    {
        base.MouseEntered(pos);
        if (enabled)
            SetTextColor(m_overColor);
    }

    public override void MouseLeft(Vector2 pos)
    {
        base.MouseLeft(pos);
        if (enabled)
            SetTextColor(m_defaultColor);
    }

    public override void LeftMouseDown(Vector2 pos)
    {
        base.LeftMouseDown(pos);
        if (enabled)
            SetTextColor(m_pressedColor);
    }

    public override void LeftMouseUp(Vector2 pos)
    {
        base.LeftMouseUp(pos);
        // On release the colour depends on whether the pointer is still over the button: the hover
        // colour if so, else the default.
        if (enabled)
            SetTextColor(mouseOver ? m_overColor : m_defaultColor);
    }
}
