/// <summary>
/// On completion, stores "&lt;name&gt;_complete" in the game state and loads the level it returns
/// to.
/// </summary>
public class HiddenObjectScene : Scene
{
    public virtual void OnComplete()
    {
        complete = true;
        GameState.Set(name + "_complete", true);
        App.LoadLevel(m_returnLocationID);
    }
}
