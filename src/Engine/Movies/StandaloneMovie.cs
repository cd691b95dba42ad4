// The movie of the desktop players: WebM movies decoded by the webm_plugin.
public static class StandaloneMovie
{
    public static Movie Create(string movieName, float duration)
    {
        return StandaloneWebMMovie.Create(movieName, duration);
    }
}
