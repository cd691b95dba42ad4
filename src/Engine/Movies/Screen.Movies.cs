/*
 * Adds movie and voice helpers to the screen: a lazily created fade plane, movie playback
 * cancelled by a single tap, and voice calls passed to the audio system.
 */
using UnityEngine;

public partial class Screen
{
    const float s_movieFadeZ = -2990f;

    ColorPlane m_movieFadePlane;

    // The black plane between the screen and its movies, made the first time it is asked for.
    protected ColorPlane m_movieFade
    {
        get
        {
            if (m_movieFadePlane == null)
            {
                m_movieFadePlane = ColorPlane.Create("movie_fade", new Vector2(App.ScreenWidth, App.ScreenHeight));
                m_movieFadePlane.color = Color.black;
                m_movieFadePlane.transform.parent = transform;
                // Set after parenting, so this is a world position whatever the screen's own
                // transform is.
                m_movieFadePlane.transform.position = new Vector3(0f, 0f, s_movieFadeZ);
                m_movieFadePlane.Hide();
            }
            return m_movieFadePlane;
        }
    }

    public QuestMovieLayer PlayMovie(string movieName, float duration)
    {
        return QuestMovieLayer.Create(this, movieName, duration, CancelMovieAction.CancelOnTap);
    }

    public void PlayVoice(string voice)
    {
        AudioSystem.PlayVoice(voice);
    }

    public void StopVoice(string voice)
    {
        AudioSystem.StopVoice(voice);
    }
}
