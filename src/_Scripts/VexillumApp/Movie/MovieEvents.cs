/*
 * Declares the handler signature for Movie events: the sending movie and typed EventArgs.
 */
using System;

public delegate void MovieEventHandler<TEventArgs>(Movie sender, TEventArgs e)
    where TEventArgs : EventArgs;
