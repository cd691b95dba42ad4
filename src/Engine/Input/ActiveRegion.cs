/// <summary>
/// Adds nothing to ActiveZone and only gives the same behavior a separate type.
/// </summary>
public class ActiveRegion : ActiveZone
{
}
