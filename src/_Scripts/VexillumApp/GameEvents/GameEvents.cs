/// <summary>
/// Callback signature for receiving a GameEvent.
/// </summary>
public delegate void GameEventHandler(GameEvent gameEvent);
