/*
 * Generic mouse delegate passing the sending MouseResponder and EventArgs-derived data.
 */
using System;
using UnityEngine;

[Serializable]
public delegate void MouseEventHandler<TEventArgs>(MouseResponder sender, TEventArgs e)
    where TEventArgs : EventArgs;
