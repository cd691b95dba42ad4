/*
 * Abstract base for movie playback that keeps start and finish callbacks, a playing flag, optional
 * subtitles and a skip flag. The static Play overloads build a StandaloneMovie, set it up and
 * start it. Only the overload without subtitles hooks onFinish so that finishing sends a watch
 * report. Subtitles advance in DoUpdate only while the movie is playing.
 */
using System;
using UnityEngine;

public abstract class Movie : MonoBehaviourEx
{
    /// <summary>
    /// Static, so every movie shares one path value.
    /// </summary>
    private static string m_moviePath = "movie";

    public static string moviePath
    {
        get { return m_moviePath; }
        set { m_moviePath = value; }
    }

    public System.Action onFinish
    {
        get { return m_onFinish; }
        set { m_onFinish = value; }
    }

    public System.Action onStart
    {
        get { return m_onStart; }
        set { m_onStart = value; }
    }

    public bool isPlaying
    {
        get { return m_isPlaying; }
    }

    public abstract bool LoadSubtitles(string fileName);
    public abstract void Stop();

    public abstract void Play();

    public abstract void SetSubtitles (string text);
    public abstract void ClearSubtitles();

    /// <summary>
    /// Private and set only through Skipped, so subclasses record a skip only by calling it.
    /// </summary>
    bool m_skipped=false;

    protected void Skipped()
    {
        m_skipped = true;
    }

    protected System.Action m_onStart;
    protected System.Action m_onFinish;

    protected MovieSubtitles m_subtitles;
    protected bool m_isPlaying;

    public static Movie Play(string movieName, float duration)
    {
        Movie movie = null;

        movie = StandaloneMovie.Create(movieName, duration);

        // The += goes through the property, which reads m_onFinish, combines the handler and
        // writes it back, so a subclass must invoke m_onFinish for the report to be sent.
        movie.onFinish += delegate()
        {
            movie.ReportComplete();
        };
        movie.Play();
        return movie;
    }

    public static Movie Play(string movieName, float duration, string subtitles)
    {
        Movie movie = null;

        movie = StandaloneMovie.Create(movieName, duration);

        movie.LoadSubtitles(subtitles);
        movie.Play();
        return movie;
    }

    /// <summary>
    /// Creates the subtitle tracker lazily, and a second call keeps the existing one.
    /// </summary>
    public void InitSubtitles()
    {
        if (m_subtitles == null)
        {
            m_subtitles = new MovieSubtitles();
        }
    }

    public override void DoUpdate(float timeDelta)
    {
        base.DoUpdate(timeDelta);

        // When m_isPlaying is false, subtitle timing stops, because no time delta reaches it.
        if (isPlaying && m_subtitles != null) {
            m_subtitles.Update(timeDelta);
        }
    }

    private void ReportComplete()
    {
        // Passes the movie's name and whether Skipped was called.
        PublisherLib.instance.reporter.MovieWatched(name, m_skipped);
    }
}
