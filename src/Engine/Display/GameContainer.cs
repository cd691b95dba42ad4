/// <summary>
/// Applies Show and Hide to itself first, then to every GameElement that GetObjects returns.
/// </summary>
public class GameContainer : GameElement
{
    public override void Show()
    {
        base.Show();
        foreach (GameElement element in GetObjects<GameElement>())
            element.Show();
    }

    public override void Hide()
    {
        base.Hide();
        foreach (GameElement element in GetObjects<GameElement>())
            element.Hide();
    }
}
