/*
 * Event data carrying how many touches a touch event involved.
 */
using System;

public class TouchEventArgs : EventArgs
{
    public readonly int touchCount;

    public TouchEventArgs(int touchCount)
    {
        this.touchCount = touchCount;
    }
}
