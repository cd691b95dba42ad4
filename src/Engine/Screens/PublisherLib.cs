/*
 * Holds one global publisher hook and its Report. The instance stays null until Init runs, and the
 * base rating call does nothing unless a subclass overrides it.
 */
using Print;

public class PublisherLib
{
    static PublisherLib s_instance;

    Report m_reporter;

    public static PublisherLib instance
    {
        get { return s_instance; }
    }

    public Report reporter
    {
        get { return m_reporter; }
    }

    public static void Init(PublisherLib lib, Report reporter)
    {
        lib.m_reporter = reporter;
        s_instance = lib;
    }

    public virtual void ActivateRating()
    {
    }

    public void ActivateRating(string location)
    {
        ActivateRating();
    }
}
