/*
 * Abstract mobile movie that adds touch handling, dialog and tip hooks. TouchesEnded receives the
 * touch count as text, converts it and calls OnTouchEnded. A count of two marks the movie as
 * skipped before subscribers are notified.
 */
using System;
using UnityEngine;

public abstract class MobileMovie : Movie
{
    public event MovieEventHandler<TouchEventArgs> touchesEnded;

    public static MobileMovie Create(string movieName, CancelMovieAction cancelMovieAction, bool pauseGame)
    {
		return null;
    }

	protected virtual void OnTouchEnded(TouchEventArgs e)
	{
		// A two-touch end counts as a skip, so the watch report records it.
		if (e.touchCount == 2) {
			Skipped();
		}
		
		if (touchesEnded != null)
		{
			touchesEnded(this, e);
		}
	}

	public abstract void PlayWithOutStartEndExtension();

	private void TouchesEnded(string touchCount)
	{
		// Convert.ToInt32 throws on non-numeric text, and null becomes 0.
		OnTouchEnded(new TouchEventArgs(Convert.ToInt32(touchCount)));
	}

	public abstract void ShowDialogGUI();

	public abstract void CreateTip(string text, Color color, TextAlignment alignment, Vector2 offset, string fontName, int fontSize);
}
