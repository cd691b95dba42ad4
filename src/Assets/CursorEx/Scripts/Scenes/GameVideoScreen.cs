/*
 * Plays a video chosen in an ImageViewer: the play button uses the current image's texture name as
 * the movie to play. When the movie finishes, the in-game panel is hidden. Start also makes sure
 * the extras panel exists.
 */
using UnityEngine;

public class GameVideoScreen : Screen
{
    [SerializeField]
    private Button m_btnPlay;

    [SerializeField]
    private ImageViewer m_viewer;

    public override void Start()
    {
        base.Start();

        ExtrasPanel.Initialize();
        m_btnPlay.onMouseClick += OnPlayClick;
    }

    private void OnPlayClick(MouseResponder m)
    {
        string className = m_viewer.CurrentImage.texture.name;
        Movie movie = PlayMovie(className, 5f);
        movie.onFinish = () => { IngamePanel.Hide(); };
    }
}
