public partial class Scene
{
    protected bool m_complete;

    public bool complete
    {
        get { return m_complete; }
        set { m_complete = value; }
    }

    public virtual void OnSkip()
    {
    }

    public void PlaySoundAt(string sound, float delay)
    {
        // Plays the sound after delay seconds by way of a scene timer rather than at once.
        AddTimer(delay, timer => PlaySound(sound, false));
    }
}
