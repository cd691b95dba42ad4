/// <summary>
/// Cancel options: none (0), single tap, or double tap.
/// </summary>
public enum CancelMovieAction {
    NoneCancel = 0,
    CancelOnTap,
    CancelOnDoubleTap,
}
