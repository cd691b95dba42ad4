/*
 * Wraps a native WebM plugin that identifies each player by an integer id. create opens the file,
 * reads its size, frame rate, frame count and duration, then allocates a texture and gives its
 * native pointer to the plugin. After that, play starts the clip and each update call advances it
 * and raises a render event. destroy releases the id and is also called from the finalizer, and -1
 * marks that no native player exists.
 */
using System;
using System.Runtime.InteropServices;
using UnityEngine;

public class WebMPlayer
{
    [DllImport("webm_plugin")]
    private static extern int WebMPlayerCreate(char[] filename, int filename_length);
    [DllImport("webm_plugin")]
    private static extern void WebMPlayerDestroy(int player_id);
    [DllImport("webm_plugin")]
    private static extern void WebMPlayerSetTexture(int player_id, IntPtr texture);
    [DllImport("webm_plugin")]
    private static extern void WebMPlayerPlay(int player_id, float start_time, float end_time);
    [DllImport("webm_plugin")]
    private static extern void WebMPlayerUpdate(int player_id, float dt);

    [DllImport("webm_plugin")]
    private static extern int WebMPlayerGetWidth(int player_id);
    [DllImport("webm_plugin")]
    private static extern int WebMPlayerGetHeight(int player_id);
    [DllImport("webm_plugin")]
    private static extern int WebMPlayerGetFrameRateNum(int player_id);
    [DllImport("webm_plugin")]
    private static extern int WebMPlayerGetFrameRateDen(int player_id);
    [DllImport("webm_plugin")]
    private static extern int WebMPlayerGetFramesCount(int player_id);
    [DllImport("webm_plugin")]
    private static extern float WebMPlayerGetDuration(int player_id);

    [DllImport("webm_plugin")]
    private static extern bool WebMPlayerIsPlaying(int player_id);

    public float duration;
    /// <summary>
    /// These defaults stay in place if create fails.
    /// </summary>
    public int width, height,
                frame_rate_num = 1,
                frame_rate_den = 30,
                frames_count;
    public Texture2D texture;

    /// <summary>
    /// Set to -1 when creation fails and after destroy, and while it is -1 destroy does nothing.
    /// </summary>
    private int m_player_id = -1;

    /// <summary>
    /// Static, so every player raises the same event id.
    /// </summary>
    public static int EventID = 1000;

    public WebMPlayer()
    {
    }

    /// <summary>
    /// The finalizer runs at garbage collection and frees a native player that was never destroyed.
    /// </summary>
    ~WebMPlayer()
    {
        destroy();
    }

    public void create(string path)
    {
        // The length is passed alongside the characters, and a result of -1 means the plugin could
        // not open the file.
        m_player_id = WebMPlayerCreate(path.ToCharArray(), path.Length);
        if (m_player_id != -1)
        {
            width = WebMPlayerGetWidth(m_player_id);
            height = WebMPlayerGetHeight(m_player_id);
            frame_rate_num = WebMPlayerGetFrameRateNum(m_player_id);
            frame_rate_den = WebMPlayerGetFrameRateDen(m_player_id);
            frames_count = WebMPlayerGetFramesCount(m_player_id);
            duration = WebMPlayerGetDuration(m_player_id);

            // ARGB32 with no mipmaps, sized to the video, because the plugin writes decoded frames
            // straight into this texture.
            texture = new Texture2D(width, height, TextureFormat.ARGB32, false);
            WebMPlayerSetTexture(m_player_id, texture.GetNativeTexturePtr());
        }
    }

    public void destroy()
    {
        if (m_player_id != -1)
        {
            WebMPlayerDestroy(m_player_id);
            m_player_id = -1;
        }
    }

    public void play()
    {
        // Plays the whole clip, from 0 to the duration read in create.
        WebMPlayerPlay(m_player_id, 0, duration);
    }

    public void update(float dt)
    {
        WebMPlayerUpdate(m_player_id, dt);

        // Asks Unity to call the plugin's render callback with EventID on the render thread, after
        // the frame has been advanced.
        GL.IssuePluginEvent(EventID);
    }

    // Is currently playing?
    public bool is_playing()
    {
        return WebMPlayerIsPlaying(m_player_id);
    }
}
