/*
 * Plays a movie file through a WebMPlayer whose texture is drawn on a full-screen sprite, with
 * optional subtitle text shown through TextMesh objects. The public Create builds the player from
 * the movie name, wraps its texture in a sprite and attaches this component to that sprite's game
 * object; the overload with subtitles also loads them. Play shows the sprite and starts the
 * player, and DoUpdate feeds time to the player until it stops, then hides the sprite, runs the
 * finish callback and destroys the movie. Subtitle data goes into MovieSubtitles, whose show and
 * hide callbacks are routed to SetSubtitles and ClearSubtitles.
 */
using System;
using UnityEngine;

public class StandaloneWebMMovie : Movie
{
    public StandaloneWebMMovie()
    {
    }

    /// <summary>
    /// Unlike the end of playback in DoUpdate, stopping hides and runs the finish callback but does
    /// not call Destroy.
    /// </summary>
    public override void Stop()
    {
        m_isPlaying = false;
        StopAndHide();
    }

    /// <summary>
    /// Builds a TextMesh child of this component's transform at m_subtitleTextPos. The shadow copy
    /// sits 3 units right, 3 units lower and 1 unit further along z and is colored black, while the
    /// main text uses m_subtitleColor. Without an assigned font the built-in Arial is used, and the
    /// renderer takes that font's material so the color applies to it.
    /// </summary>
    private TextMesh CreateSubtitleText(bool isShadow = false)
    {
        GameObject go = new GameObject();
        go.name = (isShadow) ? "Subtitle shadow" : "Subtitle text";
        TextMesh tm = go.AddComponent<TextMesh>();
        tm.transform.parent = transform;
        tm.transform.localPosition = (isShadow) ? new Vector3(m_subtitleTextPos.x + 3, m_subtitleTextPos.y - 3, m_subtitleTextPos.z + 1) : m_subtitleTextPos;

        MeshRenderer mr = go.AddComponent<MeshRenderer>();
        mr.castShadows = false;
        mr.receiveShadows = false;

        if (m_subtitleFont != null)
        {
            tm.font = m_subtitleFont;
        }
        else
        {
            tm.font = (Font)Resources.GetBuiltinResource(typeof(Font), "Arial.ttf");
        }
        mr.material = tm.font.material;
        tm.characterSize = m_subtitleFontSize;
        tm.anchor = TextAnchor.MiddleCenter;
        tm.alignment = TextAlignment.Center;
        mr.material.color = (isShadow) ? Color.black : m_subtitleColor;

        return tm;
    }

    /// <summary>
    /// Local position of the subtitle text under this object; the shadow is offset from it.
    /// </summary>
    protected Vector3 m_subtitleTextPos = new Vector3(512, 25, -5100);
    protected Color m_subtitleColor = Color.white;
    protected Font m_subtitleFont;
    private float m_subtitleFontSize = 20;

    private Button m_buttonSkip;
    private Sprite m_videoMovie;
    private TextMesh m_subtitleTextShadow;
    private TextMesh m_subtitleTextObject;

    private WebMPlayer m_player;

    /// <summary>
    /// Writes the same text into the shadow and main objects and enables their renderers, passing
    /// AlignWords the screen width less 100. The main text object must already exist, and
    /// LoadSubtitles creates it only after a successful load.
    /// </summary>
    public override void SetSubtitles(string text)
    {
        if (m_subtitleTextShadow != null) // for shadow
        {
            m_subtitleTextShadow.renderer.enabled = true;
            m_subtitleTextShadow.text = text;
            m_subtitleTextShadow.AlignWords(App.ScreenWidth - 100);
        }

        // for text
        m_subtitleTextObject.renderer.enabled = true;
        m_subtitleTextObject.text = text;
        m_subtitleTextObject.AlignWords(App.ScreenWidth - 100);

    }
    public override void ClearSubtitles()
    {
        m_subtitleTextObject.renderer.enabled = false;

        if (m_subtitleTextShadow != null) // for shadow
        {
            m_subtitleTextShadow.renderer.enabled = false;
        }
    }

    /// <summary>
    /// Takes subtitle data from the external localization XML at Localization/table_ plus fileName
    /// when one is loaded, and otherwise from a TextAsset at Localization.rootDirectory/fileName
    /// parsed in the line-based format. Text objects are created only on success, but Prepare and
    /// both callbacks are set up either way, and the method returns true in every case.
    /// </summary>
    public override bool LoadSubtitles(string fileName)
    {
        bool success = false;

        if (m_subtitles == null)
        {
            m_subtitles = new MovieSubtitles();
        }

        if (Localization.extLocKit != null)
        {
            success = m_subtitles.Load(Localization.extLocKit.SelectSingleNode("Localization/table_" + fileName));
        }
        else
        {
            TextAsset xmlAsset = Resources.Load(Localization.rootDirectory + "/" + fileName) as TextAsset;
            success = xmlAsset != null && m_subtitles.Load(xmlAsset.bytes);
        }

        if (success)
        {
            // With this flag false only the main text object is created, so m_subtitleTextShadow
            // stays null and the null checks in SetSubtitles, ClearSubtitles and Destroy skip it.
            bool useSubtitleShadow = false;
            m_subtitleTextObject = CreateSubtitleText(isShadow: false);
            if (useSubtitleShadow)
            {
                m_subtitleTextShadow = CreateSubtitleText(isShadow: true);
            }
        }

        m_subtitles.Prepare();
        m_subtitles.onSubtitleHide = delegate(MovieSubtitles.Subtitle sub)
        {
            ClearSubtitles();
        };
        m_subtitles.onSubtitleShow = delegate(MovieSubtitles.Subtitle sub)
        {
            SetSubtitles(sub.text);
        };

        return true;
    }

    /// <summary>
    /// Runs the base teardown, releases the player, then drops the subtitle TextMesh references so
    /// later calls see them as absent.
    /// </summary>
    public override void Destroy ()
    {
        base.Destroy ();
        m_player.destroy();

		if (m_subtitleTextObject != null) {
			GameObject.Destroy(m_subtitleTextObject);
			m_subtitleTextObject = null;
		}

        if (m_subtitleTextShadow != null)
        {
            GameObject.Destroy(m_subtitleTextShadow);
            m_subtitleTextShadow = null;
        }
    }

    /// <summary>
    /// Attaches the component to the sprite's own game object, so the movie lives alongside its
    /// sprite; onFinish is copied only when non-null.
    /// </summary>
    private static StandaloneWebMMovie Create(WebMPlayer video_player, Sprite video, float duration, System.Action onFinish)
    {
        StandaloneWebMMovie movie = video.gameObject.AddComponent<StandaloneWebMMovie>();
		movie.m_videoMovie = video;
        movie.m_player = video_player;
        if (onFinish != null)
        {
            movie.m_onFinish = onFinish;
        }

        if (movie.m_buttonSkip != null)
        {
            movie.m_buttonSkip.onMouseClick = delegate(MouseResponder a)
            {
                movie.StopAndHide();
                movie.Destroy();
                Resources.UnloadUnusedAssets();
            };
        }

        return movie;
    }

    /// <summary>
    /// Loads dataPath/extra_data/movie/movieName.zpv into a new player and covers the screen with a
    /// sprite showing the player's texture at z -3000.
    /// </summary>
    public static StandaloneWebMMovie Create(string movieName, float duration)
    {
		WebMPlayer videoPlayer = new WebMPlayer();
        string path_to_data = String.Empty;
        path_to_data += Application.dataPath + "/extra_data/movie/";
        path_to_data += movieName + ".zpv";

        videoPlayer.create(path_to_data);

        Sprite videoSprite = Sprite.Create(movieName,
                                Shader.Find("vexillum/Sprites/Normal"),
                                videoPlayer.texture,
                                Vector2.zero,
                                new Vector2(App.ScreenWidth, App.ScreenHeight));
        videoSprite.z = -3000f;

        return Create(videoPlayer, videoSprite, videoPlayer.duration, null);
    }

    /// <summary>
    /// Subtitles are loaded after the movie is built, so their text objects become children of the
    /// movie's game object.
    /// </summary>
    public static StandaloneWebMMovie Create(string movieName, float duration, string subtitles)
    {
        StandaloneWebMMovie movie = Create(movieName, duration);
        movie.LoadSubtitles(subtitles);
        return movie;
    }

    public override void Play()
    {
        ShowAndPlay();
        m_isPlaying = true;
    }

	private void ShowAndPlay()
	{
        m_videoMovie.Show();
        m_videoMovie.opacity = 0;
        m_player.play();
        m_videoMovie.opacity = 1;
	}
	/// <summary>
	/// Hides the skip button if present and fades the sprite out; unused assets are unloaded only
	/// when a finish callback exists, right after it runs.
	/// </summary>
	private void StopAndHide()
	{
		if (m_buttonSkip != null) {
			m_buttonSkip.Hide();
		}
        m_videoMovie.FadeOutAndHide();

        if (m_onFinish != null) {
			m_onFinish();
            Resources.UnloadUnusedAssets();
		}
	}

    /// <summary>
    /// Player time advances only while it reports playing. When this update makes it stop, the
    /// movie hides, finishes and destroys itself once, and later calls see is_playing false and do
    /// nothing more here.
    /// </summary>
    public override void DoUpdate(float timeDelta)
    {
        base.DoUpdate(timeDelta);

        if (m_player.is_playing()) {
            m_player.update(timeDelta);

            if (!m_player.is_playing())
            {
                StopAndHide();
                Destroy();
            }
        }
    }
}
