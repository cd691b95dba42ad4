/*
 * Starts a local position tween to a 2D target that keeps the current z, and records the target in
 * destination until the tween's onFinish clears it.
 */
using UnityEngine;

public static class GameElementExtensions
{
    public static void MoveTo(this GameElement element, Vector2 to, float time)
    {
        element.MoveTo(to, 0f, time);
    }

    public static void MoveTo(this GameElement element, Vector2 to, float delay, float time)
    {
        element.destination = to;
        element.gameObject.AddComponent<LocalPositionChanger>().Change(new Vector3(to.x, to.y, element.z), delay, time, ChangeType.StartToEnd).onFinish += () => element.destination = null;
    }
}
