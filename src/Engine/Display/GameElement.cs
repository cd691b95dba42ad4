/*
 * Base for scene objects. It exposes the local transform as a 2D position, z, a clockwise angle
 * and scale, and maps opacity and visibility onto the renderer. Show and Hide go through the
 * virtual SetShown, which subclasses override to redefine hiding. Fades and rotations run as
 * changer components added to the object, and a new fade first removes any running fade, so the
 * last call wins.
 */
using UnityEngine;

public class GameElement : MouseResponder
{
    const float c_fadeTime = 0.5f;

    public virtual void Start()
    {
    }

    public float x
    {
        get { return transform.localPosition.x; }
        // Each axis setter rebuilds the local position from the other two getters, so the other
        // axes keep their values.
        set { transform.localPosition = new Vector3(value, y, z); }
    }

    public float y
    {
        get { return transform.localPosition.y; }
        set { transform.localPosition = new Vector3(x, value, z); }
    }

    public float z
    {
        get { return transform.localPosition.z; }
        set { transform.localPosition = new Vector3(x, y, value); }
    }

    public Vector2 pos
    {
        get { return transform.localPosition; }
        // The getter drops z, and the setter keeps the current z.
        set { transform.localPosition = new Vector3(value.x, value.y, z); }
    }

    public Vector2 globalPos
    {
        get { return transform.position; }
        set { transform.position = new Vector3(value.x, value.y, transform.position.z); }
    }

    // Clockwise, as the callers turn it: from -360 to 0.
    public float angle
    {
        // Unity reads euler angles back in 0..360, so negating gives -360..0; e.g. setting 90
        // stores z = -90, which reads back as 270, so the getter returns -270.
        get { return -transform.localEulerAngles.z; }
        set
        {
            Vector3 e = transform.localEulerAngles;
            transform.localEulerAngles = new Vector3(e.x, e.y, -value);
        }
    }

    public Vector2 scale
    {
        get { return transform.localScale; }
        set { transform.localScale = new Vector3(value.x, value.y, transform.localScale.z); }
    }

    public virtual float opacity
    {
        // Reading renderer.material gives this object its own material copy, so a fade here leaves
        // other objects alone; an element with no renderer reports 1 and ignores writes.
        get { return renderer != null ? renderer.material.color.a : 1f; }
        set
        {
            if (renderer != null)
            {
                Color c = renderer.material.color;
                c.a = value;
                renderer.material.color = c;
            }
        }
    }

    public virtual bool visible
    {
        get { return renderer == null || renderer.enabled; }
        set
        {
            if (value)
                Show();
            else
                Hide();
        }
    }

    public virtual void Show()
    {
        SetShown(true);
    }

    public virtual void Hide()
    {
        SetShown(false);
    }

    protected virtual void SetShown(bool shown)
    {
        // Adds a renderer on demand so the next line has one to switch.
        if (renderer == null)
            gameObject.AddComponent<MeshRenderer>();
        renderer.enabled = shown;
        if (collider != null)
            collider.enabled = shown;
    }

    public void FadeIn()
    {
        FadeIn(1f);
    }

    public virtual void FadeIn(float to)
    {
        StartFade(to);
    }

    public virtual void FadeOut()
    {
        StartFade(0f);
    }

    public void ShowAndFadeIn()
    {
        opacity = 0f;
        Show();
        FadeIn();
    }

    public void FadeOutAndHide()
    {
        // Hide is attached to the fade changer's onFinish, so it runs when that changer reports it
        // has finished.
        StartFade(0f).onFinish += Hide;
    }

    OpacityChanger StartFade(float to)
    {
        // Without this, several changers would set alpha on the same material at once.
        foreach (OpacityChanger running in GetComponents<OpacityChanger>())
            Destroy(running);
        return gameObject.AddComponent<OpacityChanger>().Change(to, 0f, c_fadeTime, ChangeType.StartToEnd);
    }

    public void Rotate(float toAngle, float time)
    {
        gameObject.AddComponent<LocalRotationChanger>().Change(toAngle, 0f, time, ChangeType.StartToEnd);
    }

    public void AttachTo(GameObject parent)
    {
        transform.parent = parent.transform;
    }

    public void AttachTo(GameElement parent)
    {
        AttachTo(parent.gameObject);
    }

    public void Detach()
    {
        transform.parent = null;
    }

    public GameObject GetChild(string name, bool recursive = false)
    {
        Transform child = GetObject<Transform>(name, recursive);
        return child != null ? child.gameObject : null;
    }

    public virtual GameElement CloneElement()
    {
        // Instantiate with no parent puts the clone at the root, so the parent and local transform
        // are copied to place it beside the original.
        GameObject copy = (GameObject)Instantiate(gameObject);
        copy.transform.parent = transform.parent;
        copy.transform.localPosition = transform.localPosition;
        copy.transform.localRotation = transform.localRotation;
        copy.transform.localScale = transform.localScale;
        return copy.GetComponent<GameElement>();
    }

    // Where a MoveTo under way takes the element, until it is there.
    public Vector2? destination { get; set; }
}
