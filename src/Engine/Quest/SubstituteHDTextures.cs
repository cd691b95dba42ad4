using UnityEngine;

// On an HD device the sprites of a panel take their "_hd" textures.
public static class SubstituteHDTextures
{
    public static void SubstituteIfHDDevice(Component root)
    {
        if (App.isHD)
        {
            foreach (Sprite sprite in root.GetComponentsInChildren<Sprite>())
            {
                Texture hd = Resources.Load("hd/" + sprite.texture.name) as Texture;
                if (hd != null)
                {
                    sprite.texture = hd;
                }
            }
        }
    }
}
