/*
 * Shows a short-lived copy of a zone's cursor sprite as a hint. The copy is parented to the zone
 * at its position with z reduced by 110, ignores the mouse, waits 1.5 s, fades out over 0.5 s and
 * then destroys itself.
 */
using UnityEngine;

public static class TouchScreenHint
{
    public static Sprite CopyCursor(GameObject cursor, Vector3 position, Transform parent)
    {
        Sprite copy = ((GameObject)Object.Instantiate(cursor)).GetComponent<Sprite>();
        copy.transform.parent = parent;
        copy.transform.position = position;
        copy.Show();
        return copy;
    }

    public static void ShowNavigationCursor(ActiveZone zone)
    {
        Vector3 pos = zone.transform.position;
        Sprite copy = CopyCursor(App.cursors[zone.cursor], new Vector3(pos.x, pos.y, pos.z - 110f), zone.transform);
        copy.ignoreMouse = true;
        copy.opacity = 1f;
        copy.RunAction(Actions.Sequence.Create(Actions.Nop.Create(1.5f), Actions.FadeOut.Create(0.5f), Actions.CallFunc.Create(() => copy.Destroy())));
    }
}
