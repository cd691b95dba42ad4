/*
 * Textured quad that shows one cell of a sprite sheet of rowsCount by colsCount cells, counted
 * left to right and top down, by setting the material's texture scale and offset. DoUpdate steps
 * frames at FPS, either once forward ending in onFinish, or cycling forward or backward. Hit tests
 * can sample texture alpha, and movie textures can be played.
 */
using System;
using UnityEngine;

public class Sprite : SpriteBase
{
    [SerializeField] Texture m_texture;
    [SerializeField] int m_frame;
    ChangeType m_autoPlayType = ChangeType.None;
    public int rowsCount = 1;
    public int colsCount = 1;
    public int framesCount = 1;
    public float FPS = 24f;
    public Action onFinish;

    ChangeType m_playType = ChangeType.None;
    float m_frameTime;

    public static Sprite Create(string name, Shader shader, Texture texture, Vector2 size = default(Vector2))
    {
        Sprite sprite = new GameObject(name).AddComponent<Sprite>();
        sprite.width = size.x;
        sprite.height = size.y;
        sprite.Init(shader, texture);
        return sprite;
    }

    public static Sprite Create(string name, Shader shader, Texture texture, Vector2 hotSpot, Vector2 size)
    {
        Sprite sprite = Create(name, shader, texture, size);
        sprite.hotSpot = hotSpot;
        sprite.Resize();
        return sprite;
    }

    public void Init(Shader shader, Texture texture)
    {
        // A zero width means no size was given, so the texture's pixel size is used.
        if (width == 0f)
        {
            width = texture.width;
            height = texture.height;
        }
        Build(shader);
        this.texture = texture;
    }

    public Texture texture
    {
        get { return m_texture; }
        set
        {
            m_texture = value;
            material.mainTexture = value;
            frame = m_frame;
        }
    }

    public int frame
    {
        get { return m_frame; }
        set
        {
            m_frame = value;
            // With 4 columns and 2 rows, frame 5 is col 1, row 1: scale (0.25, 0.5), offset (0.25,
            // 0), since UV rows count from the bottom while frame rows count from the top.
            int col = value % colsCount, row = value / colsCount;
            material.mainTextureScale = new Vector2(1f / colsCount, 1f / rowsCount);
            material.mainTextureOffset = new Vector2((float)col / colsCount, 1f - (float)(row + 1) / rowsCount);
        }
    }

    public ChangeType autoPlayType
    {
        get { return m_autoPlayType; }
        set
        {
            m_autoPlayType = value;
            PlayAnimation(value);
        }
    }

    public void FitToFrame()
    {
        width = (float)texture.width / colsCount;
        height = (float)texture.height / rowsCount;
        Resize();
    }

    public Sprite PlayAnimation(ChangeType type)
    {
        m_playType = type;
        m_frameTime = 0f;
        onFinish = null;
        // Backward cycling starts at the last frame and every other type at 0; onFinish is
        // cleared, so listeners attach after this call, which returns the sprite for chaining.
        frame = type == ChangeType.EndToStartCycled ? framesCount - 1 : 0;
        return this;
    }

    public void StopAnimation()
    {
        m_playType = ChangeType.None;
    }

    public override void DoUpdate(float timeDelta)
    {
        base.DoUpdate(timeDelta);
        if (m_playType == ChangeType.None)
            return;
        // Accumulates fractional frames: at 24 FPS an update of 0.1 s adds 2.4, steps two frames
        // and keeps 0.4; the loop stops early once a one-shot play ends.
        for (m_frameTime += timeDelta * FPS; m_frameTime >= 1f && m_playType != ChangeType.None; m_frameTime -= 1f)
            NextFrame();
    }

    void NextFrame()
    {
        // Only the two cycled types wrap around; any other type steps forward to the last frame.
        if (m_playType == ChangeType.StartToEndCycled)
            frame = (m_frame + 1) % framesCount;
        else if (m_playType == ChangeType.EndToStartCycled)
            frame = (m_frame + framesCount - 1) % framesCount;
        else if (m_frame < framesCount - 1)
            frame = m_frame + 1;
        else
        {
            m_playType = ChangeType.None;
            if (onFinish != null)
                onFinish();
        }
    }

    public bool AlphaTest(Vector2 uv, float threshold)
    {
        Texture2D pixels = m_texture as Texture2D;
        // Maps the quad UV into the current frame's cell, then samples the nearest pixel; a
        // texture that is not a Texture2D counts as a miss.
        uv = material.mainTextureOffset + Vector2.Scale(uv, material.mainTextureScale);
        return pixels != null && pixels.GetPixel((int)(uv.x * (pixels.width - 1)), (int)(uv.y * (pixels.height - 1))).a > threshold;
    }

    public override bool HitTest(RaycastHit hit)
    {
        // With hitTestBoundsOnly set, the whole quad counts; otherwise only pixels with alpha
        // above 0.1 count.
        return hitTestBoundsOnly || AlphaTest(hit.textureCoord, 0.1f);
    }

    public void PlayVideo(bool loop)
    {
        MovieTexture movie = m_texture as MovieTexture;
        if (movie != null)
        {
            movie.loop = loop;
            movie.Play();
        }
    }

    public void PauseVideo()
    {
        MovieTexture movie = m_texture as MovieTexture;
        if (movie != null)
            movie.Pause();
    }

    public void StopVideo()
    {
        MovieTexture movie = m_texture as MovieTexture;
        if (movie != null)
            movie.Stop();
    }

    public Sprite Clone()
    {
        return (Sprite)CloneElement();
    }
}
