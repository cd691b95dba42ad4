/*
 * Restores the app camera to its unrotated orientation.
 */
using UnityEngine;

public static class ScreenCameraFlipper
{
    public static void Reset()
    {
        App.instance.camera.transform.rotation = Quaternion.identity;
    }
}
