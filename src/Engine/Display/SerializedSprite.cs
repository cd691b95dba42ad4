/// <summary>
/// Adds nothing to Sprite; only the type differs.
/// </summary>
public class SerializedSprite : Sprite
{
}
