/*
 * Plays the frames of a dialog one after another. Each Play hides the frame that was showing and
 * moves on to the next one. It shows that frame's sprite and video and its localized line as a
 * tip, then uses a scene timer to call Play again after displayTime. Once the frames run out,
 * onFinish runs and no further timer is set.
 */
using System.Collections.Generic;

// Characters speaking in turn: each frame shows its talking sprite and its line ("dialogs" table) for its time.
public class CharacterDialog
{
    public class Frame
    {
        public Sprite sprite;
        public string text;
        public float displayTime = 3f;
    }

    public readonly List<Frame> frames = new List<Frame>();
    public Action onFinish;

    readonly Scene m_scene;
    /// <summary>
    /// Starts at -1, so the first Play has nothing to hide and shows frame 0.
    /// </summary>
    int m_current = -1;

    internal CharacterDialog(Scene scene)
    {
        m_scene = scene;
    }

    public void Play()
    {
        if (m_current >= 0)
        {
            frames[m_current].sprite.StopVideo();
            frames[m_current].sprite.Hide();
        }
        m_current++;
        // After the last frame the index equals frames.Count, and no timer is set, so the chain of
        // Play calls stops here.
        if (m_current == frames.Count)
        {
            if (onFinish != null)
            {
                onFinish();
            }
            return;
        }
        Frame frame = frames[m_current];
        frame.sprite.Show();
        frame.sprite.PlayVideo(true);
        IngamePanel.ShowTip(Localization.GetString(frame.text, "dialogs"));
        m_scene.AddTimer(frame.displayTime, timer => Play());
    }
}
