/*
 * Shared declarations: transform spaces, change modes, Bezier points, global Action and Func
 * delegates, and small zone, portal, tool and quest availability records.
 */
using System;
using UnityEngine;

public enum TransformSpace
{
    Local,
    Parent,
    World
}

/// <summary>
/// These sit in the global namespace, so unqualified Action or Func resolves to them before
/// anything imported by using System.
/// </summary>
public delegate void Action();
public delegate void Action<in T1, in T2>(T1 arg1, T2 arg2);
public delegate TResult Func<out TResult>();
public delegate TResult Func<in T, out TResult>(T arg);

namespace Actions
{
    /// <summary>
    /// Holds an end position and two control points, which is the layout of a cubic Bezier curve.
    /// </summary>
    public struct BezierConfig
    {
        public Vector3 endPosition;
        public Vector3 controlPoint1;
        public Vector3 controlPoint2;
    }
}

public enum ChangeType
{
    StartToEnd,
    StartToEndCycled,
    PingPong,
    PingPongCycled,
    EndToStart,
    EndToStartCycled,
    None
}

public struct ZoomsInfo
{
    public string zoomName;
    public string zoneName;
    public bool available;
}

public struct PortalsInfo
{
    public string levelName;
    public string zoneName;
    public bool available;
}

public struct ApplyToolTasksInfo
{
    public string zoneName;
    public string toolName;
    public bool available;
}

public struct MiniQuestsInfo
{
    public string objectName;
    public string readyStateName;
    public bool readyStateValue;
}

public struct ToolTasksInfo
{
    public string zoneName;
    public bool available;
}
