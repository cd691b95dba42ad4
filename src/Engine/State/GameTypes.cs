/// <summary>
/// Integer game-type constants, plus an event record with an author and a processed flag.
/// </summary>
public static class GameType
{
    public const int Easy = 0;
    public const int Regular = 0;
    public const int Expert = 1;
}

public struct GameEvent
{
    public object author;
    public bool processed;
}
