/*
 * Wraps a movie started under a screen: forwards playback and subtitle calls to it, cancels it on
 * a tap or a quick second tap, and when the inner movie finishes, clears its playing flag, raises
 * its own finish callback and destroys itself.
 */
using UnityEngine;

// A movie played over a scene: the platform's movie, skipped by a click on it as its cancel action says.
public class QuestMovieLayer : Movie
{
    const float s_doubleTapTime = 0.5f;

    Movie m_movie;
    CancelMovieAction m_cancelAction;
    /// <summary>
    /// Starting at the lowest float makes the first tap never count as the second of a double tap.
    /// </summary>
    float m_lastTapTime = float.MinValue;

    public static QuestMovieLayer Create(Screen screen, string movieName, float duration, CancelMovieAction cancelAction)
    {
        var layer = new GameObject("movie_layer").AddComponent<QuestMovieLayer>();
        layer.transform.parent = screen.transform;
        layer.m_cancelAction = cancelAction;
        layer.m_movie = Movie.Play(movieName, duration);
        layer.m_movie.onFinish += layer.Finish;
        layer.m_movie.GetComponent<Sprite>().onMouseClick += layer.OnTap;
        layer.m_isPlaying = true;
        return layer;
    }

    void OnTap(MouseResponder movieSprite)
    {
        if (m_cancelAction == CancelMovieAction.CancelOnTap
            || (m_cancelAction == CancelMovieAction.CancelOnDoubleTap && Time.time - m_lastTapTime < s_doubleTapTime))
        {
            Stop();
        }
        m_lastTapTime = Time.time;
    }

    void Finish()
    {
        m_isPlaying = false;
        if (m_onFinish != null)
        {
            m_onFinish();
        }
        Destroy();
    }

    public override bool LoadSubtitles(string fileName)
    {
        return m_movie.LoadSubtitles(fileName);
    }

    public override void Stop()
    {
        // Does nothing once the inner movie has finished.
        if (m_isPlaying)
        {
            m_movie.Stop();
            m_movie.Destroy();
        }
    }

    public override void Play()
    {
        m_movie.Play();
    }

    public override void SetSubtitles(string text)
    {
        m_movie.SetSubtitles(text);
    }

    public override void ClearSubtitles()
    {
        m_movie.ClearSubtitles();
    }
}
