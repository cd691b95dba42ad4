/*
 * Shows a 64 by 64 loading sprite at the screen centre, in front at z -5000, and destroys it after
 * half a second.
 */
using UnityEngine;

public static class LoadingAnimation
{
    const float s_time = 0.5f;

    public static void ShowLoadingAnim(bool level, bool show)
    {
        // Only the show flag is read; false shows nothing.
        if (show)
        {
            Sprite anim = Sprite.Create("loading_anim", null, Resources.Load("gui/common/loading") as Texture, new Vector2(64f, 64f));
            anim.pos = new Vector2(App.ScreenWidth / 2, App.ScreenHeight / 2);
            anim.z = -5000f;
            Object.Destroy(anim.gameObject, s_time);
        }
    }
}
