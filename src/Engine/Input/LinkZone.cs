/*
 * Opens its link with the system URL handler when clicked, and skips a null or empty link.
 */
using UnityEngine;

public class LinkZone : ActiveZone
{
    public string link;

    protected override void MouseClick()
    {
        base.MouseClick();
        if (!string.IsNullOrEmpty(link))
            Application.OpenURL(link);
    }
}
