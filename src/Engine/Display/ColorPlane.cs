/*
 * Makes a new named object holding a plain quad of the given size, using SpriteBase's default
 * shader.
 */
using UnityEngine;

public class ColorPlane : SpriteBase
{
    public static ColorPlane Create(string name, Vector2 size)
    {
        ColorPlane plane = new GameObject(name).AddComponent<ColorPlane>();
        plane.Init(size);
        return plane;
    }

    public void Init(Vector2 size)
    {
        width = size.x;
        height = size.y;
        Build(null);
    }
}
