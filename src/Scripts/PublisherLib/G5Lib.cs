/*
 * Shows a native rating request on iPhone device builds until the "app_is_rated" flag is stored;
 * in the editor and on other platforms it only logs. G5LibCallback.RateIt sets that flag, so the
 * request can appear on each call until that method runs.
 */
using System.Runtime.InteropServices;
using UnityEngine;

public class G5Lib : PublisherLib
{
    [DllImport("__Internal")]
    private static extern void _showRequest(string title, string message, string rateBtnText, string cancelBtnText);

    public G5Lib()
    {
    }

    public override void ActivateRating()
    {
        // The native import only exists in the device build, so the editor is excluded even when
        // its platform reports iPhone.
        if (!Application.isEditor && Application.platform == RuntimePlatform.IPhonePlayer)
        {
            if (!AppState.Has("app_is_rated"))
            {
                var message = Localization.GetString("message", "review");
                var rateBtnText = Localization.GetString("rate_it", "review");
                var cancelBtnText = Localization.GetString("later", "review");

                _showRequest(string.Empty, message, rateBtnText, cancelBtnText);
            }
        }
        else
        {
            Debug.Log("show review request");
        }
    }
}
