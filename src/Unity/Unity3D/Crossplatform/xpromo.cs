/*
 * Wraps a set of static promotion UI calls for Unity: public methods forward to private
 * xpromo-prefixed routines, which in the shown code log through Debug.Log or return fixed values.
 * Images are stored as Texture2D objects in a static dictionary, keyed by ids taken from a counter
 * that starts at 1. DrawImage draws those images, or a tinted 1x1 solid texture for id 0, with
 * Unity's immediate-mode GUI. Initialize should run before any drawing, since it is what turns the
 * solid texture white. Button presses reach game code through the OnUpsellButtonPressed event.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Runtime.InteropServices;

public class xpromo : MonoBehaviour
{
    /// <summary>
    /// The underlying values are passed as plain ints through SetUIState and read back through
    /// GetUIState.
    /// </summary>
    public enum STATE
    {
        Hidden      = -1,
        Minimized   = 0,
        Maximized   = 100,
    };

    public delegate void UpsellButtonHandler(string _buttonID);

    /// <summary>
    /// Starts at 1 so that 0, which DrawImage treats as the solid-colour fill, is never handed out
    /// as an image id.
    /// </summary>
    static int m_NextID                                 = 1;
    static Dictionary<int, Texture2D> m_Textures        = new Dictionary<int, Texture2D>();
    /// <summary>
    /// Its one pixel is set to white in Initialize, so the colour passed to DrawImage comes through
    /// unchanged as the fill colour.
    /// </summary>
    static Texture2D m_SolidTexture                     = new Texture2D(1, 1, TextureFormat.ARGB32, false);
    /// <summary>
    /// Reused by every DrawImage call instead of building new values each time.
    /// </summary>
    static Rect m_DstRect                               = new Rect();
    static Rect m_SrcRect                               = new Rect();
    static Color32 m_Color                              = new Color32();

    public static int GetScreenWidth()
    {
        return (Screen.width);
    }

    public static int GetScreenHeight()
    {
        return (Screen.height);
    }

    public static event UpsellButtonHandler OnUpsellButtonPressed = null;

    static bool xpromoInitialize(string _ClientID)
    {
        Debug.Log("[xpromo] Initialize (" + _ClientID + ")");

        return (true);
    }

    static void xpromoShutdown()
    {
        Debug.Log("[xpromo] Shutdown");
    }

    static void xpromoSuspend()
    {
        Debug.Log("[xpromo] Suspend");
    }

    static void xpromoResume()
    {
        Debug.Log("[xpromo] Resume");
    }

    static void xpromoReport(string _Str)
    {
        Debug.Log("[xpromo] Report (" + _Str + ")");
    }

    static void xpromoTellAFriend()
    {
        Debug.Log("[xpromo] TellAFriend");
    }

    static int xpromoCreateMoreGamesUI()
    {
        Debug.Log("[xpromo] CreateMoreGamesUI");

        return (1);
    }

    static int xpromoCreateLandingPageUI()
    {
        Debug.Log("[xpromo] CreateLandingPageUI");

        return (1);
    }

    static int xpromoCreateUpsellScreenUI()
    {
        Debug.Log("[xpromo] CreateUpsellScreenUI");

        return (1);
    }

    static void xpromoRenderUI(int _UI)
    {
    }

    static int xpromoGetUIState(int _UI)
    {
        return (0);
    }

    static bool xpromoSetUIState(int _UI, int _State)
    {
        return (false);
    }

    static bool xpromoDestroyUI(int _UI)
    {
        return (false);
    }

    static void xpromoOnPointerPressed(int _UI, int _X, int _Y)
    {
    }

    static void xpromoOnPointerReleased(int _UI, int _X, int _Y)
    {
    }

    static void xpromoOnPointerMoved(int _UI, int _X, int _Y)
    {
    }

    static void xpromoFillTextureData(IntPtr _Data)
    {
    }

    public static bool Initialize(string _ClientID)
    {
        // Apply uploads the white pixel to the texture's GPU copy; without it the fill would not
        // show the change.
        m_SolidTexture.SetPixel(0, 0, Color.white); m_SolidTexture.Apply();

        return (xpromoInitialize(_ClientID));
    }

    public static void Shutdown()
    {
        xpromoShutdown();
    }

    public static void Suspend()
    {
        xpromoSuspend();
    }

    public static void Resume()
    {
        xpromoResume();
    }

    public static void Report(string _Str)
    {
        xpromoReport(_Str);
    }

    public static void TellAFriend()
    {
        xpromoTellAFriend();
    }

    public static int CreateMoreGamesUI()
    {
        return (xpromoCreateMoreGamesUI());
    }

    public static int CreateLandingPageUI()
    {
        return (xpromoCreateLandingPageUI());
    }

    public static int CreateUpsellScreenUI()
    {
        return (xpromoCreateUpsellScreenUI());
    }

    public static void RenderUI(int _UI)
    {
        xpromoRenderUI(_UI);
    }

    public static void DestroyUI(int _UI)
    {
        xpromoDestroyUI(_UI);
    }

    public static STATE GetUIState(int _UI)
    {
        // The int is cast directly, so a value other than -1, 0 or 100 gives an unnamed STATE.
        return ((STATE)xpromoGetUIState(_UI));
    }

    public static bool SetUIState(int _UI, STATE _State)
    {
        return (xpromoSetUIState(_UI, (int)_State));
    }

    public static void OnButtonPressed(string _ID)
    {
        // Raising the event with no subscribers would throw, so in that case the press is dropped.
        if (OnUpsellButtonPressed != null)
        {
            OnUpsellButtonPressed(_ID);
        }
    }

    public static void OnPointerPressed(int _UI, int _X, int _Y)
    {
        xpromoOnPointerPressed(_UI, _X, _Y);
    }

    public static void OnPointerReleased(int _UI, int _X, int _Y)
    {
        xpromoOnPointerReleased(_UI, _X, _Y);
    }

    public static void OnPointerMoved(int _UI, int _X, int _Y)
    {
        xpromoOnPointerMoved(_UI, _X, _Y);
    }

    public static int CreateImage(int _Width, int _Height)
    {
        Texture2D texture   = new Texture2D(_Width, _Height, TextureFormat.ARGB32, false);
        Color32[] pixels    = texture.GetPixels32();

        // The pixel array is pinned so the garbage collector cannot move it while
        // xpromoFillTextureData is given its raw address.
        System.Runtime.InteropServices.GCHandle pixelsHandle = System.Runtime.InteropServices.GCHandle.Alloc(pixels, System.Runtime.InteropServices.GCHandleType.Pinned);

        xpromoFillTextureData(pixelsHandle.AddrOfPinnedObject());

        // The filled pixels are copied back into the texture and uploaded before the pin is
        // released.
        texture.SetPixels32(pixels); texture.Apply(); pixelsHandle.Free();

        m_Textures.Add(m_NextID, texture);

        // Post-increment returns the id just stored and readies the next one, so ids are not
        // reused after DestroyImage.
        return (m_NextID++);
    }

    public static void DestroyImage(int _Image)
    {
        // An id that is not present is ignored.
        m_Textures.Remove(_Image);
    }

    public static void DrawImage(int _Image, int _DstX, int _DstY, int _SrcX, int _SrcY, int _Width, int _Height, uint _Color)
    {
        // _Color is packed as ARGB, one byte per channel from high to low; for example 0x80FF0000
        // gives alpha 128, red 255, green 0, blue 0.
        m_Color.a       = (byte)(_Color >> 24);
        m_Color.r       = (byte)(_Color >> 16);
        m_Color.g       = (byte)(_Color >> 8);
        m_Color.b       = (byte)(_Color >> 0);

        // GUI.color stays set after this call, so it also tints later GUI drawing.
        GUI.color       = m_Color;

        m_DstRect.Set(_DstX, _DstY, _Width, _Height);

        if (_Image != 0)
        {
            // An id that is not in the dictionary throws KeyNotFoundException here.
            Texture2D texture   = m_Textures[_Image];
            float width         = (float)(texture.width);
            float height        = (float)(texture.height);

            // Pixel coordinates become 0..1 texture coordinates, anchored at the lower pixel edge
            // with a negative height so rows draw flipped vertically. For a 256x256 texture,
            // source 0,0 and size 64x32, this gives x 0, y 0.125, width 0.25 and height -0.125.
            m_SrcRect.Set((float)(_SrcX) / width, (float)(_SrcY + _Height) / height, (float)(_Width) / width, - (float)(_Height) / height);

            GUI.DrawTextureWithTexCoords(m_DstRect, texture, m_SrcRect);
        }
        else
        {
            // The whole 1x1 white texture is stretched over the destination and tinted by
            // GUI.color.
            m_SrcRect.Set(0, 0, 1, 1);

            GUI.DrawTextureWithTexCoords(m_DstRect, m_SolidTexture, m_SrcRect);
        }
    }
};
