/*
 * Gives a sprite an Animator on Awake when it lacks one, so a sequence can key-frame it.
 */
using UnityEngine;

public class CompositionElement : Sprite
{
    public Animator animator
    {
        get { return GetComponent<Animator>(); }
    }

    public override void Awake()
    {
        base.Awake();
        if (animator == null)
        {
            gameObject.AddComponent<Animator>();
        }
    }

    public static CompositionElement Create(string texture, Vector2 size = default(Vector2))
    {
        // The object is named after the path's last segment, so "ui/icons/star" gives "star"; a
        // path without a slash is used whole.
        CompositionElement element = new GameObject(texture.Substring(texture.LastIndexOf('/') + 1)).AddComponent<CompositionElement>();
        element.width = size.x;
        element.height = size.y;
        element.Init(Shader.Find(c_defaultShader), Resources.Load(texture) as Texture);
        return element;
    }
}
